/*
 * Spawns damage popups above battle entities. StartListening subscribes OnDamaged to a
 * BattleEventBus, and each DamagedEvent instantiates the popup prefab above its target and plays
 * the amount. SpawnLabel does the same for any text when called directly. The component registers
 * itself in the ServiceLocator, and StopListening unsubscribes from the bus last passed in.
 */
using UnityEngine;

/// <summary>
/// Слушает DamagedEvent через EventBus и спавнит попап урона над целью.
/// Повесь на пустой GameObject в сцене и назначь prefab попапа.
/// </summary>
public class DamagePopupSpawner : MonoBehaviour
{
    [Tooltip("Смещение спавна относительно позиции персонажа (обычно чуть выше головы)")]
    [SerializeField] private Vector3 spawnOffset = new Vector3(0f, 2f, 0f);

    [SerializeField] private GameObject popupPrefab;

    /// <summary>
    /// Stored so StopListening can unsubscribe from the same bus; it stays null until
    /// StartListening, which makes StopListening a no-op.
    /// </summary>
    private BattleEventBus _bus;

    private void Awake()
    {
        ServiceLocator.Instance.RegisterService<DamagePopupSpawner>(this);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<DamagePopupSpawner>();
    }

    public void StartListening(BattleEventBus bus)
    {
        _bus = bus;
        _bus.Subscribe<DamagedEvent>(OnDamaged);
    }

    public void StopListening()
    {
        _bus?.Unsubscribe<DamagedEvent>(OnDamaged);
    }

    /// <summary>
    /// Показывает текст над целью (например "DODGE", "COUNTER", "CRIT").
    /// </summary>
    public void SpawnLabel(BattleEntity target, string text, Color? color = null)
    {
        // A missing prefab or target returns silently here, unlike OnDamaged, which logs.
        if (popupPrefab == null || target == null) return;

        Vector3 pos = target.transform.position + spawnOffset;
        // Random horizontal jitter of up to 0.3 units keeps popups for the same target from
        // landing exactly on top of each other.
        pos.x += Random.Range(-0.3f, 0.3f);

        var go    = Object.Instantiate(popupPrefab, pos, Quaternion.identity);
        var popup = go.GetComponent<DamagePopup>();
        // Falls back to yellow when no color is given.
        popup?.PlayLabel(text, color ?? Color.yellow);
    }

    private void OnDamaged(DamagedEvent e)
    {
        if (popupPrefab == null)
        {
            Debug.LogError("[DamagePopupSpawner] popupPrefab не назначен!");
            return;
        }

        if (e.Target == null)
        {
            Debug.LogWarning("[DamagePopupSpawner] e.Target == null");
            return;
        }

        Debug.Log($"[DamagePopupSpawner] Спавн попапа -{e.Amount} над {e.Target.gameObject.name} @ {e.Target.transform.position + spawnOffset}");

        Vector3 pos = e.Target.transform.position + spawnOffset;
        pos.x += Random.Range(-0.3f, 0.3f);

        var go = Instantiate(popupPrefab, pos, Quaternion.identity);
        var popup = go.GetComponent<DamagePopup>();

        if (popup == null)
        {
            Debug.LogError("[DamagePopupSpawner] На prefab нет компонента DamagePopup!");
            return;
        }

        // The popup shows the event amount as a plain integer; the minus sign appears only in the
        // log above.
        popup.Play(e.Amount);
    }
}
