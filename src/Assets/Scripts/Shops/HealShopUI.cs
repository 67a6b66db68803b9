/*
 * Runs a shop panel where the player buys hit points with currency at CostPerHP each. R toggles
 * the panel and Escape closes it. Opening is refused during an active battle, without a registered
 * player, or at full health. While open, the third-person controller is disabled and the cursor is
 * freed. Plus and minus keep _healAmount between 1 and GetMaxHeal, and confirm spends the cost,
 * heals and closes. Close fades the panel out before restoring control.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class HealShopUI : MonoBehaviour
{
    /// <summary>
    /// Price of one HP, so 5 HP costs 50.
    /// </summary>
    public const int CostPerHP = 10;

    [Header("Refs")]
    [SerializeField] private CanvasGroup panelGroup;
    [SerializeField] private TextMeshProUGUI currencyLabel;
    [SerializeField] private TextMeshProUGUI hpAmountLabel;
    [SerializeField] private TextMeshProUGUI totalCostLabel;
    [SerializeField] private Button plusButton;
    [SerializeField] private Button minusButton;
    [SerializeField] private Button confirmButton;
    [SerializeField] private Button closeButton;

    [Header("Fade")]
    [SerializeField] private float fadeDuration = 0.2f;

    private int _healAmount;
    /// <summary>
    /// Flipped immediately on open and close, before any fade finishes, so an R press during a fade
    /// acts on the new state.
    /// </summary>
    private bool _isOpen;

    private void Awake()
    {
        // Registered so other code can fetch this shop through the ServiceLocator.
        ServiceLocator.Instance.RegisterService<HealShopUI>(this);
        // The panel starts hidden and non-interactive.
        SetPanelVisible(false);
        plusButton?.onClick.AddListener(OnPlus);
        minusButton?.onClick.AddListener(OnMinus);
        confirmButton?.onClick.AddListener(OnConfirm);
        closeButton?.onClick.AddListener(Close);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<HealShopUI>();
    }

    private void Update()
    {
        // Keyboard.current is null when no keyboard is present.
        if (Keyboard.current == null) return;
        if (Keyboard.current.rKey.wasPressedThisFrame)
        {
            if (_isOpen) Close();
            else TryOpen();
        }

        if (_isOpen && Keyboard.current.escapeKey.wasPressedThisFrame)
            Close();
    }

    private void TryOpen()
    {
        BattleManager battle = ServiceLocator.Instance.GetService<BattleManager>();
        // A missing BattleManager counts as no battle being active.
        if (battle != null && battle.IsBattleActive) return;

        PlayerBattleEntity player = ServiceLocator.Instance.GetService<PlayerBattleEntity>();
        if (player == null) return;
        if (player.currentHP >= player.EffectiveMaxHP) return;

        _healAmount = 1;
        _isOpen = true;

        ThirdPersonController ctrl = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (ctrl) ctrl.enabled = false;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        RefreshUI(player);
        // Stops a running close sequence, which would otherwise re-enable the controller and lock
        // the cursor after reopening.
        StopAllCoroutines();
        StartCoroutine(Fade(0f, 1f, true));
    }

    public void Close()
    {
        if (!_isOpen) return;
        _isOpen = false;
        // Stopping the opening fade first keeps two fades from fighting over alpha.
        StopAllCoroutines();
        StartCoroutine(CloseSequence());
    }

    private System.Collections.IEnumerator CloseSequence()
    {
        // Control and cursor lock return only after the fade-out has finished.
        yield return StartCoroutine(Fade(1f, 0f, false));

        ThirdPersonController ctrl = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (ctrl) ctrl.enabled = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void OnPlus()
    {
        PlayerBattleEntity player = ServiceLocator.Instance.GetService<PlayerBattleEntity>();
        if (player == null) return;
        int maxAffordable = GetMaxHeal(player);
        // Capped by GetMaxHeal, so the selection never exceeds the missing HP or what the currency
        // covers.
        if (_healAmount < maxAffordable) _healAmount++;
        RefreshUI(player);
    }

    private void OnMinus()
    {
        if (_healAmount > 1) _healAmount--;
        PlayerBattleEntity player = ServiceLocator.Instance.GetService<PlayerBattleEntity>();
        if (player != null) RefreshUI(player);
    }

    private void OnConfirm()
    {
        PlayerBattleEntity player = ServiceLocator.Instance.GetService<PlayerBattleEntity>();
        CurrencyStorage storage = CurrencyStorage.Instance;
        if (player == null || storage == null) return;

        int cost = _healAmount * CostPerHP;
        // If Spend reports failure, nothing is healed and the panel stays open.
        if (!storage.Spend(cost)) return;

        player.Heal(_healAmount);
        Close();
    }

    private void RefreshUI(PlayerBattleEntity player)
    {
        int balance = CurrencyStorage.Instance?.Amount ?? 0;
        int maxAffordable = GetMaxHeal(player);
        // Clamps to the range from 1 to max(1, maxAffordable), so with nothing affordable the
        // amount stays 1 while confirm is disabled.
        _healAmount = Mathf.Clamp(_healAmount, 1, Mathf.Max(1, maxAffordable));

        if (currencyLabel) currencyLabel.text = $"Валюта: {balance}";
        if (hpAmountLabel) hpAmountLabel.text = _healAmount.ToString();
        if (totalCostLabel) totalCostLabel.text = $"Стоимость: {_healAmount * CostPerHP}";

        if (plusButton) plusButton.interactable = _healAmount < maxAffordable;
        if (minusButton) minusButton.interactable = _healAmount > 1;
        // Confirm is enabled only when at least 1 HP is both missing and affordable.
        if (confirmButton) confirmButton.interactable = maxAffordable > 0;
    }

    private static int GetMaxHeal(PlayerBattleEntity player)
    {
        // Example: max 100, current 70, currency 250 gives 30 missing, 25 affordable, and a result
        // of 25.
        int missing = player.EffectiveMaxHP - player.currentHP;
        // Integer division drops leftover currency, so 25 buys 2 HP.
        int affordable = (CurrencyStorage.Instance?.Amount ?? 0) / CostPerHP;
        return Mathf.Min(missing, affordable);
    }

    private void SetPanelVisible(bool visible)
    {
        if (panelGroup == null) return;
        panelGroup.alpha = visible ? 1f : 0f;
        panelGroup.interactable = visible;
        panelGroup.blocksRaycasts = visible;
    }

    private System.Collections.IEnumerator Fade(float from, float to, bool interactive)
    {
        if (panelGroup == null) yield break;
        panelGroup.alpha = from;
        // During the fade, input is accepted only for an interactive fade toward visible. At the
        // end, input follows whether the panel ends up visible.
        panelGroup.interactable = interactive && to > 0f;
        panelGroup.blocksRaycasts = interactive && to > 0f;
        float elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            elapsed += Time.deltaTime;
            // With fadeDuration 0 the loop is skipped and the lines after it set the end state.
            panelGroup.alpha = Mathf.Lerp(from, to, Mathf.Clamp01(elapsed / fadeDuration));
            yield return null;
        }
        panelGroup.alpha = to;
        panelGroup.interactable = to > 0f;
        panelGroup.blocksRaycasts = to > 0f;
    }
}
