/*
 * Fills an inventory card's icon, name and short active/passive badge from a SkillData. It also
 * copies the name, the full category word and the description into the card's
 * InheritanceTooltipTrigger when one is present.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventorySkillCardView : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI skillName;
    public TextMeshProUGUI categoryBadge;

    public void Initialize(SkillData skill)
    {
        // Each UI reference is optional, and unassigned ones are skipped.
        if (icon) 
            icon.sprite = skill.icon;
        
        if (skillName)
            skillName.text = skill.skillName;
        
        if (categoryBadge) 
            categoryBadge.text = skill.IsActive ? "Акт." : "Пас.";

        InheritanceTooltipTrigger trigger = GetComponent<InheritanceTooltipTrigger>();
        
        if (trigger != null)
        {
            trigger.SkillName = skill.skillName;
            trigger.Category = skill.IsActive ? "Активный" : "Пассивный";
            trigger.Description = skill.description;
        }
    }
}
