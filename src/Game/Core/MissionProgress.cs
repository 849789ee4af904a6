/*
 * Holds one run of a mission: the mission itself, the index of the current step, a step countdown
 * for time limits and the traffic violations collected so far. A new run starts at step 0 with the
 * countdown at -1 and an empty violation list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Core
{
	public class MissionProgress
	{
        private Mission mission;
        private int currentStep;
        private int timeLimitStepsCountdown;
        private List<TrafficViolation> violations;

		public MissionProgress(Mission mission)
		{
            this.mission = mission;
            this.currentStep = 0;
            this.timeLimitStepsCountdown = -1;
            this.violations = new List<TrafficViolation>();
		}

        public Mission Mission {
            get { return mission; }
        }

        public int CurrentStep {
            get { return currentStep; }
            set { currentStep = value; }
        }

        public int TimeLimitStepsCountdown {
            get { return timeLimitStepsCountdown; }
            set { timeLimitStepsCountdown = value; }
        }

        public List<TrafficViolation> TrafficViolations {
            get { return violations; }
            set { violations = value; }
        }
	}
}
