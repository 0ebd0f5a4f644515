/// <summary>
/// High level connection state of the client. Use PeerState for a more detailed view.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    /// <summary>
    /// InitializingApplication comes last (value 4), not in lifecycle order, so the numeric order
    /// is not the connection sequence.
    /// </summary>
    InitializingApplication
}
