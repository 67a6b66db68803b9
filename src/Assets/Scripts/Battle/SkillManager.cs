/*
 * Keeps the list of skills the player has unlocked and allows equipping only for skills on that
 * list. Equip and unequip requests go to the player entity's skill loadout. The component
 * registers itself with the service locator in Awake. It fetches the player from the battle
 * manager in Start, so loadout and equip calls depend on Start having run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : MonoBehaviour
{
    [SerializeField]
    private List<SkillData> _unlockedSkills = new();

    public IReadOnlyList<SkillData> UnlockedSkills => _unlockedSkills;

    /// <summary>
    /// Starts with an empty handler, so Invoke needs no null check when nobody has subscribed.
    /// </summary>
    public event Action<SkillData> OnSkillUnlocked = _ => { };
    
    private PlayerBattleEntity _player;

    private void Awake() => ServiceLocator.Instance.RegisterService<SkillManager>(this);

    private void Start() => _player = ServiceLocator.Instance.GetService<BattleManager>().playerEntity;

    private void OnDestroy() => ServiceLocator.Instance.UnregisterService<SkillManager>();

    // ---- Unlock -------------------------------------------------- //
    public void UnlockSkill(SkillData skill)
    {
        // Null and repeat unlocks are ignored, so the event fires at most once per skill.
        if (skill == null || _unlockedSkills.Contains(skill)) return;
        _unlockedSkills.Add(skill);
        OnSkillUnlocked.Invoke(skill);
    }

    // ---- Loadout (UI) -------------------------------------------- //
    /// <summary>Returns false if skill is locked or slots are full.</summary>
    public bool TryEquip(SkillData skill)
    {
        if (!_unlockedSkills.Contains(skill)) return false;
        // Equip returns -1 when the skill is invalid, already equipped, or no slot up to maxSlots
        // is free; otherwise it returns the slot index.
        return _player.skillLoadout.Equip(skill) >= 0;
    }

    /// <summary>
    /// Places skill into a specific slot. Returns previous skill (null if slot was empty).
    /// Returns null when skill is not unlocked.
    /// </summary>
    public SkillData EquipAt(int slotIndex, SkillData skill)
    {
        if (!_unlockedSkills.Contains(skill)) return null;
        // Unlike TryEquip, this overwrites whatever the slot holds and grows the slot list to
        // reach slotIndex. It does no validity or duplicate check.
        return _player.skillLoadout.EquipAt(slotIndex, skill);
    }

    public void Unequip(SkillData skill) => _player.skillLoadout.Unequip(skill);
    public void UnequipAt(int slotIndex) => _player.skillLoadout.UnequipAt(slotIndex);

    public bool IsUnlocked(SkillData skill) => _unlockedSkills.Contains(skill);
    public bool IsEquipped(SkillData skill) => _player.skillLoadout.IsEquipped(skill);
    public int  FreeSlots                   => _player.skillLoadout.FreeSlots;
}
