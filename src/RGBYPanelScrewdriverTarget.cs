using UnityEngine;

public class RGBYPanelScrewdriverTarget : TargetForHoldable
{
  public override bool OnRestartScene()
  {
    return false;
  }

  public override void Use( UseContext context )
  {
    // cannot be used on its own; must be used on target by a held object
  }

  public override bool CanUse( UseContext context )
  {
    return false;
  }

  public override bool CanBeUsedByHeld( UseContext useContext )
  {
    return useContext.held is Screwdriver;
  }
}
