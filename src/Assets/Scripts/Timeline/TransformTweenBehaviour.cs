/*
 * Playable behaviour that computes an eased position, rotation and scale for the current clip time
 * on every frame. It writes the results only to its out fields and sets no Transform itself.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>Playable behaviour that interpolates Transform properties over a clip duration.</summary>
public class TransformTweenBehaviour : PlayableBehaviour
{
    public bool tweenPosition = true;
    public bool tweenRotation = true;
    public bool tweenScale;

    public Vector3 startPosition;
    public Vector3 endPosition;
    public Vector3 startEuler;
    public Vector3 endEuler;
    public Vector3 startScale = Vector3.one;
    public Vector3 endScale   = Vector3.one;
    public AnimationCurve easeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    public Vector3    outPosition;
    public Quaternion outRotation;
    public Vector3    outScale;

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        double duration = playable.GetDuration();
        // Normalised time from 0 to 1: 1.5 s into a 3 s clip gives 0.5, and a zero-length clip
        // stays at 0.
        float  t        = duration > double.Epsilon
            ? Mathf.Clamp01((float)(playable.GetTime() / duration))
            : 0f;

        float eased = easeCurve != null ? easeCurve.Evaluate(t) : t;

        // Unclamped interpolation lets curve values outside 0 to 1 overshoot, so an eased value of
        // 1.2 goes 20% past endPosition.
        outPosition = Vector3.LerpUnclamped(startPosition, endPosition, eased);
        // Rotation slerps between quaternions built from the Euler angles, taking the shortest arc
        // rather than interpolating each angle.
        outRotation = Quaternion.SlerpUnclamped(Quaternion.Euler(startEuler), Quaternion.Euler(endEuler), eased);
        outScale    = Vector3.LerpUnclamped(startScale, endScale, eased);
    }
}
