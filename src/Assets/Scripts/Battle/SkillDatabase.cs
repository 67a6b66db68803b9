/*
 * Holds skill assets and finds one by its asset object name, not skillName. Null entries are
 * skipped and the first match wins, or null if none.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Battle/Skill Database")]
public class SkillDatabase : ScriptableObject
{
    public SkillData[] allSkills;

    public SkillData Find(string skillName)
    {
        foreach (var s in allSkills)
            if (s != null && s.name == skillName) return s;
        return null;
    }
}
