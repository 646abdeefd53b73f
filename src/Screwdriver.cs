/// <summary>
/// Tool that, on the RGBY panel's screwdriver target, plays its focus-point use and reveals the
/// RGBYPanel found among the target's parents; other targets go to the base Tool.
/// </summary>
public class Screwdriver : Tool
{
    public override bool CanBeUsedOnTarget(UseContext useContext)
    {
        return useContext.target is RGBYPanelScrewdriverTarget || base.CanBeUsedOnTarget(useContext);
    }

    public override void UseOnTarget(UseContext context)
    {
        if (context.target is RGBYPanelScrewdriverTarget)
        {
            UseOnFocusPoint();
            context.target.GetComponentInParent<RGBYPanel>().Reveal();
        }
        else
        {
            base.UseOnTarget(context);
        }
    }
}
