using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu for selecting a weapon before entering the dungeon.
/// Shows the weapon cards; clicking one selects it, and the enter button applies it to the player and resets the world.
/// </summary>
public class WeaponSelectMenuUI : MonoBehaviour
{
    /// <summary>
    /// One selectable card. Every reference field may be left unassigned; each use is null-checked.
    /// </summary>
    [System.Serializable]
    public class WeaponOption
    {
        public WeaponData weaponData;
        [TextArea] public string description; // описание карточки оружия: механика, особенности
        public GameObject weaponModelObject; // 3D-модель оружия, которая отображается при выборе
        public Button cardButton; // кнопка карточки оружия для выбора
        public GameObject selectedHighlight; // визуальное выделение выбранной карточки
    }

    public static bool ShowOnNewGame;

    [Header("Options")]
    public WeaponOption[] options; // доступные варианты оружия

    [Header("UI")]
    public Button    enterButton;         // кнопка входа в подземелье (активируется после выбора оружия)
    public TextMeshProUGUI descriptionText; // текст описания выбранного оружия
    public CanvasGroup canvasGroup;      // ссылка для скрытия интерфейса после входа в подземелье

    [Header("Fade")]
    public float fadeDuration = 0.4f;

    [Header("Player")]
    public PlayerBattleEntity player;    // set in Show

    private WeaponOption _selected;

    /// <summary>
    /// Registers before hiding itself, so other code can find the menu and call Show while it is
    /// inactive.
    /// </summary>
    private void Awake()
    {
        ServiceLocator.Instance.RegisterService<WeaponSelectMenuUI>(this);
        gameObject.SetActive(false);

        for (int i = 0; i < options.Length; i++)
        {
            // Copied into a local so each listener captures its own option; the loop variable i is
            // shared by all iterations.
            var opt = options[i];
            opt.cardButton?.onClick.AddListener(() => OnWeaponSelected(opt));
            if (opt.selectedHighlight)
                opt.selectedHighlight.SetActive(false);
        }

        if (enterButton)
        {
            enterButton.gameObject.SetActive(false);
            enterButton.onClick.AddListener(OnEnterDungeon);
        }

        if (descriptionText)
            descriptionText.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<WeaponSelectMenuUI>();
    }

    public void Show(PlayerBattleEntity playerEntity)
    {
        player    = playerEntity;
        // With the selection cleared, the enter button does nothing until a card is clicked in
        // this session.
        _selected = null;

        // сброс визуального выделения всех вариантов
        foreach (var opt in options)
        {
            if (opt.selectedHighlight)  opt.selectedHighlight.SetActive(false);
            // все модели оружия скрываются
            opt.weaponModelObject?.SetActive(false);
        }
        if (enterButton)   enterButton.gameObject.SetActive(false);
        // Re-enabled because OnEnterDungeon turns it off during the previous entry.
        if (enterButton)   enterButton.interactable = true;
        if (descriptionText) // сброс описания при открытии меню
            descriptionText.gameObject.SetActive(false);

        // disable player controller so they can't move around during selection
        var ctrl = ServiceLocator.Instance.GetService<ThirdPersonController>();
        if (ctrl) ctrl.enabled = false;

        // The cursor is freed so the cards can be clicked.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible   = true;

        gameObject.SetActive(true);

        if (canvasGroup) canvasGroup.alpha = 1f;
    }

    private void OnWeaponSelected(WeaponOption opt) // вызывается при выборе оружия: отображается выделение, описание, модель, активируется кнопка входа
    {
        _selected = opt;

        //visual selection
        foreach (var o in options)
            if (o.selectedHighlight)
                o.selectedHighlight.SetActive(o == opt);

        // update description
        if (descriptionText)
        {
            descriptionText.gameObject.SetActive(true);
            descriptionText.text = opt.description;
        }

        // show only chosen weapon model
        foreach (var o in options)
            o.weaponModelObject?.SetActive(o == opt);

        // show the enter button
        if (enterButton) enterButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Restores weapon by name without showing the menu.
    /// </summary>
    public void ApplyWeaponByName(string weaponName)
    {
        // A null or empty name leaves the models and the player's weapon untouched.
        if (string.IsNullOrEmpty(weaponName)) return;

        foreach (var opt in options)
        {
            // Matches the asset's object name, not the weaponName field. Every non-matching model
            // is hidden, so with no match all models are hidden and the weapon is unchanged.
            bool match = opt.weaponData != null && opt.weaponData.name == weaponName;
            opt.weaponModelObject?.SetActive(match);
            if (match && opt.weaponData != null)
                player.weapon = opt.weaponData;
        }
    }

    public void OnEnterDungeon()
    {
        // Enter before any card is picked is ignored.
        if (_selected == null) return;
        // Stops repeated clicks from starting a second sequence.
        if (enterButton) enterButton.interactable = false;
        StartCoroutine(EnterSequence());
    }

    private IEnumerator EnterSequence()
    {
        // The weapon is assigned before the reset. If WorldResetter is missing, it stays assigned,
        // and the menu stays open with the enter button disabled.
        if (_selected.weaponData != null)
            player.weapon = _selected.weaponData;

        //spawning world(located in WorldResetter)
        var resetter = ServiceLocator.Instance.GetService<WorldResetter>();
        if (resetter == null)
        {
            Debug.LogError("[WeaponSelectMenuUI] WorldResetter не найден!");
            yield break;
        }
        resetter.ResetWorld();

        // Fade out
        if (canvasGroup != null)
        {
            float elapsed = 0f;
            // Uses scaled time, so the fade follows Time.timeScale. With fadeDuration 0.4 the
            // alpha falls from 1 to about 0 in 0.4 s. A duration of 0 or less skips the fade.
            while (elapsed < fadeDuration)
            {
                elapsed += Time.deltaTime;
                canvasGroup.alpha = 1f - (elapsed / fadeDuration);
                yield return null;
            }
        }

        gameObject.SetActive(false);
    }
}
