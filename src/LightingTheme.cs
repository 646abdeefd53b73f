using UnityEngine;

/// <summary>
/// Settings used to set the proper lightmap textures and baked / dynamic light settings
/// </summary>
[ExecuteInEditMode]
public class LightingTheme : MonoBehaviour
{
    /// <summary>
    /// The lights whose intensity is driven by this theme
    /// </summary>
    public Light[] Lights;

    /// <summary>
    /// Game objects which use the baked lightmaps, so that we can communicate directly with their materials
    /// </summary>
    public Renderer[] Lumigons;
    
    /// <summary>
    /// The light map light color which should be used
    /// </summary>
    public Texture2D Lightmap;
    
    /// <summary>
    /// The game object which holds all of the dynamic lighting affecting anything on this level.
    /// </summary>
    public GameObject DynamicGroup;

    /// <summary>
    /// Initial intensity of the colour when baking lights for this scene
    /// </summary>
    public float[] maxLightIntensity;

    #region Dynamic Lighting Settings

    /// <summary>
    /// The directional light value for the dynamic lighting in this theme
    /// </summary>
    public Light DynamicDirectional;

    /// <summary>
    /// The set intensity for this theme's dynamic lighting.
    /// </summary>
    internal float DynamicDirectionalIntensity;

    #endregion Dynamic Lighting Settings

    /// <summary>
    /// Multiplier for this level's materials as a world-brightness factor.
    /// </summary>
    private float lightIntensityMultiplier;

    /// <summary>
    /// Setter for the per-level lighting brightness value. Applied on top of the per-Light intensity setting.
    /// </summary>
    public float LightIntensity
    {
        // Requires Lights and maxLightIntensity to be the same length; on a mismatch nothing
        // changes, not even the stored multiplier.
        set
        {
            // Bail if our array is messed up.
            if (Lights.Length != maxLightIntensity.Length)
            {
                Debug.LogWarning("Light intensity array size mismatch! Early out!");
                return;
            }

            lightIntensityMultiplier = value;

            // Apply intensity to all lights
            for (var i = 0; i < Lights.Length; i++)
            {
                // Each light scales from its own stored value, so 2.0 with a multiplier of 0.5
                // gives 1.0.
                Lights[i].intensity = maxLightIntensity[i] * lightIntensityMultiplier;
            }

            // Apply intensity to all lumigons (they're using our lightmaps)
            for (var i = 0; i < Lumigons.Length; i++)
            {
                // Lumigons change only in play mode; Renderer.material gives each renderer its own
                // material instance.
                if (!Application.isPlaying)
                    continue;

                Lumigons[i].material.SetFloat("_LightIntensity", lightIntensityMultiplier);
            }
        }
    }

    /// <summary>
    /// In play mode every listed light is switched off. maxLightIntensity must be at least as long
    /// as Lights, and only the DynamicDirectional entry's stored value is kept.
    /// </summary>
    private void Awake()
    {
        if (!Application.isPlaying)
            return;

        // Loop through every light and make sure it's turned off
        for (var i = 0; i < Lights.Length; i++)
        {
            var l = Lights[i];

            l.enabled = false;

            if (l != DynamicDirectional)
            {
                continue;
            }

            // Make sure that we store the intensity for the dynamic light for this scene
            DynamicDirectionalIntensity = maxLightIntensity[i];
        }
    }

    /// <summary>
    /// Stores the intensity of each light in the scene
    /// </summary>
    public void StoreLightIntensity()
    {
        // Rebuilds the array at the size of Lights so the setter's length check passes, with the
        // current intensities as the 1.0 baseline.
        maxLightIntensity = new float[Lights.Length];

        for (var i = 0; i < Lights.Length; i++)
        {
            maxLightIntensity[i] = Lights[i].intensity;
        }
    }
}
