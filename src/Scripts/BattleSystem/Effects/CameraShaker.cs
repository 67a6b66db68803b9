/*
 * Adds a trauma-based shake to Camera.main. Shake raises trauma, and each LateUpdate offsets the
 * camera's position and rotation by Perlin noise scaled by trauma squared, then lowers trauma
 * linearly toward zero.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    [Header("Shake Profile")]
    [Tooltip("Максимальное смещение позиции камеры (метры).")]
    [SerializeField] float maxPositionOffset = 0.35f;

    [Tooltip("Максимальный угол наклона камеры (градусы).")]
    [SerializeField] float maxAngle = 2.5f;

    [Tooltip("Частота шума Перлина. Выше = мельче и быстрее дрожание.")]
    [SerializeField] float frequency = 7f;

    [Tooltip("Скорость затухания trauma в единицах в секунду.")]
    [SerializeField] float traumaDecayRate = 0.9f;

    float _trauma;
    float _sampleTime;

    void Awake() => ServiceLocator.Instance.RegisterService(this);

    void OnDestroy() => ServiceLocator.Instance.UnregisterService<CameraShaker>();

    void LateUpdate()
    {
        if (_trauma <= 0f) return;

        var cam = Camera.main;
        if (cam == null) return;

        // Squaring keeps small trauma subtle: trauma 0.5 gives 0.25 of maxPositionOffset and
        // maxAngle.
        float shake = _trauma * _trauma;
        _sampleTime += frequency * Time.deltaTime;

        // PerlinNoise returns roughly 0..1, remapped here to -1..1; each axis samples a different
        // part of the noise so they move independently.
        float dx = (Mathf.PerlinNoise(_sampleTime, 0f) * 2f - 1f) * maxPositionOffset * shake;
        float dy = (Mathf.PerlinNoise(0f, _sampleTime) * 2f - 1f) * maxPositionOffset * shake;
        float pitch = (Mathf.PerlinNoise(_sampleTime + 32f, 0f) * 2f - 1f) * maxAngle * shake;
        float yaw = (Mathf.PerlinNoise(0f, _sampleTime + 32f) * 2f - 1f) * maxAngle * 0.5f * shake;
        float roll = (Mathf.PerlinNoise(_sampleTime + 64f, _sampleTime + 64f) * 2f - 1f) * maxAngle * 0.7f * shake;

        cam.transform.position += new Vector3(dx, dy, 0f);
        cam.transform.rotation *= Quaternion.Euler(pitch, yaw, roll);

        // At the default 0.9 per second, full trauma fades out in about 1.1 s.
        _trauma = Mathf.MoveTowards(_trauma, 0f, traumaDecayRate * Time.deltaTime);
    }

    public void Shake(float trauma)
    {
        // Trauma stacks but is capped at 1; resetting the sample time restarts the noise pattern.
        _trauma = Mathf.Clamp01(_trauma + trauma);
        _sampleTime = 0f;
    }

    public void StopShake() => _trauma = 0f;
}
