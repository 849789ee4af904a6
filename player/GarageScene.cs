// The Garage scene: the car point with the player's car prefabs, the orbiting camera, the car panel, the colour
// picker (hue strip and saturation/brightness square with their pointer events, the swatches), the popup, the
// account text and the fading, wired to GarageMain's handlers as the scene wires them.
using Game.Core;
using Game.Garage;
using Game.Menu;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		static void Garage()
		{
			Persistent();
			CityFading();
			Light sun = Kit.Add<Light>("Sun");
			sun.type = LightType.Directional;
			sun.shadows = LightShadows.Soft;
			sun.transform.rotation = Quaternion.Euler(50f, -30f, 0f);

			Canvas canvas = Kit.Canvas();
			Transform root = canvas.transform;
			// The picker wakes before GarageMain, which hides it at once, so its Awake never runs later over the colour
			// ChangeColor sets.
			ColorPicker picker = GaragePicker(root, canvas);
			CarPanel panel = GaragePanel(root);
			PopupMessage popup = Popup(root);
			GarageMain garage = canvas.gameObject.AddComponent<GarageMain>();
			garage.canvas = canvas;
			garage.colorPicker = picker;
			garage.carPanel = panel;
			garage.popupMessage = popup;
			garage.accountText = Kit.Text("Account", root);
			garage.accountText.rectTransform.anchoredPosition = new Vector2(500f, 320f);
			Kit.Button("Back", root, "ZPET", garage.GoToMainMenu).GetComponent<RectTransform>().anchoredPosition = new Vector2(-560f, 320f);
			GarageWire(panel.prevButton, garage.PrevCar);
			GarageWire(panel.nextButton, garage.NextCar);
			GarageWire(panel.changeColorButton, garage.ChangeColor);
			GarageWire(panel.buyButton, garage.BuyCar);
			GarageWire(panel.sellButton, garage.SellCar);
			GarageWire(panel.chooseButton, garage.ChooseCar);
			Kit.Button("Apply", picker.transform, "POUZIT", garage.ApplyColor).GetComponent<RectTransform>().anchoredPosition = new Vector2(-60f, -130f);
			Kit.Button("Cancel", picker.transform, "ZRUSIT", garage.CancelColor).GetComponent<RectTransform>().anchoredPosition = new Vector2(60f, -130f);

			// The car point last: its Awake shows the selected car through GarageMain and the car panel.
			CarPoint point = Kit.Object("CarPoint").AddComponent<CarPoint>();
			point.playerCarPrefabs = Kit.Add<PlayerCarPrefabs>("PlayerCarPrefabs");
			point.playerCarPrefabs.playerCarPrefabs = new[] { CityPlayerCar("SkodaOctaviaCombi"), CityPlayerCar("SkodaFabia") };
			garage.carPoint = point;

			GameObject camera = Kit.Object("Main Camera", null, typeof(Camera));
			camera.tag = "MainCamera";
			GarageCamera orbit = camera.AddComponent<GarageCamera>();
			orbit.target = point.transform;
			// Over the panels the camera ignores the mouse.
			foreach (Component ui in new Component[] { panel, picker })
			{
				GarageTrigger(ui.gameObject, EventTriggerType.PointerEnter, orbit.PointerUIEnter);
				GarageTrigger(ui.gameObject, EventTriggerType.PointerExit, orbit.PointerUIExit);
			}
		}

		static void GarageWire(Button button, UnityAction action)
		{
			button.onClick.AddListener(action);
		}

		// The car panel at the bottom: name, price, and the buttons GarageMain answers.
		static CarPanel GaragePanel(Transform root)
		{
			CarPanel panel = Kit.UI<CarPanel>("CarPanel", root);
			RectTransform rect = panel.GetComponent<RectTransform>();
			rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0f);
			rect.pivot = new Vector2(0.5f, 0f);
			rect.sizeDelta = new Vector2(900f, 200f);
			Transform t = panel.transform;
			panel.carNameText = Kit.Text("Name", t);
			panel.carPriceText = Kit.Text("Price", t);
			panel.prevButton = Kit.Button("Prev", t, "<");
			panel.nextButton = Kit.Button("Next", t, ">");
			panel.changeColorButton = Kit.Button("ChangeColor", t, "ZMENIT BARVU");
			panel.buyButton = Kit.Button("Buy", t, "KOUPIT");
			panel.sellButton = Kit.Button("Sell", t, "PRODAT");
			panel.chooseButton = Kit.Button("Choose", t, "VYBRAT");
			return panel;
		}

		// The colour picker, right of the car. The hue strip (30 x 200) and the SB square (280 x 200) have their
		// pivot at the top left, as ColorPicker's position maths expects; their pointers sit at their bottom left.
		static ColorPicker GaragePicker(Transform root, Canvas canvas)
		{
			ColorPicker picker = Kit.UI<ColorPicker>("ColorPicker", root);
			picker.canvas = canvas;
			picker.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 320f);
			picker.sbPanel = GarageArea(picker.transform, "SB", new Vector2(-180f, 100f), new Vector2(280f, 200f), picker.SBPointerDown, picker.SBDrag);
			picker.hPanel = GarageArea(picker.transform, "H", new Vector2(120f, 100f), new Vector2(30f, 200f), picker.HPointerDown, picker.HDrag);
			picker.sbPointer = GaragePointer(picker.sbPanel.transform, "SBPointer");
			picker.hPointer = GaragePointer(picker.hPanel.transform, "HPointer");
			Transform swatches = Kit.UI("Colors", picker.transform).transform;
			swatches.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -150f);
			picker.colorPanels = new Image[8];
			for (int i = 0; i < 8; i++)
			{
				int index = i;
				Button swatch = Kit.UI<Button>("Color" + i, swatches);
				swatch.GetComponent<RectTransform>().anchoredPosition = new Vector2(-175f + 50f * i, 0f);
				swatch.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);
				picker.colorPanels[i] = swatch.gameObject.AddComponent<Image>();
				swatch.targetGraphic = picker.colorPanels[i];
				swatch.onClick.AddListener(() => picker.ColorPanelSelected(index));
			}
			return picker;
		}

		static Image GarageArea(Transform parent, string name, Vector2 at, Vector2 size, UnityAction<BaseEventData> down, UnityAction<BaseEventData> drag)
		{
			Image image = Kit.UI<Image>(name, parent);
			RectTransform rect = image.rectTransform;
			rect.pivot = new Vector2(0f, 1f);
			rect.anchoredPosition = at;
			rect.sizeDelta = size;
			GarageTrigger(image.gameObject, EventTriggerType.PointerDown, down);
			GarageTrigger(image.gameObject, EventTriggerType.Drag, drag);
			return image;
		}

		static RectTransform GaragePointer(Transform parent, string name)
		{
			RectTransform pointer = Kit.UI<Image>(name, parent).rectTransform;
			pointer.anchorMin = pointer.anchorMax = Vector2.zero;
			pointer.sizeDelta = new Vector2(10f, 10f);
			return pointer;
		}

		static void GarageTrigger(GameObject go, EventTriggerType type, UnityAction<BaseEventData> action)
		{
			EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
			EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
			entry.callback.AddListener(action);
			trigger.triggers.Add(entry);
		}
	}
}
