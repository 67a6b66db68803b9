using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds one CardView per card in the hand and runs the confirm and step-play animations.
/// _stepCards holds the selected views in the order they were picked.
/// </summary>
public class CardHandView : MonoBehaviour
{
    public GameObject cardPrefab;
    public Transform cardContainer;

    [SerializeField] private float confirmSlideOutDist  = 200f;
    [SerializeField] private float confirmSlideDuration = 0.28f;
    [SerializeField] private float confirmSortDuration  = 0.25f;

    [Header("Step Play Animation")]
    [SerializeField] private float stepSlideOutDist  = 150f;
    [SerializeField] private float stepSlideDuration = 0.35f;

    private HotbarAnimator _hotbarAnimator;
    private PlayerBattleEntity _player;
    private List<CardView> _cardViews  = new List<CardView>();
    private List<CardView> _stepCards  = new List<CardView>();

    private void Awake()
    {
        CacheHotbarAnimator();
    }

    private void Start()
    {
        CacheHotbarAnimator();
    }

    private void CacheHotbarAnimator()
    {
        // Looked up again on every call, so a container assigned after Awake still gives its
        // animator.
        _hotbarAnimator = cardContainer != null
            ? cardContainer.GetComponent<HotbarAnimator>()
            : null;
    }

    private void EnsurePlayer()
    {
        if (_player == null)
        {
            // Resolved on first use. It stays null until BattleManager has a player entity, and
            // the next ShowHand tries again.
            _player = ServiceLocator.Instance
                .GetService<BattleManager>().playerEntity;
        }
    }

    public void ShowHand(List<CardInstance> hand)
    {
        EnsurePlayer();
        CacheHotbarAnimator();

        if (_player == null)
        {
            Debug.LogError("[CardHandView] playerEntity is null — BattleManager not ready?");
            return;
        }

        // Old views are destroyed and both lists cleared before rebuilding, so step indices never
        // point at a previous hand's cards.
        foreach (var v in _cardViews) Destroy(v.gameObject);
        _cardViews.Clear();
        _stepCards.Clear();

        foreach (var ci in hand)
        {
            var cv = Instantiate(cardPrefab, cardContainer).GetComponent<CardView>();
            cv.Initialize(ci, _player);
            _cardViews.Add(cv);
        }

        if (_hotbarAnimator != null && _hotbarAnimator.isActiveAndEnabled)
        {
            _hotbarAnimator.PlayDealAnimation(_cardViews);
        }
        else
        {
            // Without an active animator, the layout position becomes the base position at once.
            // CardView skips lift animations until one is set.
            foreach (var v in _cardViews)
                v.SetBasePosition(v.GetComponent<RectTransform>().anchoredPosition);
        }

        RefreshAffordability();
    }

    public void SetInteractable(bool value)
    {
        foreach (var v in _cardViews) v.SetInteractable(value);
    }

    /// <summary>
    /// Анимация подтверждения хода:
    /// — невыбранные карты уезжают вниз и исчезают
    /// — выбранные карты поднимаются и скользят к левой позиции соответствующей рамки
    /// </summary>
    public void PlayConfirmAnimation(List<CardInstance> selectedInOrder)
    {
        // Разделяем карты
        var selectedViews  = new List<(CardView v, int step)>();
        var deselectViews  = new List<CardView>();
        
        foreach (var v in _cardViews)
        {
            // The step is the card's index in selectedInOrder; -1 means not selected.
            int step = selectedInOrder.IndexOf(v.CardInstance);
            if (step >= 0) selectedViews.Add((v, step));
            else           deselectViews.Add(v);
        }

        // Невыбранные — уезжают
        foreach (var v in deselectViews) v.SlideOut(confirmSlideOutDist, confirmSlideDuration);

        // With nothing selected, only the slide-out runs and _stepCards keeps its current
        // contents.
        if (selectedViews.Count == 0) return;

        // Целевые позиции выбранных карт: позиции их рамок слева направо
        var orderedTargets = selectedViews
            .OrderBy(s => s.v.transform.GetSiblingIndex()) // сохраняем иерархию
            .Select(s => s.v.BasePosition)
            .ToList();

        // Сортируем выбранные карты по порядку в выбранном списке (1-я, 2-я, 3-я)
        selectedViews.Sort((a, b) => a.step.CompareTo(b.step));

        // Подъём = высота выбранного состояния
        float lift = selectedViews[0].v.LiftAmount;

        // Анимируем каждую выбранную карту к своей позиции
        for (int i = 0; i < selectedViews.Count; i++)
        {
            // Example: the selected cards sit in slots 0, 2 and 4 and were picked in the order 4,
            // 0, 2. The first-picked card goes to slot 0's base position, the second to slot 2's
            // and the third to slot 4's, each raised by lift.
            selectedViews[i].v.AnimateTo(orderedTargets[i] + Vector2.up * lift,
                                          confirmSortDuration);
        }

        // Выбранные карты теперь «шаги»
        // Скрываем overlay и номер (они больше не нужны при плей-анимации)
        _stepCards.Clear();
        foreach (var (v, _) in selectedViews)
        {
            v.ClearSelectedVisuals();
            _stepCards.Add(v);
        }
    }

    /// <summary>
    /// Проигрывает анимацию исчезновения карты шага N (0 = первая).
    /// Рамки остаются на месте.
    /// </summary>
    public void PlayStepCard(int step)
    {
        // Steps outside the range of step cards are ignored.
        if (step < 0 || step >= _stepCards.Count) return;
        _stepCards[step]?.SlideOut(stepSlideOutDist, stepSlideDuration);
    }

    private void RefreshAffordability()
    {
        foreach (var v in _cardViews) v.UpdateAffordability();
    }
}
