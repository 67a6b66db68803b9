/*
 * Deals hotbar cards in with a staggered slide-up and fade. AnimateCards enables the LayoutGroup
 * for one frame and records the positions it produces as targets, passing each to its CardView. It
 * then disables the layout and drops each card by slideDistance at zero alpha. Finally it starts
 * one AnimateSingleCard coroutine per card, staggerDelay seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HotbarAnimator : MonoBehaviour
{
    [SerializeField] private float slideDistance = 60f;
    [SerializeField] private float duration = 0.45f;
    [SerializeField] private float staggerDelay = 0.08f;

    private Coroutine _activeAnimation;

    public void PlayDealAnimation(List<CardView> cards)
    {
        // StopAllCoroutines also halts the per-card coroutines from a previous deal, not just the
        // sequence itself.
        if (_activeAnimation != null)
            StopAllCoroutines();
        _activeAnimation = StartCoroutine(AnimateCards(cards));
    }

    private IEnumerator AnimateCards(List<CardView> cards)
    {
        /* Временно включаем layout чтобы получить позиции */
        LayoutGroup layout = GetComponent<LayoutGroup>();

        if (layout != null)
            layout.enabled = true;

        // Waiting until the end of the frame lets the enabled layout compute anchored positions
        // before they are read.
        yield return new WaitForEndOfFrame();

        RectTransform[] rects = new RectTransform[cards.Count];
        Vector2[] targetPositions = new Vector2[cards.Count];

        for (int i = 0; i < cards.Count; i++)
        {
            rects[i] = cards[i].GetComponent<RectTransform>();
            targetPositions[i] = rects[i].anchoredPosition;
            cards[i].SetBasePosition(targetPositions[i]);
        }

        // The layout is turned off so it cannot snap cards back to place while their
        // anchoredPosition is being animated.
        if (layout != null)
            layout.enabled = false;

        /* Ставим карты за нижний край экрана и делаем прозрачными */
        foreach (RectTransform rt in rects)
        {
            GetOrAddCanvasGroup(rt).alpha = 0f;
            rt.anchoredPosition = rt.anchoredPosition + Vector2.down * slideDistance;
        }

        /* Анимируем с задержкой между картами */
        for (int i = 0; i < rects.Length; i++)
        {
            StartCoroutine(AnimateSingleCard(rects[i], targetPositions[i]));
            yield return new WaitForSeconds(staggerDelay);
        }
    }

    private IEnumerator AnimateSingleCard(RectTransform rt, Vector2 targetPos)
    {
        CanvasGroup group = GetOrAddCanvasGroup(rt);
        Vector2 startPos = rt.anchoredPosition;
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / duration);
            // EaseOutBack overshoots past 1 before settling, so LerpUnclamped lets the card rise
            // slightly above its target and come back down.
            rt.anchoredPosition = Vector2.LerpUnclamped(startPos, targetPos, EaseOutBack(t));
            // Alpha is full after the first 30% of the duration; with duration 0.45 that is 0.135
            // seconds.
            group.alpha = Mathf.Clamp01(t / 0.3f);
            yield return null;
        }

        // Sets the exact end state even if duration is zero or negative and the loop never ran.
        rt.anchoredPosition = targetPos;
        group.alpha = 1f;
    }

    private static CanvasGroup GetOrAddCanvasGroup(RectTransform rt)
    {
        CanvasGroup group = rt.GetComponent<CanvasGroup>();
        return group != null ? group : rt.gameObject.AddComponent<CanvasGroup>();
    }

    private static float EaseOutBack(float t)
    {
        // Back ease-out with overshoot 1.70158: t=0 gives 0, t=1 gives 1, and t=0.8 gives 1 +
        // 2.70158·(−0.008) + 1.70158·0.04 ≈ 1.046.
        return 1f + 2.70158f * Mathf.Pow(t - 1f, 3) + 1.70158f * Mathf.Pow(t - 1f, 2);
    }
}
