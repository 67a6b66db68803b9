using UnityEngine;

/// <summary>
/// EnemyBattleEntity для последнего босса — Дракона.
/// Восстанавливает текущее HP из сохранения после инициализации боя.
/// </summary>
public class DragonBattleEntity : EnemyBattleEntity
{
    public override void Initialize(BattleEventBus bus)
    {
        // Only a value strictly between 0 and EffectiveMaxHP is restored. A value of 0 or full HP
        // keeps what base.Initialize set.
        int savedHP = currentHP; // HP загруженный из сохранения
        base.Initialize(bus);

        if (savedHP > 0 && savedHP < EffectiveMaxHP)
        {
            currentHP = Mathf.Min(savedHP, EffectiveMaxHP);
            NotifyHealthChanged();
        }
    }
}
