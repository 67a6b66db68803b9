using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// Timeline track that activates or deactivates a GameObject while its clips are playing.
/// Overlapping clips blend using the dominant one.
/// </summary>
[TrackColor(0.9f, 0.35f, 0.2f)]
[TrackClipType(typeof(GameObjectActivationClip))]
[TrackBindingType(typeof(GameObject))]
public class GameObjectActivationTrack : TrackAsset
{
    [Tooltip("Восстановить исходный activeSelf объекта при остановке Timeline.")]
    public bool restoreOnStop = true;

    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // The mixer gets one input per clip on the track.
        var mixer = ScriptPlayable<GameObjectActivationMixerBehaviour>.Create(graph, inputCount);
        // Copied into the mixer when the graph is built; when set, the mixer puts back the
        // captured activeSelf as it is destroyed.
        mixer.GetBehaviour().restoreOnStop = restoreOnStop;
        return mixer;
    }
}
