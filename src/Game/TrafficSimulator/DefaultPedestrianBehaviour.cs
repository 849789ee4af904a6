/*
 * Walks a pedestrian between random points of its pedestrian area, pausing one to three seconds
 * between walks. Each pause is a RandomWalk call queued by MonoBehaviour.Invoke under its method
 * name. Each message handler schedules, cancels or restores that queued call. While frozen,
 * hadInvokeOnFrozen remembers whether a call was pending so that OnUnfrozen can queue it again. A
 * traffic accident event cancels the queued walk and sends the pedestrian running to the end of a
 * NavMesh path toward the accident.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Game.TrafficSimulator
{
    public class DefaultPedestrianBehaviour : PedestrianBehaviour
    {
        private Pedestrian pedestrian;
        /// <summary>
        /// True while a RandomWalk call is queued. It is cleared when that call runs or is
        /// cancelled, and OnFrozen reads it to decide whether unfreezing must reschedule.
        /// </summary>
        private bool hasInvoke;
        private bool hadInvokeOnFrozen;

        #region MonoBehaviour
        void Awake()
        {
            pedestrian = GetComponent<Pedestrian>();
        }
        #endregion

        void OnPedestrianActivated()
        {
            // Frozen pedestrians get their speeds now and a walk once they are unfrozen.
            pedestrian.navigationAgent.walkSpeed = Random.Range(1.3f, 1.7f);
            pedestrian.navigationAgent.runSpeed = Random.Range(3.5f, 4.5f);
            if (pedestrian.Frozen)
            {
                hadInvokeOnFrozen = true;
                return;
            }
            RandomWalk();
        }

        void OnPedestrianDeactivated()
        {
            hasInvoke = false;
            // CancelInvoke with no argument drops every pending Invoke on this component, not only
            // RandomWalk.
            CancelInvoke();
        }

        void OnMovementFinished()
        {
            ScheduleRandomWalk();
        }

        void OnWarped()
        {
            ScheduleRandomWalk(0.2f);
        }

        void OnMovementStuck()
        {
            pedestrian.StopMovement();
            ScheduleRandomWalk();
        }

        void OnFrozen()
        {
            // The pending state is captured before it is cleared, so OnUnfrozen reschedules only
            // when a walk was actually queued at freeze time.
            hadInvokeOnFrozen = hasInvoke;
            hasInvoke = false;
            CancelInvoke("RandomWalk");
        }

        void OnUnfrozen()
        {
            if (hadInvokeOnFrozen)
            {
                hadInvokeOnFrozen = false;
                ScheduleRandomWalk();
            }
        }

        void OnPedestrianWorldEvent(PedestrianWorldEvent evt)
        {
            // A frozen pedestrian ignores world events entirely, and the event is not stored for
            // later.
            if (pedestrian.Frozen) return;
            if (evt.Type == PedestrianWorldEventType.TrafficAccident)
            {
                hasInvoke = false;
                CancelInvoke("RandomWalk");
                NavMeshPath path = new NavMeshPath();
                NavMesh.CalculatePath(
                    pedestrian.navigationAgent.transform.position,
                    evt.Position,
                    NavMesh.AllAreas, path);
                if (path.status == NavMeshPathStatus.PathComplete || path.status == NavMeshPathStatus.PathPartial)
                {
                    // The last corner is where the computed path ends; for a partial path that is
                    // the reachable point closest to the accident.
                    Vector3 end = path.corners[path.corners.Length - 1];
                    float newRadius = 10f;

                    float dist = Vector3.Distance(pedestrian.navigationAgent.transform.position, evt.Position);
                    // Trace: an accident 12 m away keeps a radius of 10, and one 6 m away gives
                    // 9.5.
                    if(dist < newRadius)
                    {
                        newRadius -= 0.5f;
                        if (newRadius < 2)
                            newRadius = 2;
                    }

                    // No walk is rescheduled here, so random walking resumes only through a later
                    // handler such as OnMovementFinished.
                    pedestrian.RunTo(end, newRadius);
                }
            }
        }

        void ScheduleRandomWalk()
        {
            hasInvoke = true;
            // The float overload of Random.Range is used, so the delay is any value from 1 to 3
            // seconds.
            Invoke("RandomWalk", Random.Range(1, 3f));
        }

        void ScheduleRandomWalk(float time)
        {
            hasInvoke = true;
            Invoke("RandomWalk", time);
        }

        void RandomWalk()
        {
            // Cleared first because reaching this method means the queued invocation has fired.
            hasInvoke = false;
            pedestrian.WalkTo(pedestrian.PedestrianArea.GetRandomPoint());
        }
    }
}
