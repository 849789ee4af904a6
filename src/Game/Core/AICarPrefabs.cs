/*
 * Holds an inspector-assigned array of AI car prefabs.
 */
using UnityEngine;

using Game.TrafficSimulator;

namespace Game.Core
{
	public class AICarPrefabs : MonoBehaviour {
	public AICar [] aiCarPrefabs;
}
}
