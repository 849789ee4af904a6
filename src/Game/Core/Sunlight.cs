/*
 * Marker component: DaytimeController finds the sun's Light through this type.
 */
using UnityEngine;

namespace Game.Core
{
    public class Sunlight : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
