// The Tutorial scene's panel of tutorial steps.
using EVP;
using Game.Core;
using Game.TrafficSimulator;
using Game.Tutorial;
using HighlightingSystem;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// The tutorial: its panel of steps on a canvas of its own, started 3 s after the scene opens.
		static void CityTutorial()
		{
			Canvas canvas = Kit.UI<Canvas>("TutorialCanvas", null);
			GameplayTutorial tutorial = canvas.gameObject.AddComponent<GameplayTutorial>();
			tutorial.staticCanvas = canvas;
			tutorial.tutorialPanel = Kit.UI<TutorialPanel>("TutorialPanel", canvas.transform);
			// The car's reset point for the brake step: rotating 90 degrees about the vertical
			// axis turns its forward from world +z to world +x.
			Transform resetTo = CityAt("TutorialReset", null, -200f, 0f, 138.25f).transform;
			resetTo.rotation = Quaternion.Euler(0f, 90f, 0f);
			// The steps run in this array's order, and the indices set below depend on it: 2 is
			// Brake, 4 Tachometer, 5 Minimap and 6 Mission. Reordering or inserting steps means
			// updating those indices.
			tutorial.tutorialPanel.tutorialSteps = new[]
			{
				CityStep(tutorial.tutorialPanel, "Welcome", "VITEJTE V AUTOSKOLE. NAUCITE SE ZAKLADY RIZENI.", 4f, KeyCode.None),
				CityStep(tutorial.tutorialPanel, "Throttle", "PLYN: SIPKA NAHORU NEBO W. ZKUSTE SE ROZJET.", 0f, KeyCode.UpArrow),
				CityStep(tutorial.tutorialPanel, "Brake", "BRZDA: SIPKA DOLU NEBO S. ZASTAVTE.", 0f, KeyCode.DownArrow),
				CityStep(tutorial.tutorialPanel, "Indicators", "BLINKRY: Q A E. PRED ODBOCENIM VZDY BLIKEJTE.", 0f, KeyCode.E),
				CityStep(tutorial.tutorialPanel, "Tachometer", "TACHOMETR UKAZUJE RYCHLOST. DODRZUJTE LIMITY.", 5f, KeyCode.None),
				CityStep(tutorial.tutorialPanel, "Minimap", "MAPA UKAZUJE CIL MISE.", 5f, KeyCode.None),
				CityStep(tutorial.tutorialPanel, "Mission", "DOJEDTE DO CILE: NA SEMAFORECH VPRAVO DO SKOLNI ULICE.", 0f, KeyCode.None),
			};
			TutorialStep[] steps = tutorial.tutorialPanel.tutorialSteps;
			// Once the brake step finishes, the car is put back at TutorialReset's position and
			// rotation.
			steps[2].resetCarOnFinish = true;
			steps[2].resetTo = resetTo;
			steps[4].showTachometer = true;
			steps[5].showMinimap = true;
			steps[6].generateMission = true;
		}

		static TutorialStep CityStep(TutorialPanel panel, string name, string text, float delay, KeyCode key)
		{
			GameObject go = Kit.UI(name, panel.transform, typeof(CanvasGroup));
			Kit.Text("Text", go.transform, text);
			// The object is made inactive before the TutorialStep is added, so the step's Awake
			// and OnEnable wait until something activates the object.
			go.SetActive(false);
			TutorialStep step = go.AddComponent<TutorialStep>();
			// The delay is in seconds, and the key is the one the step waits for; KeyCode.None
			// means no key.
			step.delay = delay;
			step.pressKey = key;
			return step;
		}
	}
}
