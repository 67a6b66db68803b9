/*
 * Loops one ambient clip forever on the attached AudioSource and changes only its volume. Start
 * begins playback at zero volume, and a coroutine fades in, then repeats a cycle of audible wait,
 * fade out, silent wait and fade in. Awake must run before Start, because it forces looping, turns
 * off play on awake and zeroes the volume. Each wait length is drawn anew every cycle with the
 * float form of Random.Range, which includes both ends.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AmbientMusicManager : MonoBehaviour
{
    [Header("Трек")]
    [Tooltip("Ambient-клип. Если не задан — AudioSource должен иметь clip в инспекторе.")]
    public AudioClip clip;

    [Header("Время затухания")]
    [Tooltip("Длительность плавного появления / затухания, сек.")]
    public float fadeDuration = 3f;

    [Header("Время звучания до затухания")]
    [Tooltip("Минимальное время (сек) непрерывного звучания перед следующим затуханием.")]
    public float audibleDurationMin = 20f;
    [Tooltip("Максимальное время (сек) непрерывного звучания перед следующим затуханием.")]
    public float audibleDurationMax = 40f;

    [Header("Тишина между появлениями")]
    [Tooltip("Минимальное время (сек) тишины.")]
    public float silentDurationMin = 5f;
    [Tooltip("Максимальное время (сек) тишины.")]
    public float silentDurationMax = 15f;

    private AudioSource _source;

    private void Awake()
    {
        _source = GetComponent<AudioSource>();
        _source.loop        = true;
        _source.playOnAwake = false;
        _source.volume      = 0f;

        // A null clip leaves whatever clip the AudioSource already holds.
        if (clip != null)
            _source.clip = clip;
    }

    private void Start()
    {
        // The source keeps playing through the silences, which are only volume 0, so each fade-in
        // resumes mid-track.
        _source.Play();
        StartCoroutine(AmbientLoop());
    }

    private IEnumerator AmbientLoop()
    {
        // Первое появление
        yield return Fade(0f, 1f, fadeDuration);

        while (true)
        {
            // Звучит N секунд
            yield return new WaitForSeconds(Random.Range(audibleDurationMin, audibleDurationMax));

            // Затухает
            yield return Fade(1f, 0f, fadeDuration);

            // Тишина
            yield return new WaitForSeconds(Random.Range(silentDurationMin, silentDurationMax));

            // Снова появляется
            yield return Fade(0f, 1f, fadeDuration);
        }
    }

    /// <summary>
    /// Fades linearly by elapsed time. With duration 3, after 1.5 s the volume is 0.5 when fading
    /// from 0 to 1.
    /// </summary>
    private IEnumerator Fade(float from, float to, float duration)
    {
        float elapsed = 0f;
        _source.volume = from;

        while (elapsed < duration)
        {
            elapsed            += Time.deltaTime;
            _source.volume      = Mathf.Lerp(from, to, elapsed / duration);
            yield return null;
        }

        // A duration of 0 or less skips the loop entirely, and this assignment still sets the
        // target volume.
        _source.volume = to;
    }
}
