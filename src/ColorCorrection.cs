/*
 * Blends between two 3D color lookup tables as a full-screen image effect, by publishing the
 * textures "_LutA" and "_LutB" and the float "_LutInterpolation" as global shader values. Awake
 * stores the static instance and removes any existing ColorCorrectionEffect components. When not
 * in VR, with a neutral LUT and a shader level above 30, it then builds one material and gives
 * every camera an effect that shares it; otherwise it marks itself disabled. The static SetLUT
 * places a new LUT in whichever slot is not currently showing, then jumps or tweens the
 * interpolation toward that slot. The property setters publish on each assignment, so the shader
 * sees every tweened step.
 */
using System;
using UnityEngine;
using DG.Tweening;


public class ColorCorrection : MonoBehaviour {
    /// <summary>
    /// Set in Awake; the static SetLUT and ResetLUT read it directly, so Awake must have run before
    /// either is called.
    /// </summary>
    internal static ColorCorrection _instance;

    // Identity LUT is projected onto the screen
    public Texture3D NeutralLUT;

    // LUT to be applied
    [SerializeField] [HideInInspector]
    private Texture3D _lutA;

    // LUT to be applied
    [SerializeField] [HideInInspector]
    private Texture3D _lutB;

    /// <summary>
    /// AssignNextAvailableSlot rounds this value to find which slot is currently showing.
    /// </summary>
    [HideInInspector] [SerializeField]
    private float _lutInterpolation; // 0 to start at A, 1 is max value to end at B

    private Material material;

    /// <summary>
    /// Kept so that a new SetLUT call can stop a blend that is still running before it starts the
    /// next one.
    /// </summary>
    private Tween lutTween;

	/// <summary>
	/// When this is false, SetLUT returns at once and does not invoke its callback.
	/// </summary>
	private bool isEnabled = true;

    public Texture3D CurrentLUT {
        get;
        private set;
    }

    public Texture3D LutA {
        get { return _lutA; }
        set {
            _lutA = value;
            Shader.SetGlobalTexture("_LutA", _lutA);
        }
    }

    public Texture3D LutB {
        get { return _lutB; }
        set {
            _lutB = value;
            Shader.SetGlobalTexture("_LutB", _lutB);
        }
    }

    public float LutInterpolation {
        get { return _lutInterpolation; }
        set {
            _lutInterpolation = value;
            Shader.SetGlobalFloat("_LutInterpolation", _lutInterpolation);
        }
    }

    void Awake() {
        _instance = this;

        var effects = FindObjectsOfType<ColorCorrectionEffect>();
        foreach (var eff in effects) {
            Destroy(eff);
        }
        if (!EffectsPlatform.IsVR() && (NeutralLUT != null) && (SystemInfo.graphicsShaderLevel >30)) {
            CreateMaterial();
            foreach (var cam in Camera.allCameras) {
                var component = cam.gameObject.AddComponent<ColorCorrectionEffect>();
                component.material = material;
            }
            // Fills any empty slot with the neutral LUT, so the shader never samples a missing
            // texture.
            ForceShaderUpdate();
        }  else {
            if (NeutralLUT == null) {
                Debug.LogWarning("Color correction will not work with missing neutral LUT. Disabling!");
            }
            isEnabled = false;
        }
    }
    public void ForceShaderUpdate() {
        if (LutA == null) {
            LutA = NeutralLUT;
        }

        if (LutB == null) {
            LutB = NeutralLUT;
        }

        // Publishing again covers slots that were already filled, such as serialized values, whose
        // setters did not run above.
        Shader.SetGlobalTexture("_LutA", _lutA);
        Shader.SetGlobalTexture("_LutB", _lutB);
        Shader.SetGlobalFloat("_LutInterpolation", _lutInterpolation);
    }

    void CreateMaterial() {
        if (material == null) {
            material = new Material(Shader.Find("hidden/brinovia/ColorCorrection"));
            // Not saved with the scene; OnDisable destroys it.
            material.hideFlags = HideFlags.DontSave;
        }
    }

    void OnDisable() {
        if (material != null) {
            DestroyImmediate(material);
        }
    }

    public static void ResetLUT(float time=0, float delay=0, Ease easing=Ease.Linear, Action callback=null) {
        SetLUT(_instance.NeutralLUT, time, delay, easing, callback);
    }

    public static void SetLUT(Texture3D newLut, float time, float delay=0, Ease easing=Ease.Linear, Action callback=null) {
		if (!_instance.isEnabled) {
			return;
		}
        // Kill(false) stops the old blend without completing it, so the old callback is not fired.
        _instance.lutTween.Kill(false);
        var targetInterpolation = _instance.AssignNextAvailableSlot(newLut);
        // With zero time and zero delay, the blend snaps to the target at once and the callback
        // runs synchronously.
        if (time == 0 && delay == 0) {
            _instance.LutInterpolation = targetInterpolation;
            if (callback != null) {
                callback();
            }
            return;
        }
        // SetUpdate(true) runs the blend independently of Time.timeScale, so it still advances
        // while the game is paused.
        _instance.lutTween = DOTween.To(() => _instance.LutInterpolation, x => _instance.LutInterpolation = x, targetInterpolation, time)
            .SetUpdate(true)
            .SetDelay(delay)
            .SetEase(easing)
            .OnComplete(() => {
                if (callback != null) {
                    callback();
                }
            });
    }

    // returns appropriate interpolation value after assigning new LUT to a slot.
    float AssignNextAvailableSlot(Texture3D newLut) {
        // Rounds the blend to the slot that dominates, for example 0.4 gives A (0) and 0.6 gives B
        // (1).
        var discreteInterpolation = Mathf.RoundToInt(LutInterpolation);
        _instance.CurrentLUT = newLut;

        if (LutA == newLut) {
            return 0;
        }

        if (LutB == newLut) {
            return 1;
        }

        // Example: with A=X, B=Y and the blend at 0, SetLUT(Z) writes Z into B and returns 1, so
        // the blend runs from X to Z; a later SetLUT(W) at 1 writes W into A and returns 0.
        if (discreteInterpolation == 0) {
            LutB = newLut;
        } else {
            LutA = newLut;
        }

        return(1 - discreteInterpolation);
    }
}
