/*
 * Runs an endless coroutine that, every 0.05 to 0.25 seconds, tweens the shared
 * LightmapInterpolationManager's EmissiveIntensity and the scale of the glow sphere toward a
 * random 85 to 100 percent of campfireIntensity.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class FlickerCampfire : MonoBehaviour {
    [SerializeField] Transform glowSphereRoot;
    Tween toTween;
    Tween scaleTween;
    LightmapInterpolationManager lm;
    Vector3 startScale;

    public float campfireIntensity = 1;
    // Use this for initialization
	void Start () {
        lm = FindObjectOfType<LightmapInterpolationManager>();
        startScale = glowSphereRoot.localScale;
        StartCoroutine(OnUpdate());
        lm.EmissiveIntensity = campfireIntensity;
	}

    IEnumerator OnUpdate()
    {
        while (true)
        {
            // Stops the previous tweens without completing them, so each new tween starts from the
            // current values.
            toTween.Kill(false);
            scaleTween.Kill(false);
            var nextFlicker = Random.Range(.05f, .25f);
            var nextIntensity = campfireIntensity * Random.Range(.85f, 1f);
            toTween = DOTween.To(() => lm.EmissiveIntensity, x => lm.EmissiveIntensity = x, nextIntensity, nextFlicker);
            // The scale follows the intensity: with campfireIntensity at 1 the sphere stays
            // between 0.85 and 1 times its starting scale, and at 2 it stays between 1.7 and 2
            // times.
            scaleTween = glowSphereRoot.DOScale(startScale * nextIntensity, nextFlicker);
            yield return new WaitForSeconds(nextFlicker);
        }
    }


}
