using UnityEngine;

namespace Game
{
    public class DemoPhysicalCar : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Moves 5 units per second along its own forward axis, without using physics.
            transform.position += transform.forward * 5 * Time.deltaTime;
        }
    }
}
