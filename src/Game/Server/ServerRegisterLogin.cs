/*
 * Sends a register or login request as a form POST with email and password, choosing the URL
 * setting by the register flag, and turns the XML reply into a UserProfile. Register requests also
 * carry a GdprAgreement field set to 1. The reply's Success and ErrorCode decide failure. On
 * success, Email, ServerToken and each child of UserProfile are read, and UserProfileProcessor
 * fills the profile from those name and text pairs. Release ends every path, detaching the handler
 * and clearing the request and delegate; Cancel calls it directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using BestHTTP;
using Game.User;


namespace Game.Server
{
  public class ServerRegisterLogin : IServerCall
  {
    public ServerRegisterLogin(bool register, string email, string password)
    {
      this.register = register;
      this.email = email;
      this.password = password;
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
      request.AddField("Password", password);
      if (register)
      {
        request.AddField("GdprAgreement", "1");
      }
      isLoading = true;
      request.Send();
    }
    public void Cancel()
    {
      Release();
    }

    private System.Uri GetUri()
    {
      string url = string.Empty;
      if (register == true)
      {
        url = Core.Config.GetString("Server.RegisterUrl");
      }
      else
      {
        url = Core.Config.GetString("Server.LoginUrl");
      }
      return new System.Uri(url);
    }
    private void RequestCallbackHandler(HTTPRequest request, HTTPResponse response)
    {
      // isLoading is cleared before Release, so a finished request is not aborted.
      isLoading = false;
      if (response == null)
      {
        // With no response, the request's Exception is logged before ServerError is reported.
        Debug.LogError(request.Exception);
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
        // Only a request still in flight, as on Cancel, is aborted. The handler is removed first,
        // so no callback reaches this object after Release.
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
      string responseEmail = string.Empty;
      string serverToken = string.Empty;
      // These name and text pairs go to UserProfileProcessor. A child name repeated in the reply
      // makes Add throw, which is reported as ResponseMismatch.
      Dictionary<string, string> userProfileData = new Dictionary<string, string>();
      try
      {
        XmlDocument xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(response);
        success = bool.Parse(xmlDocument.SelectSingleNode("/Response/Success").InnerText);
        errorCode = int.Parse(xmlDocument.SelectSingleNode("/Response/ErrorCode").InnerText);
        if (success)
        {
          // Email and token come from the reply, not from the values that were sent.
          responseEmail = xmlDocument.SelectSingleNode("/Response/Email").InnerText;
          serverToken = xmlDocument.SelectSingleNode("/Response/ServerToken").InnerText;
          XmlNodeList userProfileNodes = xmlDocument.SelectNodes("/Response/UserProfile/*");
          for (int i = 0; i < userProfileNodes.Count; i++)
          {
            userProfileData.Add(userProfileNodes[i].Name, userProfileNodes[i].InnerText);
          }
        }
      }
      catch (System.Exception exc)
      {
        Debug.LogWarning(exc);
        serverCallDelegate(false, ServerError.ResponseMismatch, null);
        return;
      }

      if (!success)
      {
        serverCallDelegate(false, ServerErrorUtils.ErrorCodeToServerError(errorCode), null);
      }
      else
      {
        ResponseData responseData = new ResponseData();
        responseData.UserProfile = new UserProfile(responseEmail, serverToken);
        UserProfileProcessor.LoadProfile(responseData.UserProfile, userProfileData);
        serverCallDelegate(true, ServerError.NoError, responseData);
      }
    }

    // data
    private bool register = false;
    private string email = null;
    private string password = null;
    private ServerCallDelegate serverCallDelegate = null;
    private HTTPRequest request = null;
    private bool isLoading = false;
  } // class ServerRegisterLogin
}
