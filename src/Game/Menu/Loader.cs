/*
 * Switches scenes in two steps through a dedicated "Loader" scene. The static LoadLevel stores the
 * target scene and whether to keep the loader, then opens that scene. The Loader component there
 * checks every half second, from one second on, until the target can be streamed, then loads it
 * asynchronously. A kept loader survives into the target scene until DestroyLoader removes it. The
 * canvas is rescaled to the screen width every frame.
 */
using Game.Core;
using UnityEngine;
using System;
using System.Collections;

namespace Game.Menu
{
	/// <summary>
	/// Loader.
	/// </summary>
	public class Loader : MonoBehaviour
	{
		/// <summary>
		/// These are static so the values set before the scene change are still there when the new
		/// Loader's Start reads them.
		/// </summary>
		public static string LevelName = null;
		public static bool KeepLoader;
		
		public Canvas canvas;
		
		private float canvasScaleMaxScreenWidth = 1400.0f;
		private float canvasScaleMinScreenWidth = 700.0f;
		private float canvasMaxScaleFactor = 0.8f;
		private float canvasMinScaleFactor = 0.4f;
		
		#region Interface
		
		public static void LoadLevel(string levelName, bool keepLoader)
		{
			AudioController.ReleaseAmbient();
			
			LevelName = levelName;
			KeepLoader = keepLoader;
			Application.LoadLevel("Loader");
		}
		
		public static void DestroyLoader()
		{
			// Finds the object by name, then requires a Loader component, so another object with
			// the same name is left alone.
			GameObject loader = GameObject.Find("Loader");
			if(loader != null && loader.GetComponent<Loader>() != null)
			{
				GameObject.Destroy(loader);
			}
		}
		
		#endregion
		
		#region MonoBehaviour functions
		
		private void Start()
		{
			if(KeepLoader)
			{
				// The flag is cleared once used, so it applies only to the loader created by this
				// LoadLevel call.
				KeepLoader = false;
				DontDestroyOnLoad(gameObject);
			}
			
			CursorController.Type = CursorType.Hidden;
			InvokeRepeating("LoadLevel", 1.0f, 0.5f);
		}
		
		private void Update()
		{
			RepositionCanvas();
		}
		
		#endregion
		
		#region Laoder
		
		private void LoadLevel()
		{
			if(Application.CanStreamedLevelBeLoaded(LevelName))
			{
				CancelInvoke("LoadLevel");
				StartCoroutine(LoadLevelAsync(LevelName));
			}
		}
		
		private IEnumerator LoadLevelAsync(string levelName)
		{	
			AsyncOperation async = Application.LoadLevelAsync(levelName);
			
			while(!async.isDone)
			{
				yield return null;
			}
		}
		
		#endregion
		
		#region Canvas
		
		private void RepositionCanvas()
		{
			float scaleFactor = canvasMaxScaleFactor;
			
			if(Screen.width < canvasScaleMaxScreenWidth)
			{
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
	}
}
