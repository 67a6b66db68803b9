/*
 * Plays a Timeline when the player stands within a radius of this object and presses E, and shows
 * a world-space hint while the player is in range. Start finds the player's controller through the
 * service locator and subscribes to the director's stopped event. Update first checks the _playing
 * and _triggered flags, then distance and whether the controller is enabled. Trigger sets both
 * flags, may disable the controller, plays the director, activates the toggles and schedules a
 * shake. OnDirectorStopped clears _playing and restores control, while ResetInteractable clears
 * both flags.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;

/// <summary>
/// Нажатие E рядом воспроизводит Timeline (PlayableDirector).
/// Вешается на родительский объект с цепями или отдельный объект рядом.
/// </summary>
public class ChainInteractable : MonoBehaviour
{
    [Header("Interaction")]
    [SerializeField] private float interactRadius = 2.5f;
    /// <summary>
    /// When true, _triggered stays set after the first press, so Update bails out until
    /// ResetInteractable runs; when false, only _playing blocks a replay.
    /// </summary>
    [Tooltip("Если true — можно запустить только один раз.")]
    [SerializeField] private bool oneShot = true;

    [Header("Hint")]
    [Tooltip("World-space Canvas с подсказкой '[E] ...'")]
    [SerializeField] private GameObject hintCanvas;

    [Header("Timeline")]
    [SerializeField] private PlayableDirector director;

    /// <summary>
    /// Read both in Trigger, which disables the controller, and in OnDirectorStopped, which
    /// re-enables it and relocks the cursor.
    /// </summary>
    [Tooltip("Заблокировать управление игроком на время воспроизведения Timeline.")]
    [SerializeField] private bool lockPlayerDuringPlayback = false;

    [Header("Camera Shake")]
    [Tooltip("Задержка от начала интеракции до тряски камеры (сек). 0 = сразу.")]
    [SerializeField] private float shakeDelay = 5f;

    /// <summary>
    /// Zero or less skips the shake coroutine entirely.
    /// </summary>
    [Tooltip("Сила тряски [0–1]. 1 = максимальная амплитуда из CameraShaker.")]
    [SerializeField] private float shakeTrauma = 1f;

    [Header("Object Toggles")]
    [Tooltip("WorldObjectToggle-компоненты, которые активируются при нажатии E.")]
    [SerializeField] private WorldObjectToggle[] togglesOnTrigger;

    /// <summary>
    /// _triggered records that a press happened; _playing stays true only until the director raises
    /// stopped.
    /// </summary>
    private bool         _triggered;
    private bool         _playing;
    private Transform    _playerTransform;

    private void Start()
    {
        var player = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (player != null) _playerTransform = player.transform;

        if (hintCanvas) hintCanvas.SetActive(false);

        // playOnAwake is turned off so the Timeline starts only from Trigger.
        if (director != null)
        {
            director.stopped += OnDirectorStopped;
            director.playOnAwake = false;
        }
    }

    private void OnDestroy()
    {
        if (director != null) director.stopped -= OnDirectorStopped;
    }

    private void Update()
    {
        if (_playing || (oneShot && _triggered))
        {
            if (hintCanvas) hintCanvas.SetActive(false);
            return;
        }

        // The transform is cached once in Start; if the player was absent then, the hint never
        // appears.
        if (_playerTransform == null) return;

        var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        // A disabled controller, as during locked playback, hides the hint and blocks input.
        if (controller == null || !controller.enabled)
        {
            if (hintCanvas) hintCanvas.SetActive(false);
            return;
        }

        // Inclusive: with the default radius 2.5, a player exactly 2.5 units away counts as
        // nearby.
        bool nearby = Vector3.Distance(transform.position, _playerTransform.position) <= interactRadius;

        if (hintCanvas)
        {
            hintCanvas.SetActive(nearby);
            if (nearby && Camera.main != null)
                hintCanvas.transform.LookAt(Camera.main.transform);
        }

        if (nearby && Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame)
            Trigger();
    }

    private void Trigger()
    {
        // Without a director no flag is set, so the hint stays and each press logs again.
        if (director == null)
        {
            Debug.LogWarning($"[ChainInteractable] {name}: PlayableDirector не назначен.");
            return;
        }

        _triggered = true;
        _playing   = true;

        if (hintCanvas) hintCanvas.SetActive(false);

        if (lockPlayerDuringPlayback)
        {
            var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
            if (controller != null) controller.enabled = false;
        }

        director.Play();

        if (togglesOnTrigger != null)
            foreach (var t in togglesOnTrigger)
                t?.Activate();

        if (shakeTrauma > 0f)
            StartCoroutine(ShakeAfterDelay());
    }

    private IEnumerator ShakeAfterDelay()
    {
        // WaitForSeconds uses scaled time, and the delay counts from the press, not from when the
        // director starts or ends.
        if (shakeDelay > 0f)
            yield return new WaitForSeconds(shakeDelay);

        var shaker = ServiceLocator.Instance.GetService<CameraShaker>();
        if (shaker != null) shaker.Shake(shakeTrauma);
    }

    private void OnDirectorStopped(PlayableDirector d)
    {
        _playing = false;

        if (lockPlayerDuringPlayback)
        {
            var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
            if (controller != null)
            {
                controller.enabled = true;

                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }
    }

    /// <summary>
    /// Сбрасывает интерактивную часть в исходное состояние:
    /// флаг одноразовости, воспроизведение Timeline и отложенную тряску камеры.
    /// </summary>
    public void ResetInteractable()
    {
        // Cancels a shake still waiting in ShakeAfterDelay, the only coroutine this component
        // starts.
        StopAllCoroutines();
        _triggered = false;
        _playing   = false;

        if (hintCanvas) hintCanvas.SetActive(false);

        director?.Stop();
    }

    // Отладка: сфера радиуса взаимодействия в Scene view
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(1f, 0.6f, 0f);
        Gizmos.DrawWireSphere(transform.position, interactRadius);
    }
}
