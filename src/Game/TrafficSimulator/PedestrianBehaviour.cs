/*
 * MonoBehaviour type with no members of its own.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class PedestrianBehaviour : MonoBehaviour
	{
	}
}
