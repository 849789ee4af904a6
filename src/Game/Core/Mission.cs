using UnityEngine;
using System;
using System.Collections.Generic;

namespace Game.Core
{
	/// <summary>
	/// A mission: a start point plus the ordered steps that must be reached.
	/// </summary>
	public class Mission
	{
		public Mission (int id, MissionPoint startPoint, string missionName = "", string description = "", int reward = 0, int difficulty = 1) {
			this.Id = id;
			this.StartPoint = startPoint;
			this.MissionName = missionName;
			this.Description = description;
			this.Reward = reward;
			this.Difficulty = difficulty;
			this.MissionSteps = new List<MissionStep>();
		}


		// unikatni ID
		public int Id { get; set; }

		// souradnice pocatecniho bodu mise
		public MissionPoint StartPoint { get; set; }

		// oznaceni mise
		public string MissionName { get; set; }

		// popis mise
		public string Description { get; set; }

		// odmena za mise
		public int Reward { get; set; }

		// jak tezka mise je
		public int Difficulty { get; set; }

		// vsechny techto bodu je nutno navstivit v rozsahu misi
		public List<MissionStep> MissionSteps { get; set; }

		// urcuje, zda je misi slozitejsi
		public bool IsComplex {
			// Throws if StartPoint is null.
			get { return StartPoint.Type == MissionPointType.ComplexMissionStart; }
		}
	}
}
