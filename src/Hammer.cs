/*
 * Extends the tool so it can hit the printer, the screen and the top drawer's pry target, leaving
 * other targets to the base Tool rules. Each hit is played at a point chosen for that target
 * before the target reacts.
 */
using UnityEngine;

public class Hammer : Tool
{
    public override bool CanBeUsedOnTarget(UseContext useContext)
    {
        NukeObject target = useContext.target;
        return target is Printer || target is ScreenController || target is TopDrawerHammerTarget || base.CanBeUsedOnTarget(useContext);
    }

    public override void UseOnTarget(UseContext context)
    {
        Printer printer = context.target as Printer;
        ScreenController screen = context.target as ScreenController;
        if (printer)
        {
            Transform impactPoint = printer.GetImpactPoint();
            UseOnPoint(impactPoint.position, impactPoint.forward);
            printer.Use(context, impactPoint);
        }
        else if (screen)
        {
            UseOnFocusPoint();
            screen.Smash();
        }
        else if (context.target is TopDrawerHammerTarget)
        {
            TopDrawer drawer = Game.instance.topDrawerWidget;
            UseOnPoint(drawer.hammerPryPos.position, drawer.hammerPryPos.forward);
            context.target.Use(context);
            drawer.Reveal();
        }
        else
        {
            base.UseOnTarget(context);
        }
    }
}
