/*
 * Shared helpers: a cached end-of-frame wait, array equality, a parent search for an enabled
 * component, and an animator trigger that calls back once its state has played out.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public static class Util
{
    public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

    public static bool AreArraysEqual<T>(T[] a, T[] b) => a.SequenceEqual(b);

    public static T GetEnabledComponentInParent<T>(this Transform transform) where T : Behaviour
    {
        // Checks this transform and then each parent in turn, returning the first enabled T, or
        // null if there is none.
        for (; transform; transform = transform.parent)
            foreach (T component in transform.GetComponents<T>())
                if (component.enabled) return component;
        return null;
    }

    /// <summary>Fires the trigger, then calls back once the state it leads to has run out (or after customAnimTimer seconds).</summary>
    public static void SetAnimatorTriggerWithCallbacks(MonoBehaviour target, Animator animator, string playStateName, string resetStateName, float? customAnimTimer, Action callback)
    {
        target.StartCoroutine(TriggerWithCallback(animator, playStateName, customAnimTimer, callback));
    }

    private static IEnumerator TriggerWithCallback(Animator animator, string trigger, float? customAnimTimer, Action callback)
    {
        if (animator)
        {
            animator.SetTrigger(trigger);
            // Waits one frame so the state info reflects the state the trigger led into.
            yield return null;
        }
        if (customAnimTimer.HasValue)
            yield return new WaitForSeconds(customAnimTimer.Value);
        else if (animator)
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                yield return null;
        callback?.Invoke();
    }
}
