/*
 * Presents weapon upgrade choices on cards with two-click confirmation: the first click highlights
 * a card, and a second click on the same card applies that upgrade through WeaponUpgradeTracker,
 * fades the panel out and then calls the caller's callback. The panel registers itself with
 * ServiceLocator and starts hidden until Show is called. Its CanvasGroup blocks clicks during both
 * fades.
 */
using System;
using System.Collections;
using UnityEngine;

public class WeaponUpgradePanel : MonoBehaviour
{
    [SerializeField] private WeaponUpgradeCardUI[] cards = new WeaponUpgradeCardUI[3];

    [Header("Fade")]
    [SerializeField] private float fadeInDuration  = 0.4f;
    [SerializeField] private float fadeOutDuration = 0.25f;

    private CanvasGroup           _canvasGroup;
    private PlayerBattleEntity    _player;
    private Action                _onConfirmed;
    private WeaponUpgrade[]       _upgrades;
    /// <summary>
    /// Minus one means no card is highlighted; Show resets it so a selection never carries over
    /// between openings.
    /// </summary>
    private int                   _selectedIndex = -1;

    private void Awake()
    {
        _canvasGroup = GetComponent<CanvasGroup>();
        // Added if missing so that the fades always have a CanvasGroup to drive.
        if (_canvasGroup == null) _canvasGroup = gameObject.AddComponent<CanvasGroup>();
        ServiceLocator.Instance.RegisterService<WeaponUpgradePanel>(this);
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<WeaponUpgradePanel>();
    }

    public void Show(WeaponUpgrade[] upgrades, PlayerBattleEntity player, Action onConfirmed)
    {
        _player     = player;
        _onConfirmed = onConfirmed;
        _upgrades    = upgrades;
        _selectedIndex = -1;

        // Card i shows upgrades[i], so the upgrades array must be at least as long as cards; any
        // extra entries are ignored.
        for (int i = 0; i < cards.Length; i++)
        {
            // Copied per iteration because the for-loop variable is shared, and without the copy
            // every lambda would see the final value.
            int idx = i;
            cards[i].Setup(upgrades[i], () => OnCardClicked(idx));
        }

        gameObject.SetActive(true);
        // Stops a fade-out still running from an earlier confirm, which would otherwise hide the
        // panel and fire the old callback after reopening.
        StopAllCoroutines();
        StartCoroutine(FadeIn());
    }

    // Step 1: select card. Step 2: same card → confirm.
    private void OnCardClicked(int index)
    {
        if (_selectedIndex == index)
        {
            Confirm(index);
            return;
        }

        if (_selectedIndex >= 0)
            cards[_selectedIndex].SetSelected(false);

        _selectedIndex = index;
        cards[index].SetSelected(true);
    }

    private void Confirm(int index)
    {
        WeaponUpgradeTracker.Instance?.ApplyUpgrade(_upgrades[index], _player);
        StopAllCoroutines();
        StartCoroutine(FadeOut(() => _onConfirmed?.Invoke()));
    }

    private IEnumerator FadeIn()
    {
        _canvasGroup.alpha           = 0f;
        _canvasGroup.interactable    = false;
        // With the default 0.4 s at 60 fps, input stays off for about 24 frames until the panel is
        // fully visible.
        _canvasGroup.blocksRaycasts  = false;

        float elapsed = 0f;
        while (elapsed < fadeInDuration)
        {
            elapsed += Time.deltaTime;
            _canvasGroup.alpha = Mathf.Clamp01(elapsed / fadeInDuration);
            yield return null;
        }

        _canvasGroup.alpha          = 1f;
        _canvasGroup.interactable   = true;
        _canvasGroup.blocksRaycasts = true;
    }

    private IEnumerator FadeOut(Action onComplete)
    {
        _canvasGroup.interactable   = false;
        _canvasGroup.blocksRaycasts = false;

        float elapsed = 0f;
        while (elapsed < fadeOutDuration)
        {
            elapsed += Time.deltaTime;
            _canvasGroup.alpha = Mathf.Clamp01(1f - elapsed / fadeOutDuration);
            yield return null;
        }

        _canvasGroup.alpha = 0f;
        gameObject.SetActive(false);
        // The callback runs only after the panel is hidden and alpha has reached zero.
        onComplete?.Invoke();
    }
}
