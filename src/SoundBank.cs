using UnityEngine;

public enum EAudioType
{
    None,
    Sounds,
    Tracks
}

public enum ESoundType
{
    None,
    Hero,
    Interface,
    Secondary
}

public enum ETrackType
{
    None,
    Ambience,
    Music
}

/// <summary>
/// A set of clips and the kind of audio they are, which picks their mixer group in MixLevels.
/// </summary>
[CreateAssetMenu(menuName = "Sound Bank")]
public class SoundBank : ScriptableObject
{
    [SerializeField]
    private EAudioType m_audioType;
    [SerializeField]
    private ESoundType m_soundType;
    [SerializeField]
    private ETrackType m_trackType;
    [SerializeField]
    private AudioClip[] m_clips;

    public EAudioType AudioType { get { return m_audioType; } }
    public ESoundType SoundType { get { return m_soundType; } }
    public ETrackType TrackType { get { return m_trackType; } }
    public AudioClip[] Clips { get { return m_clips; } }
}
