/*
 * Fills the pop-up shown when a costume is unlocked with its icon, its name and the description of
 * its unlocking achievement, and plays the unlock sound each time it is populated.
 */
using UnityEngine;
using UnityEngine.UI;

public class CostumeUnlockedPopUp : MonoBehaviour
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
    AudioPlayer m_unlockAudioPlayer;

    public void PopulateInfo(Costume a_costume)
    {
        m_icon.sprite = a_costume.storeIcon;
        m_icon.SetNativeSize();
        m_title.text = a_costume.displayName;
        print("Populate: " + a_costume.name + " " + a_costume.displayName);
        m_quest.text = m_achievementManager.GetAchievementForCostume(a_costume).description;

        m_unlockAudioPlayer.Play();
    }
}
