/*
 * Plays hit and death animation triggers on the BattleEntity on the same object when a battle
 * event names that entity. Awake caches the owner. StartListening subscribes both handlers and
 * keeps the bus so StopListening can unsubscribe them. Until StartListening has been called,
 * StopListening does nothing.
 */
using UnityEngine;

public class HitReactionHandler : MonoBehaviour
{
    [Tooltip("Trigger в Animator для анимации получения урона")]
    public string hitAnimationTrigger = "Hit";

    [Tooltip("Trigger для анимации смерти")]
    public string deathAnimationTrigger = "Death";

    private BattleEntity _owner;
    private BattleEventBus _bus;

    private void Awake()
    {
        _owner = GetComponent<BattleEntity>();
    }

    public void StartListening(BattleEventBus bus)
    {
        _bus = bus;
        _bus.Subscribe<DamagedEvent>(OnDamaged);
        _bus.Subscribe<KillEvent>(OnKill);
    }

    public void StopListening()
    {
        _bus?.Unsubscribe<DamagedEvent>(OnDamaged);
        _bus?.Unsubscribe<KillEvent>(OnKill);
    }

    private void OnDamaged(DamagedEvent e)
    {
        // Damage events whose target is another entity are ignored.
        if (e.Target != _owner) return;
        _owner.PlayReactiveAnimation(hitAnimationTrigger);
    }

    private void OnKill(KillEvent e)
    {
        if (e.Victim != _owner) return;
        _owner.PlayReactiveAnimation(deathAnimationTrigger);
    }
}
