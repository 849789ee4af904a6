/*
 * A component on the player car that owns one instance of each situation type and drives them
 * every frame. While no situation is active, Update polls them in list order and adopts the first
 * that reports an active state. After that, only the active one is updated until it asks to be
 * raised or drops back to detecting. Raising removes the situation from the list and passes it to
 * the gameplay's dangerous-situations controller; if the controller returns true, the generator
 * stays locked until the game resumes. External overtaking and no-indicator triggers are forwarded
 * to the matching situations.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.TrafficSimulator
{
    public class DangerousSituationsGenerator : MonoBehaviour
    {
        private PlayerCar playerCar;
        /// <summary>
        /// While true, Update does nothing at all. It is set during a delayed raise and after the
        /// controller accepts a situation.
        /// </summary>
        private bool locked;
        private List<DangerousSituation> situations;
        private DangerousSituation activeSituation;
        /// <summary>
        /// Stops the same active situation from being raised twice.
        /// </summary>
        private bool situationRaised;

        public DangerousSituationsGenerator()
        {
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public void TriggerDangerousOvertaking(Game.Traffic.Edge edge, float edgeDistance)
        {
            // Goes to every overtaking situation still in the list; a situation that has been
            // raised was removed and no longer receives triggers.
            for (int i = 0; i < situations.Count; i++)
            {
                if (situations[i] is OvertakingDangerousSituation)
                {
                    (situations[i] as OvertakingDangerousSituation).TriggerDangerousOvertaking(edge, edgeDistance);
                }
            }
        }

        public void TriggerNoWinker(Game.Traffic.Edge edge)
        {
            for (int i = 0; i < situations.Count; i++)
            {
                if (situations[i] is NoWinkerDangerousSituation)
                {
                    (situations[i] as NoWinkerDangerousSituation).TriggerNoWinker(edge);
                }
            }
        }

        /// <summary>
        /// Decides whether a crash belongs to the active situation. It returns true if the crashed
        /// car is the involved car, or if the involved car is within 15 m of the player. A
        /// different car crashing while the involved car is 12 m away still returns true.
        /// </summary>
        public bool EventCausedByAICar(AICar crashedAICar)
        {
            if (activeSituation == null || activeSituation.InvolvedAICar == null) return false;
            if (crashedAICar != null && crashedAICar == activeSituation.InvolvedAICar) return true;
            float distance = Vector3.Distance(playerCar.transform.position, activeSituation.InvolvedAICar.transform.position);
            if (distance < 15f) return true;
            return false;
        }

        public void RaiseSituation(float delay)
        {
            if (!situationRaised && activeSituation != null)
            {
                locked = true;
                // Invoke by name calls the parameterless overload after the delay. Setting locked
                // stops Update from advancing situations in the meantime.
                Invoke("RaiseSituation", delay);
            }
        }

        public void RaiseSituation()
        {
            if (!situationRaised && activeSituation != null)
            {
                situationRaised = true;
                // Removed so it cannot be picked again. ResetSituations does not add it back.
                situations.Remove(activeSituation);

                // If the controller returns true, the generator stays locked and waits for
                // GameResumed. Otherwise everything resets and detection starts again.
                if (Game.Core.CoreController.Instance.gameplay.dangerousSituationsController.DangerousSituation(
                        activeSituation.Type,
                        activeSituation.InvolvedGameObject,
                        playerCar.gameObject,
                        activeSituation.CulpritGameObject))
                {
                    locked = true;
                    Game.Core.CoreController.Instance.gameplay.dangerousSituationsController.GameResumed += GameResumedHandler;
                }
                else ResetSituations();
            }
        }

        /// Accessors
        public List<DangerousSituation> DangerousSituations { get { return situations; } }

        ////////////////////////////////////////////////////////////////////////////

        /// Callback methods

        private void Awake()
        {
            playerCar = GetComponent<PlayerCar>();
            situations = new List<DangerousSituation>();
            activeSituation = null;
            locked = false;
            situationRaised = false;

            // Each chance is compared with Random.Range(0, 1) inside its situation. A value of
            // 0.20 passes about one roll in five.
            float closeDistanceProb = 0.20f;
            float rightOfWayProb = 0.05f;
            float drivingOppProb = 0.05f;
            float overtakingProb = 0.20f;
            float noWinkerProb = 0.20f;
            float pedestrianProb = 0.05f;

            situations.Add(new CloseDistanceDangerousSituation(playerCar, closeDistanceProb, 1f, 3f));
            situations.Add(new RightOfWayDangerousSituation(playerCar, rightOfWayProb, 50f));
            // The minimum oncoming speed is 30 km/h, turned into m/s by dividing by MsToKmh.
            situations.Add(new DrivingInTheOppositeDangerousSituation(playerCar, drivingOppProb, 30f, 70f, 30f / PlayerCar.MsToKmh));
            situations.Add(new OvertakingDangerousSituation(playerCar, overtakingProb));
            situations.Add(new NoWinkerDangerousSituation(playerCar, noWinkerProb));
            situations.Add(new PedestrianDangerousSituation(playerCar, pedestrianProb));
        }

        private void Update()
        {
            if (!Game.Core.DangerousSituationsController.DangerousSituationsEnabled) return;
            // With the engine off or the generator locked, no situation is updated, so their lock
            // counters pause too.
            if (!playerCar.EngineOn || locked) return;

            if (activeSituation != null)
            {
                // If the active situation has returned to detecting, for example because its lock
                // expired, every situation is reset.
                if (!UpdateSituation(activeSituation)) ResetSituations();
                else if (activeSituation.State == DangerousSituationState.ActiveRaiseNow)
                {
                    RaiseSituation();
                }
            }
            else
            {
                // List order sets priority. The first situation to turn active is adopted, and the
                // ones after it are not updated in that frame.
                for (int i = 0; i < situations.Count; i++)
                {
                    if (UpdateSituation(situations[i]))
                    {
                        activeSituation = situations[i];
                        situationRaised = false;
                        if (activeSituation.State == DangerousSituationState.ActiveRaiseNow)
                        {
                            RaiseSituation();
                        }
                        break;
                    }
                }
            }
        }

        private bool UpdateSituation(DangerousSituation situation)
        {
            // The frame time drives each situation's lock counter.
            situation.Update(Time.deltaTime);
            if (situation.State == DangerousSituationState.ActiveInProgess ||
                situation.State == DangerousSituationState.ActiveRaiseNow)
            {
                return true;
            }
            return false;
        }

        private void GameResumedHandler(System.Object sender, System.EventArgs args)
        {
            // Unsubscribing first means this handler runs once for each accepted raise.
            Game.Core.CoreController.Instance.gameplay.dangerousSituationsController.GameResumed -= GameResumedHandler;

            // The active situation is cleared after 3 s. Every remaining situation is reset and
            // locked for 120 s, and at 120 s ResetSituations unlocks the generator. Until then
            // Update stays idle, so those 120 s locks never count down.
            Invoke("ResetActiveSituation", 3);
            for (int i = 0; i < situations.Count; i++)
            {
                situations[i].Reset();
                situations[i].Lock(120);
            }
            Invoke("ResetSituations", 120);
        }

        private void ResetActiveSituation()
        {
            if (activeSituation != null)
            {
                activeSituation.Reset();
                activeSituation = null;
            }
        }

        /// <summary>
        /// Clears the generator's flags and resets each situation that is still in the list.
        /// </summary>
        public void ResetSituations()
        {
            locked = false;
            situationRaised = false;
            activeSituation = null;
            for (int i = 0; i < situations.Count; i++) situations[i].Reset();
        }

    }
}
