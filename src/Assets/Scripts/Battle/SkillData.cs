/*
 * Defines a skill asset, made from the editor menu, that is either active or passive. An active
 * skill carries a card and a passive skill carries stat data. Helpers report the category and
 * check that the matching payload is assigned.
 */
using UnityEngine;

public enum SkillCategory
{
    Active,   // — добавляется в пул как карта
    Passive   // — модификатор статов, всегда действует
}

[CreateAssetMenu(menuName = "Battle/Skill")]
public class SkillData : ScriptableObject
{
    [Header("Info")]
    public string      skillName;
    [TextArea] public string description;
    public Sprite      icon;

    [Header("Category")]
    public SkillCategory category;

    [Header("Active — заполнить если category = Active")]
    [Tooltip("Карта, которая гарантированно добавляется в пул на каждый раунд")]
    public CardData cardData;

    [Header("Passive — заполнить если category = Passive")]
    public PassiveSkillData passiveData;

    // ---- Helpers ------------------------------------------------ //
    public bool IsActive  => category == SkillCategory.Active;
    public bool IsPassive => category == SkillCategory.Passive;

    /// <summary>
    /// Only the payload for the skill's own category counts, so a passive skill with a card but no
    /// passive data is invalid. Any other enum value returns false.
    /// </summary>
    public bool IsValid()
    {
        if (IsActive)  return cardData    != null;
        if (IsPassive) return passiveData != null;
        return false;
    }
}
