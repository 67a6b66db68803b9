/*
 * Uses the same interaction loop as the skill chest, but pressing E in range sets the static
 * KeyStorage.HasKey flag instead of opening a menu. Update stops once the key is collected, or
 * when the player controller is missing or disabled. Otherwise it shows the hint while the player
 * is in range and calls CollectKey on an E press. CollectKey has no lookups that can fail, so the
 * flag, the collected state and the lid animation always change together. MarkCollected applies
 * the same end state without animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Сундук с ключом — при нажатии E крышка открывается, KeyStorage.HasKey = true.
/// </summary>
public class ChestKeyInteractable : MonoBehaviour
{
    [Header("Interaction")]
    [SerializeField] private float interactRadius = 2.5f;

    [Header("Hint")]
    [Tooltip("World-space Canvas с надписью '[E] Взять ключ'")]
    [SerializeField] private GameObject hintCanvas;

    [Header("Chest FX")]
    [Tooltip("VFX-объект на сундуке — отключается при открытии")]
    [SerializeField] private GameObject chestVFX;

    [Tooltip("Transform крышки сундука (начальный X = -90°, конечный X = -200°)")]
    [SerializeField] private Transform lid;

    [Tooltip("Длительность анимации крышки (с)")]
    [SerializeField] private float lidDuration = 0.5f;

    /// <summary>
    /// Once true, Update returns immediately, so the key can be taken only once per instance.
    /// </summary>
    private bool       _collected;
    private Transform  _playerTransform;
    private Quaternion _closedRot;

    public bool IsCollected => _collected;

    private void Awake()
    {
        if (lid != null)
            _closedRot = lid.localRotation;
    }

    private void Start()
    {
        // Resolved only here; a controller registered later is never picked up, and Update keeps
        // returning early.
        var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller != null)
            _playerTransform = controller.transform;

        if (hintCanvas)
            hintCanvas.SetActive(false);
    }

    private void Update()
    {
        if (_collected)
            return;

        if (_playerTransform == null)
            return;

        // Re-checked each frame so the hint hides and input is ignored whenever the controller is
        // disabled.
        var controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller == null || !controller.enabled)
        {
            if (hintCanvas) hintCanvas.SetActive(false);
            return;
        }

        bool inRange = Vector3.Distance(transform.position, _playerTransform.position) <= interactRadius;

        if (hintCanvas)
        {
            hintCanvas.SetActive(inRange);
            if (inRange && Camera.main != null)
                hintCanvas.transform.LookAt(Camera.main.transform);
        }

        if (inRange && Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame)
            CollectKey();
    }

    private void CollectKey()
    {
        _collected    = true;
        // Set before the animation starts, so the key counts as taken even if the lid coroutine is
        // cut short.
        KeyStorage.HasKey = true;

        if (hintCanvas)
            hintCanvas.SetActive(false);

        StartCoroutine(OpenAnimation());
    }

    private IEnumerator OpenAnimation()
    {
        if (chestVFX)
            chestVFX.SetActive(false);

        if (lid == null) yield break;

        // Используем localRotation; добавляем -110° к текущему локальному углу (-90° → -200°)
        Quaternion startRot = lid.localRotation;
        Quaternion endRot   = startRot * Quaternion.Euler(-110f, 0f, 0f);
        float      elapsed  = 0f;

        while (elapsed < lidDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / lidDuration);
            lid.localRotation = Quaternion.Lerp(startRot, endRot, EaseOutCubic(t));
            yield return null;
        }

        // Snaps to the exact target; this is also the only rotation applied if lidDuration is zero
        // or negative.
        lid.localRotation = endRot;
    }

    public void MarkCollected()
    {
        _collected = true;
        ApplyCollectedVisual();
    }

    private void ApplyCollectedVisual()
    {
        if (hintCanvas)  hintCanvas.SetActive(false);
        if (chestVFX)    chestVFX.SetActive(false);
        // Uses the rotation cached in Awake, not the current one, so it lands on the same open
        // pose the animation reaches when it starts from closed.
        if (lid != null) lid.localRotation = _closedRot * Quaternion.Euler(-110f, 0f, 0f);
    }

    /// <summary>
    /// Example: t = 0.5 gives 0.875, so most of the lid swing happens in the first half.
    /// </summary>
    private static float EaseOutCubic(float t) => 1f - Mathf.Pow(1f - t, 3f);

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, interactRadius);
    }
}
