/*
 * Turns reports about the player's car into TrafficViolation objects and funnels each one through
 * AddTrafficViolation. The reports cover leaving a lane edge, entering edges locked by red lights,
 * priority or stop signs, speeding, crashes, tailgating and predicted-path changes.
 * AddTrafficViolation informs the mission controller, shows selected violation types on the GUI
 * and deducts any fine from the user profile. Red-light and priority reports are throttled by
 * boolean locks that an Invoke releases after a delay. Missing-indicator checks are deferred by a
 * cancellable Invoke, so a newer path change replaces the pending violation. Off-graph driving is
 * reported through a one-second coroutine.
 */
namespace Game.Core
{
	using Game.Traffic;
	using Game.TrafficSimulator;
	using Game.User;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Detects traffic violations of the player's car and applies fines.
	/// </summary>
	public class TrafficViolationsController : MonoBehaviour
	{
		/// <summary>
		/// The delays are static, so they are shared by every instance and read each time a lock or
		/// timer is started.
		/// </summary>
		public static float RedLightDetectionLockDelay = 3f;
		public static float PriorityDetectionLockDelay = 3f;
		public static float IndicatorViolationDetectionDelay = 1f;

		/// <summary>
		/// While true, further red-light reports are ignored. Entering a locked edge sets it, and
		/// RemoveRedLightDetectionLock clears it.
		/// </summary>
		private bool redLightDetectionLock;
		private bool priorityDetectionLock;
		/// <summary>
		/// Holds the violation waiting for the indicator timer. A null value means nothing is
		/// pending.
		/// </summary>
		private TrafficViolation delayedIndicatorViolation;
		/// <summary>
		/// Counts crashes only while fines are enabled, and is used to space out the crash popup.
		/// </summary>
		private int crashCounter;

		/// <summary>
		/// Every violation enters through this method. When violations are globally disabled,
		/// nothing is reported, shown or fined. The mission controller is notified for every type,
		/// while the GUI and the fine stages are each filtered separately.
		/// </summary>
		public void AddTrafficViolation(TrafficViolation violation)
		{
			if (!CoreControllerProxy.TrafficViolationsEnabled)
			{
				return;
			}
			CoreController.Instance.gameplay.missionController.TrafficViolation(violation);
			if (DisplayToGUI(violation))
			{
				CoreController.Instance.gameplay.gameplayGUI.DisplayViolation(violation);
			}
			if (CoreControllerProxy.FinesEnabled && violation.Fine > 0)
			{
				// vizualizace pokuty
				CoreController.Instance.gameplay.gameplayGUI.DisplayFine(violation.Fine);

				// pokuta
				if (violation.Fine > UserManager.Instance.UserProfile.Score)
				{
					// The fine is capped at the current score. With score 300 and fine 500, both
					// Score and AdditiveScore drop by 300 and Score ends at 0.
					UserManager.Instance.UserProfile.AdditiveScore -= UserManager.Instance.UserProfile.Score;
					UserManager.Instance.UserProfile.Score = 0;
				}
				else
				{
					// With score 800 and fine 500, both drop by 500, leaving Score at 300.
					UserManager.Instance.UserProfile.AdditiveScore -= violation.Fine;
					UserManager.Instance.UserProfile.Score -= violation.Fine;
				}
				// Called only after a fine has changed the profile.
				UserManager.Instance.UpdateProfile();
			}
		}

		public void TrafficGraphEntered(Vector3 worldPosition, Edge enterEdge, float enterEdgePosition, PlayerCarEdgePosition playerCarEdgePosition)
		{
		}

		public void TrafficGraphLeft(
			Vector3 worldPosition,
			Edge lastEdge,
			float lastEdgePosition,
			PlayerCarEdgePosition playerCarEdgePosition
		)
		{
			// Only crossings to the side of the edge matter. Right selects the edge's right side,
			// and any other off-edge position selects the left side.
			if (playerCarEdgePosition != PlayerCarEdgePosition.OnEdge)
			{
				Edge.EdgeSideType sideType =
					playerCarEdgePosition == PlayerCarEdgePosition.Right
						? lastEdge.RightSide
						: lastEdge.LeftSide;

				switch (sideType)
				{
					case Edge.EdgeSideType.RoadEdge:
						AddTrafficViolation(
							new TrafficViolation(
								TrafficViolationType.VyjetiZVozovky,
								worldPosition
							)
						);
						break;

					case Edge.EdgeSideType.SolidLine:
						AddTrafficViolation(
							new TrafficViolation(
								TrafficViolationType.PrejetiPlneCary,
								worldPosition
							)
						);
						break;

					case Edge.EdgeSideType.DoubleSolidLine:
						AddTrafficViolation(
							new TrafficViolation(
								TrafficViolationType.PrejetiDvojitePlneCary,
								worldPosition
							)
						);
						break;

					// Crossing a dashed line is allowed and adds no violation.
					case Edge.EdgeSideType.DashedLine:
						break;
				}
			}
		}

