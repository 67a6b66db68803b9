using System.Collections;
using UnityEngine;

public static class AnimatorAwaiter
{
    /// <summary>
    /// Ждёт пока анимация с именем stateName проиграет один полный цикл.
    /// timeout защищает от зависания если имя состояния не совпало или Animator не установлен.
    /// </summary>
    public static IEnumerator WaitForState(Animator animator, string stateName, float timeout = 3f)
    {
        if (animator == null || string.IsNullOrEmpty(stateName))
            yield break;

        // One budget covers both phases. If entering the state takes 2 s of a 3 s timeout, only 1
        // s is left for the cycle.
        float elapsed = 0f;

        // Ждём входа в нужное состояние
        while (!animator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
        {
            elapsed += Time.deltaTime;
            if (elapsed >= timeout)
                yield break;

            yield return null;
        }

        // Ждём окончания цикла этого состояния
        while (animator.GetCurrentAnimatorStateInfo(0).IsName(stateName) &&
               animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            elapsed += Time.deltaTime;
            if (elapsed >= timeout)
                yield break;
            yield return null;
        }
    }
}
