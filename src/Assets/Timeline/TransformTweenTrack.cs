using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// Трек для PlayableGraph, который управляет трансформом привязанного объекта.
/// Поддерживает блендинг между несколькими клипами — множественные клипы в треке смешиваются
/// через weighted sum интерполяцию в TransformTweenMixerBehaviour.
/// 
/// Для управления несколькими объектами создай соответствующее количество треков с TransformTweenTrack.
/// В каждом треке клипы с TransformTweenClip будут влиять только на объект, привязанный к этому треку.
/// </summary>
[TrackColor(0.15f, 0.65f, 0.9f)]
[TrackClipType(typeof(TransformTweenClip))]
[TrackBindingType(typeof(Transform))]
public class TransformTweenTrack : TrackAsset
{
    [Tooltip("Восстановить Transform в исходное состояние при остановке Timeline.")]
    public bool restoreOnStop;

    /// <summary>
    /// One mixer input per clip. restoreOnStop is copied when the mixer is created, so changing it
    /// during playback takes effect on the next graph build.
    /// </summary>
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // inputCount используется для создания ScriptPlayable-миксера;
        // TransformTweenMixerBehaviour обрабатывает все блендинг-веса
        ScriptPlayable<TransformTweenMixerBehaviour> mixer = 
            ScriptPlayable<TransformTweenMixerBehaviour>.Create(graph, inputCount);
        mixer.GetBehaviour().restoreOnStop = restoreOnStop;
        return mixer;
    }
}
