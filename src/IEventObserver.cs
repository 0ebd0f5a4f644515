/// <summary>
/// Receives an EventID with an untyped payload and returns a bool.
/// </summary>
public interface IEventObserver
{
	bool OnEvent(EventID id, object payload);
}
