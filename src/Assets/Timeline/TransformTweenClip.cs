/*
 * Timeline clip asset that stores start and end values for local position, Euler rotation and
 * scale, each with its own on/off flag, plus an easing curve over normalized time. CreatePlayable
 * copies all of these into a new TransformTweenBehaviour playable, whose outputs and flags the
 * track mixer reads each frame.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// Клип с интерполяцией Transform.
/// </summary>
[Serializable]
public class TransformTweenClip : PlayableAsset, ITimelineClipAsset
{
    [Header("Position")]
    public bool tweenPosition = true;
    public Vector3 startPosition;
    public Vector3 endPosition;

    [Header("Rotation (Euler, градусы)")]
    public bool tweenRotation = true;
    public Vector3 startEuler;
    public Vector3 endEuler;

    [Header("Scale")]
    public bool tweenScale;
    /// <summary>
    /// Both scale ends default to one, so turning on tweenScale without editing them holds the
    /// object at unit scale.
    /// </summary>
    public Vector3 startScale = Vector3.one;
    public Vector3 endScale = Vector3.one;

    [Header("Easing")]
    [Tooltip("X = normalized time (0–1), Y = interpolation factor. Используй AnimationCurve для настройки плавности.")]
    public AnimationCurve easeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// Возможности клипа: экстраполяция, ClipIn, множитель скорости и блендинг с другими клипами.
    /// </summary>
    public ClipCaps clipCaps => ClipCaps.Extrapolation | ClipCaps.ClipIn | ClipCaps.SpeedMultiplier | ClipCaps.Blending;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        // The playable is created with zero inputs because it is a leaf under the mixer, and the
        // mixer casts every input to this exact ScriptPlayable type.
        ScriptPlayable<TransformTweenBehaviour> playable = 
            ScriptPlayable<TransformTweenBehaviour>.Create(graph, 0);
        TransformTweenBehaviour behaviour = playable.GetBehaviour();
        // Settings are copied when the graph is built, so clip edits reach the behaviour only
        // after the graph is rebuilt.
        behaviour.tweenPosition = tweenPosition;
        behaviour.startPosition = startPosition;
        behaviour.endPosition = endPosition;
        behaviour.tweenRotation = tweenRotation;
        behaviour.startEuler = startEuler;
        behaviour.endEuler = endEuler;
        behaviour.tweenScale = tweenScale;
        behaviour.startScale = startScale;
        behaviour.endScale = endScale;
        behaviour.easeCurve = easeCurve;
        return playable;
    }
}
