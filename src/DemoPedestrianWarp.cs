/*
 * On a left click on the ground, snaps the clicked point to the nearest pedestrian area through
 * the simulator. The first click creates one pedestrian there, and later clicks warp that same
 * pedestrian to the new point.
 */
using UnityEngine;
using Game.TrafficSimulator;
using Game.TrafficEditor;
using Game.Core;

public class DemoPedestrianWarp : MonoBehaviour
{
    /// <summary>
    /// The single pedestrian this component created. It stays null until the first click that hits
    /// the ground.
    /// </summary>
    Pedestrian pedestrian;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 point;
            if (TrafficEditor.MouseIntersectsGround(out point))
            {
                Vector3 warpPoint = Vector3.zero;
                PedestrianArea warpArea = null;
                // FindNearestArea fills in both the snapped point and its area, which are then
                // passed on together to AddPedestrian or WarpTo.
                CoreController.Instance.simulator.pedestriansController.pedestrianAreasController.FindNearestArea(point, out warpPoint, out warpArea);

                if (pedestrian == null)
                {
                    // Place pedestrian
                    pedestrian = CoreController.Instance.simulator.pedestriansController.AddPedestrian(warpPoint, warpArea);
                }
                else
                {
                    // Only warp pedestrian
                    pedestrian.WarpTo(warpPoint, warpArea);
                }
            }
        }
    }
}
