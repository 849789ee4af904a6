/*
 * Declares the callback that receives a recycled connection, the states a connection passes
 * through, and the causes of a retry.
 */
using BestHTTP.Extensions;

namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    internal enum HTTPConnectionStates
    {
        Initial,
        Processing,
        Redirected,
        Upgraded,
        WaitForProtocolShutdown,
        WaitForRecycle,
        Free,
        AbortRequested,
        TimedOut,
        Closed,
    };

    /// <summary>
    /// None is zero, the default, so an unset value reads as no cause.
    /// </summary>
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate,
    }
}
