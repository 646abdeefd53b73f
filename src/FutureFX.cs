/*
 * Tweens the shared material of the first child renderer from black to 0.55 grey over 2s, then to
 * 0.25 grey over 2s after a 3s delay; the change affects every renderer that uses this material.
 */
using UnityEngine;
using DG.Tweening;

public class FutureFX : MonoBehaviour {
    Material materialRef;
	// Use this for initialization
	void Start () {
        materialRef = GetComponentInChildren<Renderer>().sharedMaterial;
        materialRef.color = Color.black;
        materialRef.DOColor(new Color(.55f, .55f, .55f), 2f);
        materialRef.DOColor(new Color(.25f, .25f, .25f), 2f).SetDelay(3f);
	}
	

}
