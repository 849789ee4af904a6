/*
 * Empty MonoBehaviour base class that camera behaviours such as CameraFixTo derive from.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CameraController : MonoBehaviour
	{
	}
}
