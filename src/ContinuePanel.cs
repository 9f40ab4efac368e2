/*
 * Runs the continue countdown. Populate picks which continue buttons to show, resets the timer and
 * fills in the active mission's progress. Update then turns a clock hand and fills a face over
 * m_duration seconds, and tells the game manager not to continue when the time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinuePanel : MonoBehaviour 
{
    public Text m_missionDescription;
    public Text m_missionProgress;
    public BeanAchievementManager m_achievementManager;

    [SerializeField]
    Image m_missionProgressBar;

    [SerializeField]
    GameObject m_clockHand;
    [SerializeField]
    GameObject m_yesButton;
    [SerializeField]
    GameObject m_purchaseButton;
    [SerializeField]
    GameObject m_adButton;

    [SerializeField]
    Image m_faceFill;

	float m_timer;
    [SerializeField]
    GameManager m_gameManager;

    [SerializeField]
    float m_duration = 8f;

    [SerializeField]
    bool m_debugFreeContinues;

    public void Populate()
    {
        // With the free-continues purchase or the debug flag, only the direct yes button appears;
        // otherwise the ad and purchase buttons are offered instead.
        if(DalmeTor.OneTapUI.OneTapManager.Instance.gameDataManager.HasPurchasedFreeContinuesIAP || m_debugFreeContinues)
        {
            m_adButton.gameObject.SetActive(false);
            m_purchaseButton.gameObject.SetActive(false);
            m_yesButton.gameObject.SetActive(true);
        }
        else
        {
            m_adButton.gameObject.SetActive(true);
            m_purchaseButton.gameObject.SetActive(true);
            m_yesButton.gameObject.SetActive(false);
        }
        m_timer = 0f;
        m_missionDescription.text = m_achievementManager.ActiveMission.description;
        if (m_achievementManager.ActiveMission.isSingleRun)
        {
            m_missionProgress.text = "Best: " + m_achievementManager.ActiveMissionProgress.progressValue + "/" + m_achievementManager.ActiveMission.value;
        }
        else
        {
            m_missionProgress.text = "" + m_achievementManager.ActiveMissionProgress.progressValue + "/" + m_achievementManager.ActiveMission.value;
        }
        // The bar width is the progress fraction of 400 units at a fixed height of 127; for
        // example, 3 of 10 gives a width of 120.
        m_missionProgressBar.rectTransform.sizeDelta = new Vector2((m_achievementManager.ActiveMissionProgress.progressValue / (float)m_achievementManager.ActiveMission.value) * 400f, 127f);
    }

    void Update()
    {
        m_timer += Time.deltaTime;
        // The hand turns clockwise through a full circle as the timer goes from 0 to m_duration,
        // which is 8 seconds by default.
        m_clockHand.transform.localEulerAngles = new Vector3(0f, 0f, (m_timer/m_duration) * -360f);

        m_faceFill.fillAmount = m_timer / m_duration; 

        // This check runs again on every frame while the panel stays active past the limit.
        if(m_timer >= m_duration)
        {
            m_gameManager.DontContinue();
        }
    }
}
