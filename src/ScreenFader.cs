/*
 * Fades a screen image to transparent (FadeIn) or to opaque (FadeOut) over the given duration with
 * DOTween.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenFader : MonoBehaviour
{
    [SerializeField] private Image fadeImage;

    public void FadeIn(float duration, Action callback, Action animationCompleteCallback)
    {
        Fade(0f, duration, callback, animationCompleteCallback);
    }

    public void FadeOut(float duration, Action callback, Action animationCompleteCallback)
    {
        Fade(1f, duration, callback, animationCompleteCallback);
    }

    private void Fade(float alpha, float duration, Action callback, Action animationCompleteCallback)
    {
        Color color = fadeImage.color;
        color.a = alpha;
        // callback runs right away as the fade starts; only animationCompleteCallback waits for
        // the fade to end.
        callback?.Invoke();
        // The target colour keeps the image's current RGB, so only alpha changes.
        DOTween.To(() => fadeImage.color, x => fadeImage.color = x, color, duration)
            .OnComplete(() => animationCompleteCallback?.Invoke());
    }
}
