/*
 * Runs a chest the player opens with the E key when close enough, handing the chest's skill list
 * to the ChestUI service. Each frame Update checks that the player controller is registered and
 * enabled, measures the distance, shows and turns the hint canvas, and calls OpenChest on a key
 * press. OpenChest marks the chest opened, starts the lid coroutine and opens the UI. Once the
 * chest is opened, Update does nothing until ResetChest clears the flag. Awake stores the closed
 * lid rotation that ResetChest and MarkOpened build their poses from.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Скрипт сундука — вызывает UI при нажатии E.
/// Добавь на GameObject сундука, назначь hint Canvas и кэшированные навыки.
/// </summary>
public class ChestInteractable : MonoBehaviour
{
    [Header("Interaction")]
    [SerializeField] private float interactRadius = 2.5f;

    [Header("Hint")]
    [Tooltip("World-space Canvas с надписью '[E] Открыть'")]
    [SerializeField] private GameObject hintCanvas;

    [Header("Chest Contents")]
    [SerializeField] private List<SkillData> possibleSkills = new List<SkillData>();

    [Header("Open FX")]
    [Tooltip("VFX-объект на сундуке — отключается при открытии")]
    [SerializeField] private GameObject chestVFX;
    [Tooltip("Transform крышки сундука")]
    [SerializeField] private Transform  lid;
    [Tooltip("Длительность анимации крышки (с)")]
    [SerializeField] private float      lidDuration = 0.4f;

    /// <summary>
    /// Set only after both the player entity and ChestUI are found, so a failed open leaves the
    /// chest usable on a later press.
    /// </summary>
    private bool       _opened;
    private Transform  _playerTransform;
    private Quaternion _closedRot;

    public bool IsOpened => _opened;

    private void Awake()
    {
        // Captured before any animation runs, so it stays the true closed pose even after the lid
        // has turned.
        if (lid != null)
            _closedRot = lid.localRotation;
    }

    private void Start()
    {
        // Looked up once; if no controller is registered at this point, _playerTransform stays
        // null and Update returns early on every frame.
        var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller != null)
            _playerTransform = controller.transform;

        if (hintCanvas)
            hintCanvas.SetActive(false);
    }

    private void Update()
    {
        if (_opened)
            return;

        if (_playerTransform == null)
            return;

        // Queried every frame because ChestUI disables the controller while its panel is open;
        // this hides the hint and blocks another E press during the menu.
        var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller == null || !controller.enabled)
        {
            if (hintCanvas)
                hintCanvas.SetActive(false);
            return;
        }

        // Inclusive check: with radius 2.5, a player exactly 2.5 units away counts as in range.
        bool inRange = Vector3.Distance(transform.position, _playerTransform.position) <= interactRadius;

        if (hintCanvas)
        {
            hintCanvas.SetActive(inRange);
            if (inRange && Camera.main != null)
                hintCanvas.transform.LookAt(Camera.main.transform);
        }

        if (inRange && Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame)
            OpenChest();
    }

    private void OpenChest()
    {
        var player = FindFirstObjectByType<PlayerBattleEntity>();
        if (!player)
        {
            Debug.LogError("[ChestInteractable] PlayerBattleEntity не найден на сцене!");
            return;
        }

        var chestUI = ServiceLocator.Instance.GetService<ChestUI>();
        if (chestUI == null)
        {
            Debug.LogError("[ChestInteractable] ChestUI не зарегистрирован в ServiceLocator!");
            return;
        }

        // Marked opened before ChestUI.Open, which returns without showing anything when the
        // player already owns every listed skill; the chest stays opened in that case too.
        _opened = true;

        if (hintCanvas)
            hintCanvas.SetActive(false);

        StartCoroutine(OpenAnimation());
        chestUI.Open(player, possibleSkills);
    }

    private IEnumerator OpenAnimation()
    {
        if (chestVFX)
            chestVFX.SetActive(false);

        if (lid == null) yield break;

        Quaternion startRot = lid.localRotation;
        // Turns the lid 110 degrees back about its own local X axis, relative to whatever rotation
        // it has when the coroutine starts.
        Quaternion endRot   = startRot * Quaternion.Euler(-110f, 0f, 0f);
        float      elapsed  = 0f;

        while (elapsed < lidDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / lidDuration);
            lid.localRotation = Quaternion.Lerp(startRot, endRot, EaseOutCubic(t));
            yield return null;
        }

        // The loop's last frame already reaches t = 1; this line also covers a zero or negative
        // duration, where the loop never runs.
        lid.localRotation = endRot;
    }

    public void ResetChest()
    {
        // Stops a lid animation still in progress so it cannot overwrite the restored closed
        // rotation on the next frame.
        StopAllCoroutines();
        _opened = false;

        if (lid)     lid.localRotation = _closedRot;
        if (chestVFX) chestVFX.SetActive(true);
        if (hintCanvas) hintCanvas.SetActive(false);
    }

    public void MarkOpened()
    {
        _opened = true;

        if (hintCanvas) hintCanvas.SetActive(false);
        if (chestVFX)   chestVFX.SetActive(false);
        // Built from the stored closed rotation rather than the current one, so repeated calls
        // give the same open pose.
        if (lid != null) lid.localRotation = _closedRot * Quaternion.Euler(-110f, 0f, 0f);
    }

    /// <summary>
    /// Fast start, slow finish: t = 0.5 gives 1 − 0.125 = 0.875.
    /// </summary>
    private static float EaseOutCubic(float t) => 1f - Mathf.Pow(1f - t, 3f);

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, interactRadius);
    }
}
