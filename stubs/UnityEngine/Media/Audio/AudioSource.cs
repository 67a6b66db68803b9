// Stand-in for UnityEngine.AudioSource, written for this project: headless, not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private sealed class OneShot
        {
            public AudioClip clip;
            public float remaining;
        }

        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool playOnAwake = true;

        [NonSerialized] private bool _mainPlaying;
        [NonSerialized] private float _mainTime;
        [NonSerialized] private List<OneShot> _oneShots;

        private List<OneShot> OneShots => _oneShots ??= new List<OneShot>();

        /// <summary>True while the main clip plays or any one-shot still sounds.</summary>
        public bool isPlaying => _mainPlaying || OneShots.Count > 0;

        /// <summary>For the host's inspector: the clips sounding now, the main clip first, then the one-shots.</summary>
        public IReadOnlyList<AudioClip> Sounding
        {
            get
            {
                var clips = new List<AudioClip>();
                if (_mainPlaying) clips.Add(clip);
                foreach (OneShot shot in OneShots) clips.Add(shot.clip);
                return clips;
            }
        }

        /// <summary>Plays the main clip from its start.</summary>
        public void Play()
        {
            _mainTime = 0f;
            _mainPlaying = clip != null;
        }

        /// <summary>Stops the main clip and the one-shots.</summary>
        public void Stop()
        {
            StopMain();
            OneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>Plays the clip once over whatever sounds, without touching the main clip.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogWarning("[AudioSource] PlayOneShot was called with a null AudioClip.");
                return;
            }
            OneShots.Add(new OneShot { clip = clip, remaining = clip.length });
        }

        // A source with playOnAwake starts its clip whenever it becomes enabled, and falls silent when disabled.
        private void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        private void OnDisable() => Stop();

        private void Update()
        {
            float dt = Time.deltaTime;
            if (_mainPlaying)
            {
                if (clip == null)
                {
                    _mainPlaying = false;
                }
                else
                {
                    _mainTime += dt;
                    if (_mainTime >= clip.length)
                    {
                        if (loop && clip.length > 0f) _mainTime %= clip.length;
                        else StopMain();
                    }
                }
            }
            for (int i = OneShots.Count - 1; i >= 0; i--)
            {
                OneShots[i].remaining -= dt;
                if (OneShots[i].remaining <= 0f) OneShots.RemoveAt(i);
            }
        }

        private void StopMain()
        {
            _mainPlaying = false;
            _mainTime = 0f;
        }
    }
}
