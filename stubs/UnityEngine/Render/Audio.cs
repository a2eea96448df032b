// Stand-in for Unity's AudioSource, AudioClip and AudioListener (engine not available here): keep their values, no sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float clipLength;

        public AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        public float length { get { return clipLength; } }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float spatialBlend { get; set; }
        public float volume { get; set; } = 1f;
        internal AudioClip lastPlayed;
        internal float lastVolumeScale = 1f;
        internal int playCount;

        /// <summary>
        /// These only record the call; unlike Unity, no sound plays.
        /// </summary>
        public void Play() { Played(clip, 1f); }
        public void PlayOneShot(AudioClip clip) { Played(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { Played(clip, volumeScale); }

        void Played(AudioClip c, float volumeScale)
        {
            lastPlayed = c;
            lastVolumeScale = volumeScale;
            playCount++;
        }
    }

    public sealed class AudioListener : Behaviour
    {
    }
}
