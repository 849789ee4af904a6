namespace Game.Server
{
	/// <summary>
	/// Timeout to UncorfimedRegistration carry the server error codes 1 to 9 (ServerErrorUtils).
	/// The names are part of the locale keys UserError.&lt;name&gt;.
	/// </summary>
	public enum ServerError
	{
		NoError,
		Timeout,
		ServerMaintenance,
		InvalidLogin,
		UserExists,
		EmailNotFound,
		InvalidToken,
		NoVersionAvailable,
		InvalidEmailFormat,
		UncorfimedRegistration,
		ServerError,
		ResponseMismatch
	}
}
