// Stand-in for UnityEngine.Timeline.TimelineAsset, written for this project: headless, not Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    /// <summary>A timeline: tracks of clips, played by a PlayableDirector.</summary>
    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> _tracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetOutputTracks() => _tracks.ToArray();

        /// <summary>End of the last clip of any track.</summary>
        public override double duration => _tracks.Count == 0 ? 0.0 : _tracks.Max(t => t.duration);

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            T track = ScriptableObject.CreateInstance<T>();
            if (name != null) track.name = name;
            _tracks.Add(track);
            return track;
        }

        /// <summary>A root playable whose input i is the mixer of track i, at full weight.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable root = Playable.Create(graph, _tracks.Count);
            for (int i = 0; i < _tracks.Count; i++)
                root.ConnectInput(i, _tracks[i].CreatePlayable(graph, owner), 1f);
            return root;
        }
    }
}
