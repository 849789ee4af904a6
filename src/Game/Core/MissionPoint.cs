/*
 * Holds a mission point's position, type, description, layer and a list of limitation flags. Each
 * flag is stored as membership in that list. The StopRequired, CarOnly and PedestrianOnly
 * properties read and set flags through GetLimitation and SetLimitation, which add a flag only if
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Core
{
	public class MissionPoint
	{
		public MissionPoint(Vector3 position, 
		                    MissionPointType type = MissionPointType.MissionTarget, 
		                    string description = "", 
		                    List<MissionPointLimitation> limitations = null) 
		{
			this.Position = position;
			this.Type = type;
			this.Description = description;
			this.Limitations = limitations;
			// A null list is replaced with an empty one so the flag helpers can use it at once.
			if (this.Limitations == null) this.Limitations = new List<MissionPointLimitation>();
			this.Layer = 0;
		}

		public Vector3 Position { get; set; }

		public MissionPointType Type { get; set; }

		public string Description { get; set; }

		public List<MissionPointLimitation> Limitations { get; set; }

		public int Layer { get; set; }


		// Vraci kopii objektu s kopirovanima parametry
		public MissionPoint Duplicate () {
			// Limitations are not passed to the constructor but copied in one by one, so the copy
			// gets its own list instead of sharing this one.
			MissionPoint missionPoint = new MissionPoint(this.Position, this.Type, this.Description);
			missionPoint.Layer = this.Layer;
			for (int i = 0; i < this.Limitations.Count; i++) {
				missionPoint.Limitations.Add(this.Limitations[i]);
			}
			return missionPoint;
		}


		// rychle metody pro omezeni
		public bool StopRequired {
			get { return GetLimitation(MissionPointLimitation.StopRequired); }
			set { SetLimitation(MissionPointLimitation.StopRequired, value); }
		}
		public bool CarOnly {
			get { return GetLimitation(MissionPointLimitation.CarOnly); }
			set { SetLimitation(MissionPointLimitation.CarOnly, value); }
		}
		public bool PedestrianOnly {
			get { return GetLimitation(MissionPointLimitation.PedestrianOnly); }
			set { SetLimitation(MissionPointLimitation.PedestrianOnly, value); }
		}

		private bool GetLimitation (MissionPointLimitation limitation) {
			return Limitations.Contains(limitation);
		}

		private void SetLimitation (MissionPointLimitation limitation, bool value) {
			if (value) {
				// The Contains check keeps a flag from being added twice when set to true
				// repeatedly.
				if (!Limitations.Contains(limitation)) {
					Limitations.Add(limitation);
				}
			}
			else {
				// List.Remove drops one matching entry and does nothing if the flag is absent.
				Limitations.Remove(limitation);
			}
		}
	}
}
