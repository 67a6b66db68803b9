/*
 * Drives the menu where the player picks which collected skills to carry over. Show builds one
 * InheritanceSkillCard per skill in InheritanceStorage.AliveSkillList and clears any prior
 * selection. Cards call RefreshConfirmButton after each click; it updates the confirm button, the
 * count label and every card. On confirm the selection is applied to the player. HideAndStart then
 * fades the menu out and either opens WeaponSelectMenuUI if it is registered or resets the world
 * through WorldResetter.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class InheritanceMenuUI : MonoBehaviour
{
    [Header("Refs")]
    public GameObject cardPrefab;
    public Transform cardContainer;
    public Button confirmButton;
    public TextMeshProUGUI selectionLabel;
    public CanvasGroup canvasGroup;

    [Header("Fade")]
    public float fadeDuration = 0.5f;

    private PlayerBattleEntity _player;
    private readonly List<InheritanceSkillCard> _cards = new();

    private void Awake()
    {
        // The menu hides itself right after registering, so it starts hidden but can still be
        // found to call Show.
        ServiceLocator.Instance.RegisterService(this);
        gameObject.SetActive(false);
        confirmButton.onClick.AddListener(OnConfirm);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<InheritanceMenuUI>();
    }

    public void Show(PlayerBattleEntity player)
    {
        _player = player;

        /* Очищаем старые карты */
        foreach (InheritanceSkillCard c in _cards)
            Destroy(c.gameObject);
        // Destroy takes effect at the end of the frame, so old cards disappear then, while the
        // list is emptied at once.
        _cards.Clear();

        /* Сбрасываем выбор */
        InheritanceStorage.Instance.SelectedInheritance.Clear();

        /* Показываем меню */
        gameObject.SetActive(true);

        // Restores the alpha that a previous HideAndStart faded down.
        if (canvasGroup)
            canvasGroup.alpha = 1f;

        /* Спавним карты из AliveSkillList */
        InheritanceStorage storage = InheritanceStorage.Instance;

        // With nothing to inherit, selection is skipped and the menu proceeds at once, as if
        // confirmed with no skills.
        if (storage.AliveSkillList.Count == 0)
        {
            StartCoroutine(HideAndStart());
            return;
        }

        foreach (SkillData skill in storage.AliveSkillList)
        {
            GameObject go = Instantiate(cardPrefab, cardContainer);
            InheritanceSkillCard card = go.GetComponent<InheritanceSkillCard>();
            card.Initialize(skill, this);
            _cards.Add(card);
        }

        RefreshConfirmButton();
    }

    public void RefreshConfirmButton()
    {
        InheritanceStorage storage = InheritanceStorage.Instance;
        confirmButton.interactable = storage.CanConfirm();

        int selected = storage.SelectedInheritance.Count;
        // The denominator is the most that can be chosen: with MaxSelection 2 and one alive skill
        // the label reads "0 / 1".
        int total = Mathf.Min(InheritanceStorage.MaxSelection, storage.AliveSkillList.Count);

        if (selectionLabel)
            selectionLabel.text = $"Выбрано: {selected} / {total}";

        /* Обновляем каждую карту */
        foreach (InheritanceSkillCard card in _cards)
            card.RefreshVisual();
    }

    private void OnConfirm()
    {
        // ApplyToPlayer also empties the selection.
        InheritanceStorage.Instance.ApplyToPlayer(_player);
        StartCoroutine(HideAndStart());
    }

    private IEnumerator HideAndStart()
    {
        // Disabled first so repeated clicks during the fade cannot apply the selection again.
        confirmButton.interactable = false;

        WeaponSelectMenuUI weaponSelect =
            ServiceLocator.Instance.GetService<WeaponSelectMenuUI>();

        if (weaponSelect != null)
        {
            /* Есть WeaponSelect - скрываем InheritanceMenu, показываем его */
            if (canvasGroup != null)
            {
                float elapsed = 0f;

                while (elapsed < fadeDuration)
                {
                    elapsed += Time.deltaTime;
                    // Linear fade from 1 toward 0 over fadeDuration, followed by deactivation.
                    canvasGroup.alpha = 1f - elapsed / fadeDuration;
                    yield return null;
                }
            }

            gameObject.SetActive(false);
            weaponSelect.Show(_player);
        }
        else
        {
            /* WeaponSelect не найден - запускаем сброс мира как раньше */
            WorldResetter resetter = ServiceLocator.Instance.GetService<WorldResetter>();

            if (resetter == null)
            {
                // Without a resetter the coroutine stops here and the menu stays up with confirm
                // disabled.
                Debug.LogError("[InheritanceMenuUI] WorldResetter не найден в ServiceLocator!");
                yield break;
            }

            // In this branch the world is reset before the fade, so the reset happens behind the
            // fading menu.
            resetter.ResetWorld();

            if (canvasGroup != null)
            {
                float elapsed = 0f;

                while (elapsed < fadeDuration)
                {
                    elapsed += Time.deltaTime;
                    canvasGroup.alpha = 1f - elapsed / fadeDuration;
                    yield return null;
                }
            }

            gameObject.SetActive(false);
        }
    }
}
