/*
 * Shows a grid button's on or off value by swapping its renderer material. The material it starts
 * with serves as the off look and is restored at restart.
 */
using UnityEngine;

public class ThreeByFiveKeypadButton : MatrixKeypadButton
{
    public Material ActivatedMaterial;
    private Material OffMaterial;
    private Renderer buttonMeshRenderer;

    protected override void Start()
    {
        base.Start();

        buttonMeshRenderer = GetComponentInChildren<Renderer>();
        OffMaterial = buttonMeshRenderer.sharedMaterial;
    }

    protected override void OnRestartEnd()
    {
        buttonMeshRenderer.material = OffMaterial;
    }

    internal override void OnValueChanged(sbyte value)
    {
        DefaultUseEffects();
        // Any nonzero value counts as on.
        buttonMeshRenderer.material = value == 0 ? OffMaterial : ActivatedMaterial;
    }
}
