/*
 * Draws three stacked buttons that call Idle, Walk and Run on the PedestrianModel of the same
 * GameObject. Each press looks the component up again with GetComponent.
 */
using Game.TrafficSimulator;
using UnityEngine;

namespace Game
{
    public class PedestrianModelTest : MonoBehaviour
    {
        void OnGUI()
        {
            if (GUI.Button(new Rect(10, 100, 150, 30), "Idle"))
            {
                GetComponent<PedestrianModel>().Idle();
            }

            if (GUI.Button(new Rect(10, 140, 150, 30), "Walk"))
            {
                GetComponent<PedestrianModel>().Walk();
            }
            
            if (GUI.Button(new Rect(10, 180, 150, 30), "Run"))
            {
                GetComponent<PedestrianModel>().Run();
            }
        }
    }
}
