// Stand-in for UnityEngine.Timeline.TrackAsset, written for this project: headless, not Unity.
// A track holds clips; played, it becomes a mixer playable whose inputs are the clips' playables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        // A clip added without a length of its own lasts this long, as in the timeline editor.
        private const double DefaultClipDuration = 5.0;

        private readonly List<TimelineClip> _clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => _clips.ToArray();

        /// <summary>End of the last clip.</summary>
        public override double duration => _clips.Count == 0 ? 0.0 : _clips.Max(c => c.end);

        /// <summary>Adds a clip with a new T asset, placed after the track's last clip.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset, new()
        {
            Type[] accepted = GetType().GetCustomAttributes<TrackClipTypeAttribute>(true).Select(a => a.inspectedType).ToArray();
            if (accepted.Length > 0 && !accepted.Any(t => t.IsAssignableFrom(typeof(T))))
                throw new InvalidOperationException($"Clips of type {typeof(T).Name} are not supported on {GetType().Name}.");

            T asset = ScriptableObject.CreateInstance<T>();
            double own = asset.duration;
            var clip = new TimelineClip
            {
                asset = asset,
                start = duration,
                duration = double.IsInfinity(own) || own <= 0.0 ? DefaultClipDuration : own,
                displayName = typeof(T).Name
            };
            _clips.Add(clip);
            return clip;
        }

        /// <summary>The playable that mixes this track's clips; by default a plain playable with inputCount inputs.</summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) =>
            Playable.Create(graph, inputCount);

        /// <summary>The track's mixer with each clip's playable as its input of the same index, lasting the clip.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable mixer = CreateTrackMixer(graph, owner, _clips.Count);
            for (int i = 0; i < _clips.Count; i++)
            {
                if (!(_clips[i].asset is PlayableAsset clipAsset))
                    throw new InvalidOperationException($"Clip {i} of track {name} has no PlayableAsset.");
                Playable input = clipAsset.CreatePlayable(graph, owner);
                input.SetDuration(_clips[i].duration);
                mixer.ConnectInput(i, input, 0f);
            }
            return mixer;
        }
    }
}
