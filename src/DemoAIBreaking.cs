/*
 * Each frame, shows in a UI text how many AI cars are braking toward the player.
 */
using Game.TrafficSimulator;
using UnityEngine;
using UnityEngine.UI;

public class DemoAIBreaking : MonoBehaviour
{
	public Text text;

	private void Start()
	{
	}

	private void Update()
	{
		if (AICar.AICarsBreakingToPlayer != null)
		{
			text.text = AICar.AICarsBreakingToPlayer.Count.ToString();
		}
	}
}
