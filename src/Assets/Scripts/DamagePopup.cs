/*
 * Shows floating text that removes itself. Play shows a damage number and PlayLabel shows colored
 * text at 70% font size; both then run the same animation, which rises, faces along the camera's
 * direction, fades, and destroys the object when the duration ends.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Летящий вверх текст урона над персонажем.
/// Вешается на prefab со TextMeshPro и WorldCanvas.
/// </summary>
[RequireComponent(typeof(TextMeshPro))]
public class DamagePopup : MonoBehaviour
{
    [Header("Animation")]
    [SerializeField] private float duration   = 1f;
    [SerializeField] private float riseHeight = 1.5f;
    [SerializeField] private float riseSpeed  = 1.2f;

    [Header("Style")]
    [SerializeField] private Color damageColor = Color.red;
    [SerializeField] private float fontSize    = 5f;

    private TextMeshPro _tmp;
    private Camera      _camera;

    private void Awake()
    {
        _tmp    = GetComponent<TextMeshPro>();
        // Cached once; if there is no main camera at this point, the popup never turns.
        _camera = Camera.main;
    }

    public void Play(int amount)
    {
        _tmp.text     = amount.ToString();
        _tmp.color    = damageColor;
        _tmp.fontSize = fontSize;

        StartCoroutine(Animate());
    }

    public void PlayLabel(string text, Color color)
    {
        _tmp.text     = text;
        _tmp.color    = color;
        _tmp.fontSize = fontSize * 0.7f;

        StartCoroutine(Animate());
    }

    private IEnumerator Animate()
    {
        Vector3 startPos = transform.position;
        float   elapsed  = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);

            // Ease-out rise: with defaults at t = 0.5, 1 − 0.5^1.2 ≈ 0.565 of 1.5, about 0.85
            // units up.
            float risePos = riseHeight * (1f - Mathf.Pow(1f - t, riseSpeed));
            transform.position = startPos + Vector3.up * risePos;

            // Copies the camera's forward direction rather than looking at the camera, so all
            // popups stay parallel to the view.
            if (_camera != null)
                transform.forward = _camera.transform.forward;

            // Fully opaque for the first half, then linear to zero: t = 0.75 gives alpha 0.5.
            float alpha = t < 0.5f ? 1f : 1f - (t - 0.5f) * 2f;
            Color c = _tmp.color;
            c.a = alpha;
            _tmp.color = c;

            yield return null;
        }

        // Each popup instance is one-shot; the object is gone after its first animation.
        Destroy(gameObject);
    }
}
