/*
 * Posts a user profile to the configured update URL and reports the outcome through a delegate.
 * Execute sends the server token plus the serialized profile as form fields. The HTTP callback
 * parses the XML reply and then calls Release, which detaches the callback, aborts the request if
 * it is still loading and drops the delegate. Cancel goes through the same Release, so a cancelled
 * call reports nothing afterwards.
 */
using System;
using BestHTTP;
using System.Xml;
using System.Collections.Generic;
using Game.Core;
using Game.User;

namespace Game.Server
{
	public class ServerUpdateProfile : IServerCall
	{
		private UserProfile profile;

		private ServerCallDelegate serverCallDelegate;
		private HTTPRequest request;
		/// <summary>
		/// True from Send until the callback runs; tells Release whether Abort is still needed.
		/// </summary>
		private bool isLoading;

		public ServerUpdateProfile (UserProfile profile)
		{
			this.profile = profile;
			
		}

		#region IServerCall implementation

		public void Execute (ServerCallDelegate serverCallDelegate)
		{
			this.serverCallDelegate = serverCallDelegate;

			request = new HTTPRequest (this.GetUri (), HTTPMethods.Post);
			request.DisableCache = true;
			request.DisableRetry = true;
			request.IsCookiesEnabled = false;
			request.Callback += this.RequestCallbackHandler;
			request.AddField ("ServerToken", profile.ServerToken);

			Dictionary<string, string> table = UserProfileProcessor.SerializeProfile (profile);
			foreach(KeyValuePair<string, string> pair in table)
			{
				request.AddField(pair.Key, pair.Value);
			}

			isLoading = true;
			request.Send ();
		}

		public void Cancel ()
		{
			this.Release ();
		}

		#endregion

		private Uri GetUri ()
		{
			string url = Config.GetString ("Server.UpdateProfileUrl");
			
			return new Uri (url);
		}

		#region Request Handling

		private void RequestCallbackHandler (HTTPRequest request, HTTPResponse response)
		{
			this.isLoading = false;

			if (response == null) {
				// A null response means the request produced no answer, and it is reported as
				// ServerError.
				this.serverCallDelegate (false, ServerError.ServerError, null);
			} else {
				this.ParseResponseAndCallCallback (response.DataAsText);
			}

			// Release runs only after parsing because the parser still calls serverCallDelegate.
			this.Release ();
		}
		
		private void Release ()
		{
			if (this.request != null) {
				if (this.request.Callback != null) {
					this.request.Callback -= this.RequestCallbackHandler;
				}
				if (this.isLoading) {
					this.request.Abort ();
					this.isLoading = false;
				}
				
				this.request = null;
			}
			
			this.serverCallDelegate = null;
		}

		private void ParseResponseAndCallCallback (string response)
		{	
			bool success = true;
			int errorCode = 0;

			try {
				XmlDocument doc = new XmlDocument ();
				// A null resolver stops LoadXml from fetching external resources that the reply
				// refers to.
				doc.XmlResolver = null;
				doc.LoadXml (response);
				
				success = Boolean.Parse (doc.SelectSingleNode ("/Response/Success").InnerText);
				errorCode = Int32.Parse (doc.SelectSingleNode ("/Response/ErrorCode").InnerText);
				
			} catch (Exception e) {
				// A missing node throws NullReferenceException, and unparsable text throws in
				// Parse; either case becomes ResponseMismatch.
				UnityEngine.Debug.LogWarning (e);
				this.serverCallDelegate (false, ServerError.ResponseMismatch, null);
				return;
			}
			
			if (!success) {
				this.serverCallDelegate (false, ServerErrorUtils.ErrorCodeToServerError (errorCode), null);
			} else {
				// Zeroes AdditiveScore on the caller's profile object, and only after the server
				// confirms success.
				profile.AdditiveScore = 0;	
				this.serverCallDelegate (true, ServerError.NoError, null);
			}
		}
		#endregion
	}
}
