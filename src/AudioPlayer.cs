using UnityEngine;

/// <summary>
/// Plays one clip of its sound bank, picked at random, through the bank's mixer group. Needs an
/// AudioSource on the same object.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    [SerializeField]
    private SoundBank m_soundBank;
    [SerializeField]
    private MixLevels m_mixLevels;

    private AudioSource m_audioSource;

    private void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();
    }

    public void Play()
    {
        AudioClip[] clips = m_soundBank.Clips;
        if (clips == null || clips.Length == 0)
        {
            Debug.LogWarning("Sound bank " + m_soundBank.name + " has no clips");
            return;
        }

        m_audioSource.outputAudioMixerGroup = m_mixLevels.GetMixerGroup(m_soundBank);
        m_audioSource.clip = clips[Random.Range(0, clips.Length)];
        m_audioSource.Play();
    }
}
