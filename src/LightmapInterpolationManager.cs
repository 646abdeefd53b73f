using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pushes two baked lightmaps, an emissive map and the tint values to global shader properties. In
/// play mode it also drives one dynamic directional light blended between the two themes'
/// directional lights.
/// </summary>
public class LightmapInterpolationManager : MonoBehaviour
{
    /// <summary>
    /// The lightmap of the fight sequence
    /// </summary>
    [SerializeField]
    private LightingTheme _themeA;

    /// <summary>
    /// The lightmap of the boss fight sequence
    /// </summary>
    [SerializeField]
    private LightingTheme _themeB;

    /// <summary>
    /// The lightmap which defines which parts of the level emit light in divit vision (given certain thresholds)
    /// </summary>
    [SerializeField]
    private LightingTheme _emissiveTheme;

    /// <summary>
    /// The interpolation factor between lightmap A and lightmap B
    /// </summary>
    [SerializeField]
    private float _themeCrossfade;

    /// <summary>
    /// The brightness of extra emissive lights
    /// </summary>
    [SerializeField]
    private float _emissiveIntensity;

    /// <summary>
    /// Allows the emissive lights to exceed 1.0, creating overbright white. Useful for lava, etc.
    /// </summary>
    [SerializeField]
    private float _emissiveOverbrightAmount;

    /// <summary>
    /// The override color to use when tinting this theme via the ColorOverrideAmount value. 
    /// </summary>
    [SerializeField]
    private Color _colorOverride = Color.black; //Default to no override, just like tint color.

    /// <summary>
    /// The amount by which to tint this theme with the ColorOverride color. 
    /// </summary>
    [SerializeField]
    private float _colorOverrideAmount;
    
    /// <summary>
    /// The override color to use when tinting the diffuse lighting in this theme via the DiffuseOverrideAmount.  
    /// </summary>
    [SerializeField]
    private Color _diffuseOverride = Color.white; //Default to no override, just like tint color.

    /// <summary>
    /// The amount by which to tint the diffuse lighting in this theme with the DiffuseOverride color. 
    /// </summary>
    [SerializeField]
    private float _diffuseOverrideAmount;

    /// <summary>
    /// The amount by which to override the specular lighting in this theme. 
    /// </summary>
    [SerializeField]
    private float _specularOverrideAmount;

    /// <summary>
    /// The amount by which to override the dynamic light color.
    /// </summary>
    [SerializeField]
    private float _blacklightOverride;

    /// <summary>
    /// Created only in play mode, so in edit mode UpdateDynamicLights leaves the light alone.
    /// </summary>
    private Light dynamicDirectional;
    /// <summary>
    /// Set together with dynamicDirectional; UpdateDynamicLights relies on both being set.
    /// </summary>
    private ConstrainLightToCamera constraint;

    #region Lightmap Options

    /// <summary>
    /// Gets or sets the theme a.
    /// </summary>
    /// <value>The theme a.</value>
    public LightingTheme ThemeA
    {
        get { return _themeA; }
        set
        {
            _themeA = value;

            // The value must not be null, because its Lightmap is read right away.
            Shader.SetGlobalTexture("_LightmapA", _themeA.Lightmap);
            UpdateDynamicLights();
        }
    }

    /// <summary>
    /// Gets or sets the theme b.
    /// </summary>
    /// <value>The theme b.</value>
    public LightingTheme ThemeB
    {
        get { return _themeB; }
        set
        {
            _themeB = value;

            Shader.SetGlobalTexture("_LightmapB", _themeB.Lightmap);
            UpdateDynamicLights();
        }
    }

    /// <summary>
    /// Emissive theme which defines trigger volumes for divit vision
    /// </summary>
    public LightingTheme EmissiveTheme
    {
        get { return _emissiveTheme; }
        set
        {
            _emissiveTheme = value;

            Shader.SetGlobalTexture("_LightmapC", _emissiveTheme.Lightmap);
        }
    }

