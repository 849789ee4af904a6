/*
 * Creates the core controller from a prefab when none exists yet. A moment later it attaches the
 * scene's DaytimeController and starts the controller directly in editor or gameplay-with-editor
 * mode.
 */
using UnityEngine;

namespace Game.Core {
	public class CoreControllerActivator : MonoBehaviour {
		public CoreController coreControllerPrefab;
		public ActivationType activationType;

		public enum ActivationType {
			Editor,
			Gameplay
		}

		void Start () {
			if (CoreController.Instance == null) {
				Debug.Log ("Creating CoreController");
				CoreController coreController = Instantiate (coreControllerPrefab, Vector3.zero, Quaternion.identity);
				coreController.gameObject.name = "CoreController";
				// By the time this runs, Awake on the new instance has set
				// CoreController.Instance. Calling the Activate methods directly skips the
				// CoreMode change check.
				Invoke ("ActivateCoreController", 0.01f);
			}
		}

		void ActivateCoreController () {
			GameObject daytimeControllerGo = GameObject.Find ("DaytimeController");
			if (daytimeControllerGo != null) {
				CoreController.Instance.daytimeController = daytimeControllerGo.GetComponent<DaytimeController> ();
			}
			if (activationType == ActivationType.Editor) {
				CoreController.Instance.ActivateEditor ();
			} else {
				CoreController.Instance.ActivateGameplayWithEditor ();
			}
		}
	}
}
