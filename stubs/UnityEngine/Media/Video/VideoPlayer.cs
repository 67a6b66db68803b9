// Stand-in for UnityEngine.Video.VideoPlayer, written for this project: headless, not Unity.
using System;

namespace UnityEngine.Video
{
    /// <summary>
    /// Unlike Unity's VideoPlayer, this stub has no Stop or Pause, and its time cannot be set.
    /// </summary>
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;

        public VideoClip clip;
        public bool isLooping;

        [NonSerialized] private bool _isPlaying;
        [NonSerialized] private bool _isPrepared;
        [NonSerialized] private double _time;
        [NonSerialized] private int _prepareFrame = -1;

        public bool isPlaying => _isPlaying;

        public bool isPrepared => _isPrepared;

        /// <summary>Playback position in seconds.</summary>
        public double time => _time;

        /// <summary>Starts preparing the clip; prepareCompleted is raised on a later frame.</summary>
        public void Prepare()
        {
            if (clip == null || _isPrepared || _prepareFrame >= 0) return;
            _prepareFrame = Time.frameCount;
        }

        /// <summary>Plays the clip from the current time (from the start once it has ended).</summary>
        public void Play()
        {
            if (clip == null) return;
            _isPrepared = true;
            _prepareFrame = -1;
            if (_time >= clip.length) _time = 0.0;
            _isPlaying = true;
        }

        private void Update()
        {
            if (_prepareFrame >= 0 && Time.frameCount > _prepareFrame)
            {
                _prepareFrame = -1;
                _isPrepared = clip != null;
                if (_isPrepared) prepareCompleted?.Invoke(this);
            }
            if (!_isPlaying) return;
            if (clip == null)
            {
                _isPlaying = false;
                return;
            }
            _time += Time.deltaTime;
            if (_time < clip.length) return;
            if (isLooping)
            {
                _time = clip.length > 0.0 ? _time % clip.length : 0.0;
            }
            else
            {
                _time = clip.length;
                _isPlaying = false;
            }
            loopPointReached?.Invoke(this);
        }
    }
}
