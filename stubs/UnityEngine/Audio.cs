// Stand-in for Unity's UnityEngine audio: placeholder clips of a length, sources that print what they play.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float spatialBlend;
        public bool loop;
        public bool playOnAwake = true;

        private bool playing;
        private float startTime;
        private float playLength;

        public bool isPlaying => playing && (loop || Time.time + 1e-5f < startTime + playLength);

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (clip == null)
            {
                return;
            }
            Console.WriteLine("Sound: " + clip.name);
            playing = true;
            startTime = Time.time;
            playLength = clip.length;
        }

        public void Stop()
        {
            playing = false;
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        private void OnDisable()
        {
            playing = false;
        }
    }
}
