public class Paperball : Holdable
{
}
