/*
 * Shows one selectable skill in the inheritance menu and toggles it in InheritanceStorage's
 * selection on click. Initialize stores the skill and owning menu, fills the icon, name and
 * tooltip data, and hooks the card's Button. Each click selects or deselects the skill, then asks
 * the menu to refresh every card. RefreshVisual dims and disables unselected cards once the
 * selection is complete.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InheritanceSkillCard : MonoBehaviour
{
    [Header("UI")]
    public Image icon;
    public TextMeshProUGUI skillName;
    public GameObject selectedOverlay;

    private SkillData _skill;
    private InheritanceMenuUI _menu;
    private Button _button;

    public void Initialize(SkillData skill, InheritanceMenuUI menu)
    {
        _skill = skill;
        _menu = menu;
        _button = GetComponent<Button>();

        if (icon)
            icon.sprite = skill.icon;

        if (skillName)
            skillName.text = skill.skillName;

        if (selectedOverlay)
            selectedOverlay.SetActive(false);

        InheritanceTooltipTrigger trigger = GetComponent<InheritanceTooltipTrigger>();

        if (trigger != null)
        {
            trigger.SkillName = skill.skillName;
            trigger.Description = skill.description;
            trigger.Category = skill.IsActive ? "Активный" : "Пассивный";
        }

        _button?.onClick.AddListener(OnClicked);
    }

    private void OnClicked()
    {
        InheritanceStorage storage = InheritanceStorage.Instance;

        // Clicking a selected card removes it. Otherwise TrySelect may refuse, for example when
        // MaxSelection is already reached, and the overlay stays off.
        if (storage.IsSelected(_skill))
        {
            storage.Deselect(_skill);

            if (selectedOverlay)
                selectedOverlay.SetActive(false);
        }
        else if (storage.TrySelect(_skill))
        {
            if (selectedOverlay)
                selectedOverlay.SetActive(true);
        }

        _menu.RefreshConfirmButton();
    }

    public void RefreshVisual()
    {
        bool isSelected = InheritanceStorage.Instance.IsSelected(_skill);
        // Once CanConfirm is true, only selected cards stay clickable so they can be deselected;
        // with 2 of 3 chosen, the third card is dimmed.
        bool canSelect = isSelected || !InheritanceStorage.Instance.CanConfirm();

        if (selectedOverlay)
            selectedOverlay.SetActive(isSelected);

        CanvasGroup group = GetComponent<CanvasGroup>();
        // A CanvasGroup is added on first use to carry the dimmed alpha.
        if (group == null) group = gameObject.AddComponent<CanvasGroup>();
        group.alpha = canSelect ? 1f : 0.45f;

        if (_button)
            _button.interactable = canSelect;
    }
}
