/*
 * Marks a mission point in the world. Init stores the controller and point, shows the marker
 * object for the point's type and builds a map POI. CarEnter and CarExit count the claimed player
 * car's trigger contacts. Update reports the checkpoint to the controller once the car is inside
 * and, if the point requires a stop, nearly stationary. After reporting it stays quiet until the
 * car leaves and enters again.
 */
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.Core
{
	public class MissionCheckpoint : MonoBehaviour
	{
		// objekty v editoru
		public GameObject simpleMissionStart;
		public GameObject complexMissionStart;
		public GameObject missionTarget;

		// reference
		private MissionController missionController;
		private MissionPoint missionPoint;
		private MapPOI mapPOI;
		/// <summary>
		/// Set by DestroyAnimated so no car can claim the checkpoint before Destroy takes effect at
		/// the end of the frame.
		/// </summary>
		private bool locked;

		// odkaz na hraci auto
		private PlayerCar playerCar;

		private int counter;
		private bool canActivateCheckpoint;


		public void Init (MissionController missionController, MissionPoint missionPoint) {
			this.missionController = missionController;
			this.missionPoint = missionPoint;
			this.canActivateCheckpoint = true;
			InitMapPOI();

			// Only the marker matching the type is activated; a type outside these three activates
			// none.
			switch (missionPoint.Type) {
			case MissionPointType.SimpleMissionStart:
				simpleMissionStart.SetActive(true);
				break;
				case MissionPointType.ComplexMissionStart:
				complexMissionStart.SetActive(true);
				break;
				case MissionPointType.MissionTarget:
				missionTarget.SetActive(true);
				break;
			}
		}

		public MissionPoint MissionPoint {
			get { return missionPoint; }
		}

		public MapPOI MapPOI {
			get { return mapPOI; }
		}


		public void CarEnter (PlayerCar playerCar) {
			// Entries are ignored once the checkpoint is being destroyed.
			if (locked) return;
			if (this.playerCar == null) {
				canActivateCheckpoint = true;
				this.playerCar = playerCar;
				counter++;
			}
			else if (this.playerCar == playerCar) {
				counter++;
			}
		}

		public void CarExit (PlayerCar playerCar) {
			if ((this.playerCar != null) && (this.playerCar == playerCar)) {
				counter--;
				if (counter <= 0) {
					this.playerCar = null;
				}
			}
		}

		public void DestroyAnimated () {
			playerCar = null;
			locked = true;
			Destroy(this.gameObject);
		}

		public void DestroyImmediate () {
			playerCar = null;
			Destroy(this.gameObject);
		}



		void Update () {
			if (canActivateCheckpoint && (playerCar != null) ) {
				// Without a stop requirement the checkpoint fires as soon as the car is inside.
				// With one, it checks each frame until the speed drops below 0.1.
				if (!missionPoint.StopRequired) {
					ActivateCheckpoint();
				}
				else if (playerCar.ComputedSpeed < 0.1f) {
					ActivateCheckpoint();
				}
			}
		}


		private void ActivateCheckpoint () {
			// Cleared before calling the controller so later frames with the car still inside do
			// not report again.
			canActivateCheckpoint = false;
			missionController.CheckpointActivated(this);
		}


		private void InitMapPOI () {
			// Fallback for a type outside the three handled cases.
			MapPOIType type = MapPOIType.SimpleMissionStart;
			switch (missionPoint.Type) {
			case MissionPointType.SimpleMissionStart:
				type = MapPOIType.SimpleMissionStart;
				break;
			case MissionPointType.ComplexMissionStart:
				type = MapPOIType.ComplexMissionStart;
				break;
			case MissionPointType.MissionTarget:
				type = MapPOIType.MissionTarget;
				break;
			}
			this.mapPOI = new MapPOI(missionPoint.Position, type);
		}
	}
}
