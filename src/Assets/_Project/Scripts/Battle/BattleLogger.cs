/*
 * Writes battle progress to the Unity console using rich-text tags for bold and colour. It
 * registers itself with the ServiceLocator while alive. StartListening subscribes six handlers to
 * a bus, and StopListening on the same instance detaches them.
 */
using UnityEngine;

public class BattleLogger : MonoBehaviour
{
    private BattleEventBus _bus;

    private void Awake()
    {
        ServiceLocator.Instance.RegisterService(this);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<BattleLogger>();
    }

    // ------------------------------------------------------------------ Public API ---

    public void StartListening(BattleEventBus bus)
    {
        // Only the last bus is kept. Calling this twice without StopListening leaves the earlier
        // subscriptions in place, and on the same bus every handler then runs twice.
        _bus = bus;
        _bus.Subscribe<RoundStartEvent>(OnRoundStart);
        _bus.Subscribe<RoundEndEvent>(OnRoundEnd);
        _bus.Subscribe<CardUsedEvent>(OnCardUsed);
        _bus.Subscribe<DamagedEvent>(OnDamaged);
        _bus.Subscribe<LowHPEvent>(OnLowHP);
        _bus.Subscribe<KillEvent>(OnKill);
    }

    public void StopListening()
    {
        // Does nothing if StartListening never ran. _bus is kept afterwards, so a second call just
        // repeats the removals.
        if (_bus == null) return;
        _bus.Unsubscribe<RoundStartEvent>(OnRoundStart);
        _bus.Unsubscribe<RoundEndEvent>(OnRoundEnd);
        _bus.Unsubscribe<CardUsedEvent>(OnCardUsed);
        _bus.Unsubscribe<DamagedEvent>(OnDamaged);
        _bus.Unsubscribe<LowHPEvent>(OnLowHP);
        _bus.Unsubscribe<KillEvent>(OnKill);
    }

    // ------------------------------------------------------------------ Handlers ---

    private void OnRoundStart(RoundStartEvent e)
    {
        Debug.Log($"<b>━━━ РАУНД {e.Round} ━━━</b>");
    }

    private void OnRoundEnd(RoundEndEvent e)
    {
        Debug.Log($"<b>━━━ РАУНД {e.Round} ЗАВЕРШЁН ━━━</b>");
    }

    private void OnCardUsed(CardUsedEvent e)
    {
        string user = Name(e.User);
        string card = e.Card.cardName;
        string type = e.Card.cardType.ToString();
        // Stamina is read from the entity when the event is handled, since the event itself
        // carries no stamina value.
        int stam = e.User.currentStamina;
        // Step is shown 1-based, so step 0 prints as [1].
        Debug.Log($"  [{e.Step + 1}] {user} → <color=cyan>{card}</color> ({type}) | стамина: {stam}");
    }

    private void OnDamaged(DamagedEvent e)
    {
        string target = Name(e.Target);
        string source = e.Source != null ? Name(e.Source) : "?";
        // TakeDamage raises this event after lowering HP, so the printed HP already includes the
        // hit.
        int hp = e.Target.currentHP;
        int max = e.Target.EffectiveMaxHP;
        Debug.Log($"       <color=red>-{e.Amount} HP</color> → {target} ({hp}/{max} HP) от {source}");
    }

    private void OnLowHP(LowHPEvent e)
    {
        // For example, 0.254 prints as 25%.
        int pct = Mathf.RoundToInt(e.HPPercent * 100);
        Debug.LogWarning($"  ⚠ {Name(e.Entity)} критически ранен! HP: {pct}%");
    }

    private void OnKill(KillEvent e)
    {
        Debug.Log($"  <color=yellow>☠ {Name(e.Victim)} повержен! (от {Name(e.Killer)})</color>");
    }

    /// <summary>
    /// Null prints "?", the player prints a fixed label, and any other entity prints its GameObject
    /// name.
    /// </summary>
    private static string Name(BattleEntity e) =>
        e == null ? "?" : e is PlayerBattleEntity ? "Игрок" : e.gameObject.name;
}
