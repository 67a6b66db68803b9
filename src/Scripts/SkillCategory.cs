public enum SkillCategory
{
    Active,
    Passive
}
