/// <summary>
/// Contract for objects notified when a manipulation begins and again when it ends.
/// </summary>
public interface IManipulatable
{
	void OnManipulateBegin();
	void OnManipulateEnd();
}
