/*
 * Plays the credits sequence. Start hides the text and every child sprite, then runs DoCredits.
 * DoCredits fades in the background, shows each Credits entry's name, title and icon in turn, and
 * finally scrolls CrawlRoot upward at a linear rate. Each text field has a shadow copy that always
 * receives the same text and alpha. On a scene restart, the screen destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class CreditsScreen : NukeObject {
    const float titleTransitionTime = 0.5f;
    const float titleStayTime = 2.5f;
    [SerializeField] Text NameField;
    [SerializeField] Text NameFieldShadow;
    [SerializeField] Text TitleField;
    [SerializeField] Text TitleFieldShadow;
    [SerializeField] SpriteRenderer backgroundSprite;
    [SerializeField] Transform CrawlRoot;
    [SerializeField] Transform CreditsFooterObject;
    public List<Credits> credits;
    [SerializeField] float CrawlRate = 4f;
    // Use this for initialization
    void Start() {
        // A fade time of 0 sets the colors at once instead of tweening them.
        FadeTextTo(0, 0);
        var sprites = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; i ++) {
            sprites[i].enabled = false;
        }
        StartCoroutine(DoCredits());
    }

    private IEnumerator DoCredits() {
        backgroundSprite.enabled = true;
        backgroundSprite.color = new Color(1, 1, 1, 0);
        backgroundSprite.DOColor(new Color(1, 1, 1, 1), 1);
        yield return new WaitForSeconds(1);
        NameField.enabled = true;
        NameFieldShadow.enabled = true;
        TitleField.enabled = true;
        TitleFieldShadow.enabled = true;


        for (int i = 0; i < credits.Count; i++) {
            // Example: with both overrides at 0, an entry gets 0.5s to fade in, stays 2.5s after
            // that, and gets 0.5s to fade out, 3.5s in all.
            float stayTime = titleStayTime;
            if (credits[i].StayTimeOverride > 0) {
                stayTime = credits[i].StayTimeOverride;
            }

            float transitionTime = titleTransitionTime;
            if (credits[i].TransitionTimeOverride > 0) {
                transitionTime = credits[i].TransitionTimeOverride;
            }
            SetName(credits[i].Name);
            SetTitle(credits[i].Title);
            FadeTextTo(1, transitionTime);
            credits[i].FadeIconTo(1, transitionTime);
            // The wait covers the fade-in plus the stay time.
            yield return new WaitForSeconds(stayTime + transitionTime);
            FadeTextTo(0, transitionTime);
            credits[i].FadeIconTo(0, transitionTime);
            yield return new WaitForSeconds(transitionTime);
        }


        // The root is reset before the footer is measured, so the footer's height is read from the
        // starting layout.
        CrawlRoot.transform.localPosition = Vector3.zero;
        // The crawl distance is how far the footer must rise to reach world y 7; for example, a
        // footer at -13 gives 20 units, and with CrawlRate 4 that takes 80s, since CrawlRate is
        // seconds per unit.
        float crawlDistance = 7 - CreditsFooterObject.transform.position.y;
        float endPos = CrawlRoot.position.y + crawlDistance;
        float crawlTime = CrawlRate * crawlDistance;
        
        CrawlRoot.DOMoveY(endPos, crawlTime).SetEase(Ease.Linear);

    }

    private void SetName(string name) {
        NameField.text = name;
        NameFieldShadow.text = name;
    }

    private void SetTitle(string title) {
        TitleField.text = title;
        TitleFieldShadow.text = title;
    }

    private void FadeTextTo(float alpha, float fadeTime = titleTransitionTime) {
        // The name fields take the title fields' colors, so name and title always share one tint.
        Color col = TitleField.color;
        Color shadow = TitleFieldShadow.color;
        col.a = alpha;
        shadow.a = alpha;
        if (fadeTime > 0) {
            TitleField.DOColor(col, fadeTime);
            TitleFieldShadow.DOColor(shadow, fadeTime);
            NameField.DOColor(col, fadeTime);
            NameFieldShadow.DOColor(shadow, fadeTime);
        } else {
            TitleField.color = col;
            TitleFieldShadow.color = shadow;
            NameField.color = col;
            NameFieldShadow.color = shadow;
        }
    }

    public override bool OnRestartScene() {
        Destroy(this.gameObject);
        return false;
    }

    /// <summary>
    /// The credits screen can never be used.
    /// </summary>
    public override bool CanUse(UseContext context) {
        return false;
    }
    public override void Use(UseContext context) {
        return;
    }
}
