// Stand-in for Unity's audio (UnityEngine.Audio and the AudioSource/AudioClip components): no
// sound is made; a mixer knows its groups by path and which snapshot it moved to last.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        /// <summary>The snapshot of the last transition.</summary>
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        /// <summary>Every group whose path holds the sub-path, e.g. "Music" finds "Master/Music".</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.path.Contains(subPath)).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly string path;

        public AudioMixerGroup(AudioMixer mixer, string path)
        {
            this.path = path;
            name = path.Substring(path.LastIndexOf('/') + 1);
            audioMixer = mixer;
            mixer.groups.Add(this);
        }

        public AudioMixer audioMixer { get; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; }

        public void TransitionTo(float timeToReach) { audioMixer.currentSnapshot = this; }
    }
}

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            Debug.Log("Play " + (clip == null ? "nothing" : clip.name) + " through " + (outputAudioMixerGroup == null ? "no group" : outputAudioMixerGroup.name));
        }
    }
}
