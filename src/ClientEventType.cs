/// <summary>
/// Kinds of event an IClientEventListener receives; currently one value.
/// </summary>
public enum ClientEventType
{
    ShowCoinNotEnouthyTip
}
