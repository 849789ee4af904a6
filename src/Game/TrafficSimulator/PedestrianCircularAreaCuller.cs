using UnityEngine;
using Game.Core;

namespace Game.TrafficSimulator
{
    /// <summary>
    /// A circle around a moving centre, used to pick spawn spots near it while keeping clear of its
    /// middle.
    /// </summary>
    public class PedestrianCircularAreaCuller
    {
        private Vector3 center;
        private float radius;
        private float safeZone;

        public PedestrianCircularAreaCuller(float radius, float safeZone)
        {
            this.radius = radius;
            this.safeZone = safeZone;
            center = Vector3.zero;
        }

        /// <summary>
        /// Vrací a nastavuje střed kruhové plochy.
        /// </summary>
        public Vector3 Center{
            get{
                return center;
            }
            set{
                center = value;
            }
        }

        /// <summary>
        /// Vrací a nastavuje poloměr kruhové plochy.
        /// </summary>
        public float Radius{
            get{
                return radius;
            }
            set{
                radius = value;
            }
        }

        /// <summary>
        /// Vrací a nastavuje radius inside area, kde nemá spawnovat chodce.
        /// </summary>
        public float SafeZone{
            get{
                return safeZone;
            }
            set{
                safeZone = value;
            }
        }

        /// <summary>
        /// Zda se bod v prostoru nachází v ploše
        /// </summary>
        /// <param name="point">bod v prostoru</param>
        /// <returns></returns>
        public bool IsPointInside(Vector3 point)
        {
            float r2 = radius * radius;
            float d2 = (point - center).sqrMagnitude;
            // This compares in 3D, including height, and the boundary counts as inside.
            return d2 <= r2;
        }

        /// <summary>
        /// Náhodná pozice na chodníku ve vyhraněné ploše vyjma safezone
        /// </summary>
        /// <param name="point"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        public bool RandomAreaPosition(Vector3 currentPoint, out Vector3 point, out PedestrianArea area)
        {
            // The offset is sampled in a sphere and then flattened onto the current height, so
            // points are not uniform over the disc.
            Vector3 pos = center + Random.insideUnitSphere * radius;
            pos.y = currentPoint.y;
            bool foundPoint = CoreController.Instance.simulator.pedestriansController.pedestrianAreasController.FindNearestArea(pos, out point, out area);
            if (!foundPoint)
            {
                return false;
            }
            // bod hledání ve vzdálenosti ne více než 20 metrů
            float maxDist2 = 20 * 20;
            float dist2 = (point - pos).sqrMagnitude;
            if (dist2 > maxDist2)
            {
                return false;
            }
            // bod ve vzdálenosti ne méně než je safe zone
            maxDist2 = safeZone * safeZone;
            dist2 = (point - center).sqrMagnitude;
            if (dist2 < maxDist2)
            {
                return false;
            }
            return true;
        }
    }
}
