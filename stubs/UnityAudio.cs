// Stand-in for the Unity engine (audio: clips, sources, listener; plays no sound), not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    // A source "plays" for its clip's length in scaled time, or until stopped when looping.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1, pitch = 1, spatialBlend, reverbZoneMix = 1, minDistance = 1, maxDistance = 500, dopplerLevel = 1;
        public AudioRolloffMode rolloffMode;
        [NonSerialized] public List<AudioClip> oneShots = new List<AudioClip>();
        [NonSerialized] bool playing;
        [NonSerialized] float start;

        public bool isPlaying => playing && live && clip && (loop || Time.time - start < clip.length);
        public void Play() { playing = true; start = Time.time; }
        public void Stop() => playing = false;
        /// <summary>
        /// Only appends the clip to oneShots and ignores volumeScale, so nothing plays and
        /// isPlaying is unchanged, whereas Unity plays the clip through this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => oneShots.Add(clip);

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
            var g = new GameObject("One shot audio");
            g.transform.position = position;
            var s = g.AddComponent<AudioSource>();
            s.clip = clip;
            s.spatialBlend = 1;
            s.volume = volume;
            s.Play();
            Destroy(g, clip.length);
        }

        internal override void Send(string message, params object[] args)
        {
            if (message == "OnEnable" && playOnAwake && clip) Play();
            else if (message == "OnDisable") playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
    }
}
