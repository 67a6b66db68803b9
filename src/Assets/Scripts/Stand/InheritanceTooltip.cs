/*
 * Tooltip panel for skill cards that follows the mouse and stays inside its canvas. Awake stores
 * the shared Instance and hides the panel. Show fills the texts and then activates and positions
 * it. Update repositions it only when the mouse moves. UpdatePosition converts the screen point
 * into canvas-local space and adds offset, then ClampToCanvas keeps the panel inside the canvas.
 */
using TMPro;
using UnityEngine;

public class InheritanceTooltip : MonoBehaviour
{
    public static InheritanceTooltip Instance { get; private set; }

    [SerializeField] private TextMeshProUGUI skillNameText;
    [SerializeField] private TextMeshProUGUI categoryText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private RectTransform panel;
    [SerializeField] private Vector2 offset = new(12f, -12f);

    private RectTransform _canvasRect;
    private Vector2 _lastMousePos;

    private void Awake()
    {
        // The last instance to run Awake becomes Instance, replacing any earlier one.
        Instance = this;

        // Needs a Canvas among the parents; all positions are measured in that canvas's rect.
        _canvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();

        gameObject.SetActive(false);
    }

    public void Show(string skillName, string category, string description)
    {
        if (skillNameText)
            skillNameText.text = skillName;

        if (categoryText)
            categoryText.text = category;

        if (descriptionText)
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
        if (!gameObject.activeSelf)
            return;

        Vector2 mousePos = Input.mousePosition;

        // Skips the conversion when the pointer has not moved since the last reposition.
        if (mousePos == _lastMousePos)
            return;

        _lastMousePos = mousePos;

        UpdatePosition();
    }

    private void UpdatePosition()
    {
        // A null camera treats the point as belonging to a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvasRect, Input.mousePosition, null, out Vector2 localPoint);
        panel.localPosition = localPoint + offset;

        ClampToCanvas();
    }

    private void ClampToCanvas()
    {
        Vector2 canvasSize = _canvasRect.sizeDelta;
        Vector2 panelSize = panel.sizeDelta;
        Vector2 pos = panel.localPosition;

        // The bounds treat both rects as centred: with a canvas 1920 wide and a panel 400 wide, x
        // is held between −760 and 760.
        pos.x = Mathf.Clamp(pos.x, -canvasSize.x / 2f + panelSize.x / 2f, canvasSize.x / 2f - panelSize.x / 2f);
        pos.y = Mathf.Clamp(pos.y, -canvasSize.y / 2f + panelSize.y / 2f, canvasSize.y / 2f - panelSize.y / 2f);

        panel.localPosition = pos;
    }
}
