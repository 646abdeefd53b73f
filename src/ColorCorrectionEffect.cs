/*
 * Sends a camera's rendered image through the color correction material, using pass 1 in linear
 * color space and pass 0 otherwise; in VR, without 3D texture support or without a material, it
 * copies the image unchanged.
 */
using UnityEngine;
using UnityEngine.Rendering;

[DisallowMultipleComponent, ExecuteInEditMode]
public class ColorCorrectionEffect : MonoBehaviour
{

    public Material material;

    // Called by camera to apply image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if ((EffectsPlatform.IsVR()) 
			|| (!SystemInfo.supports3DTextures) 
			|| (material == null))
        {
            Debug.Log("ERROR");
            Graphics.Blit(source, destination); // do nothing
            return;
        }
        var pass = (QualitySettings.activeColorSpace == ColorSpace.Linear) ? 1 : 0;
        Graphics.Blit(source, destination, material, pass);
    }
}
