/*
 * A menu toggled with the backquote key that opens and closes by tweening the scale of menuRoot.
 * Its buttons trigger endings through the Game singleton and other scene objects, clear the save,
 * and toggle the crosshair, the FPS counter and gyro look. Awake disables the component itself, so
 * the key is not polled until something enables it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class EndingMenu : MonoBehaviour {
    [SerializeField] Transform menuRoot;
    Vector3 openScale;
    bool isOpen = false;

    // Use this for initialization
    void Awake () {
        // Stores the authored scale as the open size, then collapses the menu and hides it.
        transform.position = Vector3.zero;
        openScale = menuRoot.localScale;
        menuRoot.localScale = Vector3.zero;
        menuRoot.gameObject.SetActive(false);
        this.enabled = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyUp(KeyCode.BackQuote)) {
            Toggle();
        }
	}

    public void Toggle() {
        if (isOpen) Close(); else Open();
    }

    public void Close() {
        isOpen = false;
        // Killing the opening tween lets the menu shrink from its current scale, and Hide
        // deactivates it after the shrink ends.
        menuRoot.DOKill();
        menuRoot.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(Hide);
    }

    void Hide() {
        menuRoot.gameObject.SetActive(false);
    }

    public void Open() {
        // Killing a pending close also cancels its Hide callback, which would otherwise deactivate
        // the menu just reopened.
        menuRoot.DOKill();
        isOpen = true;
        menuRoot.gameObject.SetActive(true);
        menuRoot.DOScale(openScale, 0.25f).SetEase(Ease.OutBack);
    }

    public void DoEnding(int endingIndex) {
        Close();
        Game.instance.CancelPeaceTimer();
        // The index is cast directly to the Ending enum.
        Game.instance.SetModeEnding((Ending)endingIndex);
    }

    public void DoEndingCoffee(int endingIndex) {
        var game = Game.instance;
        game.CancelPeaceTimer();
        // The mode is read before RestartScene, so the Restart coroutine starts only when a
        // restart was not already underway.
        var startRestartRoutine = game.state.Mode != Game.Mode.Restarting;
        game.RestartScene();
        game.forceCoffeeEnding = true;
        if (startRestartRoutine) {
            // Started by name on Game, so the coroutine runs on the Game object rather than on
            // this menu.
            game.StartCoroutine("Restart");
        }
        Close();
    }

    public void DoEndingBloodyBaby(int endingIndex) {
        StartCoroutine(EndingBloodyBaby(endingIndex));
    }

    IEnumerator EndingBloodyBaby(int endingIndex) {
        var hammer = FindObjectOfType<Hammer>();
        hammer.gameObject.SetActive(true);
        var hammerDrawerWidget = FindObjectOfType<HammerDrawer>();
        hammerDrawerWidget.Reveal();
        hammer.Reveal();
        // Polls once per frame until the drawer leaves Revealing, and only then gives the hammer
        // to the pointer.
        while (hammerDrawerWidget.mode == WidgetMode.Revealing)
        {
            yield return new WaitForEndOfFrame();
        }
        hammer.PickUp(Game.instance.pointer);
        Close();
    }

    public void DoEndingPapersPlease() {
        var passport = GameObject.Find("Widget - Passport");
        // Activates every direct child of the passport object, which is found by name, before the
        // stamp is picked up.
        foreach (Transform child in passport.transform) {
            child.gameObject.SetActive(true);
        }

        var stamp = FindObjectOfType<Stamp>();
        stamp.PickUp(Game.instance.pointer);
        Close();
    }

    public void ClearSave() {
        Game.instance.ClearSave();
    }

    public void ToggleCrosshair() {
        var crosshair = FindObjectOfType<Crosshair3D>();
        var meshrenderer = crosshair.GetComponent<MeshRenderer>();
        meshrenderer.enabled = !meshrenderer.enabled;
        // Saves the new state as 1 or 0 under the crosshair key.
        PlayerPrefs.SetInt(Crosshair3D.enabledCrosshairKey, (meshrenderer.enabled ? 1 : 0));
    }

    public void ToggleFPSCounter() {
        var counter = FindObjectOfType<UnityStandardAssets.Utility.FPSCounter>();
        var fpsText = counter.GetComponent<UnityEngine.UI.Text>();
        fpsText.enabled = !fpsText.enabled;
    }

    public void ToggleLookMode() {
        if (!TouchControls.Instance.useGyroLook) {
            // Resets the rotation when gyro look is about to turn on, so it starts from the
            // neutral orientation.
            TouchControls.Instance.transform.localRotation = Quaternion.identity;
        }
        TouchControls.Instance.useGyroLook = !TouchControls.Instance.useGyroLook;
    }
}
