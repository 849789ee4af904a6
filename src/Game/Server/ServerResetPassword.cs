/*
 * Requests a password reset by POSTing the email to the Server.ResetPasswordUrl setting, and
 * reports only success or failure, never response data. The request callback reports ServerError
 * when there is no response; otherwise it reads Success and ErrorCode from the XML reply. After
 * either path, Release removes the handler, drops the request and clears the delegate. Cancel
 * calls Release directly, aborting a request that is still loading.
 */
using UnityEngine;
using System.Xml;
using BestHTTP;

namespace Game.Server
{
  public class ServerResetPassword : IServerCall
  {
    public ServerResetPassword(string email)
    {
      this.email = email;
    }

    public void Execute(ServerCallDelegate serverCallDelegate)
    {
      this.serverCallDelegate = serverCallDelegate;
      request = new HTTPRequest(GetUri(), HTTPMethods.Post);
      request.DisableCache = true;
      request.DisableRetry = true;
      request.IsCookiesEnabled = false;
      request.Callback += RequestCallbackHandler;
      request.AddField("Email", email);
      isLoading = true;
      request.Send();
    }
	/// <summary>
	/// After Cancel the delegate is null and the handler is detached, so no result arrives.
	/// </summary>
	public void Cancel()
	{
      Release();
	}

    private System.Uri GetUri()
    {
      string url = string.Empty;
      url = Core.Config.GetString("Server.ResetPasswordUrl");
      return new System.Uri(url);
    }
    private void RequestCallbackHandler(HTTPRequest request, HTTPResponse response)
    {
      isLoading = false;
      if (response == null)
      {
        serverCallDelegate(false, ServerError.ServerError, null);
      }
      else
      {
        ParseResponseAndCallCallback(response.DataAsText);
      }
      Release();
    }
    private void Release()
    {
      if (request != null)
      {
        request.Callback -= RequestCallbackHandler;
        if (isLoading == true)
        {
          request.Abort();
          isLoading = false;
        }
        request = null;
      }
      serverCallDelegate = null;
    }
    private void ParseResponseAndCallCallback(string response)
    {
      bool success = true;
      int errorCode = 0;
      try
      {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(response);
        // Missing nodes or non-boolean Success text throw here and are reported as
        // ResponseMismatch. ErrorCode must parse even on success.
        success = bool.Parse(xmlDocument.SelectSingleNode("/Response/Success").InnerText);
        errorCode = int.Parse(xmlDocument.SelectSingleNode("/Response/ErrorCode").InnerText);
      }
      catch (System.Exception exc)
      {
        Debug.LogWarning(exc);
        serverCallDelegate(false, ServerError.ResponseMismatch, null);
        return;
      }

      if (!success)
      {
        // A failure reply's ErrorCode is mapped through ServerErrorUtils, and success carries null
        // data.
        serverCallDelegate(false, ServerErrorUtils.ErrorCodeToServerError(errorCode), null);
      }
      else
      {
        serverCallDelegate(true, ServerError.NoError, null);
      }
    }

    // data
    private string email = null;
    private ServerCallDelegate serverCallDelegate = null;
    private HTTPRequest request = null;
    private bool isLoading = false;
  } // class ServerResetPassword
}
