/*
 * Runs at most one server request at a time and bounds it with a timeout timer. Each request
 * method returns false while a call is active. Otherwise it starts a timer, stores the caller's
 * delegate and executes a new request object with CallHandler as its callback. The call then ends
 * in one of three ways: CallHandler forwards the request's result, TimeoutHandler cancels the
 * request and reports Timeout, or Cancel stops both without calling the delegate. Active depends
 * only on currentServerCall, so every one of those paths nulls it to let the next request start.
 */
using System;
using Game.Core;
using Game.User;
using Game.Timers;

namespace Game.Server
{
	public class ProxyServer
	{
		/// <summary>
		/// Read when each request starts, so changing Timeout affects only requests started
		/// afterwards.
		/// </summary>
		private float timeout;

		/// <summary>
		/// Timer of the active request; cleared by each of the three ending paths.
		/// </summary>
		private Timer timeoutTimer;

		private IServerCall currentServerCall;
		/// <summary>
		/// Caller's callback for the active request, invoked by CallHandler or TimeoutHandler but
		/// not by Cancel.
		/// </summary>
		private ServerCallDelegate currentServerCallDelegate;

		public ProxyServer (float timeout)
		{
			this.timeout = timeout;
		}

		public float Timeout {
			get { return timeout; }
			set { timeout = value; }
		}

		public bool Active {
			get {
				return !(currentServerCall == null);
			}
		}

		/// <summary>
		/// The timer and delegate are set before Execute because a request may call back
		/// synchronously from inside Execute, as ServerVersion does on unsupported platforms, and
		/// CallHandler then needs both; every request method keeps this order.
		/// </summary>
		public bool Missions (ServerCallDelegate callDelegate)
		{
			if (this.Active) {
				return false;
			}

			this.timeoutTimer = TimerManager.CreateTimer (this.timeout, 1);
			this.timeoutTimer.Completed += TimeoutHandler;
			this.timeoutTimer.Start ();

			this.currentServerCallDelegate = callDelegate;
			this.currentServerCall = new ServerMissions ();
			this.currentServerCall.Execute (this.CallHandler);

			return true;
		}

		public bool Version (int major, int minor, int patch, ServerCallDelegate callDelegate)
		{
			if (this.Active) {
				return false;
			}

			this.timeoutTimer = TimerManager.CreateTimer (this.timeout, 1);
			this.timeoutTimer.Completed += TimeoutHandler;
			this.timeoutTimer.Start ();

			this.currentServerCallDelegate = callDelegate;
			this.currentServerCall = new ServerVersion (major, minor, patch);
			this.currentServerCall.Execute (this.CallHandler);

			return true;
		}

		public bool UpdateProfile (UserProfile profile, ServerCallDelegate callDelegate)
		{
			if (this.Active) {
				return false;
			}
			
			this.timeoutTimer = TimerManager.CreateTimer (this.timeout, 1);
			this.timeoutTimer.Completed += TimeoutHandler;
			this.timeoutTimer.Start ();
			
			this.currentServerCallDelegate = callDelegate;
			this.currentServerCall = new ServerUpdateProfile (profile);
			this.currentServerCall.Execute (this.CallHandler);
			
			return true;
		}

		public bool ResetPassword (string email, ServerCallDelegate callDelegate)
		{
			if (this.Active) {
				return false;
			}
			
			this.timeoutTimer = TimerManager.CreateTimer (this.timeout, 1);
			this.timeoutTimer.Completed += TimeoutHandler;
			this.timeoutTimer.Start ();
			
			this.currentServerCallDelegate = callDelegate;
			this.currentServerCall = new ServerResetPassword (email);
			this.currentServerCall.Execute (this.CallHandler);
			
			return true;
		}

		public bool RegisterUser (string email, string password, ServerCallDelegate callDelegate)
		{
			if (this.Active) {
				return false;
			}
			
			this.timeoutTimer = TimerManager.CreateTimer (this.timeout, 1);
			this.timeoutTimer.Completed += TimeoutHandler;
			this.timeoutTimer.Start ();
			
			this.currentServerCallDelegate = callDelegate;
			// RegisterUser and LoginUser both use ServerRegisterLogin and differ only in its first
			// argument: true here, false in LoginUser.
			this.currentServerCall = new ServerRegisterLogin (true, email, password);
			this.currentServerCall.Execute (this.CallHandler);
			
			return true;
		}

		public bool LoginUser (string email, string password, ServerCallDelegate callDelegate)
		{
			if (this.Active) {
				return false;
			}
			
			this.timeoutTimer = TimerManager.CreateTimer (this.timeout, 1);
			this.timeoutTimer.Completed += TimeoutHandler;
			this.timeoutTimer.Start ();
			
			this.currentServerCallDelegate = callDelegate;
			this.currentServerCall = new ServerRegisterLogin (false, email, password);
			this.currentServerCall.Execute (this.CallHandler);
			
			return true;
		}

		/// <summary>
		/// Aborts the active request and its timer without notifying the delegate; returns false
		/// when nothing is active.
		/// </summary>
		public bool Cancel ()
		{
			if (!Active) {
				return false;
			}

			this.currentServerCall.Cancel ();
			this.timeoutTimer.Stop ();

			this.currentServerCallDelegate = null;
			this.currentServerCall = null;
			this.timeoutTimer = null;
			return true;
		}

		/// <summary>
		/// Runs when the timer completes before the request has answered: cancels the request, then
		/// reports Timeout with no response data.
		/// </summary>
		private void TimeoutHandler (object sender, TimerArgs args)
		{
			this.currentServerCall.Cancel ();
			this.timeoutTimer = null;
				
			this.currentServerCallDelegate (false, ServerError.Timeout, null);
			
			this.currentServerCallDelegate = null;
			this.currentServerCall = null;
		}

		/// <summary>
		/// Destroys the timer so it cannot also fire TimeoutHandler. The fields are cleared only
		/// after the delegate returns, so Active is still true inside the delegate, and a new
		/// request started from there returns false.
		/// </summary>
		private void CallHandler (bool success, ServerError error, ResponseData responseData)
		{
			this.timeoutTimer.Destroy ();
			this.timeoutTimer = null;

			this.currentServerCallDelegate (success, error, responseData);

			this.currentServerCallDelegate = null;
			this.currentServerCall = null;
		}
	}

}
