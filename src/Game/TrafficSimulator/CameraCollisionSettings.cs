/*
 * Static layer masks, each built once from layer names, for camera view, ceiling and look-angle
 * collision checks.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class CameraCollisionSettings
	{
		public static LayerMask ViewCollisionLayerMask = LayerMask.GetMask(new string[] { "Wall", "Buildings", "Ceiling", "Ground", "Baseground", "Terrain" });
		public static LayerMask CeilingCollisionLayerMask = LayerMask.GetMask(new string[] { "Buildings", "Ceiling", "Ground", "Baseground" });
		public static LayerMask LookAngleCorrectorLayerMask = LayerMask.GetMask(new string[] { "Ground", "Baseground", "Terrain" });
	}
}
