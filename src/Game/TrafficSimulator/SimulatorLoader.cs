/*
 * Builds a running traffic simulation from a model parsed out of XML, read either from a file path
 * or from a text asset in a Resources folder. Each load first calls Release, which stops the
 * Simulator on the same GameObject and destroys the objects spawned by the previous load. The
 * parsed Model then drives BuildLevel, which spawns one trigger and one lights controller per
 * model entry and finally starts the simulator with that model. A static cache lets a text asset
 * be parsed ahead of time by PreloadFromTextAsset and reused by a later LoadFromTextAsset for the
 * same path. Awake must run before any load or release, since it fetches the Simulator.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Console;
using Game.Traffic;

namespace Game.TrafficSimulator
{
	
	public class SimulatorLoader : MonoBehaviour 
	{
		#region Fields

		/// <summary>
		/// Static cache shared by every loader; the three fields are set together, and a cache hit
		/// needs HasPrelodedAsset true and a matching path.
		/// </summary>
		public static bool HasPrelodedAsset = false;
		public static string PreloadedAsset = string.Empty;
		public static Model PreloadedModel = null;

		public LightsController lightsControllerPrefab;
		public Trigger triggerPrefab;

		private Simulator simulator;
		
		private Model model;
		private List<Trigger> triggers;
		private List<LightsController> lightsControllers;

		#endregion

		#region Static

		/// <summary>
		/// Returns true only when the asset exists and parses into a model; on either failure all
		/// three cache fields are reset, so an earlier cached model does not outlive a failed
		/// preload.
		/// </summary>
		public static bool PreloadFromTextAsset(string assetPath)
		{
			TextAsset textAsset = Resources.Load(assetPath, typeof(TextAsset)) as TextAsset;
			if(textAsset == null)
			{
				HasPrelodedAsset = false;
				PreloadedAsset = string.Empty;
				PreloadedModel = null;
				return false;
			}

			string xml = textAsset.text;

			IModelLoader modelLoader = new XMLModelLoader();
			Model model = modelLoader.LoadModelXml(xml);
			if(model != null)
			{
				HasPrelodedAsset = true;
				PreloadedAsset = assetPath;
				PreloadedModel = model;
				return true;
			}
			else
			{
				HasPrelodedAsset = false;
				PreloadedAsset = string.Empty;
				PreloadedModel = null;
				return false;
			}
		}

		#endregion

		#region Public

		/// <summary>
		/// Can run when nothing is loaded, because the lists are walked only when non-null; they
		/// are set to null afterwards so a second call destroys nothing twice.
		/// </summary>
		public void Release()
		{
			simulator.StopSimulator();

			if(model != null)
			{
				model = null;
			}

			if(triggers != null)
			{
				for(int i=0; i<triggers.Count; i++)
				{
					Destroy(triggers[i].gameObject);
				}
				triggers = null;
			}

			if(lightsControllers != null)
			{
				for(int i=0; i<lightsControllers.Count; i++)
				{
					Destroy(lightsControllers[i].gameObject);
				}
				lightsControllers = null;
			}
		}

		public bool LoadFromFile(string filepath)
		{
			Release();

			IModelLoader modelLoader = new XMLModelLoader();
			model = modelLoader.LoadModel(filepath);
			if(model != null)
			{
				BuildLevel();
				return true;
			}
			else
			{
				if(Console.Console.instace != null) Console.Console.instace.AppendText("error loading file " + filepath, Color.red);
			}

			return false;
		}

		public bool LoadFromTextAsset(string assetPath)
		{
			Release();

			//preloaded?
			if(HasPrelodedAsset && PreloadedAsset == assetPath)
			{
				model = PreloadedModel;
				BuildLevel();
				return true;
			}

			TextAsset textAsset = Resources.Load(assetPath, typeof(TextAsset)) as TextAsset;
			if(textAsset == null)
			{
				if(Console.Console.instace != null) Console.Console.instace.AppendText("error loading text asset " + assetPath, Color.red);
				return false;
			}

			string xml = textAsset.text;

			IModelLoader modelLoader = new XMLModelLoader();
			this.model = modelLoader.LoadModelXml(xml);
			if(model != null)
			{
				BuildLevel();
				return true;
			}
			else
			{
				if(Console.Console.instace != null) Console.Console.instace.AppendText("error loading text asset " + assetPath, Color.red);
			}

			return false;
		}

		#endregion

		#region Unity

		void Awake()
		{
			simulator = GetComponent<Simulator>();
		}

		void Start()
		{

		}

		void Update()
		{

		}

		#endregion

		#region Private

		private void BuildLevel()
		{
			simulator.StopSimulator();

			triggers = new List<Trigger>();
			lightsControllers = new List<LightsController>();
			// Each spawned object is parented under this loader and keeps a reference to its model
			// entry and to the simulator; the lists let Release destroy exactly these objects.
			for(int i=0; i<model.Triggers.Count; i++)
			{
				Game.Traffic.Trigger triggerModel = model.Triggers[i];
				Trigger trigger = (Trigger) Instantiate(triggerPrefab, triggerModel.Position, Quaternion.identity);
				trigger.gameObject.name = "Trigger";
				trigger.transform.parent = transform;
				trigger.SourceTrigger = triggerModel;
				trigger.Simulator = simulator;
				triggers.Add(trigger);
			}

			for(int i=0; i<model.LightsControllers.Count; i++)
			{
				Game.Traffic.LightsController lightsControllerModel = model.LightsControllers[i];
				LightsController lightsController = (LightsController) Instantiate(lightsControllerPrefab, lightsControllerModel.Position, Quaternion.identity);
				lightsController.gameObject.name = "LightsController";
				lightsController.transform.parent = transform;
				lightsController.SourceLightsController = lightsControllerModel;
				lightsController.Simulator = simulator;
				lightsControllers.Add(lightsController);
				// Lights controllers are started as they are spawned, before the simulator itself
				// starts below.
				lightsController.StartController();
			}			

			simulator.StartSimulator(model);
		}

		#endregion
		
	}

}