    /// <summary>
    /// Gets or sets the lightmap interpolation.
    /// </summary>
    public float ThemeCrossfade
    {
        get { return _themeCrossfade; }
        set
        {
            _themeCrossfade = value;

            // 0 gives theme A and 1 gives theme B. At 0.25 the light colour is 75% A and 25% B.
            // The Lerp calls clamp to 0..1; the shader value is passed through unclamped.
            Shader.SetGlobalFloat("_LightmapTransition", _themeCrossfade);
            UpdateDynamicLights();
        }
    }


    /// <summary>
    /// Gets or sets the intensity of the emissive map
    /// </summary>
    public float EmissiveIntensity
    {
        get { return _emissiveIntensity; }
        set
        {
            _emissiveIntensity = value;

            Shader.SetGlobalFloat("_ExtraLightIntensity", _emissiveIntensity);
        }
    }

    /// <summary>
    /// Gets or sets how bright the emissive lighting should overblow, to white
    /// </summary>
    public float EmissiveOverbrightAmount
    {
        get { return _emissiveOverbrightAmount; }
        set
        {
            _emissiveOverbrightAmount = value;

            Shader.SetGlobalFloat("_ExtraLightOverbrightAmount", _emissiveOverbrightAmount);
        }
    }

    /// <summary>
    /// Gets or sets the color override amount value.
    /// </summary>
    /// <value>The blend value.</value>
    public float ColorOverrideAmount
    {
        get { return _colorOverrideAmount; }
        set
        {
            _colorOverrideAmount = value;

            Shader.SetGlobalFloat("_ColorOverrideTransition", _colorOverrideAmount);
        }
    }

    /// <summary>
    /// Gets or sets the color override amount value for the diffuse lighting .
    /// </summary>
    /// <value>The blend value.</value>
    public float DiffuseOverrideAmount
    {
        get { return _diffuseOverrideAmount; }
        set
        {
            _diffuseOverrideAmount = value;

            Shader.SetGlobalFloat("_DiffuseOverrideTransition", _diffuseOverrideAmount);
        }
    }

    /// <summary>
    /// Gets or sets the override amount value for the specular lighting .
    /// </summary>
    /// <value>The blend value.</value>
    public float SpecularOverrideAmount
    {
        get { return _specularOverrideAmount; }
        set
        {
            _specularOverrideAmount = value;

            Shader.SetGlobalFloat("_SpecularOverrideTransition", _specularOverrideAmount);
        }
    }

    /// <summary>
    /// Gets or sets the blacklight override amount value.
    /// </summary>
    /// <value>The blend value.</value>
    public float BlacklightOverride
    {
        get { return _blacklightOverride; }
        set
        {
            _blacklightOverride = value;

            Shader.SetGlobalFloat("_BlackLightOverride", _blacklightOverride);
        }
    }

    /// <summary>
    /// Gets or sets the color override to use for this theme.
    /// </summary>
    /// <value>The color override value.</value>
    public Color ColorOverride
    {
        get { return _colorOverride; }
        set
        {
            _colorOverride = value;
            Shader.SetGlobalColor("_ColorOverride", _colorOverride);
        }
    }

    /// <summary>
    /// Gets or sets the diffuse color override to use for this theme.
    /// </summary>
    /// <value>The color override value.</value>
    public Color DiffuseOverride
    {
        get { return _diffuseOverride; }
        set
        {
            _diffuseOverride = value;
            Shader.SetGlobalColor("_DiffuseOverride", _diffuseOverride);
        }
    }

    #endregion

