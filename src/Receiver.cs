/*
 * A phone receiver that can press top-drawer phone keys or go back into its slot. It notifies the
 * top drawer when picked up and when put down.
 */
using UnityEngine;

public class Receiver : Holdable
{
  public override bool CanBeUsedOnTarget( UseContext useContext )
  {
    return this.IsMySlot( useContext.target ) || useContext.target is TopDrawerPhoneKey;
  }

  public override void UseOnTarget( UseContext context )
  {
    TopDrawerPhoneKey phoneKey = context.target as TopDrawerPhoneKey;
    if ( phoneKey )
    {
      phoneKey.Use( context );
    }
    else
    {
      this.PutDown( context );
    }
  }

  protected override void OnPickUp()
  {
    Game.instance.topDrawerWidget.OnReceiverPickUp();
  }

  protected override void OnPutDown( SlotForHoldable slot )
  {
    Game.instance.topDrawerWidget.OnReceiverPutDown( slot );
  }

  /// <summary>
  /// Scene restart leaves the receiver alone; it is reset only when the drawer closes, through
  /// OnDrawerClosed.
  /// </summary>
  public override bool OnRestartScene()
  {
    return false;
  }

  public void OnDrawerClosed()
  {
    // revert back to closed state
    base.OnRestartScene();
  }
}
