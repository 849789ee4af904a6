/*
 * Reports a server call's outcome: success flag, ServerError and response data.
 */
namespace Game.Server
{
	public delegate void ServerCallDelegate(bool success, ServerError error, ResponseData responseData);
}
