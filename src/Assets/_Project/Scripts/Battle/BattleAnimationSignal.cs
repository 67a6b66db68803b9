/*
 * Tracks whether the Animator on this object is still running a battle animation, and queues
 * reactive triggers behind it. Animation events call OnAnimationComplete, which flags completion
 * and fires the next queued trigger. Callers either wait for one completion or wait until the busy
 * flag and the queue are both clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Вешается на объект с Animator. OnAnimationComplete() вызывается из AnimationEvent
/// и служит точкой синхронизации для боя.
/// </summary>
public class BattleAnimationSignal : MonoBehaviour
{
    /// <summary>
    /// Set by OnAnimationComplete and reset only at the start of WaitForComplete, so a completion
    /// that arrives before that call is not counted.
    /// </summary>
    private bool _completed;
    private bool _busy;
    private readonly Queue<string> _pending = new Queue<string>();
    private Animator _animator;

    private void Awake() => _animator = GetComponent<Animator>();

    public void MarkBusy() => _busy = true;

    public void OnAnimationComplete()
    {
        _completed = true;
        _busy = false;
        // Dequeues one trigger per completion, so three queued triggers play across three
        // completions, and the flag stays busy until the queue drains.
        if (_pending.Count > 0)
        {
            _busy = true;
            string next = _pending.Dequeue();
            _animator?.SetTrigger(next);
        }
    }

    public void PlayQueued(string trigger)
    {
        if (_busy)
            _pending.Enqueue(trigger);
        else
        {
            _busy = true;
            _animator?.SetTrigger(trigger);
        }
    }

    public IEnumerator WaitForComplete(float timeout = 5f)
    {
        _completed = false;
        float elapsed = 0f;
        while (!_completed)
        {
            elapsed += Time.deltaTime;
            if (elapsed >= timeout)
            {
                Debug.LogWarning($"[BattleAnimationSignal] Таймаут на {gameObject.name} — AnimationEvent не пришёл. Проверь что в клипе есть OnAnimationComplete.");
                // On timeout the busy flag is cleared so that the next PlayQueued fires directly.
                // Triggers already pending stay in the queue.
                _busy = false;
                yield break;
            }
            yield return null;
        }
    }

    public bool IsIdle => !_busy && _pending.Count == 0;

    public IEnumerator WaitUntilIdle(float timeout = 5f)
    {
        float elapsed = 0f;
        // Unlike WaitForComplete, timing out here changes no state and logs nothing.
        while (_busy || _pending.Count > 0)
        {
            elapsed += Time.deltaTime;
            if (elapsed >= timeout)
                yield break;
            yield return null;
        }
    }
}
