/*
 * Holds one credit entry and fades its icon; an override of zero means the screen's default times
 * apply.
 */
using UnityEngine;
using DG.Tweening;
[System.Serializable]
public class Credits {
    public string Name;
    public string Title;
    public SpriteRenderer Icon;
    public float StayTimeOverride = 0;
    public float TransitionTimeOverride = 0;
    public void FadeIconTo(float alpha, float fadeTime) {
        Icon.enabled = true;
        // The fade starts from the opposite alpha, so fading to 1 begins fully transparent.
        Icon.color = new Color(1, 1, 1, 1 - alpha);
        Color newC = new Color(1, 1, 1, alpha);
        Icon.DOColor(newC, fadeTime).OnComplete(OnFadeComplete);
        
    }

    public void OnFadeComplete() {
        // Once a fade-out ends, the renderer is switched off.
        if (Icon.color.a < 1) {
            Icon.enabled = false;
        }
    }
}
