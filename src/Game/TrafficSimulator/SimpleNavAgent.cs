/*
 * Moves its transform in a straight line toward a destination at a constant speed, turning to face
 * the target horizontally each frame, with no pathfinding. Setting Destination starts movement.
 * Update advances by speed times frame time and snaps onto the destination on the frame a step
 * would reach or pass it, then stops. Stop, Resume, ResetPath and Warp only change this state.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class SimpleNavAgent : MonoBehaviour
    {
        public float speed = 1;
        private Vector3 destination;
        private float remainingDistance;
        private bool moving;

        public Vector3 Destination
        {
            get{
                return destination;
            }
            set{
                destination = value;
                moving = true;
                // Measured in full 3D, including any height difference.
                remainingDistance = Vector3.Distance(transform.position, destination);
            }
        }

        public float RemainingDistance
        {
            get{
                return remainingDistance;
            }
        }

        public bool IsMoving
        {
            get
            {
                return moving;
            }
        }

        public void Stop()
        {
            moving = false;
        }

        public void Resume()
        {
            moving = true;
        }

        public void ResetPath()
        {
            Stop();
            remainingDistance = 0;
            // The destination becomes the current position, so a later Resume ends on its first
            // frame: the zero-length step counts as arrival.
            destination = transform.position;
        }

        public void Warp(Vector3 position)
        {
            ResetPath();
            destination = position;
            // Set after ResetPath, so the agent ends stopped at the new spot with remaining
            // distance 0.
            transform.position = position;
        }

        #region MonoBehaviour
        void Update()
        {
            if (moving)
            {
                Vector3 dest = destination;
                // The target is flattened to the agent's own height so LookAt turns only around
                // the vertical axis; the movement itself still follows the full 3D direction.
                dest.y = transform.position.y;
                transform.LookAt(dest);

                Vector3 toDestination = (destination - transform.position);
                Vector3 dir = toDestination.normalized;

                Vector3 velocity = dir * speed * Time.deltaTime;
                bool lastUpdate = false;
                // The agent snaps to the target when this frame's step is at least the remaining
                // gap. Example: speed 1 and deltaTime 0.02 give a 0.02 step, so with 0.015 left it
                // lands exactly on the destination and stops.
                if (velocity.sqrMagnitude >= toDestination.sqrMagnitude)
                {
                    velocity = toDestination;
                    lastUpdate = true;
                }

                transform.position += velocity;

                if (lastUpdate)
                {
                    remainingDistance = 0;
                    moving = false;
                }
                else
                {
                    remainingDistance = Vector3.Distance(transform.position, destination);
                }
            }
        }
        #endregion
    }
}
