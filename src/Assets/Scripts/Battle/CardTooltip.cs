/*
 * A single description panel that follows the mouse. Awake registers the instance and hides the
 * panel, and Show fills the text and places it. Update repositions the panel only while the mouse
 * moves, converting the screen point into canvas space and clamping it inside the canvas.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Singleton tooltip, который следует за курсором.
/// Вешается на панель-подсказку внутри Canvas и отображается
/// при наведении на карту.
/// </summary>
public class CardTooltip : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private RectTransform panel;
    [SerializeField] private Vector2 offset = new Vector2(10f, -10f);

    public static CardTooltip Instance { get; private set; }

    private RectTransform _canvasRect;

    private void Awake()
    {
        // Deactivating here also stops Update until Show runs.
        Instance = this;
        gameObject.SetActive(false);
        _canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
    }

    public void Show(string description)
    {
        descriptionText.text = description;
        gameObject.SetActive(true);
        UpdatePosition();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!gameObject.activeSelf) return;
        if (Mouse.current.delta.ReadValue() != Vector2.zero)
            UpdatePosition();
    }

    private void UpdatePosition()
    {
        // Экранные → локальные координаты canvas
        Vector2 localPoint;
        // The null camera suits a Screen Space Overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            _canvasRect,
            Mouse.current.position.ReadValue(),
            null,
            out localPoint);

        // The default offset (10, -10) places the panel right of and below the cursor.
        panel.localPosition = localPoint + offset;

        // Клампим чтобы не уходило за края Canvas
        ClampToCanvas();
    }

    private void ClampToCanvas()
    {
        // Bounds treat both rects as centred: a 1920-wide canvas and a 400-wide panel keep x
        // within -760..760.
        Vector2 canvasSize = _canvasRect.sizeDelta;
        Vector2 panelSize  = panel.sizeDelta;

        Vector2 pos = panel.localPosition;
        pos.x = Mathf.Clamp(pos.x, -canvasSize.x / 2 + panelSize.x / 2,
                                    canvasSize.x / 2 - panelSize.x / 2);
        pos.y = Mathf.Clamp(pos.y, -canvasSize.y / 2 + panelSize.y / 2,
                                    canvasSize.y / 2 - panelSize.y / 2);
        panel.localPosition = pos;
    }
}
