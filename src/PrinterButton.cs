/*
 * A button on the printer that plays its default use effects and then locks itself. It can be
 * pressed only while the printer is undamaged.
 */
using UnityEngine;

public class PrinterButton : Widget
{
  public Printer printer;
  public override void Use( UseContext context )
  {
    this.DefaultUseEffects();
    this.mode = WidgetMode.Locked;
  }

  public override bool CanBeUsedByHeld( UseContext useContext )
  {
    return useContext.held == null || useContext.held is Hammer;
  }

  public override bool CanUse( UseContext context )
  {
    return this.printer.DamageState == Printer.DamagedState.Normal;
  }

  protected override void OnRestartBegin()
  {
    this.TriggerAnimation( "Reset", "Bind Pose" );
    this.audioSource.Stop();
  }

}