		public void PredictedPathChanged(
			Vector3 worldPosition,
			Edge newEdge,
			float newEdgePosition,
			PlayerCarEdgePosition playerCarEdgePosition
		)
		{
			// Each branch first cancels any pending indicator check and overwrites
			// delayedIndicatorViolation, then restarts the one-second timer. Because of this, only
			// the latest path change can end in a violation, and only if no newer change arrives
			// within IndicatorViolationDetectionDelay.
			if (newEdge.Indicator == Edge.IndicatorType.None)
			{
				// dojezd do potencionalni krizovatky bez blinku
				CancelInvoke("AddDelayedIndicatorViolation");
				// pokud se v nasledujici sekundu nenajde potencialni krizovatka tovyst pokuta bude udelena
				delayedIndicatorViolation = new TrafficViolation(
					TrafficViolationType.SpatneSignalizovanyPrujezd,
					worldPosition
				);
				Invoke(
					"AddDelayedIndicatorViolation",
					TrafficViolationsController.IndicatorViolationDetectionDelay
				);
			}
			else if (newEdge.Indicator == Edge.IndicatorType.Left)
			{
				// nedani leveho blinkru
				CancelInvoke("AddDelayedIndicatorViolation");
				delayedIndicatorViolation = new TrafficViolation(
					TrafficViolationType.NedaniLevehoBlinkru,
					worldPosition
				);
				Invoke(
					"AddDelayedIndicatorViolation",
					TrafficViolationsController.IndicatorViolationDetectionDelay
				);
			}
			else if (newEdge.Indicator == Edge.IndicatorType.Right)
			{
				// nedani praveho blinkru
				CancelInvoke("AddDelayedIndicatorViolation");
				delayedIndicatorViolation = new TrafficViolation(
					TrafficViolationType.NedaniPravehoBlinkru,
					worldPosition
				);
				Invoke(
					"AddDelayedIndicatorViolation",
					TrafficViolationsController.IndicatorViolationDetectionDelay
				);
			}
		}

		public void OutOfGraphDriving(Vector3 worldPosition, Edge lastEdge, float lastEdgePosition)
		{
			TrafficViolation violation = new TrafficViolation(TrafficViolationType.JizdaMimoJizdniPruh, worldPosition);
			// Each call starts its own coroutine, and nothing here cancels it. Repeated calls
			// within a second each add a violation after the delay.
			StartCoroutine(DelayedAddTrafficViolation(violation, delay: 1f));
		}

		public void RedLightLockedEdgeEntered(
			Vector3 worldPosition,
			Edge lockedEdge,
			float lockedEdgePosition,
			PlayerCarEdgePosition playerCarEdgePosition
		)
		{
			// The lock is raised before AddTrafficViolation and whether or not violations are
			// enabled. Entries at t = 0, 1 and 3.5 seconds yield violations at 0 and 3.5 only,
			// because the lock clears at t = 3.
			if (!redLightDetectionLock)
			{
				redLightDetectionLock = true;
				Invoke(
					"RemoveRedLightDetectionLock",
					TrafficViolationsController.RedLightDetectionLockDelay
				);

				TrafficViolation violation = new TrafficViolation(
					TrafficViolationType.JizdaNaCervenou,
					worldPosition
				);
				AddTrafficViolation(violation);
			}
		}

		public void PriorityCarsLockedEdgeEntered(
			Vector3 worldPosition,
			Edge lockedEdge,
			float lockedEdgePosition,
			PlayerCarEdgePosition playerCarEdgePosition
		)
		{
			// Same throttling as the red-light check, using its own lock and
			// PriorityDetectionLockDelay, so the two never block each other.
			if (!priorityDetectionLock)
			{
				priorityDetectionLock = true;
				Invoke(
					"RemovePriorityDetectionLock",
					TrafficViolationsController.PriorityDetectionLockDelay
				);
				TrafficViolation violation = new TrafficViolation(
					TrafficViolationType.NedaniPrednostiVJizde,
					worldPosition
				);
				AddTrafficViolation(violation);
			}
		}

		public void StopSignLockedEdgeEntered(
			Vector3 worldPosition,
			Edge lockedEdge,
			float lockedEdgePosition,
			PlayerCarEdgePosition playerCarEdgePosition
		)
		{
			// Unlike the red-light and priority checks, stop-sign reports are not throttled, and
			// every call adds a violation.
			TrafficViolation violation = new TrafficViolation(
				TrafficViolationType.NezastaveniNaStopce,
				worldPosition
			);
			AddTrafficViolation(violation);
		}

		public void Speeding(
			Vector3 worldPosition,
			Edge currentEdge,
			float currentEdgePosition,
			float speedLimitKmh,
			float carSpeedKmh,
			int speedingLevel
		)
		{
			// Level 0 means within the limit, so no violation is added.
			if (speedingLevel == 0)
			{
				return;
			}

			// Levels 1–4 map to increasing severity. Any other nonzero level keeps this default,
			// the smallest speeding type.
			TrafficViolationType violationType = TrafficViolationType.MalePrekroceniRychlosti;
			switch (speedingLevel)
			{
				case 1:
					violationType = TrafficViolationType.MalePrekroceniRychlosti;
					break;

				case 2:
					violationType = TrafficViolationType.StredniPrekroceniRychlosti;
					break;

				case 3:
					violationType = TrafficViolationType.VyssiPrekroceniRychlosti;
					break;

				case 4:
					violationType = TrafficViolationType.VysokePrekroceniRychlosti;
					break;
			}

			TrafficViolation violation = new TrafficViolation(violationType, worldPosition);
			AddTrafficViolation(violation);
		}

