/*
 * Fetches the mission list with a POST to the URL in the Server.MissionsUrl setting and reports
 * the result through a ServerCallDelegate. Execute stores the delegate and sends the request. The
 * request callback reports a server error for a missing response, or otherwise parses the XML
 * reply into missions. Release then detaches the handler and drops the request and delegate.
 * Cancel uses the same Release, aborting a request still loading so the delegate is not called
 * afterward.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using BestHTTP;
using Game.Core;


namespace Game.Server
{
  public class ServerMissions : IServerCall
  {
    public ServerMissions()
    {
    }

    public void Execute(ServerCallDelegate serverCallDelegate)
    {
      this.serverCallDelegate = serverCallDelegate;
      request = new HTTPRequest(GetUri(), HTTPMethods.Post);
      request.DisableCache = true;
      request.DisableRetry = true;
      request.IsCookiesEnabled = false;
      request.Callback += RequestCallbackHandler;
      isLoading = true;
      request.Send();
    }
    public void Cancel()
    {
      Release();
    }
    private System.Uri GetUri()
    {
      // new System.Uri throws for an empty or malformed setting, so Execute then fails before any
      // request exists.
      string url = string.Empty;
      url = Core.Config.GetString("Server.MissionsUrl");
      return new System.Uri(url);
    }
    private void RequestCallbackHandler(HTTPRequest request, HTTPResponse response)
    {
      // isLoading is cleared first so Release does not abort a request that has already finished.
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
      List<Mission> missions = null;
      try
      {
        XmlDocument xmlDocument = new XmlDocument();
        // A null resolver keeps XmlDocument from fetching external resources referenced by the
        // reply.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(response);
        // A missing node makes SelectSingleNode return null and InnerText throw. That, or any
        // parse failure such as Success text other than true or false, lands in the catch and
        // reports ResponseMismatch.
        success = bool.Parse(xmlDocument.SelectSingleNode("/Response/Success").InnerText);
        errorCode = int.Parse(xmlDocument.SelectSingleNode("/Response/ErrorCode").InnerText);
        if (success)
        {
          XmlNode xmlNode = xmlDocument.SelectSingleNode("/Response/Missions");
          XMLMissionLoader loader = new XMLMissionLoader();
          missions = loader.LoadMissionsXmlNode(xmlNode);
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
        // A well-formed failure reply has its ErrorCode mapped to a ServerError through
        // ServerErrorUtils, with no data.
        serverCallDelegate(false, ServerErrorUtils.ErrorCodeToServerError(errorCode), null);
      }
      else
      {
        ResponseData responseData = new ResponseData();
        responseData.Missions = missions;
        // The delegate is called outside the try, so an exception it throws is not reported as
        // ResponseMismatch.
        serverCallDelegate(true, ServerError.NoError, responseData);
      }
    }

    // data
    private ServerCallDelegate serverCallDelegate = null;
    private HTTPRequest request = null;
    private bool isLoading = false;
  } // class ServerMissions
}