    /// <summary>
    /// Interpolates the directional light intensity
    /// </summary>
    public void UpdateDynamicLights()
    {
        // All three themes are required, otherwise nothing updates. While the dynamic light
        // exists, both themes also need a DynamicDirectional.
        if (ThemeA == null || ThemeB == null || EmissiveTheme == null)
        {
            return;
        }

        var dirA = ThemeA.DynamicDirectional;
        var dirB = ThemeB.DynamicDirectional;

        if (dynamicDirectional != null)
        {
            var crossfade = ThemeCrossfade;

            dynamicDirectional.enabled = true;

            dynamicDirectional.color = Color.Lerp(dirA.color, dirB.color, crossfade);
            constraint.DefaultOrientation = Vector3.Lerp(dirA.transform.eulerAngles, dirB.transform.eulerAngles, crossfade);

            // DynamicDirectionalIntensity is set only in each theme's Awake during play. All
            // Awakes at scene load run before this Start.
            dynamicDirectional.intensity = Mathf.Lerp(ThemeA.DynamicDirectionalIntensity, ThemeB.DynamicDirectionalIntensity, crossfade);
        }
    }

    private void Start()
    {
        if (Application.isPlaying)
        {
            // Each manager makes its own light object, in play mode only.
            var dynamicGo = new GameObject("Dynamic Directional Light");

            dynamicDirectional = dynamicGo.AddComponent<Light>();
            // Lights only the DynamicObjects layer. If that layer does not exist, NameToLayer
            // returns -1 and the shift gives layer 31 only.
            dynamicDirectional.cullingMask = 1 << LayerMask.NameToLayer("DynamicObjects");
            dynamicDirectional.shadows = LightShadows.None;
            dynamicDirectional.type = LightType.Directional;

            constraint = (ConstrainLightToCamera)dynamicGo.AddComponent(typeof(ConstrainLightToCamera));
            // A camera tagged MainCamera must exist at Start; the next line reads its transform.
            constraint.camera = Camera.main;

            dynamicGo.transform.position = Camera.main.transform.position;
        }

        UpdateDynamicLights();
    }

    private void OnEnable()
    {
        // Clears the flag so OnDrawGizmos does not repeat the push done here.
        dirty = false;

        UpdateDynamicLights();
        ForceUpdateShaders();
    }

    /// <summary>
    /// Reapplies every stored value to global shader state. Globals are shared by all materials, so
    /// the last manager to push wins.
    /// </summary>
    public void ForceUpdateShaders()
    {
        if (ThemeA == null || ThemeB == null || EmissiveTheme == null)
        {
            return;
        }

        Shader.SetGlobalTexture("_LightmapA", _themeA.Lightmap);
        Shader.SetGlobalTexture("_LightmapB", _themeB.Lightmap);
        Shader.SetGlobalTexture("_LightmapC", _emissiveTheme.Lightmap);

        Shader.SetGlobalFloat("_LightmapTransition", _themeCrossfade);

        Shader.SetGlobalFloat("_ExtraLightIntensity", _emissiveIntensity);
        Shader.SetGlobalFloat("_ExtraLightOverbrightAmount", _emissiveOverbrightAmount);

        Shader.SetGlobalFloat("_ColorOverrideTransition", ColorOverrideAmount);
        Shader.SetGlobalFloat("_DiffuseOverrideTransition", DiffuseOverrideAmount);
        Shader.SetGlobalFloat("_SpecularOverrideTransition", SpecularOverrideAmount);

        Shader.SetGlobalFloat("_BlackLightOverride", BlacklightOverride);

        Shader.SetGlobalColor("_ColorOverride", _colorOverride);
        Shader.SetGlobalColor("_DiffuseOverride", _diffuseOverride);

        UpdateDynamicLights();
    }

    /// <summary>
    /// Starts true so the first scene-view gizmo pass pushes the values once in the editor.
    /// </summary>
    private bool dirty = true;

    private void OnDrawGizmos()
    {
        // Edit mode only; in play mode the property setters and OnEnable keep the globals current.
        if (dirty && !Application.isPlaying)
        {
            dirty = false;

            ForceUpdateShaders();
            UpdateDynamicLights();
        }
    }
}
