using UnityEngine;
using UnityEngine.Playables;

// Note: ProcessFrame blends multiple clips via weighted sum (mix).
// If multiple clips tween the same Transform simultaneously, results are blended, not summed.
/// <summary>
/// Миксер для трека TransformTweenTrack. Обрабатывает блендинг нескольких клипов, tweening Transform
/// через weighted sum интерполяцию. Опционально восстанавливает исходное состояние объекта при остановке.
/// </summary>
public class TransformTweenMixerBehaviour : PlayableBehaviour
{
    public bool restoreOnStop;

    private Transform _binding;
    private Vector3 _originalPosition;
    private Quaternion _originalRotation;
    private Vector3 _originalScale;
    private bool _hasOriginal;

    /// <summary>
    /// Cleared on every graph start, so the original transform is captured again on the first
    /// frame.
    /// </summary>
    public override void OnGraphStart(Playable playable)
    {
        _hasOriginal = false;
    }

    /// <summary>
    /// Restores only if a binding was seen and its original state was captured.
    /// </summary>
    public override void OnPlayableDestroy(Playable playable)
    {
        if (restoreOnStop && _hasOriginal && _binding != null)
        {
            _binding.localPosition = _originalPosition;
            _binding.localRotation = _originalRotation;
            _binding.localScale    = _originalScale;
        }
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // The binding is re-read each frame. Frames without a Transform binding change nothing.
        _binding = playerData as Transform;
        if (_binding == null)
            return;

        // Captured on the first bound frame, before any clip output is written.
        if (!_hasOriginal)
        {
            _originalPosition = _binding.localPosition;
            _originalRotation = _binding.localRotation;
            _originalScale    = _binding.localScale;
            _hasOriginal      = true;
        }

        int count = playable.GetInputCount();

        Vector3 sumPos = Vector3.zero;
        Vector4 sumRotVec = Vector4.zero; // накапливаем компоненты кватерниона для блендинга
        Vector3 sumScale = Vector3.zero;
        float posWeight = 0f;
        float rotWeight = 0f; // отдельный вес ротации — защита от деления на ноль
        float scaleWeight = 0f;

        for (int i = 0; i < count; i++)
        {
            float w = playable.GetInputWeight(i);
            if (w <= 0f) continue;

            // Each input is the playable built by TransformTweenClip.CreatePlayable.
            var inputPlayable = (ScriptPlayable<TransformTweenBehaviour>)playable.GetInput(i);
            TransformTweenBehaviour input = inputPlayable.GetBehaviour();

            if (input.tweenPosition)
            {
                sumPos += input.outPosition * w;
                posWeight += w;
            }

            if (input.tweenRotation)
            {
                Quaternion q = input.outRotation;
                // q и -q означают одно и то же вращение, но смешиваются по-разному,
                // поэтому при блендинге двух и более клипов выбираем знак,
                // ближайший к уже накопленной сумме — так избегаем скачков
                if (rotWeight > 0f && Vector4.Dot(sumRotVec, new Vector4(q.x, q.y, q.z, q.w)) < 0f)
                {
                    q = new Quaternion(-q.x, -q.y, -q.z, -q.w);
                }
                sumRotVec += new Vector4(q.x, q.y, q.z, q.w) * w;
                rotWeight += w;
            }

            if (input.tweenScale)
            {
                sumScale += input.outScale * w;
                scaleWeight += w;
            }
        }

        // Each channel averages only over the clips that tween it. Example: weights 0.25 at
        // (0,0,0) and 0.75 at (4,0,0) give (3,0,0). A lone clip at weight 0.5 still gives its full
        // output, not a half blend toward the original.
        _binding.localPosition = posWeight > 0f ? sumPos / posWeight : _originalPosition;
        if (rotWeight > 0f)
        {
            // A weighted average of unit quaternions is generally not unit length, so it is
            // normalized.
            _binding.localRotation = new Quaternion(
                sumRotVec.x / rotWeight,
                sumRotVec.y / rotWeight,
                sumRotVec.z / rotWeight,
                sumRotVec.w / rotWeight
            ).normalized;
        }
        else
        {
            // When no active clip tweens rotation, the original is reapplied every frame. Position
            // and scale work the same way.
            _binding.localRotation = _originalRotation;
        }
        _binding.localScale = scaleWeight > 0f ? sumScale / scaleWeight : _originalScale;
    }
}
