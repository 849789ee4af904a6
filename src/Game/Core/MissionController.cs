/*
 * A MonoBehaviour that keeps a pool of offered missions, marks their start points with
 * checkpoints, and runs one mission at a time through its steps. UpdateAvailableMissions tops the
 * pool up to ten generated simple missions and one complex mission taken from the loaded list, or
 * from OnlineMissions when no list is loaded. Reaching a start checkpoint asks the player through
 * the GUI, and accepting runs StartMission. From then on, step messages and target checkpoints
 * appear through delayed Invoke calls. A null missionProgress means no mission is running, and
 * most methods branch on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Console;
using Game.Traffic;

namespace Game.Core
{
	// Controls the mission state, like checkpoints, countdowns, rewards, etc.
	public class MissionController : MonoBehaviour
	{
		/// <summary>
		/// Awake deactivates this prefab, so AddCheckpoint has to activate each clone explicitly.
		/// </summary>
		public MissionCheckpoint checkpointPrefab;

		// reference to the active xml missions
		public static List<Mission> OnlineMissions = null;

		/// <summary>
		/// PreloadFromTextAsset sets these three fields together. LoadMissionsFromTextAsset uses
		/// PreloadedMissions only when its path equals PreloadedAsset exactly.
		/// </summary>
		public static bool HasPreloadedMissions = false;
		public static string PreloadedAsset;
		public static List<Mission> PreloadedMissions = null;

		public static bool NewMissionsTested;

		/// <summary>
		/// These are target pool sizes. The refill only adds missions and never trims a pool that
		/// is above them.
		/// </summary>
		private int simpleMissionsCount = 10;
		private int complexMissionsCount = 1;
		/// <summary>
		/// When this is null, UpdateAvailableMissions draws complex missions from OnlineMissions
		/// instead.
		/// </summary>
		private List<Mission> complexMissions;
		private List<Mission> availableMissions;
		private MissionProgress missionProgress;
		private List<MissionCheckpoint> checkpoints;
		private MissionGenerator missionGenerator;

		/// <summary>
		/// This is static, so it needs no controller instance. Any failure clears all three preload
		/// fields, so an earlier cached result is not kept.
		/// </summary>
		public static bool PreloadFromTextAsset(string assetPath)
		{
			TextAsset file = Resources.Load(assetPath, typeof(TextAsset)) as TextAsset;
			if(file == null)
			{
				HasPreloadedMissions = false;
				PreloadedAsset = "";
				PreloadedMissions = null;
				return false;
			}

			string fileText = file.text;
			IMissionLoader loader = new XMLMissionLoader();
			List<Mission> missions = loader.LoadMissionsXml(fileText);
			if(missions != null)
			{
				HasPreloadedMissions = true;
				PreloadedAsset = assetPath;
				PreloadedMissions = missions;
				return true;
			}

			HasPreloadedMissions = false;
			PreloadedAsset = "";
			PreloadedMissions = null;
			return false;
		}

		public bool LoadMissionsFromFile(string filepath)
		{
			// When OnlineMissions is set, the file is not read at all. complexMissions is cleared
			// so the refill falls back to OnlineMissions, and the pool is not refreshed here.
			if(OnlineMissions != null)
			{
				complexMissions = null;
				return true;
			}
			IMissionLoader loader = new XMLMissionLoader();
			List<Mission> missions = loader.LoadMissions(filepath);
			if(missions != null)
			{
				complexMissions = missions;

				// Refreshing fills the complex slot from the new list, but only if that slot is
				// currently empty.
				UpdateAvailableMissions();
				return true;
			}
			else
			{
				if(Game.Console.Console.instace != null)
				{
					Game.Console.Console.instace.AppendText("error loading file " + filepath, Color.red);
				}
				return false;
			}
		}

		public bool LoadMissionsFromTextAsset(string assetPath)
		{
			if(OnlineMissions != null)
			{
				complexMissions = null;
				return true;
			}

			// A preload hit assigns the list without calling UpdateAvailableMissions. The pool
			// picks it up at the next refill, from Start or after a removal.
			if(HasPreloadedMissions && PreloadedAsset == assetPath)
			{
				complexMissions = PreloadedMissions;
				return true;
			}

			TextAsset file = Resources.Load(assetPath, typeof(TextAsset)) as TextAsset;

			if(file == null)
			{
				if(Game.Console.Console.instace != null)
				{
					Game.Console.Console.instace.AppendText("error loading text asset " + assetPath, Color.red);
				}
				return false;
			}

			string fileText = file.text;
			IMissionLoader loader = new XMLMissionLoader();
			List<Mission> missions = loader.LoadMissionsXml(fileText);
			if(missions != null)
			{
				complexMissions = missions;
				UpdateAvailableMissions();
				return true;
			}
			else
			{
				if(Game.Console.Console.instace != null)
				{
					Game.Console.Console.instace.AppendText("error loading text asset " + assetPath, Color.red);
				}
				return false;
			}
		}

		public void TrafficViolation(TrafficViolation violation)
		{
			if(missionProgress != null)
			{
				// Violations are recorded only while a mission is running; at any other time they
				// are dropped.
				missionProgress.TrafficViolations.Add(violation);
			}
		}

		public MissionProgress MissionProgress { get { return missionProgress; } }

		public void AddMission(Mission mission, bool blink)
		{
			// Missions are not checked for duplicates.
			availableMissions.Add(mission);
			if(missionProgress == null)
			{
				// While a mission runs, no start checkpoint is spawned. EndMission later spawns
				// start checkpoints for every offered mission.
				AddMissionStartCheckpoint(mission);
			}

			if(blink) { CoreController.Instance.gameplay.gameplayGUI.minimap.Blink(3); }
		}

		public bool RemoveMission(Mission mission)
		{
			// The running mission is compared by reference.
			if(missionProgress != null && mission == missionProgress.Mission)
			{
				// the mission in progress can't be removed
				return false;
			}

			// The checkpoint goes before the pool shrinks. The refill then generates a
			// replacement.
			RemoveMissionStartCheckpoint(mission);
			availableMissions.Remove(mission);

			// when removing a mission, we add a new one
			UpdateAvailableMissions();
			return true;
		}

		public void RemoveMissionStartCheckpoint(Mission mission)
		{
			// find mission's start checkpoint
			MissionCheckpoint startCheckpoint = null;
			for(int i = 0; i < checkpoints.Count; i++)
			{
				// The match is by reference on the start point, and only the first matching
				// checkpoint is removed.
				if(checkpoints[i].MissionPoint == mission.StartPoint)
				{
					startCheckpoint = checkpoints[i];
					break;
				}
			}

			if(startCheckpoint != null)
			{
				RemoveCheckpoint(startCheckpoint, false);
			}
		}

		public void AddMissionStartCheckpoint(Mission mission)
		{
			AddCheckpoint(mission.StartPoint);
		}

		/// <summary>
		/// Starting removes every offered mission's start checkpoint, so only the running mission's
		/// targets stay visible.
		/// </summary>
		public bool StartMission(Mission mission)
		{
			if(missionProgress != null)
			{
				return false;
			}

			RemoveAllCheckpoints();
			missionProgress = new MissionProgress(mission);

			// With a step message, the message shows after 0.5 s and the target checkpoint after
			// 1.0 s.
			ActivateCurrentMissionStep(0.5f);
			return true;
		}

		public void MissionCompleted()
		{
			// Everything here reads missionProgress, so EndMission, which nulls it, must come
			// last.
			CoreController.Instance.DispatchEvent(CoreEvent.MissionAccomplished, missionProgress);

			Game.User.UserManager.Instance.UserProfile.Score += missionProgress.Mission.Reward;
			Game.User.UserManager.Instance.UserProfile.AdditiveScore += missionProgress.Mission.Reward;

			if(missionProgress.Mission.IsComplex)
			{
				Game.User.UserManager.Instance.UserProfile.ComplexMissionsPlayed++;
				// Complex missions are recorded by Id in the profile, in addition to the played
				// count.
				Game.User.UserManager.Instance.UserProfile.SetMissionAsPlayed(missionProgress.Mission.Id);
			}
			else
			{
				Game.User.UserManager.Instance.UserProfile.SimpleMissionsPlayed++;
			}

			Game.User.UserManager.Instance.UpdateProfile();

			CoreController.Instance.gameplay.gameplayGUI.ShowMissionCompleted(missionProgress);

			// A completed mission leaves the pool and is replaced, while a failed mission
			// (removeMission false) stays on offer.
			EndMission(true);
		}

		public void MissionFailed()
		{
			CoreController.Instance.DispatchEvent(CoreEvent.MissionFailed, missionProgress);

			CoreController.Instance.gameplay.gameplayGUI.ShowMissionFailed(missionProgress);

			EndMission(false);
		}

		public bool EndMission(bool removeMission)
		{
			// This returns false, and changes nothing, when no mission is running.
			if(missionProgress == null) { return false; }

			// Cancelling the timer here prevents a leftover stopwatch timeout from calling
			// MissionFailed after the mission has ended.
			CoreController.Instance.gameplay.gameplayGUI.stopWatch.CancelTimer();
			CoreController.Instance.gameplay.gameplayGUI.missionStepConsole.CancelConsole();
			RemoveAllCheckpoints();

			if(removeMission)
			{
				// missionProgress is still set during this refill, so AddMission spawns no
				// checkpoints for the new missions. The loop below then adds exactly one per
				// offered mission.
				availableMissions.Remove(missionProgress.Mission);

				// when removing a mission, we add a new one
				UpdateAvailableMissions();
			}

			for(int i = 0; i < availableMissions.Count; i++)
			{
				AddMissionStartCheckpoint(availableMissions[i]);
			}

			// Clearing this any earlier would let the refill spawn start checkpoints that the loop
			// then duplicates.
			missionProgress = null;

			return true;
		}

		public void ActivateCurrentMissionStep(float delay)
		{
			// Pending calls from a previous step are cancelled so two steps cannot schedule
			// overlapping messages or checkpoints.
			CancelInvoke("ShowCurrentMissionStepMessage");
			CancelInvoke("AddCurrentMissionStepCheckpoint");

			// For example, with delay 0 and a message, the message shows at once and the
			// checkpoint after 0.5 s. With delay 0.5 and no message, the checkpoint appears after
			// 0.5 s.
			float checkpointDelay = delay + 0.50f;
			// This requires missionProgress to be set and CurrentStep to index an existing step.
			string stepText = missionProgress.Mission.MissionSteps[missionProgress.CurrentStep].Message;
			if(string.IsNullOrEmpty(stepText))
			{
				checkpointDelay = delay;
			}
			else if(delay > 0)
			{
				Invoke("ShowCurrentMissionStepMessage", delay);
			}
			else
			{
				ShowCurrentMissionStepMessage();
			}

			if(checkpointDelay > 0)
			{
				Invoke("AddCurrentMissionStepCheckpoint", checkpointDelay);
			}
			else
			{
				AddCurrentMissionStepCheckpoint();
			}
		}

		public void RemoveCheckpoint(MissionCheckpoint checkpoint, bool animated)
		{
			// The marker is removed from both the minimap and the menu map.
			if(checkpoint.MapPOI != null)
			{
				CoreController.Instance.gameplay.gameplayGUI.minimap.RemovePOI(checkpoint.MapPOI);
				CoreController.Instance.gameplay.gameplayGUI.menuWindow.menuMap.RemovePOI(checkpoint.MapPOI);
			}
			// The checkpoint leaves the list before it is destroyed, so lookups stop seeing it at
			// once.
			checkpoints.Remove(checkpoint);

			if(animated)
			{
				checkpoint.DestroyAnimated();
			}
			else
			{
				checkpoint.DestroyImmediate();
			}
		}

		public void RemoveAllCheckpoints()
		{
			// The loop runs over a copy because RemoveCheckpoint removes entries from checkpoints
			// while it runs.
			List<MissionCheckpoint> tempCheckpoints = new List<MissionCheckpoint>(checkpoints.ToArray());
			for(int i = 0; i < tempCheckpoints.Count; i++)
			{
				RemoveCheckpoint(tempCheckpoints[i], false);
			}
		}

		public MissionCheckpoint AddCheckpoint(MissionPoint missionPoint)
		{
			// The clone copies the inactive prefab, which is why it is activated below after being
			// parented and placed.
			MissionCheckpoint newCheckpoint = (MissionCheckpoint)Instantiate(checkpointPrefab);
			newCheckpoint.name = checkpointPrefab.name;
			newCheckpoint.transform.parent = transform;
			newCheckpoint.transform.position = missionPoint.Position;
			newCheckpoint.gameObject.SetActive(true);

			newCheckpoint.Init(this, missionPoint);

			checkpoints.Add(newCheckpoint);

			// MissionTarget uses config 1 and also blinks the minimap. ComplexMissionStart uses
			// config 3, and every other type uses 0.
			int poiConfig = 0;
			if(missionPoint.Type == MissionPointType.MissionTarget)
			{
				CoreController.Instance.gameplay.gameplayGUI.minimap.Blink(3);
				poiConfig = 1;
			}
			else if(missionPoint.Type == MissionPointType.ComplexMissionStart)
			{
				poiConfig = 3;
			}

			CoreController.Instance.gameplay.gameplayGUI.minimap.AddPOI(newCheckpoint.MapPOI, poiConfig);
			CoreController.Instance.gameplay.gameplayGUI.menuWindow.menuMap.AddPOI(newCheckpoint.MapPOI);

			return newCheckpoint;
		}

		public void CheckpointActivated(MissionCheckpoint checkpoint)
		{
			// The offered mission is found by reference match on its start point. StartMission in
			// the callback still refuses if a mission is already running.
			if(checkpoint.MissionPoint.Type == MissionPointType.MissionStart || checkpoint.MissionPoint.Type == MissionPointType.ComplexMissionStart)
			{
				// check which mission was activated
				Mission mission = null;
				for(int i = 0; i < availableMissions.Count; i++)
				{
					if(availableMissions[i].StartPoint == checkpoint.MissionPoint)
					{
						mission = availableMissions[i];
						break;
					}
				}

				CoreController.Instance.gameplay.gameplayGUI.ShowMissionObjective(mission, delegate(bool accepted) {
					if(accepted)
					{
						StartMission(mission);
					}
				});
			}
			else if(missionProgress != null && checkpoint.MissionPoint.Type == MissionPointType.MissionTarget)
			{
				// This counts down the targets left under the current timer. With TimeLimitSteps
				// 2, the first target leaves 1 and the second reaches 0, which stops the
				// stopwatch.
				if(missionProgress.TimeLimitStepsCountdown > 0)
				{
					missionProgress.TimeLimitStepsCountdown--;
					if(missionProgress.TimeLimitStepsCountdown == 0)
					{
						CoreController.Instance.gameplay.gameplayGUI.stopWatch.CancelTimer();
					}
				}

				RemoveCheckpoint(checkpoint, true);
				// The step index is advanced after the countdown check and the removal, and before
				// the end-of-mission test.
				missionProgress.CurrentStep++;
				// check if mission has ended
				if(missionProgress.CurrentStep >= missionProgress.Mission.MissionSteps.Count)
				{
					CoreController.Instance.gameplay.gameplayGUI.stopWatch.CancelTimer();
					// The mission stays in progress during this one-second delay, so no start
					// checkpoints reappear before completion.
					Invoke("MissionCompleted", 1.0f);
				}
				else
				{
					// With zero delay, the next step's message shows at once and its checkpoint
					// appears 0.5 s later.
					ActivateCurrentMissionStep(0.0f);
				}
			}
		}

		void Awake()
		{
			 // The lists are created in Awake so that load calls made before Start, which may
			 // refill the pool, find them ready.
			 missionProgress = null;
			availableMissions = new List<Mission>();
			checkpoints = new List<MissionCheckpoint>();
			missionGenerator = new MissionGenerator();

			checkpointPrefab.gameObject.SetActive(false);
		}

		void Start()
		{
			UpdateAvailableMissions();
		}

		void Update()
		{
			UpdateCheckpoints();
		}

		void UpdateCheckpoints()
		{
			// The navigator points at offers only while no mission is running.
			if(missionProgress != null) { return; }

			if(checkpoints != null && CoreController.Instance.gameplay.gameplayGUI.minimap.Target != null)
			{
				Vector3 curPos = CoreController.Instance.gameplay.gameplayGUI.minimap.Target.position;
				// Only simple start checkpoints are candidates for the nearest one; complex starts
				// are skipped by the type check.
				float minDistSqr = float.MaxValue;
				MissionCheckpoint closestCheckpoint = null;
				for(int i = 0; i < checkpoints.Count; i++)
				{
					// Squared distances give the same ordering as real distances, without a square
					// root.
					float curDistSqr = (curPos - checkpoints[i].MissionPoint.Position).sqrMagnitude;
					if(curDistSqr < minDistSqr && checkpoints[i].MissionPoint.Type == MissionPointType.MissionStart)
					{
						minDistSqr = curDistSqr;
						closestCheckpoint = checkpoints[i];
					}
				}

				if(closestCheckpoint != null)
				{
					CoreController.Instance.gameplay.gameplayGUI.minimap.UpdatePOINavigator(closestCheckpoint.MapPOI, 2);
				}
			}
		}

		void ShowCurrentMissionStepMessage()
		{
			// This is called by name through Invoke, and it needs the mission still in progress.
			CoreController.Instance.gameplay.gameplayGUI.ShowMissionStep(missionProgress.Mission.MissionSteps[missionProgress.CurrentStep]);
		}

		void AddCurrentMissionStepCheckpoint()
		{
			MissionStep missionStep = missionProgress.Mission.MissionSteps[missionProgress.CurrentStep];
			AddCheckpoint(missionStep.TargetPoint);

			// A step with no time limit leaves any running timer and its countdown unchanged.
			if(missionStep.TimeLimit > 0)
			{
				CoreController.Instance.gameplay.gameplayGUI.stopWatch.StartTimer(missionStep.TimeLimit, StopWatchTimeout);
				missionProgress.TimeLimitStepsCountdown = missionStep.TimeLimitSteps;
			}
		}

		void StopWatchTimeout()
		{
			// Pending step calls are cancelled so they cannot run after EndMission clears
			// missionProgress.
			CancelInvoke("ShowCurrentMissionStepMessage");
			CancelInvoke("AddCurrentMissionStepCheckpoint");

			MissionFailed();
		}

		void UpdateAvailableMissions()
		{
			// While missions are disabled, the pool is never refilled.
			if(!CoreControllerProxy.MissionsEnabled) { return; }

			int currentSimpleMissions = 0;
			int currentComplexMissions = 0;
			for(int i = 0; i < availableMissions.Count; i++)
			{
				if(availableMissions[i].StartPoint.Type == MissionPointType.MissionStart)
				{
					currentSimpleMissions++;
				}
				else if(availableMissions[i].StartPoint.Type == MissionPointType.ComplexMissionStart)
				{
					currentComplexMissions++;
				}
			}

			// The count is clamped so an oversized pool adds nothing. With 12 simple missions
			// offered, 10 − 12 = −2 becomes 0.
			int newSimpleMissions = simpleMissionsCount - currentSimpleMissions;
			if(newSimpleMissions < 0) { newSimpleMissions = 0; }

			int newComplexMissions = complexMissionsCount - currentComplexMissions;
			if(newComplexMissions < 0) { newComplexMissions = 0; }

			// Start positions of the offered missions go to the generator. Each new start is
			// appended, so later missions in the same refill also see it.
			List<Vector3> positions = new List<Vector3>();
			for(int i = 0; i < availableMissions.Count; i++)
			{
				positions.Add(availableMissions[i].StartPoint.Position);
			}

			// create simple missions
			for(int i = 0; i < newSimpleMissions; i++)
			{
				Mission newMission = missionGenerator.GenerateSimpleMission(positions, 50);
				// A null result leaves that slot empty until the next refill.
				if(newMission != null)
				{
					positions.Add(newMission.StartPoint.Position);
					AddMission(newMission, false);
				}
			}

			// create complex missions
			for(int i = 0; i < newComplexMissions; i++)
			{
				Mission newMission = null;
				// A loaded XML list takes priority over OnlineMissions.
				if(complexMissions != null)
				{
					newMission = missionGenerator.GenerateComplexMission(complexMissions);
				}
				else
				{
					newMission = missionGenerator.GenerateComplexMission(OnlineMissions);
				}

				if(newMission != null)
				{
					AddMission(newMission, false);
				}
			}
		}
	}
}
