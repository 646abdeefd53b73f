/*
 * Switch that triggers the game's restart handling, then plays its use effects.
 */
using UnityEngine;

public class ResetSwitch : Widget
{
  public override void Use( UseContext context )
  {
    Game.instance.OnRestartSwitch();
    this.DefaultUseEffects();
  }
}
