/*
 * A button that only an empty hand can use, at any time; it plays its default effects.
 */
using UnityEngine;

public class RedButton : Widget
{
  public override void Use( UseContext info )
  {
    this.DefaultUseEffects();
  }

  public override bool CanUse( UseContext context )
  {
    return true;
  }

  public override bool CanBeUsedByHeld( UseContext useContext )
  {
    return false;
  }
}
