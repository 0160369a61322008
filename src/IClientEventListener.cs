/// <summary>
/// Handles a client event kind together with any extra arguments passed.
/// </summary>
public interface IClientEventListener
{
    void OnClientEventHandler(ClientEventType type, params object[] param);
}
