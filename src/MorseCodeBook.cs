/// <summary>
/// Holdable that can also be used on screen input buttons, pressing them through the button's own
/// Use; other targets get the base slot handling.
/// </summary>
public class MorseCodeBook : Holdable
{
    public override bool CanBeUsedOnTarget(UseContext useContext)
    {
        return useContext.target is ScreenInputButton || base.CanBeUsedOnTarget(useContext);
    }

    public override void UseOnTarget(UseContext context)
    {
        if (context.target is ScreenInputButton)
        {
            context.target.Use(context);
        }
        else
        {
            base.UseOnTarget(context);
        }
    }
}
