/// <summary>
/// Inserting the diamond plays the standard use effects, then locks the panel so it no longer
/// counts as revealed.
/// </summary>
public class WingsPanelWidget : Widget
{
    public void InsertDiamond()
    {
        DefaultUseEffects();
        Lock();
    }
}
