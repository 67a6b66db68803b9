using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Визуальное представление улучшения в окне выбора.
// Обработка подсветки: вручную устанавливается через SetSelected(), без помощи EventSystem.
public class WeaponUpgradeCardUI : MonoBehaviour
{
    private static readonly Color ColWhite = new Color(0.82f, 0.82f, 0.82f);
    private static readonly Color ColBlue  = new Color(0.28f, 0.6f, 1f);
    private static readonly Color ColGold  = new Color(1f, 0.82f, 0.10f);

    [SerializeField] private Image            background;
    [SerializeField] private TextMeshProUGUI  statLabel;     // "Health +15" / "Damage +2" / "Stamina Regen +1"
    [SerializeField] private TextMeshProUGUI  rarityLabel;   // "Common" / "Rare" / "Epic"
    [SerializeField] private GameObject       selectedOverlay; // visible when card is chosen but not yet confirmed
    [SerializeField] private Button           button;

    /// <summary>
    /// button must be assigned. The other references are optional.
    /// </summary>
    public void Setup(WeaponUpgrade upgrade, Action onClick)
    {
        if (statLabel)
            statLabel.text = $"{upgrade.StatDisplayName()} +{upgrade.value}";

        if (rarityLabel)
            rarityLabel.text = upgrade.RarityDisplayName();

        if (background)
            background.color = upgrade.rarity switch
            {
                UpgradeRarity.Blue => ColBlue,
                UpgradeRarity.Gold => ColGold,
                _                  => ColWhite
            };

        SetSelected(false);

        // Runtime listeners from an earlier Setup are removed so reused cards don't fire stale
        // callbacks.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => onClick?.Invoke()); // notify the panel, and panel handles step 1 vs step 2 logic
    }

    public void SetSelected(bool selected)
    {
        if (selectedOverlay)
            selectedOverlay.SetActive(selected);
    }
}
