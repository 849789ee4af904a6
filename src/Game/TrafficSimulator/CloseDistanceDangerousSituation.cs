/*
 * Turns a player who keeps following one AI car too closely into a dangerous situation, by chance.
 * While detecting, each Update asks the player's car detector for the car ahead and checks whether
 * it is closer than the player's speed times safeDistanceTime. Once the same car has stayed that
 * close for longer than closeDistanceDuration, a random roll against probability decides the
 * outcome. On success the car brakes hard, a dangerous-distance violation is reported and the
 * state becomes ActiveInProgess; on failure detection locks for six seconds. About one second
 * after activation the state moves to ActiveRaiseNow, which the generator polls.
 */
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.TrafficSimulator
{
    public class CloseDistanceDangerousSituation : DangerousSituation
    {
        /// <summary>
        /// Seconds of travel that make up the safe gap; at 20 m/s with 1 s, any car nearer than 20
        /// m counts as too close.
        /// </summary>
        private float safeDistanceTime;
        private float closeDistanceDuration;
        private AICar collidingAICar;
        /// <summary>
        /// Seconds that the tracked car has stayed too close. It goes back to zero whenever a
        /// different car or no car is detected.
        /// </summary>
        private float collidingCounter;
        /// <summary>
        /// Seconds since activation, used to delay the raise.
        /// </summary>
        private float raiseCounter;

        ////////////////////////////////////////////////////////////////////////////

        /// Public methods

        public CloseDistanceDangerousSituation(PlayerCar playerCar, float probability, float safeDistanceTime, float closeDistanceDuration)
                : base(playerCar, probability)
        {
            this.safeDistanceTime = safeDistanceTime;
            this.closeDistanceDuration = closeDistanceDuration;
            collidingAICar = null;
            collidingCounter = 0;
            type = Game.Core.DangerousSituationType.CloseDistance;
        }

        public override void Update(float deltaTime)
        {
            if (locked)
            {
                lockCounter += deltaTime;
                if (lockCounter >= lockInterval) Reset();
            }
            else if (state == DangerousSituationState.Detecting)
            {
                DetectAICar();
            }

            // Checked after the lock/detect branch, so a situation activated by DetectAICar in
            // this frame starts its raise countdown at once.
            if (state == DangerousSituationState.ActiveInProgess)
            {
                raiseCounter += Time.deltaTime;
                // One second after activation the situation asks to be raised.
                if (raiseCounter >= 1)
                {
                    state = DangerousSituationState.ActiveRaiseNow;
                }
            }
        }

        public override void Reset()
        {
            // raiseCounter is not cleared here; DetectAICar sets it to zero each time it
            // activates.
            base.Reset();
            collidingAICar = null;
            collidingCounter = 0;
        }

        ////////////////////////////////////////////////////////////////////////////

        /// Helper methods

        private void DetectAICar()
        {
            // A probability of zero turns this situation off completely.
            if (probability == 0) return;
            AICar aiCar = GetDangerousAICar();
            if (aiCar != null)
            {
                // The counter only grows while the same car stays too close. With
                // closeDistanceDuration 3, the player must follow one car for more than 3 s, and
                // switching cars starts again from zero.
                if (aiCar == collidingAICar) collidingCounter += Time.deltaTime;
                else
                {
                    collidingAICar = aiCar;
                    collidingCounter = 0;
                }

                if (collidingCounter > closeDistanceDuration)
                {
                    float rand = Random.Range(0f, 1f);
                    if (rand <= probability)
                    {
                        state = DangerousSituationState.ActiveInProgess;
                        raiseCounter = 0;
                        involvedAICar = collidingAICar;
                        culpritGameObject = involvedAICar.gameObject;
                        collidingAICar.DoPanicBreaking();
                        // ComputedSpeed is converted with MsToKmh and floored for the violation
                        // report, so 13.9 m/s at 3.6 gives 50.04, which becomes 50.
                        float playerSpeedKmh = Mathf.Floor(playerCar.ComputedSpeed * PlayerCar.MsToKmh);
                        Game.Core.CoreController.Instance.gameplay.trafficViolationsController.DangerousDistance(playerCar.transform.position, playerSpeedKmh, collidingAICar);
                    }
                    else Lock(6f);

                    // Tracking is cleared after either outcome, so another episode needs another
                    // full duration of close following.
                    collidingAICar = null;
                    collidingCounter = 0;                    
                }
            }
            else
            {
                collidingAICar = null;
                collidingCounter = 0;
            }
        }

        private AICar GetDangerousAICar()
        {
            if (playerCar.playerAICarDetector.HasCollidingCar())
            {
                DetectedCar detectedCar = playerCar.playerAICarDetector.GetCollidingCar();
                // The safe distance scales with speed, and at zero speed it is zero.
                float safeDistance = playerCar.ComputedSpeed * safeDistanceTime;
                if (detectedCar.distance < safeDistance)
                {
                    return playerCar.playerAICarDetector.GetCollidingAICar();
                }
            }
            return null;
        }
    }
}
