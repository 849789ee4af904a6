/*
 * Converts numeric error codes from server replies into ServerError values.
 */
namespace Game.Server
{
	/// <summary>
	/// Provides some convenient methods for server errors.
	/// </summary>
	public class ServerErrorUtils
	{
		public ServerErrorUtils ()
		{
		}
		
		/// <summary>
		/// Codes 1 to 9 map one to one in order, from Timeout for 1 to UncorfimedRegistration for
		/// 9; 0, negatives and any higher code yield NoError.
		/// </summary>
		public static ServerError ErrorCodeToServerError (int errorCode)
		{
			switch (errorCode) {
				case 1:
					return ServerError.Timeout;
				case 2:
					return ServerError.ServerMaintenance;
				case 3:
					return ServerError.InvalidLogin;
				case 4:
					return ServerError.UserExists;
				case 5:
					return ServerError.EmailNotFound;
				case 6:
					return ServerError.InvalidToken;
				case 7:
					return ServerError.NoVersionAvailable;
				case 8:
					return ServerError.InvalidEmailFormat;
				case 9:
					return ServerError.UncorfimedRegistration;
				default:
					return ServerError.NoError;
			}
		}
	}
}
