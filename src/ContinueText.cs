/// <summary>
/// BeginText switches this TextCrawler component on by enabling it.
/// </summary>
public class ContinueText : TextCrawler
{
    public void BeginText()
    {
        enabled = true;
    }
}
