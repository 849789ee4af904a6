/*
 * Runs the boot scene. It hides the cursor and starts a login if saved credentials exist. After
 * half a second it preloads config, locale, car, mission and area data. From three seconds on it
 * checks every half second whether the main menu scene can be streamed, then loads it
 * asynchronously. If a saved login was started, the menu load waits for that login's callback,
 * whatever the outcome. The canvas is rescaled to the screen width every frame.
 */
using UnityEngine;
using System;
using System.Collections;
using Game.TrafficSimulator;
using Game.Core;
using Game.User;
using Game.Server;

namespace Game.Menu
{
	/// <summary>
	/// Bootloader.
	/// </summary>
	public class Bootloader : MonoBehaviour
	{
		public Canvas canvas;
		
		/// <summary>
		/// This is true only when Start found saved credentials; while it is false, LoadMenu never
		/// waits on the login.
		/// </summary>
		private bool canloginUser;
		private bool userLoginDone;
		private string menuLevelName = "MainMenu";
		
		private float canvasScaleMaxScreenWidth = 1400.0f;
		private float canvasScaleMinScreenWidth = 700.0f;
		private float canvasMaxScaleFactor = 0.8f;
		private float canvasMinScaleFactor = 0.4f;
		
		#region MonoBehaviour functions
		
		private void Awake()
		{	
			CursorController.Type = CursorType.Hidden;
		}
		
		private void Start()
		{
			string email;
			string password;
			if(UserManager.Instance.IsUserLoginSaved(out email, out password))
			{
				canloginUser = true;
				userLoginDone = false;
				
				LoginUser(email, password);
			}
			
			Invoke("PreloadAssets", 0.5f);
			InvokeRepeating("LoadMenu", 3.0f, 0.5f);
		}
		
		private void Update()
		{
			RepositionCanvas();
		}
		
		#endregion
		
		
		#region Menu
		
		private void LoadMenu()
		{
			// Holds the menu back until the saved-login callback has fired; that callback sets the
			// flag on success and on failure alike.
			if(canloginUser && !userLoginDone)
			{
				return;
			}
			
			if(Application.CanStreamedLevelBeLoaded(menuLevelName))
			{
				// Stops the repeating check first so the scene load is started only once.
				CancelInvoke("LoadMenu");
				StartCoroutine(LoadLevel(menuLevelName));
			}
		}
		
		private IEnumerator LoadLevel(string levelName)
		{	
			AsyncOperation async = Application.LoadLevelAsync(levelName);
			
			while(!async.isDone)
			{
				yield return null;
			}
		}
		
		private void PreloadAssets()
		{
			Config.Init();
			Locale.Init();
			CarsConfig.Init();
			AutoMissions.Init();
			
			PedestrianAreasController.PreloadFromTextAsset("Config/Areas");
			
			MissionController.PreloadFromTextAsset("Config/Missions");
		}
		
		#endregion
		
		#region Canvas
		
		private void RepositionCanvas()
		{
			float scaleFactor = canvasMaxScaleFactor;
			
			if(Screen.width < canvasScaleMaxScreenWidth)
			{
				// The scale is linear between the two widths. At 1050 px the change is 350 × 0.4 /
				// 700 = 0.2, giving 0.6. At 600 px the result would be about 0.34, so it is
				// clamped to 0.4.
				float sFactor = (canvasMaxScaleFactor - canvasMinScaleFactor) / (canvasScaleMaxScreenWidth - canvasScaleMinScreenWidth);
				float change = (canvasScaleMaxScreenWidth - Screen.width) * sFactor;
				scaleFactor = canvasMaxScaleFactor - change;
				if(scaleFactor < canvasMinScaleFactor)
				{
					scaleFactor = canvasMinScaleFactor;
				}
			}
			canvas.scaleFactor = scaleFactor;
		}
		
		#endregion
		
		#region Login
		
		private void LoginUser(string email, string password)
		{
			// The 5-second timeout is set only for this call; the previous value is put back as
			// soon as LoginUser returns.
			float timeout = UserManager.Instance.Timeout;
			UserManager.Instance.Timeout = 5.0f;
			UserManager.Instance.LoginUser(email, password, delegate(bool success, ServerError error) 
			{
				userLoginDone = true;
			});
			UserManager.Instance.Timeout = timeout;
			
		}
		
		#endregion
	}
}
