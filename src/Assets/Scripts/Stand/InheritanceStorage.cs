/*
 * Singleton kept across scene loads that holds the pool of skills eligible for inheritance and the
 * current pick from it. Skills enter the pool from the player's loadout or from saved names,
 * without duplicates either way. TrySelect and Deselect edit the pick, and CanConfirm decides when
 * it is complete. ApplyToPlayer equips the picked skills and empties the pick.
 */
using System.Collections.Generic;
using UnityEngine;

public class InheritanceStorage : MonoBehaviour
{
    public const int MaxSelection = 2;

    public static InheritanceStorage Instance { get; private set; }

    public List<SkillData> AliveSkillList { get; private set; } = new();
    public List<SkillData> SelectedInheritance { get; private set; } = new();

    private void Awake()
    {
        // A later instance, such as one in a reloaded scene, destroys its own object so the first
        // one stays.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void CollectSkillsFromPlayer(PlayerBattleEntity player)
    {
        foreach (SkillData skill in player.skillLoadout.GetAll())
        {
            // Repeated collection merges into the pool instead of duplicating entries.
            if (!AliveSkillList.Contains(skill))
                AliveSkillList.Add(skill);
        }
    }

    public void Clear()
    {
        AliveSkillList.Clear();
        SelectedInheritance.Clear();
    }

    public void LoadFromSave(string[] aliveSkillNames, SkillDatabase db)
    {
        // Only the pool is replaced; SelectedInheritance is left as it is.
        AliveSkillList.Clear();

        foreach (string name in aliveSkillNames)
        {
            SkillData skill = db.Find(name);

            // Names for which Find returns null are skipped.
            if (skill != null && !AliveSkillList.Contains(skill))
                AliveSkillList.Add(skill);
        }
    }

    public bool TrySelect(SkillData skill)
    {
        if (SelectedInheritance.Contains(skill))
            return false;

        if (SelectedInheritance.Count >= MaxSelection)
            return false;

        // Only skills already in the pool may be picked.
        if (!AliveSkillList.Contains(skill))
            return false;

        SelectedInheritance.Add(skill);
        return true;
    }

    public void Deselect(SkillData skill)
    {
        SelectedInheritance.Remove(skill);
    }

    public bool IsSelected(SkillData skill)
    {
        return SelectedInheritance.Contains(skill);
    }

    public bool CanConfirm()
    {
        // Complete when MaxSelection skills are picked, or when a smaller pool is entirely picked;
        // an empty pool counts as complete with nothing picked.
        return SelectedInheritance.Count == MaxSelection ||
               SelectedInheritance.Count == AliveSkillList.Count;
    }

    public void ApplyToPlayer(PlayerBattleEntity player)
    {
        foreach (SkillData skill in SelectedInheritance)
            player.skillLoadout.Equip(skill);

        SelectedInheritance.Clear();
    }
}
