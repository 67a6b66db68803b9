/*
 * Drives a third-person character that moves with the keyboard and looks with the mouse. Each
 * frame, Update runs the ground check, mouse look, movement, fall animation and camera placement
 * in that order. The ground check resets vertical velocity before Move adds gravity, and the
 * camera is placed last so it uses this frame's yaw, pitch and position. Yaw is shared state:
 * mouse input writes it, Move eases the body toward it and moves relative to it, and
 * PositionCamera orbits with it. Awake locks the cursor and registers the component with the
 * service locator.
 */
using UnityEngine;
using UnityEngine.InputSystem;

// Движение: ← → — вбок, ↑ ↓ — вперёд/назад.
// Камера вращается только мышью.
// Персонаж стоит как столб — движется только когда нажата клавиша.
[RequireComponent(typeof(CharacterController))]
public class ThirdPersonController : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField] private float walkSpeed = 4f;
    [SerializeField] private float gravity = -20f;

    [Header("Ground Check")]
    [SerializeField] private Transform groundCheck;
    [SerializeField] private float groundRadius = 0.3f;
    [SerializeField] private LayerMask groundMask;

    [Header("Camera")]
    [SerializeField] private float mouseSensitivity = 0.15f;
    [SerializeField] private float minPitch = -40f;
    [SerializeField] private float maxPitch = 70f;
    [SerializeField] private Transform cameraTarget;
    [SerializeField] private float cameraDistance = 4f;
    [SerializeField] private LayerMask cameraCollisionMask;
    [SerializeField] private float cameraCollisionRadius = 0.2f;
    [SerializeField] private float cameraCollisionOffset = 0.1f;
    [SerializeField] private float cameraZoomInSpeed = 20f;
    [SerializeField] private float cameraZoomOutSpeed = 5f;

    [Header("Rotation")]
    [SerializeField] private float rotationSmoothTime = 0.1f;

    [Header("Animation")]
    [SerializeField] private float animSmoothSpeed = 10f;
    [SerializeField] private float turnAnimSmoothSpeed = 5f;
    [SerializeField] private float fallThresholdTime = 0.15f;

    private CharacterController _cc;
    private Camera _cam;
    private Animator _animator;

    /// <summary>
    /// Speed along Y in units per second. Gravity accumulates into it, and GroundCheck pins it at
    /// -2 while grounded.
    /// </summary>
    private float _verticalVelocity;
    private bool _isGrounded;
    private bool _isFalling;
    private float _airTime;

    /// <summary>
    /// Target heading in degrees from mouse input. The body lags behind it through SmoothDampAngle.
    /// </summary>
    private float _yaw;
    private float _pitch;
    /// <summary>
    /// SmoothDampAngle's velocity state, carried from frame to frame.
    /// </summary>
    private float _rotationVelocity;

    private Vector2 _animInput;
    /// <summary>
    /// Body yaw from the previous frame, used to measure turning speed for the turn animation.
    /// </summary>
    private float _prevYaw;
    private float _animTurnSpeed;
    /// <summary>
    /// Camera distance eased toward the collision-limited target each frame.
    /// </summary>
    private float _currentCameraDistance;

    // =========================================================
    private void Awake()
    {
        _cc = GetComponent<CharacterController>();
        _cam = Camera.main;
        _animator = GetComponentInChildren<Animator>();

        // The target yaw starts at the spawn heading so the body doesn't swing round on the first
        // frame.
        _yaw = transform.eulerAngles.y;
        _prevYaw = _yaw;
        _currentCameraDistance = cameraDistance;

        // Locking the cursor also enables mouse look, because RotateCamera ignores input while the
        // cursor is unlocked.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        ServiceLocator.Instance.RegisterService(this);
    }
    
    private void OnDestroy() => ServiceLocator.Instance.UnregisterService<ThirdPersonController>();

    // Sync yaw to a given direction.
    public void SetYaw(float yaw)
    {
        _yaw   = yaw;
        _prevYaw = yaw; // prevent huge deltaAngle spike on next Move frame
        transform.rotation = Quaternion.Euler(0f, yaw, 0f);
    }

    // =========================================================
    private void Update()
    {
        GroundCheck();
        RotateCamera();
        Move();
        UpdateFallAnimation();
        PositionCamera();
    }

    private void GroundCheck()
    {
        _isGrounded = Physics.CheckSphere(groundCheck.position, groundRadius, groundMask, QueryTriggerInteraction.Ignore);
        // This applies only when moving down, so an upward velocity is not cancelled. The small
        // negative value keeps the controller pressed into the ground instead of letting gravity
        // pile up.
        if (_isGrounded && _verticalVelocity < 0f)
            _verticalVelocity = -2f;
    }

    private void RotateCamera()
    {
        if (Mouse.current == null) return;

        if (Cursor.lockState != CursorLockMode.Locked) return;

        Vector2 mouseDelta = Mouse.current.delta.ReadValue();
        _yaw += mouseDelta.x * mouseSensitivity;
        _pitch -= mouseDelta.y * mouseSensitivity;
        // Pitch is clamped, but yaw is left unbounded and can grow past 360.
        _pitch = Mathf.Clamp(_pitch, minPitch, maxPitch);
    }

    private void Move()
    {
        if (Keyboard.current == null) return;

        float turn = 0f;
        float forward = 0f;

        // Despite its name, turn is the sideways axis. A and D strafe relative to yaw rather than
        // rotate the body, and opposing keys cancel to 0.
        if (Keyboard.current.dKey.isPressed || Keyboard.current.rightArrowKey.isPressed) turn++;
        if (Keyboard.current.aKey.isPressed || Keyboard.current.leftArrowKey.isPressed)  turn--;
        if (Keyboard.current.wKey.isPressed || Keyboard.current.upArrowKey.isPressed)    forward++;
        if (Keyboard.current.sKey.isPressed || Keyboard.current.downArrowKey.isPressed)  forward--;

        Vector2 inputDir = new Vector2(turn, forward);
        // Any key gives sqrMagnitude 1 or 2, so the threshold only screens out no input.
        bool hasInput = inputDir.sqrMagnitude > 0.01f;

        // Gravity is added every frame, grounded or not. After GroundCheck sets -2, at 60 fps and
        // default gravity this becomes about -2.33.
        _verticalVelocity += gravity * Time.deltaTime;

        _animator.SetBool("hasInput", hasInput);

        // --- ANIMATION: turnSpeed ---
        // Turn-in-place animation follows actual turning.
        float newYaw = Mathf.SmoothDampAngle(transform.eulerAngles.y, _yaw, ref _rotationVelocity, rotationSmoothTime);
        transform.rotation = Quaternion.Euler(0f, newYaw, 0f);

        // Degrees per second of actual body turning. DeltaAngle wraps, so going from 359 to 1
        // counts as +2, not -358.
        float actualYawSpeed = Mathf.DeltaAngle(_prevYaw, newYaw) / Time.deltaTime;
        _prevYaw = newYaw;

        // turnSpeed drives turn-in-place animation only while standing still.
        // Pass 0 to avoid conflicting with the walk/run direction animations.
        float targetTurnSpeed = hasInput ? 0f : actualYawSpeed;

        // Frame-rate-scaled easing toward the target, so the turn animation fades in and out
        // instead of snapping.
        _animTurnSpeed = Mathf.Lerp(_animTurnSpeed, targetTurnSpeed, turnAnimSmoothSpeed * Time.deltaTime);
        _animator.SetFloat("turnSpeed", _animTurnSpeed);

        // --- MOVEMENT & ANIMATION: moveX / moveY ---
        if (hasInput)
        {
            // Вычисляем мировое направление движения относительно текущего горизонтального yaw
            Vector3 forwardDir = Quaternion.Euler(0, _yaw, 0) * Vector3.forward;
            Vector3 rightDir = Quaternion.Euler(0, _yaw, 0) * Vector3.right;

            // Учитываем раздельную деградацию по осям X и Y (чтобы по диагонали не было 1.4 скорости)
            Vector3 moveDir = (forwardDir * inputDir.normalized.y + rightDir * inputDir.normalized.x).normalized;

            _cc.Move(moveDir * (walkSpeed * Time.deltaTime));
        }

        // Animator inputs move linearly at animSmoothSpeed per second, so 0 to 1 takes 0.1 s at
        // the default of 10.
        _animInput = Vector2.MoveTowards(_animInput, inputDir, animSmoothSpeed * Time.deltaTime);
        _animator.SetFloat("moveX", _animInput.x);
        _animator.SetFloat("moveY", _animInput.y);

        // Vertical motion is applied even with no key pressed, so gravity and ground contact still
        // act while standing.
        _cc.Move(new Vector3(0f, _verticalVelocity, 0f) * Time.deltaTime);
    }

    private void UpdateFallAnimation()
    {
        if (!_isGrounded)
        {
            _airTime += Time.deltaTime;

            // The fall state needs both more than fallThresholdTime in the air and downward speed
            // below -1. Brief ungrounded frames therefore don't trigger it.
            if (!_isFalling && _airTime > fallThresholdTime && _verticalVelocity < -1f)
            {
                _isFalling = true;
                _animator.SetBool("isFalling", true);
            }
        }
        else
        {
            if (_isFalling)
            {
                _isFalling = false;
                _animator.SetBool("isFalling", false);
                // Land fires only after a fall state was entered, not on every touchdown.
                _animator.SetTrigger("Land");
            }

            _airTime = 0f;
        }
    }

    private void PositionCamera()
    {
        if (!_cam || !cameraTarget) return;

        Quaternion rot = Quaternion.Euler(_pitch, _yaw, 0f);
        Vector3 target = cameraTarget.position;
        // The offset points backwards from the look rotation, so positive pitch places the camera
        // behind and above the target.
        Vector3 dir = rot * -Vector3.forward;
        float targetDist = cameraDistance;

        // A sphere is swept from the target out to full distance. A hit pulls the camera in to
        // just short of the obstacle: a hit at 3 with offset 0.1 gives 2.9.
        if (Physics.SphereCast(target, cameraCollisionRadius, dir, out RaycastHit hit, cameraDistance, cameraCollisionMask, QueryTriggerInteraction.Ignore))
        {
            targetDist = Mathf.Max(0f, hit.distance - cameraCollisionOffset);
        }
        else if (Physics.CheckSphere(target + dir * cameraDistance, cameraCollisionRadius, cameraCollisionMask, QueryTriggerInteraction.Ignore))
        {
            // Nothing was hit along the sweep, but the end point overlaps geometry, so the target
            // distance collapses to the target.
            targetDist = 0f;
        }

        // Zooming in uses the faster speed, so the camera moves in front of walls quickly and
        // drifts back out slowly.
        float zoomSpeed = targetDist < _currentCameraDistance ? cameraZoomInSpeed : cameraZoomOutSpeed;
        _currentCameraDistance = Mathf.Lerp(_currentCameraDistance, targetDist, zoomSpeed * Time.deltaTime);

        _cam.transform.position = target + dir * _currentCameraDistance;
        _cam.transform.rotation = rot;
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the ground-check sphere in the editor when selected, so groundRadius can be tuned
        // visually.
        if (groundCheck)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(groundCheck.position, groundRadius);
        }
    }
}
