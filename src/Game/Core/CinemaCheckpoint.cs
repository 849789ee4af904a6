/*
 * Detects a player car entering a trigger and, on the next frame, fades the screen out. Half a
 * second later it warps or stops the car, fades back in and shows the cinema screen in the
 * gameplay GUI. Enter and exit counts show when the car has fully left. A flag keeps the sequence
 * from firing again until the car leaves and comes back.
 */
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.Core
{
	public class CinemaCheckpoint : MonoBehaviour
	{
		// kam se ma presunout aut uzivatele
		public Transform warpCarTarget;

		// reference na hraci auto
		private PlayerCar playerCar;

		/// <summary>
		/// Set when a car first claims the checkpoint. Update clears it after starting the
		/// sequence, so one entry fires it once.
		/// </summary>
		private bool canActivateCheckpoint;
		/// <summary>
		/// Enter events minus exit events for the claimed car. A car with several colliders raises
		/// it once per collider, and the car is released only when it falls back to zero.
		/// </summary>
		private int counter;


		void OnTriggerEnter (Collider collider) 
		{
			// GetComponentInParent lets a collider on any child of the car count; objects without
			// a PlayerCar above them are ignored.
			PlayerCar car = collider.gameObject.GetComponentInParent<PlayerCar>();
			if (car == null) return;

			// The first car claims the checkpoint; entries by a different car while one is claimed
			// are ignored.
			if (playerCar == null) {
				canActivateCheckpoint = true;
				playerCar = car;
				counter++;
			}
			else if (playerCar == car) {
				counter++;
			}
		}

		void OnTriggerExit (Collider collider) 
		{
			PlayerCar car = collider.gameObject.GetComponentInParent<PlayerCar>();
			if (car == null) return;

			if ((playerCar != null) && (playerCar == car)) {
				counter--;
				// The check is <= 0 rather than == 0, so the car is also released if exits ever
				// outnumber entries.
				if (counter <= 0) {
					playerCar = null;
				}
			}
		}


		void Update () {
			if (canActivateCheckpoint && (playerCar != null) ) {
				canActivateCheckpoint = false;
				ActivateCheckpoint();
			}
		}


		private void ActivateCheckpoint () {
			Fading fading = GameObject.FindObjectOfType<Fading>();
			if (fading != null) {
				fading.FadeOut(0.5f);
			}
			// OpenCinema runs after the same 0.5 passed to FadeOut. Invoke finds it by name, so
			// renaming the method breaks the call.
			Invoke("OpenCinema", 0.5f);
		}

		private void OpenCinema () {
			if (playerCar != null) {
				if (warpCarTarget != null) {
					// Only the target's yaw is used; its pitch and roll are dropped.
					float angle = warpCarTarget.rotation.eulerAngles.y;
					playerCar.WarpTo(warpCarTarget.position, angle);
				}
				else {
					playerCar.StopCar();
				}
			}

			Fading fading = GameObject.FindObjectOfType<Fading>();
			if (fading != null) {
				fading.FadeIn(0);
			}

			CoreController.Instance.gameplay.gameplayGUI.ShowCinema();
		}
	}
}
