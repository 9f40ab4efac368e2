/*
 * Fills a pop-up for a costume with its icon, its name and the description of the achievement that
 * unlocks it. It also places a progress marker according to the player's progress on that
 * achievement.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostumeInfoPopUp : MonoBehaviour
{
    [SerializeField]
    Image m_icon;
    [SerializeField]
    Text m_title;
    [SerializeField]
    Text m_quest;
    [SerializeField]
    GameManager m_gameManager;
    [SerializeField]
    BeanAchievementManager m_achievementManager;

    [SerializeField]
    Image progressBar;

    [SerializeField]
    float m_progressBarBaseY = 36f;
    [SerializeField]
    float m_progressBarMaxY = 450f;
    [SerializeField]
    float m_progressBarDistanceY = 430f;

    public void PopulateInfo(Costume a_costume)
    {
        m_icon.sprite = a_costume.storeIcon;
        m_icon.SetNativeSize();
        m_title.text = a_costume.displayName;
        print("Populate: " + a_costume.name + " " + a_costume.displayName);
        m_quest.text = m_achievementManager.GetAchievementForCostume(a_costume).description;
        AchievementConfig config = m_achievementManager.GetAchievementForCostume(a_costume);

        AchievementProgress progress = m_achievementManager.GetProgressForAchievement(config);

        float progressBarY = m_progressBarBaseY;

        if (progress == null)
        {
            print("No progress towards unlocking this");
            progressBarY = m_progressBarBaseY;
        }
        else
        {
            // The marker rises above the base by the progress fraction of m_progressBarDistanceY;
            // for example, 5 of 10 gives 36 + 0.5 × 430 = 251. With no progress record, it stays
            // at the base.
            progressBarY = m_progressBarBaseY + ((progress.progressValue / (float)config.value) * m_progressBarDistanceY);
        }

        progressBar.rectTransform.anchoredPosition = new Vector3(1f, progressBarY);
    }
}
