// Stand-in for the engine's AudioSource: it prints what it plays and at what volume, and plays its
// clip when its object is switched on, as the engine's play-on-awake default does.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1;

        internal override void OnActivated()
        {
            if (clip != null)
            {
                Play();
            }
        }

        public void Play()
        {
            Console.WriteLine($"AudioSource {name}: play {clip?.name ?? "nothing"} at volume {volume.ToString("F2", CultureInfo.InvariantCulture)}");
        }

        public void PlayOneShot(AudioClip audioClip)
        {
            Console.WriteLine($"AudioSource {name}: play once {audioClip?.name ?? "nothing"} at volume {volume.ToString("F2", CultureInfo.InvariantCulture)}");
        }
    }
}
