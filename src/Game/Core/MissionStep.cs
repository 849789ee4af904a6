namespace Game.Core
{
	/// <summary>
	/// One target within a mission, with an optional time limit.
	/// </summary>
	public class MissionStep
	{
		/// <summary>
		/// A TimeLimit of -1 is the default when none is given.
		/// </summary>
		public MissionStep (MissionPoint targetPoint, string message = "", int timeLimit = -1, int timeLimitSteps = 1) 
		{
			this.TargetPoint = targetPoint;
			this.Message = message;
			this.TimeLimit = timeLimit;
			this.TimeLimitSteps = timeLimitSteps;
		}

		// target point
		public MissionPoint TargetPoint { get; set;	}

		// zpravou zobrazenou po dokonceni kroku
		public string Message { get; set; }

		// casovy limit (v sekundach)
		public int TimeLimit { get; set; }

		// kazdych kolik controlpointu se bude odecitat cas
		public int TimeLimitSteps { get; set; }
	}
}
