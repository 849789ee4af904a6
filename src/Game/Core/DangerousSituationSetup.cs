/*
 * Shows one dangerous situation as a UI row: its type, a status label refreshed every frame, and
 * its probability edited as a whole percentage. Init binds the situation and Release unbinds it;
 * while nothing is bound, ApplyProbability and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using Game.TrafficSimulator;

namespace Game.Core {
	public class DangerousSituationSetup : MonoBehaviour {

		public Text typeText;
		public Text stateText;
		public InputField probInput;

		DangerousSituation dangerousSituation;

		public DangerousSituationSetup () {}

		public void Init (DangerousSituation dangerousSituation) {
			this.dangerousSituation = dangerousSituation;
			typeText.text = dangerousSituation.Type.ToString ();
			// The probability is shown as a rounded percentage, so 0.257 becomes 26.
			probInput.text = Mathf.Round (dangerousSituation.Probability * 100) + string.Empty; 
		}

		public void Release () {
			dangerousSituation = null;
			typeText.text = string.Empty;
			stateText.text = string.Empty;
			probInput.text = "0";
		}

		public void ApplyProbability () {
			if (dangerousSituation != null) {
				// Non-numeric input keeps the current probability and restores the field. The value is clamped to 0..1, so "150"
				// becomes 1.0 and is rewritten as "100".
				float prob;
				if (!float.TryParse (probInput.text, out prob)) {
					probInput.text = Mathf.Round (dangerousSituation.Probability * 100) + string.Empty;
					return;
				}
				// The field holds a percentage, so "40" becomes 0.4.
				prob = prob / 100;
				if (prob > 1.0f) {
					prob = 1.0f;  
				}
				if (prob < 0 ) {
					prob = 0;
				}
				dangerousSituation.Probability = prob;
				probInput.text = Mathf.Round (dangerousSituation.Probability * 100) + string.Empty; 
			}
		}

		void Awake () {
			// A row that is not yet bound starts with cleared labels and a probability of "0".
			if (dangerousSituation == null) Release ();
		}

		void Update () {
			if (dangerousSituation != null) {
				// Any state other than Ready counts as In Progress.
				if (dangerousSituation.State == DangerousSituationState.Ready) {
					if (dangerousSituation.Locked) {
						stateText.color = Color.red;
						stateText.text = "Locked"; 
					} else {
						stateText.color = Color.yellow;
						stateText.text = "Detecting";
					} 
				} else {
					stateText.color = Color.green;
					stateText.text = "In Progress";
				}
			}
		}

	}

}
