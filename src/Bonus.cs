/*
 * Moves a collectable upward each physics step and gives the bonus to the abseil character that
 * touches it, after which it speeds away. It is destroyed once it drifts more than m_maxDistance
 * above the camera. Init must run before the first FixedUpdate, because movement reads the game
 * manager.
 */
using UnityEngine;

public class Bonus : MonoBehaviour
{
    private bool m_isCollected;
    private GameManager m_gameManager;
    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private float m_speed = 1f;
    [SerializeField]
    private float m_maxDistance = 10f;
    [SerializeField]
    private float m_catchUpSpeed = 2;

    private AbseilCharacterControl m_elveDor;
    [SerializeField]
    private SpriteRenderer m_hat;

    void FixedUpdate()
    {
        transform.position += new Vector3(0f, Time.deltaTime * m_speed, 0);

        if (transform.position.y > m_gameManager.GameCamera.transform.position.y + m_maxDistance)
        {
            Destroy(gameObject);
        }

        // After game over, bonuses within 7 units of the camera play the collect animation and fly
        // off without giving anything; bonuses farther away are removed at once.
        if(m_gameManager.IsGameOver)
        {
            float distanceFromCamera = Mathf.Abs(transform.position.y - m_gameManager.GameCamera.transform.position.y);

            if(distanceFromCamera > 7f)
            {
                Destroy(gameObject);
                return;
            }

            m_isCollected = true;
            m_animator.SetTrigger("Collect");
            m_speed = 5;
        }
    }
    public void Init(GameManager a_gameManager, AbseilCharacterControl a_elveDor, Sprite a_hat)
    {
        m_gameManager = a_gameManager;
        m_elveDor = a_elveDor;

        if (a_hat == null)
        {
            m_hat.gameObject.SetActive(false);
        }
        else
        {
            m_hat.gameObject.SetActive(true);
            m_hat.sprite = a_hat;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // A collected bonus ignores further contacts, so the character receives it at most once.
        if (m_isCollected)
        {
            return;
        }

        AbseilCharacterControl abseil = other.GetComponent<AbseilCharacterControl>();

        if (abseil != null)
        {
            abseil.GiveBonus();
            m_isCollected = true;
            m_animator.SetTrigger("Collect");
            // Speeding up fivefold (from 1 to 5 by default) carries the bonus past the camera
            // limit quickly.
            m_speed *= 5f;
        }
    }
}
