using System;

using BestHTTP.Extensions;

namespace BestHTTP
{
	/// <summary>
	/// Possible values of a request's current state.
	/// </summary>
	public enum HTTPRequestStates
	{
		// The request is in an initial state. Not yet sent to the server.
		Initial,
		
		// The request is queued for processing.
		Queued,
		
        // The request is being processed.
		Processing,
		
		// Finished succesfully
        Finished,

		// Finished with error(s)
		Error,

		// The request(and the plugin) are closing. Used internally, never returned to the user!
        Aborted,

		// The connection to the server failed
		ConnectionTimedOut,

		// The request didn't finished in the given time.
        TimedOut
	}

    /// <summary>
    /// Unknown is the default value until a protocol has been chosen.
    /// </summary>
    public enum SupportedProtocols { Unknown, HTTP, WebSocket, ServerSentEvents }

    public delegate void OnHeaderEnumerationDelegate(string header, System.Collections.Generic.List<string> values);

    /// <summary>
    /// Backed by byte to keep the stored value small; the order sets the numeric values, so
    /// reordering changes them.
    /// </summary>
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch };
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    /// <summary>
    /// The bool return lets a handler decide whether the redirect is followed.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
}
