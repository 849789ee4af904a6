/*
 * MonoBehaviour with no members; PedestriansController parents each pedestrian's model under it.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class PedestrianModelContainer : MonoBehaviour
	{
	}
}
