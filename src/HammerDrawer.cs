public class HammerDrawer : Widget
{
    public Hammer hammer;

    protected override void OnRevealBegin()
    {
        hammer.Reveal();
    }
}
