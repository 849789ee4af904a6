/*
 * Demo panel that takes one AI car out of AI control, resets all of its lights, and then offers
 * on-screen buttons that set each light property of that car directly. Start fixes the baseline
 * state. OnGUI redraws the buttons every GUI pass. Each click writes exactly one value into
 * aiCar.carLights, and that value is kept until another button replaces it.
 */
using UnityEngine;
using Game.Core;
using Game.TrafficSimulator;

public class DemoCarLightsTest : MonoBehaviour
{
	public AICar aiCar;

	/// <summary>
	/// Disables the AICar component first, then forces every light setting to off or low, so the
	/// panel always starts from the same known state.
	/// </summary>
	void Start()
	{
		aiCar.enabled = false;
		aiCar.carLights.LightsState = CarLightsState.Off;
		aiCar.carLights.LightsQuality = CarLightsQuality.Low;
		aiCar.carLights.ReversingLightsOn = false;
		aiCar.carLights.StopLightsOn = false;
		aiCar.carLights.IndicatorsState = CarIndicatorsState.Off;
	}

	private void OnGUI()
	{
		// XPos is passed as the y coordinate of each Rect, so it moves the buttons down the
		// screen. Each button sits 280 pixels from the right edge and is 250 wide, which leaves a
		// 30-pixel margin.
		float XPos = 60;
		float gap = 30;
		float separator = 2;
		float buttonHeight = 30;

		// Stepping before each button puts the first one at y = 90 and the next two at 120 and
		// 150.
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarLightsQuality.Low"))
		{
			aiCar.carLights.LightsQuality = CarLightsQuality.Low;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarLightsQuality.Medium"))
		{
			aiCar.carLights.LightsQuality = CarLightsQuality.Medium;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarLightsQuality.High"))
		{
			aiCar.carLights.LightsQuality = CarLightsQuality.High;
		}

		// Multiplying gap by separator leaves a 60-pixel jump between groups, so the light-state
		// buttons start at y = 210 after the quality buttons end at 150. The later groups start at
		// 360 and 510.
		XPos += gap * separator;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarLightsState.Off"))
		{
			aiCar.carLights.LightsState = CarLightsState.Off;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarLightsState.On"))
		{
			aiCar.carLights.LightsState = CarLightsState.On;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarLightsState.DayTime"))
		{
			aiCar.carLights.LightsState = CarLightsState.Daytime;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarLightsState.MainBeamHeadlights"))
		{
			aiCar.carLights.LightsState = CarLightsState.MainBeamHeadlights;
		}

		XPos += gap * separator;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "ReversingLights On"))
		{
			aiCar.carLights.ReversingLightsOn = true;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "ReversingLights Off"))
		{
			aiCar.carLights.ReversingLightsOn = false;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "StopLightsOn On"))
		{
			aiCar.carLights.StopLightsOn = true;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "StopLightsOn Off"))
		{
			aiCar.carLights.StopLightsOn = false;
		}

		XPos += gap * separator;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarIndicatorsState.Off"))
		{
			aiCar.carLights.IndicatorsState = CarIndicatorsState.Off;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarIndicatorsState.Both"))
		{
			aiCar.carLights.IndicatorsState = CarIndicatorsState.Both;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarIndicatorsState.Left"))
		{
			aiCar.carLights.IndicatorsState = CarIndicatorsState.Left;
		}
		XPos += gap;
		if (GUI.Button(new Rect(Screen.width - 280, XPos, 250, buttonHeight), "CarIndicatorsState.Right"))
		{
			aiCar.carLights.IndicatorsState = CarIndicatorsState.Right;
		}

	}

}
