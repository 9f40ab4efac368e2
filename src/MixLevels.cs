/*
 * Routes a sound bank to a group in a master audio mixer, and switches the whole mix between four
 * configured snapshots. The public mute and default methods each blend to one snapshot over
 * transitionInSeconds. GetMixerGroup reads the bank's audio type, picks a sound or track category,
 * and looks up a group by name through GetMixerGroups. The mixer and snapshot fields are assigned
 * in the Inspector.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MixLevels : MonoBehaviour
{
    [SerializeField]
    private AudioMixer m_masterMixer;
    [SerializeField]
    private AudioMixerSnapshot m_defaultSnapshot;
    [SerializeField]
    private AudioMixerSnapshot m_muteSfxSnapshot;
    [SerializeField]
    private AudioMixerSnapshot m_muteMusicSnapshot;
    [SerializeField]
    private AudioMixerSnapshot m_muteAllSnapshot;

    private static string MUSIC         = "Music";
    private static string AMBIENCE      = "Ambience";
    private static string HERO          = "Hero";
    private static string SECONDARY     = "Secondary";
    private static string INTERFACE     = "Interface";

    /// <summary>
    /// Each snapshot transition blends over this duration, so MuteAll moves mixer parameters from
    /// their current values to the muted snapshot across one second instead of cutting at once.
    /// </summary>
    private float transitionInSeconds = 1.0f;

    private void Start()
    {
        GetMixerGroups(MUSIC);
    }
    public void MuteSfx()
    {
        m_muteSfxSnapshot.TransitionTo(transitionInSeconds);
    }
    public void MuteMusic()
    {
        m_muteMusicSnapshot.TransitionTo(transitionInSeconds);
    }
    public void MuteAll()
    {
        m_muteAllSnapshot.TransitionTo(transitionInSeconds);
    }
    public void DefaultLevels()
    {
        m_defaultSnapshot.TransitionTo(transitionInSeconds);
    }
    /// <summary>
    /// Returns null for any AudioType other than Sounds or Tracks, so callers must handle a null
    /// group.
    /// </summary>
    public AudioMixerGroup GetMixerGroup(SoundBank a_soundBank)
    {
        if (a_soundBank.AudioType == EAudioType.Sounds)
        {
            return GetMixerFromSoundType(a_soundBank.SoundType);
        }
        else if (a_soundBank.AudioType == EAudioType.Tracks)
        {
            return GetMixerFromTrackType(a_soundBank.TrackType);
        }
        return null;
    }
    /// <summary>
    /// None and unlisted values log an error and return null. The listed cases take the first
    /// matching group, and indexing [0] throws if no group in the mixer matches the name.
    /// </summary>
    private AudioMixerGroup GetMixerFromSoundType(ESoundType a_soundType)
    {
        AudioMixerGroup mixer = null;
        switch (a_soundType)
        {
            case ESoundType.None:
                Debug.LogError("Audio type is 'Sounds' but no sound type is specified");
                break;
            case ESoundType.Hero:
                mixer = GetMixerGroups(HERO)[0];
                break;
            case ESoundType.Interface:
                mixer = GetMixerGroups(INTERFACE)[0];
                break;
            case ESoundType.Secondary:
                mixer = GetMixerGroups(SECONDARY)[0];
                break;
            default:
                Debug.LogError("Audio type is 'Sounds' but no sound type is specified");
                break;
        }
        return mixer;
    }
    private AudioMixerGroup GetMixerFromTrackType(ETrackType a_trackType)
    {
        AudioMixerGroup mixer = null;
        switch (a_trackType)
        {
            case ETrackType.None:
                Debug.LogError("Audio type is 'Track' but no track type is specified");
                break;
            case ETrackType.Ambience:
                mixer = GetMixerGroups(AMBIENCE)[0];
                break;
            case ETrackType.Music:
                mixer = GetMixerGroups(MUSIC)[0];
                break;
            default:
                Debug.LogError("Audio type is 'Track' but no track type is specified");
                break;
        }
        return mixer;
    }
    /// <summary>
    /// FindMatchingGroups searches m_masterMixer by this path string, so the results depend on the
    /// mixer's group names. An empty array reaches the [0] index in the callers.
    /// </summary>
    private AudioMixerGroup[] GetMixerGroups(string a_subpath)
    {
        return m_masterMixer.FindMatchingGroups(a_subpath);
    }
}
