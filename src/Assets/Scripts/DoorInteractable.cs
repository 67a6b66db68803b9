/*
 * Shows a world-space hint when the player comes within interactRadius, and opens the door on E
 * only if KeyStorage reports a key. The player is looked up once through ServiceLocator. Update
 * does nothing once the door is open, and hides both hints while the player controller is missing
 * or disabled. Opening sets _isOpen and turns doorTransform 90 degrees about its local Y axis over
 * openDuration with an ease-out curve. MarkOpened jumps straight to that angle, and ResetDoor
 * returns the door to the rotation captured in Awake.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DoorInteractable : MonoBehaviour
{
    [Header("Interaction")]
    [SerializeField]
    private float interactRadius = 3f;

    [Header("Hint")]
    [Tooltip("World-space Canvas '[E] Открыть' — показывается когда ключ есть")]
    [SerializeField]
    private GameObject hintCanvas;

    [Tooltip("World-space Canvas 'Нужен ключ' — показывается когда ключа нет")]
    [SerializeField]
    private GameObject noKeyHintCanvas;

    [Header("Door Animation")]
    [Tooltip("Transform объекта двери, который поворачивается")]
    [SerializeField]
    private Transform doorTransform;

    [SerializeField]
    private float openDuration = 0.5f;

    private bool _isOpen;
    private Transform _playerTransform;
    /// <summary>
    /// Closed pose that MarkOpened and ResetDoor both derive their rotations from, so an instant
    /// open always lands exactly 90 degrees from it.
    /// </summary>
    private Quaternion _closedRot;

    public bool IsOpen => _isOpen;

    private void Awake()
    {
        if (doorTransform != null)
        {
            // Captured in Awake, which runs before any Start in the scene, so a save loaded from
            // another object's Start cannot change the pose before it is recorded.
            _closedRot = doorTransform.localRotation;
        }
    }

    private void Start()
    {
        // Looked up only once; if no controller is registered at this point, _playerTransform
        // stays null and Update returns early for the life of this door.
        ThirdPersonController controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller != null)
        {
            _playerTransform = controller.transform;
        }

        if (hintCanvas)
        {
            hintCanvas.SetActive(false);
        }

        if (noKeyHintCanvas)
        {
            noKeyHintCanvas.SetActive(false);
        }
    }

    private void Update()
    {
        if (_isOpen)
        {
            return;
        }

        if (_playerTransform == null)
        {
            return;
        }

        // Не открываем дверь, если управление игроком отключено (например, в бою)
        ThirdPersonController controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (controller == null || !controller.enabled)
        {
            if (hintCanvas)
            {
                hintCanvas.SetActive(false);
            }

            if (noKeyHintCanvas)
            {
                noKeyHintCanvas.SetActive(false);
            }

            return;
        }

        // A full 3D distance, so a height difference between door and player also counts toward
        // the radius.
        float distance = Vector3.Distance(transform.position, _playerTransform.position);
        bool inRange = distance <= interactRadius;
        bool hasKey = KeyStorage.HasKey;

        if (hintCanvas)
        {
            // At most one hint is visible at a time: in range with the key shows hintCanvas, in
            // range without it shows noKeyHintCanvas, and out of range hides both.
            hintCanvas.SetActive(inRange && hasKey);
            if (inRange && hasKey && Camera.main != null)
            {
                // LookAt turns the canvas's forward axis toward the camera every frame while the
                // hint is shown.
                hintCanvas.transform.LookAt(Camera.main.transform);
            }
        }

        if (noKeyHintCanvas)
        {
            noKeyHintCanvas.SetActive(inRange && !hasKey);
            if (inRange && !hasKey && Camera.main != null)
            {
                noKeyHintCanvas.transform.LookAt(Camera.main.transform);
            }
        }

        // wasPressedThisFrame is true for one frame per press; Keyboard.current is null when no
        // keyboard is connected.
        if (inRange && hasKey && Keyboard.current != null && Keyboard.current.eKey.wasPressedThisFrame)
        {
            OpenDoor();
        }
    }

    private void OpenDoor()
    {
        // Set before the coroutine starts, so Update returns early from the next frame and a
        // second E press cannot start another animation.
        _isOpen = true;

        if (hintCanvas)
        {
            hintCanvas.SetActive(false);
        }

        if (noKeyHintCanvas)
        {
            noKeyHintCanvas.SetActive(false);
        }

        StartCoroutine(OpenAnimation());
    }

    private System.Collections.IEnumerator OpenAnimation()
    {
        if (doorTransform == null)
        {
            yield break;
        }

        Quaternion startRot = doorTransform.localRotation;
        // The target is relative to the current rotation rather than _closedRot; starting from the
        // closed pose, it matches the angle MarkOpened uses.
        Quaternion endRot = startRot * Quaternion.Euler(0f, 90f, 0f);
        float elapsed = 0f;

        while (elapsed < openDuration)
        {
            elapsed += Time.deltaTime;
            // With openDuration 0.5, after 0.25 s t is 0.5 and the eased value is 0.875, so most
            // of the turn happens early.
            float t = Mathf.Clamp01(elapsed / openDuration);
            float eased = EaseOutCubic(t);
            doorTransform.localRotation = Quaternion.Lerp(startRot, endRot, eased);
            yield return null;
        }

        // Sets the exact end rotation; when openDuration is 0 or less, the loop never runs and
        // this line alone opens the door.
        doorTransform.localRotation = endRot;
    }

    /// <summary>
    /// Мгновенно открывает дверь без анимации — используется при загрузке сохранения.
    /// </summary>
    public void MarkOpened()
    {
        _isOpen = true;

        if (hintCanvas)
        {
            hintCanvas.SetActive(false);
        }

        if (noKeyHintCanvas)
        {
            noKeyHintCanvas.SetActive(false);
        }

        if (doorTransform != null)
        {
            doorTransform.localRotation = _closedRot * Quaternion.Euler(0f, 90f, 0f);
        }
    }

    /// <summary>
    /// Сбрасывает дверь в закрытое состояние без анимации.
    /// </summary>
    public void ResetDoor()
    {
        // Stops a running OpenAnimation so it cannot keep turning the door after the reset.
        StopAllCoroutines();
        _isOpen = false;

        if (doorTransform != null)
        {
            doorTransform.localRotation = _closedRot;
        }

        if (hintCanvas)
        {
            hintCanvas.SetActive(false);
        }

        if (noKeyHintCanvas)
        {
            noKeyHintCanvas.SetActive(false);
        }
    }

    private static float EaseOutCubic(float t)
    {
        // Examples: t=0 gives 0, t=0.5 gives 0.875, t=1 gives 1.
        return 1f - Mathf.Pow(1f - t, 3f);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, interactRadius);
    }
}
