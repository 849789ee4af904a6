/*
 * Offers a city button and an exit button. The city button is enabled each frame only while the
 * city level can be streamed. Pressing it hides both buttons, shows the loading text and loads the
 * level asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Game.Core;

namespace Game.Menu
{
	/// <summary>
	/// Main menu old.
	/// </summary>
	public class MainMenuOld : MonoBehaviour
	{
		public Button cityButton;
		public Button exitButton;
		public Text loadingText;
		
		public string cityLevelName = "City";
		
		#region Canvas
		
		public void LoadCity()
		{
			// Checked again here, so a call while the level cannot be streamed does nothing.
			if(Application.CanStreamedLevelBeLoaded(cityLevelName))
			{
				StartCoroutine(LoadLevel(cityLevelName));
			}
		}
		
		#endregion
		
		#region Application
		
		public void ExitApplicaiton()
		{
			Application.Quit();
		}
		
		#endregion
		
		#region MonoBehaviour functions
		
		private void Awake()
		{
			cityButton.interactable = false;
		}
		
		private void Start()
		{
			loadingText.gameObject.SetActive(false);
		}
		
		private void Update()
		{
			cityButton.interactable = Application.CanStreamedLevelBeLoaded(cityLevelName);
		}
		
		#endregion
		
		#region Laoder
		
		private IEnumerator LoadLevel(string levelName)
		{
			cityButton.gameObject.SetActive(false);
			exitButton.gameObject.SetActive(false);
			loadingText.gameObject.SetActive(true);
			
			AsyncOperation async = Application.LoadLevelAsync(levelName);
			
			while(!async.isDone)
			{
				yield return null;
			}
		}
		
		#endregion
	}
}
