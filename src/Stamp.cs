/// <summary>
/// A tool type that adds no members of its own.
/// </summary>
public class Stamp : Tool
{
}
