/*
 * Asks the server for the newest client version available to the running desktop platform and
 * returns it inside ResponseData. On any platform other than the Windows and OSX players and
 * editors, Execute reports NoVersionAvailable synchronously and sends nothing. Otherwise it posts
 * the three version numbers to a URL read from a per-platform config key. The HTTP callback parses
 * the XML reply into a VersionInfo and then calls Release, which, like Cancel, detaches the
 * callback, aborts a still-loading request and drops the delegate.
 */
using System;
using BestHTTP;
using System.Xml;
using Game.Core;

namespace Game.Server
{
	public class ServerVersion : IServerCall
	{
		private int major;
		private int minor;
		private int patch;

		private ServerCallDelegate serverCallDelegate;
		private HTTPRequest request;
		private bool isLoading;

		public ServerVersion (int major, int minor, int patch)
		{
			this.major = major;
			this.minor = minor;
			this.patch = patch;
		}

		#region IServerCall implementation
		public void Execute (ServerCallDelegate serverCallDelegate)
		{
			// The argument is called here rather than the field, because the field is set only
			// below; no request is created, so a later Cancel finds nothing to abort.
			if (UnityEngine.Application.platform
				!= UnityEngine.RuntimePlatform.WindowsPlayer 
				&& UnityEngine.Application.platform
				!= UnityEngine.RuntimePlatform.WindowsEditor 
				&& UnityEngine.Application.platform
				!= UnityEngine.RuntimePlatform.OSXPlayer
				&& UnityEngine.Application.platform
				!= UnityEngine.RuntimePlatform.OSXEditor) {
				serverCallDelegate (false, ServerError.NoVersionAvailable, null);
				return;
			}
			
			this.serverCallDelegate = serverCallDelegate;
			
			request = new HTTPRequest (this.GetUri (), HTTPMethods.Post);
			request.DisableCache = true;
			request.DisableRetry = true;
			request.IsCookiesEnabled = false;
			request.Callback += this.RequestCallbackHandler;
			// Sent as decimal text, so version 1.4.2 posts Major=1, Minor=4 and Patch=2.
			request.AddField ("Major", this.major.ToString ());
			request.AddField ("Minor", this.minor.ToString ());
			request.AddField ("Patch", this.patch.ToString ());

			isLoading = true;
			request.Send ();
		}

		public void Cancel ()
		{
			this.Release ();
		}

		#endregion

		/// <summary>
		/// Execute reaches this only on the four platforms it allows, so one branch always matches;
		/// a Windows editor, for example, reads the key Server.VersionUrl.Windows.
		/// </summary>
		private Uri GetUri ()
		{
			string platform = string.Empty;
			if (UnityEngine.Application.platform
						== UnityEngine.RuntimePlatform.WindowsPlayer 
						|| UnityEngine.Application.platform
						== UnityEngine.RuntimePlatform.WindowsEditor) {
				platform = "Windows";
			} else if (UnityEngine.Application.platform
						== UnityEngine.RuntimePlatform.OSXPlayer
						|| UnityEngine.Application.platform
						== UnityEngine.RuntimePlatform.OSXEditor) {
				platform = "OSX";
			}
			string url = Config.GetString ("Server.VersionUrl." + platform);
			
			return new Uri (url);
		}

		#region Request Handling
		
		private void RequestCallbackHandler (HTTPRequest request, HTTPResponse response)
		{
			this.isLoading = false;
			
			if (response == null) {
				this.serverCallDelegate (false, ServerError.ServerError, null);
			} else {
				this.ParseResponseAndCallCallback (response.DataAsText);
			}
			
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
			VersionInfo versionInfo = new VersionInfo ();
			
			try {
				XmlDocument doc = new XmlDocument ();
				doc.XmlResolver = null;
				doc.LoadXml (response);
				
				success = Boolean.Parse (doc.SelectSingleNode ("/Response/Success").InnerText);
				errorCode = Int32.Parse (doc.SelectSingleNode ("/Response/ErrorCode").InnerText);
				
				// AvailableVersion is read only on success; all four of its nodes must be present,
				// and the three numbers must parse, or the whole reply becomes ResponseMismatch.
				if (success) {
					versionInfo.Major = Int32.Parse (doc.SelectSingleNode ("/Response/AvailableVersion/Major").InnerText);
					versionInfo.Minor = Int32.Parse (doc.SelectSingleNode ("/Response/AvailableVersion/Minor").InnerText);
					versionInfo.Patch = Int32.Parse (doc.SelectSingleNode ("/Response/AvailableVersion/Patch").InnerText);
					versionInfo.Url = doc.SelectSingleNode ("/Response/AvailableVersion/Url").InnerText;
				}
				
			} catch (Exception e) {
				UnityEngine.Debug.LogWarning (e);
				this.serverCallDelegate (false, ServerError.ResponseMismatch, null);
				return;
			}
			
			if (!success) {
				// Failure replies carry no ResponseData; the numeric ErrorCode is mapped to a
				// ServerError.
				this.serverCallDelegate (false, ServerErrorUtils.ErrorCodeToServerError (errorCode), null);
			} else {
				// Only VersionInfo is filled; the other ResponseData properties stay null.
				ResponseData responseData = new ResponseData ();
				responseData.VersionInfo = versionInfo;
				
				this.serverCallDelegate (true, ServerError.NoError, responseData);
			}
		}
		#endregion
	}
}
