/*
 * Each frame, on a left mouse press, asks the traffic editor for the ground point under the
 * cursor.
 */
namespace Game
{
	using Game.TrafficEditor;
	using UnityEngine;

	public class CarAccidentGenerator : MonoBehaviour
	{
		private void Update()
		{
			if (Input.GetMouseButtonDown(0))
			{
				Vector3 hitPoint;
				if (TrafficEditor.TrafficEditor.MouseIntersectsGround(out hitPoint))
				{
				}
			}
		}
	}
}
