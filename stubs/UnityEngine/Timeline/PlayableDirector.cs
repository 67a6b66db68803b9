// Stand-in for UnityEngine.Playables.PlayableDirector, written for this project: headless, not Unity.
// Plays a TimelineAsset: Play builds a graph of one mixer per track with the clips' playables as its inputs;
// each frame the time advances, each input gets its weight (1 inside its clip, else 0) and local time, and
// ProcessFrame runs on the inputs, then on the mixer, with the track's binding as playerData. At the end,
// or on Stop, every behaviour gets OnPlayableDestroy and `stopped` is raised.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public sealed class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public bool playOnAwake = true;

        private readonly Dictionary<Object, Object> _bindings = new Dictionary<Object, Object>();
        [NonSerialized] private bool _playing;
        [NonSerialized] private double _time;
        [NonSerialized] private bool _enabledOnce;
        [NonSerialized] private PlayableGraph _graph;
        [NonSerialized] private Playable _root;
        [NonSerialized] private TimelineAsset _timeline;
        [NonSerialized] private TrackAsset[] _tracks;
        [NonSerialized] private TimelineClip[][] _clips;

        public event Action<PlayableDirector> stopped;

        public PlayState state => _playing ? PlayState.Playing : PlayState.Paused;

        /// <summary>Seconds into the timeline.</summary>
        public double time
        {
            get => _time;
            set => _time = value;
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if (ReferenceEquals(key, null)) return;
            if (ReferenceEquals(value, null)) _bindings.Remove(key);
            else _bindings[key] = value;
        }

        public Object GetGenericBinding(Object key) =>
            !ReferenceEquals(key, null) && _bindings.TryGetValue(key, out Object value) ? value : null;

        public void Play()
        {
            if (_playing || !playableAsset) return;
            if (!(playableAsset is TimelineAsset timeline))
            {
                Debug.LogWarning($"[PlayableDirector] {name}: only a TimelineAsset can be played here, not {playableAsset.GetType().Name}.");
                return;
            }
            _timeline = timeline;
            _tracks = timeline.GetOutputTracks().ToArray();
            _clips = _tracks.Select(t => t.GetClips().ToArray()).ToArray();
            _graph = PlayableGraph.Create();
            _root = timeline.CreatePlayable(_graph, gameObject);
            _playing = true;
            foreach (Playable p in _graph.Playables())
                p.behaviour?.OnGraphStart(p);
        }

        public void Stop()
        {
            if (_playing) Finish(true);
        }

        // Plays on awake: the first time the director is enabled.
        private void OnEnable()
        {
            if (_enabledOnce) return;
            _enabledOnce = true;
            if (playOnAwake && playableAsset) Play();
        }

        private void Update()
        {
            if (!_playing) return;
            float deltaTime = Time.deltaTime;
            double end = _timeline.duration;
            _time += deltaTime;
            bool finished = _time >= end;
            if (finished) _time = end;
            if (Evaluate(new FrameData()) && finished) Finish(true);
        }

        private void OnDestroy()
        {
            if (_playing) Finish(false);
        }

        // One frame of the graph at _time; false if a behaviour stopped or restarted the director meanwhile.
        private bool Evaluate(FrameData frame)
        {
            PlayableGraph graph = _graph;
            _root.SetTime(_time);
            for (int t = 0; t < _tracks.Length; t++)
            {
                Playable mixer = _root.GetInput(t);
                Object binding = GetGenericBinding(_tracks[t]);
                mixer.SetTime(_time);
                for (int i = 0; i < _clips[t].Length; i++)
                {
                    TimelineClip clip = _clips[t][i];
                    Playable input = mixer.GetInput(i);
                    mixer.SetInputWeight(i, clip.start <= _time && _time <= clip.end ? 1f : 0f);
                    input.SetTime(Math.Clamp(_time - clip.start, 0.0, clip.duration));
                    input.behaviour?.ProcessFrame(input, frame, binding);
                    if (!_playing || !graph.IsSame(_graph)) return false;
                }
                mixer.behaviour?.ProcessFrame(mixer, frame, binding);
                if (!_playing || !graph.IsSame(_graph)) return false;
            }
            return true;
        }

        private void Finish(bool raiseStopped)
        {
            PlayableGraph graph = _graph;
            _playing = false;
            _time = 0.0;
            _graph = default;
            _root = default;
            _timeline = null;
            _tracks = null;
            _clips = null;
            foreach (Playable p in graph.Playables())
                p.behaviour?.OnPlayableDestroy(p);
            if (raiseStopped) stopped?.Invoke(this);
        }
    }
}
