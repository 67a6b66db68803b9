/*
 * Timeline clip asset that creates an activation behaviour playable for the graph and copies its
 * setActive flag into it. It declares only the extrapolation capability.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>Timeline clip that activates or deactivates a GameObject while the clip is playing.</summary>
[Serializable]
public class GameObjectActivationClip : PlayableAsset, ITimelineClipAsset
{
    [Tooltip("true — активировать объект во время клипа.\nfalse — деактивировать объект во время клипа.")]
    public bool setActive;

    public ClipCaps clipCaps => ClipCaps.Extrapolation;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<GameObjectActivationBehaviour>.Create(graph);
        // Each created playable gets its own copy of the flag at creation time.
        playable.GetBehaviour().setActive = setActive;
        return playable;
    }
}
