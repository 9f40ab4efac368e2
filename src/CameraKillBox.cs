/*
 * Keeps this trigger at the same offset from the camera that it had in Awake, and kills any abseil
 * character that enters it.
 */
using UnityEngine;

public class CameraKillBox : MonoBehaviour {

    [SerializeField]
    GameObject m_camera;

    Vector3 m_offset;

	// Use this for initialization
	void Awake ()
    {
        m_offset = m_camera.transform.position - transform.position;
	}
	
	void OnTriggerEnter2D(Collider2D other)
    {
        AbseilCharacterControl abseil = other.GetComponent<AbseilCharacterControl>();

        if(abseil != null)
        {
            abseil.Kill();
        }
    }

	void FixedUpdate ()
    {
        transform.position = m_camera.transform.position - m_offset;
	}
}
