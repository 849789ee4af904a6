/*
 * Gives an activated pedestrian random walk speeds from 1.3 to 1.7 and run speeds from 3.5 to 4.5,
 * the same ranges the default behaviour uses. It ignores every other lifecycle and world event, so
 * the pedestrian moves only when something else directs it.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class EmptyPedestrianBehaviour : PedestrianBehaviour
    {
        private Pedestrian pedestrian;

        #region MonoBehaviour
        void Awake()
        {
            pedestrian = GetComponent<Pedestrian>();
        }
        #endregion

        #region PedestrianBehaviour
        void OnPedestrianActivated()
        {
            pedestrian.navigationAgent.walkSpeed = Random.Range(1.3f, 1.7f);
            pedestrian.navigationAgent.runSpeed = Random.Range(3.5f, 4.5f);
        }

        void OnPedestrianDeactivated()
        {
        }

        void OnMovementFinished()
        {
        }

        void OnWarped()
        {
        }

        void OnMovementStuck()
        {
        }

        void OnFrozen()
        {
        }

        void OnUnfrozen()
        {
        }

        void OnPedestrianWorldEvent(PedestrianWorldEvent evt)
        {
        }
        #endregion
    }
}
