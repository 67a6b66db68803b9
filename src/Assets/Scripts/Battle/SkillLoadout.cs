using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class SkillLoadout
{
    [Range(4, 6)] public int maxSlots = 4;

    [SerializeField] private List<SkillData> _slots = new();

    // ---- Slot operations ---------------------------------------- //

    /// <summary>Equips skill into first empty slot.</summary>
    public int Equip(SkillData skill)
    {
        if (skill == null || !skill.IsValid()) return -1;
        // A skill already in any slot is rejected, so this method never puts one skill into two
        // slots.
        if (_slots.Contains(skill)) return -1;

        while (_slots.Count < maxSlots) _slots.Add(null);

        // Slots are first padded with nulls up to maxSlots, so the first null is the first free
        // slot; -1 means every slot is taken.
        int index = _slots.IndexOf(null);
        if (index < 0) return -1;

        _slots[index] = skill;
        return index;
    }

    /// <summary>
    /// Equips skill into a specific slot. Returns the previously equipped skill (or null if none).
    /// </summary>
    public SkillData EquipAt(int slotIndex, SkillData skill)
    {
        while (_slots.Count <= slotIndex) _slots.Add(null);

        SkillData previous = _slots[slotIndex];
        _slots[slotIndex] = skill;
        return previous;
    }

    /// <summary>Removes a specific skill from any slot it occupies.</summary>
    public bool Unequip(SkillData skill)
    {
        // Clears only the first slot holding this skill.
        int index = _slots.IndexOf(skill);
        if (index < 0) return false;
        _slots[index] = null;
        return true;
    }

    /// <summary>Removes the skill from a specific slot index.</summary>
    public void UnequipAt(int slotIndex)
    {
        if (slotIndex < _slots.Count)
            _slots[slotIndex] = null;
    }

    public bool IsEquipped(SkillData skill) => _slots.Contains(skill);

    /// <summary>
    /// Indices past the end of the list read as an empty slot.
    /// </summary>
    public SkillData GetAt(int index) => index < _slots.Count ? _slots[index] : null;

    public int SlotCount  => maxSlots;

    /// <summary>
    /// Skips empty slots and skills whose payload is missing, so callers never get a null card or
    /// passive data.
    /// </summary>
    public IEnumerable<SkillData>      GetAll()         => _slots.Where(s => s != null && s.IsValid());
    public IEnumerable<CardData>       GetActiveCards() => GetAll().Where(s => s.IsActive).Select(s => s.cardData);
    public IEnumerable<PassiveSkillData> GetPassives()  => GetAll().Where(s => s.IsPassive).Select(s => s.passiveData);
    /// <summary>
    /// Counts occupied entries, including invalid skills, against maxSlots; e.g. 4 slots with 1
    /// equipped gives 3.
    /// </summary>
    public int FreeSlots                                 => maxSlots - _slots.Count(s => s != null);
}
