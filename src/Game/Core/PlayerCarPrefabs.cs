/*
 * Exposes the PlayerCar prefabs as a serialized array field on a component.
 */
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.Core
{
	public class PlayerCarPrefabs : MonoBehaviour
	{
        public PlayerCar[] playerCarPrefabs;
	}
}
