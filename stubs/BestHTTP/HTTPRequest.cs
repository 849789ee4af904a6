// Replacement for BestHTTP's HTTPRequest (third-party library, not in the repository): a form POST (or a GET)
// through HttpClient; the callback runs on the main thread from the frame loop.
using System;
using System.Collections.Generic;

namespace BestHTTP
{
	public class HTTPRequest
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		readonly HTTPMethods methodType;
		ConnectionBase connection;
		bool abortRequested;

		public HTTPRequest(Uri uri, HTTPMethods methodType)
		{
			Uri = uri;
			this.methodType = methodType;
			State = HTTPRequestStates.Initial;
		}

		internal Uri Uri { get; private set; }

		// This stand-in keeps no cache, never retries and stores no cookies, so these only hold the setting.
		public bool DisableCache { get; set; }

		public bool DisableRetry { get; set; }

		public bool IsCookiesEnabled { get; set; }

		// Called once, on the main thread at the end of a frame, when the request is over: with the response
		// when the server answered (whatever its status), with null on an error, a timeout or an abort.
		public OnRequestFinishedDelegate Callback { get; set; }

		public HTTPRequestStates State { get; private set; }

		// Why the request failed (State Error or TimedOut); null otherwise.
		public Exception Exception { get; private set; }

		// A form field; the fields are sent in the order they were added.
		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public HTTPRequest Send()
		{
			if (State == HTTPRequestStates.Queued || State == HTTPRequestStates.Processing)
				return this;
			abortRequested = false;
			Exception = null;
			State = HTTPRequestStates.Processing;
			connection = new ConnectionBase(this, methodType, fields);
			HTTPManager.SendRequest(connection);
			return this;
		}

		// A request in flight ends as Aborted: its callback still runs at the next frame end, with a null response.
		public void Abort()
		{
			if (State != HTTPRequestStates.Queued && State != HTTPRequestStates.Processing)
				return;
			abortRequested = true;
			connection.Abort();
		}

		// Main thread, from HTTPManager.
		internal void Finish(ConnectionBase finishedConnection)
		{
			if (finishedConnection != connection)
				return;
			connection = null;
			HTTPResponse response = null;
			if (abortRequested)
			{
				State = HTTPRequestStates.Aborted;
			}
			else if (finishedConnection.Exception != null)
			{
				Exception = finishedConnection.Exception;
				State = finishedConnection.State == HTTPConnectionStates.TimedOut ? HTTPRequestStates.TimedOut : HTTPRequestStates.Error;
			}
			else
			{
				response = finishedConnection.Response;
				State = HTTPRequestStates.Finished;
			}
			OnRequestFinishedDelegate callback = Callback;
			if (callback == null)
				return;
			try
			{
				callback(this, response);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}
	}
}
