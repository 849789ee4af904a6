/*
 * Runs a draggable editing window for the player car's tuning. Init binds the wheels, engine and
 * audio panels to the car and opens the wheels tab. Apply pushes each panel's edited values onto
 * the car. Save applies first, builds a CarSimulationConfig from the car's live state and writes
 * it as XML under a CarConfig root to a file on the desktop. Load reads that file, applies it to
 * the car, then re-inits the panels so they show the loaded values. File errors are logged, not
 * thrown. Init must run before any handler, since the panels need the stored car.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using Game.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EVP;

namespace Game.TrafficSimulator
{
	public class CarConfigurator:MonoBehaviour
	{
		public RectTransform window;
		public CarConfiguratorWheelsPanel wheelsPanel;
		public CarConfiguratorEnginePanel enginePanel;
		public CarConfiguratorAudioPanel audioPanel;

		public InputField filenameInput;

		private bool pointerDown = false;
		private Vector3 mouseDownPosition = Vector3.zero;
		private Vector2 windowDownAnchoredPosition = Vector2.zero;

		private PlayerCar playerCar;

		public void Init(PlayerCar playerCar)
		{
			this.playerCar = playerCar;

			wheelsPanel.Init(playerCar);
			enginePanel.Init(playerCar);			
			audioPanel.Init(playerCar);

			WheelsButtonHandler();
		}

		public void Apply()
		{
			wheelsPanel.Apply();
			enginePanel.Apply();
			audioPanel.Apply();
		}

		public void Close()
		{
			Destroy(gameObject);
		}

		#region Handlers

		public void SaveButtonHandler()
		{
			// The config is read from the car, not from the panels, so applying first makes the
			// file hold what the panels show.
			Apply();

			//1. Create car simulation config object from player car 
			var carSimulationConfig = new CarSimulationConfig();
			carSimulationConfig.InitFromPlayerCar(playerCar);

			//2. Build XML string
			var xmlStringBuilder = new StringBuilder();

			xmlStringBuilder.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
			xmlStringBuilder.AppendLine("<CarConfig>");

			carSimulationConfig.Serialize(xmlStringBuilder, 4);

			xmlStringBuilder.AppendLine("</CarConfig>");

			//3. Write xml string to file
			var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			var filename = filenameInput.text;
			var xmlFilePath = GenerateXMLFilepath(folderPath, filename);

			StreamWriter writer = null;
			try
			{
				// FileMode.Create replaces an existing file of the same name.
				writer = new StreamWriter(File.Open(xmlFilePath, FileMode.Create), Encoding.UTF8);
				writer.Write(xmlStringBuilder.ToString());
			}
			catch(Exception ex)
			{
				Debug.LogError(ex.Message);
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
				}
			}
			
		}

		public void LoadButtonHandler()
		{
			//1. Load car simulation config from file 
			var carSimulationConfig = new CarSimulationConfig();

			var folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			var filename = filenameInput.text;
			var xmlFilePath = GenerateXMLFilepath(folderPath, filename);

			try
			{
				var doc = new XmlDocument();
				// With no resolver, the loader does not fetch external DTDs or entities named in
				// the file.
				doc.XmlResolver = null;
				doc.Load(xmlFilePath);
				// This selects the root element only if it is named CarConfig; otherwise null is
				// passed to Deserialize.
				var carConfigNode = doc.SelectSingleNode("./CarConfig");

				carSimulationConfig.Deserialize(carConfigNode);

				//2. Apply car simulation config to player car
				carSimulationConfig.ApplyToPlayerCar(playerCar);

				//3. Reload configurator panels
				wheelsPanel.Init(playerCar);			
				enginePanel.Init(playerCar);
				audioPanel.Init(playerCar);
			}
			catch(Exception ex)
			{
				Debug.LogError(ex.Message);
			}
			
		}

		public void WheelsButtonHandler()
		{
			wheelsPanel.gameObject.SetActive(true);
			enginePanel.gameObject.SetActive(false);
			audioPanel.gameObject.SetActive(false);
		}

		public void EngineButtonHandler()
		{
			wheelsPanel.gameObject.SetActive(false);
			enginePanel.gameObject.SetActive(true);
			audioPanel.gameObject.SetActive(false);
		}

		public void AudioButtonHandler()
		{
			wheelsPanel.gameObject.SetActive(false);
			enginePanel.gameObject.SetActive(false);
			audioPanel.gameObject.SetActive(true);
		}

		public void CloseButtonHandler()
		{
			Close();
		}

		public void ApplyButtonHandler()
		{
			Apply();
		}

		public void PointerDown(BaseEventData data)
		{
			pointerDown = true;
			// The mouse and window positions at press time are the baseline that Update measures
			// the drag from.
			mouseDownPosition = Input.mousePosition;
			windowDownAnchoredPosition = window.anchoredPosition;
		}

		public void PointerUp(BaseEventData data)
		{
			pointerDown = false;
		}

		private void Update()
		{
			if (pointerDown)
			{
				// The window moves by the mouse offset from the press point. Pressed at (100,100)
				// with the mouse now at (130,90), the delta is (-30,10), so the window shifts 30
				// right and 10 down.
				Vector3 deltaMove = mouseDownPosition - Input.mousePosition;
				window.anchoredPosition = windowDownAnchoredPosition - new Vector2(deltaMove.x,deltaMove.y);   			
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Joins directory and name with one separator and adds .xml unless the name already ends
		/// in it, a case-sensitive check. /home/u/Desktop and car give /home/u/Desktop/car.xml; an
		/// empty name gives /home/u/Desktop/.xml.
		/// </summary>
		private string GenerateXMLFilepath(string directory, string filename)
		{
			var filepath = directory;

			if (!directory.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				filepath += Path.DirectorySeparatorChar + filename;
			}
			else
			{
				filepath += filename;
			}

			if(!filename.EndsWith(".xml"))
			{
				filepath += ".xml";
			}

			return filepath;
		}

		#endregion
	}
}
