/*
 * Shows battle state on screen and relays the player's confirm to BattleManager. BindPlayer
 * subscribes to the player's hand, selection and confirm-availability events; selection changes
 * fill the step slots and keep a copy of the selected cards. Pressing confirm plays the hand's
 * confirm animation on that copy, waits confirmResolveDelay, then calls OnPlayerConfirmed.
 * BattleManager drives the rest through ShowRoundNumber, SetPhase, HighlightStep, PlayStepCard and
 * ShowResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BattleUI : MonoBehaviour
{
    [Header("HP / Stamina")]
    public Slider playerHPBar;
    public Slider playerStaminaBar;
    public Slider enemyHPBar;
    public Slider enemyStaminaBar;

    [Header("HP / Stamina Text")]
    public TextMeshProUGUI playerHPText;
    public TextMeshProUGUI playerStaminaText;
    public TextMeshProUGUI enemyHPText;
    public TextMeshProUGUI enemyStaminaText;

    [Header("Round info")]
    public TextMeshProUGUI roundLabel;
    public TextMeshProUGUI phaseLabel;
    public CardStepSlot[] stepSlots;

    [Header("Card Hand")]
    public CardHandView cardHandView;

    [Header("Confirm Animation")]
    [SerializeField] float confirmResolveDelay = 0.27f;

    public Button confirmButton;
    public Button inventoryButton;

    [Header("Result")]
    public GameObject resultPanel;
    public TextMeshProUGUI resultLabel;

    BattleManager _battleManager;
    BattleInventoryPanel _inventoryPanel;
    List<CardInstance> _lastSelectedCards = new();
    /// <summary>
    /// Guards against starting a second confirm sequence while one is waiting on its delay.
    /// </summary>
    bool _confirmInProgress;

    /// <summary>
    /// The confirm button starts non-interactable until the player's OnCanConfirmChanged enables
    /// it.
    /// </summary>
    void Awake()
    {
        ServiceLocator.Instance.RegisterService<BattleUI>(this);

        resultPanel.SetActive(false);
        confirmButton.onClick.AddListener(OnConfirmPressed);
        confirmButton.interactable = false;
    }

    void Start()
    {
        _battleManager = ServiceLocator.Instance.GetService<BattleManager>();
        _inventoryPanel = ServiceLocator.Instance.GetService<BattleInventoryPanel>();

        if (inventoryButton != null && _inventoryPanel != null)
            inventoryButton.onClick.AddListener(_inventoryPanel.Toggle);
    }

    /// <summary>
    /// Adds new lambda handlers on every call; BattleManager calls it once per StartBattle.
    /// </summary>
    public void BindPlayer(PlayerBattleEntity player)
    {
        _inventoryPanel?.Populate(player);
        player.OnHandChanged += hand => cardHandView.ShowHand(hand);
        player.OnSelectionChanged += selected => OnSelectionChanged(selected);
        player.OnCanConfirmChanged += canConfirm =>
        {
            confirmButton.interactable = canConfirm;
            Debug.Log($"[BattleUI] confirmButton.interactable = {canConfirm}");
        };
    }

    void OnDestroy() => ServiceLocator.Instance.UnregisterService<BattleUI>();

    public void UpdatePlayerHP(int cur, int max)      => SetStatDisplay(playerHPBar,      playerHPText,      cur, max);
    public void UpdatePlayerStamina(int cur, int max) => SetStatDisplay(playerStaminaBar, playerStaminaText, cur, max);
    public void UpdateEnemyHP(int cur, int max)       => SetStatDisplay(enemyHPBar,       enemyHPText,       cur, max);
    public void UpdateEnemyStamina(int cur, int max)  => SetStatDisplay(enemyStaminaBar,  enemyStaminaText,  cur, max);

    void SetSlider(Slider s, int cur, int max)
    {
        if (s == null) return;
        s.maxValue = max;
        s.value    = cur;
    }

    /// <summary>
    /// Clamps before display: a negative max becomes 0 and cur is held in 0..max, e.g. cur -5 with
    /// max 100 shows 0, and cur 130 with max 100 shows 100. The text shows only the clamped current
    /// value.
    /// </summary>
    void SetStatDisplay(Slider slider, TextMeshProUGUI label, int cur, int max)
    {
        var safeMax = Mathf.Max(max, 0);
        var safeCur = Mathf.Clamp(cur, 0, safeMax);
        SetSlider(slider, safeCur, safeMax);
        if (label) label.SetText("{0}", safeCur);
    }

    public void ShowRoundNumber(int n)
    {
        if (roundLabel) roundLabel.text = $"Раунд {n}";
    }

    public void SetPhase(BattlePhase phase)
    {
        if (phaseLabel)
            phaseLabel.text = phase == BattlePhase.PlayerSelection ? "Выберите 3 карты" : "Разрешение...";

        // Cards are clickable and the confirm button visible only during PlayerSelection.
        cardHandView.SetInteractable(phase == BattlePhase.PlayerSelection);
        confirmButton.gameObject.SetActive(phase == BattlePhase.PlayerSelection);
    }

    public void HighlightStep(int step)
    {
        // Only the slot whose index equals step is highlighted; an index outside the array, such
        // as -1, clears them all.
        for (int i = 0; i < stepSlots.Length; i++)
            stepSlots[i]?.SetActive(i == step);
    }

    public void PlayStepCard(int step) => cardHandView.PlayStepCard(step);

    void OnSelectionChanged(List<CardInstance> selected)
    {
        // Copies the list so later changes to the player's selection do not alter the cards passed
        // to the confirm animation.
        _lastSelectedCards = new List<CardInstance>(selected);

        for (int i = 0; i < stepSlots.Length; i++)
            stepSlots[i]?.ShowCard(i < selected.Count ? selected[i].Data : null);
    }

    void OnConfirmPressed()
    {
        if (_confirmInProgress) return;
        StartCoroutine(ConfirmAfterAnimation());
    }

    /// <summary>
    /// The button is disabled first so it cannot be pressed again during the delay; if
    /// OnPlayerConfirmed rejects the selection, the battle loop keeps waiting.
    /// </summary>
    IEnumerator ConfirmAfterAnimation()
    {
        _confirmInProgress = true;
        confirmButton.interactable = false;

        cardHandView.PlayConfirmAnimation(_lastSelectedCards);

        if (confirmResolveDelay > 0f)
            yield return new WaitForSeconds(confirmResolveDelay);

        _battleManager.OnPlayerConfirmed();

        _confirmInProgress = false;
    }

    public void ShowResult(bool playerWon)
    {
        resultPanel.SetActive(true);
        if (resultLabel) resultLabel.text = playerWon ? "Победа!" : "Поражение";
    }

    /// <summary>
    /// Clears what is left from the previous battle: the confirm guard, result panel, button state
    /// and any open inventory panel.
    /// </summary>
    public void ResetForNewBattle()
    {
        _confirmInProgress = false;
        resultPanel.SetActive(false);
        confirmButton.interactable = false;
        ServiceLocator.Instance.GetService<BattleInventoryPanel>()?.Close();
    }
}

[Serializable]
public class CardStepSlot
{
    public Image cardIcon;
    public TextMeshProUGUI cardNameLabel;
    public GameObject highlightObject;

    /// <summary>
    /// A null card clears the sprite and sets the name to an empty string.
    /// </summary>
    public void ShowCard(CardData data)
    {
        if (cardIcon) cardIcon.sprite = data?.icon;
        if (cardNameLabel) cardNameLabel.text = data?.cardName ?? "";
    }

    public void SetActive(bool isActive)
    {
        if (highlightObject) highlightObject.SetActive(isActive);
    }
}
