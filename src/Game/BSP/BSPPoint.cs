using UnityEngine;

namespace Game.BSP
{
    /// <summary>
    /// A point of a BSP tree, in 2D. Subclasses carry the data that a search should give back.
    /// </summary>
    public class BSPPoint
    {
        public BSPPoint(Vector2 point)
        {
            this.Point = point;
        }

        public Vector2 Point { get; private set; }
    }
}
