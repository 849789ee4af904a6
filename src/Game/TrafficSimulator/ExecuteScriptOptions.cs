using System.Collections.Generic;

namespace Game.TrafficSimulator {
	/// <summary>
	/// Exactly one of PlayerCar and AICar is set, chosen by the constructor and reflected in
	/// IsPlayer.
	/// </summary>
	public class ExecuteScriptOptions {

		public ExecuteScriptOptions (PlayerCar playerCar, Dictionary<string, string> parameters) {

			this.IsPlayer = true;
			this.PlayerCar = playerCar;
			this.AICar = null;

			this.Parameters = parameters;
		}

		public ExecuteScriptOptions (AICar aiCar, Dictionary<string, string> parameters) {

			this.IsPlayer = false;
			this.PlayerCar = null;
			this.AICar = aiCar;

			this.Parameters = parameters;
		}

		

		// is car controlled by player or is it controlled by AI code?
		public bool IsPlayer {
			get;
			set;
		}

		// if IsPlayer is true
		public PlayerCar PlayerCar {
			get;
			set;
		}

		// if IsPlayer is false
		public AICar AICar {
			get;
			set;
		} 


		// optional parameters
		public Dictionary<string, string> Parameters {
			get;
			set;
		}
	}


}
