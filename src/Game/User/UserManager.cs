/*
 * Keeps the current user profile behind a lazily created singleton and runs account calls through
 * ProxyServer: register, log in, reset password and push profile updates. A successful register or
 * login replaces the profile with the server's copy, reconciles its cars with the config, and
 * stores the email and an encrypted password in PlayerPrefs, which IsUserLoginSaved reads back.
 * Each account call creates its own ProxyServer, while profile updates reuse one shared proxy.
 * Timeout applies to proxies created afterwards and to that shared proxy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Game.Server;
using Game.Utils;
using UnityEngine;

namespace Game.User {
public class UserManager  {

	public static UserManager Instance {
		get {
			if (instance == null) {
				instance = new UserManager();
			}
			
			return instance;
		}
	}

	public void UpdateProfile() {
		// Updates go out only for a logged-in profile with a server token; the devel profile has
		// an empty token, so it is never sent.
		if (!UserProfile.LoggedIn) {
			return;
		}

		if (String.IsNullOrEmpty(UserProfile.ServerToken)) {
			return;
		}

		if (updateProfileProxyServer == null) {
			updateProfileProxyServer = new ProxyServer(timeout);
		}

		// Cancels any update still in flight so that only the latest profile state is sent; the
		// callback only logs the outcome.
		updateProfileProxyServer.Cancel();
		updateProfileProxyServer.UpdateProfile(UserProfile,
			(success, error, responseData) => {
				Debug.Log("Profil aktualizovan: " + success + " (" + error.ToString() + ")");
			}
		);
	}

	public void ResetPassword(string email, UserActionDelegate userActionDelegate) {
		ProxyServer proxyServer = new ProxyServer(timeout);
		proxyServer.ResetPassword(email, (success, error, responseData) => {
				userActionDelegate(success, error);
			}
		);
	}

	public void RegisterUser(string email, string password, UserActionDelegate userActionDelegate) {
		ProxyServer proxyServer = new ProxyServer(timeout);
		proxyServer.RegisterUser(email, password, 
			(success, error, responseData) => {
				if (success) {
					userProfile = responseData.UserProfile;
					userProfile.UpdateProfileCars();
					SetLocalPrefs(email, password);
				}

				userActionDelegate(success, error);
			}
		);
	}

	public void LoginUser(string email, string password, UserActionDelegate userActionDelegate) {
		ProxyServer proxyServer = new ProxyServer(timeout);
		proxyServer.LoginUser(email, password, 
			(success, error, responseData) => {
				if (success) {
					userProfile = responseData.UserProfile;
					userProfile.UpdateProfileCars();
					SetLocalPrefs(email, password);
				}
				userActionDelegate(success, error);
			}
		);
	}

	public void DevelLogin() {
		if (UserProfile.LoggedIn) {
			LogoutUser();
		}
		userProfile = GenerateDevelUserProfile();
	}

	public void LogoutUser() {
		// The update runs before the profile is replaced, so the state sent is that of the user
		// who is logging out.
		UpdateProfile();
		userProfile = new UserProfile();
		DeleteLocalPrefs();
	}

	public void ResetProfileAsNewGame() {
		// Only the login identity is kept; score, missions and cars go back to defaults before the
		// fresh profile is pushed.
		string email = userProfile.Email;
		string serverToken = userProfile.ServerToken;
		userProfile = new UserProfile(email, serverToken);
		UpdateProfile();
	}

	public UserProfile UserProfile {
		get {
			if (userProfile == null) {
				userProfile = new UserProfile();
			}
			return userProfile;
		}
	}

	public float Timeout {
		get {
			return timeout;
		}
		set {
			timeout = value;
			if (updateProfileProxyServer != null) {
				updateProfileProxyServer.Timeout = timeout;
			}
		}
	}

	public bool IsUserLoginSaved(out string email, out string password) {
		// Both keys must exist; a failed read or decryption returns false with empty outputs, the
		// same as when no login is saved.
		if (PlayerPrefs.HasKey("email") && PlayerPrefs.HasKey("password")) {
			SimpleAES aes = new SimpleAES();
			try {
				email = PlayerPrefs.GetString("email");
				password = aes.Decrypt(PlayerPrefs.GetString("password"));
			} catch (Exception) {
				email = string.Empty;
				password = string.Empty;
				return false;
			}
			return true;
		}
		email = string.Empty;
		password = string.Empty;
		return false;
	}

	private void SetLocalPrefs(string email, string password) {
		SimpleAES aes = new SimpleAES();
		try {
			PlayerPrefs.SetString("email", email);
			PlayerPrefs.SetString("password", aes.Encrypt(password));
		} catch (Exception) {
			// If storing fails, both keys are removed so that one is not left without the other.
			DeleteLocalPrefs();
		}
	}

	private void DeleteLocalPrefs() {
		PlayerPrefs.DeleteKey("email");
		PlayerPrefs.DeleteKey("password");
	}

	private UserProfile GenerateDevelUserProfile() {
		UserProfile userProfile = new UserProfile("DEVEL", string.Empty);

		userProfile.Score = 1000000;
		userProfile.GameStarted = true;

		userProfile.SimpleMissionsPlayed = 0;
		userProfile.ComplexMissionsPlayed = 0;

		userProfile.SelectedCarIndex = 0;
		userProfile.Cars = new List<CarSetup>();
		// Gives the devel profile every configured player car in its default color, whether priced
		// or not.
		for (int i = 0; i < Core.CarsConfig.PlayerCars.Count; i++) {
			CarSetup carSetup = new CarSetup(Core.CarsConfig.PlayerCars[i].CarType, Core.CarsConfig.PlayerCars[i].DefaultBodyColor);
			userProfile.Cars.Add(carSetup);
		}

		return userProfile;
	}

	public UserManager() {
	}

	private UserProfile userProfile;
	private ProxyServer updateProfileProxyServer;
	private static UserManager instance;

	private float timeout = 10.0f;
}

}