		public void TrafficAccident(Vector3 worldPosition, float carSpeedKmh)
		{
			// odpocitavani crashu
			if (CoreControllerProxy.FinesEnabled)
			{
				// The crash popup appears for crashes 1, 2 and 3, then for every fifth crash after
				// that: 8, 13, 18 and so on.
				crashCounter++;
				// zobrazit video jen u prvnich tri crashu a pak jen kazdy paty
				if (crashCounter < 4 || (crashCounter - 3) % 5 == 0)
				{
					CoreController.Instance.gameplay.gameplayGUI.ShowCrashCinemaPopup();
				}
			}

			TrafficViolationType violationType = TrafficViolationType.ZpusobeniLehkeDopravniNehody;
			// Severity follows speed: up to 30 km/h is light, above 30 and up to 70 is medium
			// (exactly 70 is still medium), and above 70 is heavy.
			if (carSpeedKmh > 70f)
			{
                violationType = TrafficViolationType.ZpusobeniTezkeDopravniNehody;
			}
			else if (carSpeedKmh > 30f)
			{
				violationType = TrafficViolationType.ZpusobeniStredneTezkeDopravniNehody;
			}

			// The pedestrian world event is triggered even when violations are disabled, because
			// that check only happens inside AddTrafficViolation.
			PedestrianWorldEvent pedestrianEvent = new PedestrianWorldEvent(PedestrianWorldEventType.TrafficAccident, worldPosition, 30f);
			CoreController.Instance.simulator.pedestriansController.TriggerPedestrianWorldEvent(pedestrianEvent);
			TrafficViolation violation = new TrafficViolation(violationType, worldPosition);
			AddTrafficViolation(violation);
		}

		public void DangerousDistance(Vector3 worldPosition, float carSpeedKmh, AICar aiCar)
		{
			TrafficViolation violation = new TrafficViolation(TrafficViolationType.NedodrzeniBezpecneVzdalenosti, worldPosition);
			AddTrafficViolation(violation);
		}

		private void RemoveRedLightDetectionLock()
		{
			redLightDetectionLock = false;
		}

		private void RemovePriorityDetectionLock()
		{
			priorityDetectionLock = false;
		}

		private void AddDelayedIndicatorViolation()
		{
			// The null check and the reset after adding ensure that a pending indicator violation
			// fires at most once.
			if (delayedIndicatorViolation != null)
			{
				AddTrafficViolation(delayedIndicatorViolation);
				delayedIndicatorViolation = null;
			}
		}

		///<summary>
		/// Prevede CamelCase na nadpis, kde slova jsou ve spravnem poradi oddelena mezerou
		///</summary>
		private string FormatMessage(TrafficViolation violation)
		{
			// Builds the text from the enum name by putting a space before every uppercase letter
			// except the first, then lowercasing everything. For example, JizdaNaCervenou becomes
			// "jizda na cervenou".
			string enumMissionType = violation.Type.ToString();
			string message = string.Empty;
			for (int i = 0; i < enumMissionType.Length; i++)
			{
				char c = enumMissionType[i];
				if ((message != string.Empty) && Char.IsUpper(c))
				{
					message += " ";
				}
				message += c + string.Empty;
			}
			return message.ToLower();
		}

		private IEnumerator DelayedAddTrafficViolation(TrafficViolation violation, float delay)
		{
			// The violation is added after the wait even if the car has returned to the graph in
			// the meantime.
			yield return new WaitForSeconds(delay);
			AddTrafficViolation(violation);
		}

		private bool DisplayToGUI(TrafficViolation violation)
		{
			// Only these nine types trigger the on-screen violation display. Every other type
			// still reaches the mission controller and can still be fined.
			if (violation.Type == TrafficViolationType.JizdaNaCervenou ||
				violation.Type == TrafficViolationType.NedaniPrednostiVJizde ||
				violation.Type == TrafficViolationType.VyssiPrekroceniRychlosti ||
				violation.Type == TrafficViolationType.VysokePrekroceniRychlosti ||
				violation.Type == TrafficViolationType.ZpusobeniLehkeDopravniNehody ||
				violation.Type == TrafficViolationType.ZpusobeniStredneTezkeDopravniNehody ||
				violation.Type == TrafficViolationType.ZpusobeniTezkeDopravniNehody ||
				violation.Type == TrafficViolationType.NezastaveniNaStopce ||
				violation.Type == TrafficViolationType.JizdaMimoJizdniPruh
				)
			{
				return true;
			}
			return false;
		}
	}
}
