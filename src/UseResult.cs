/// <summary>
/// Outcome of a use attempt: None is 0, the default, and Used is 1.
/// </summary>
public enum UseResult
{
	None = 0,
	Used
}
