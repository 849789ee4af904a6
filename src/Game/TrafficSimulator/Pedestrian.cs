/*
 * Drives one simulated pedestrian by keeping a navigation agent and a visible model in step.
 * WalkTo, RunTo and StopMovement set the model's animation and pass the target to the navigation
 * agent. Every frame, the model container copies the agent's horizontal position and rotation
 * while keeping its own height. Activation, freezing and warp locking are tracked here and
 * announced to other components on the same GameObject through SendMessage. Init must run before
 * anything else, because it hands the controller reference and the navigation mode to the agent.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class Pedestrian : MonoBehaviour
	{
		public PedestrianNavigationAgent navigationAgent;
		public PedestrianModelContainer modelContainer;
		public PedestrianGroundAligner groundAligner;
		public PedestrianModel model;

		private PedestriansController pedestriansController;
		private bool activated;
		private PedestrianArea pedestrianArea;
		private bool frozen;
		/// <summary>
		/// While true, the controller's culling pass skips this pedestrian; LockWarp and UnlockWarp
		/// maintain it.
		/// </summary>
		private bool warpLocked;

		public void Init(PedestriansController pedestriansController, bool useNavMesh)
		{
			this.pedestriansController = pedestriansController;
			navigationAgent.Init(this, useNavMesh);
		}

		public PedestriansController PedestriansController
		{
			get 
			{
				return pedestriansController;
			}
		}

		public PedestrianArea PedestrianArea
		{
			get 
			{
				return pedestrianArea;
			}
		}

		public bool WarpLocked 
		{
			get
			{
				return warpLocked;
			}
			set
			{
				// Setting true locks with no timed release (delay -1), so the lock holds until it
				// is set false or UnlockWarp is called.
				if (warpLocked != value) 
				{
					if (value)
					{
						LockWarp(-1);
					} 
					else 
					{
						UnlockWarp();
					}
				}
			}
		}

		public void LockWarp(float delay)
		{
			// Cancelling first makes a new lock replace any earlier timer: LockWarp(3) followed by
			// LockWarp(1) unlocks after 1 second, not 3.
			CancelInvoke("UnlockWarp");
			warpLocked = true;
			if (delay > 0)
			{
				Invoke("UnlockWarp", delay);
			}
		}

		public void UnlockWarp()
		{
			CancelInvoke("UnlockWarp");
			warpLocked = false;
		}

		public bool Frozen
		{
			get 
			{
				return frozen;
			}
			set 
			{
				// Passes the state to the animator speed and the navigation agent, then tells
				// other components via OnFrozen or OnUnfrozen.
				if (frozen != value) 
				{
					frozen = value;
					model.Frozen = value;
					navigationAgent.Frozen = value;

					if (value) 
					{
						gameObject.SendMessage("OnFrozen", SendMessageOptions.DontRequireReceiver);
					} 
					else 
					{
						gameObject.SendMessage("OnUnfrozen", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
		
		public bool Active
		{
			get 
			{
				return activated;
			}
			set 
			{
				if (activated != value) 
				{
					if (value) 
					{
						Activate();
					}
					else 
					{
						Deactivate();
					}
				}
			}
		}

		public void Activate()
		{
			// Cancels a pending delayed Deactivate, so a pedestrian reactivated within the delay
			// is not switched off afterwards.
			CancelInvoke("Deactivate");
			gameObject.SetActive(true);
			navigationAgent.Activate();
			activated = true;

			gameObject.SendMessage("OnPedestrianActivated", SendMessageOptions.DontRequireReceiver);
		}

		public void Activate(Vector3 position, PedestrianArea pedestrianArea)
		{
			CancelInvoke("Deactivate");
			gameObject.SetActive(true);

			// Set default idle
			model.Idle();

			this.pedestrianArea = pedestrianArea;
			// The agent must be activated before WarpTo, since its WarpTo returns early while
			// inactive.
			navigationAgent.Activate();
			navigationAgent.WarpTo(position);
			// Snaps the model container to the agent at once, so the pedestrian does not show at
			// its old spot for a frame.
			UpdateModelPositionAccordingToNavigationAgent(false);
			activated = true;

			gameObject.SendMessage("OnPedestrianActivated", SendMessageOptions.DontRequireReceiver);
		}

		public void Deactivate()
		{
			activated = false;
			// Clears freezing directly, without sending OnUnfrozen, so a pedestrian taken back
			// from the pool comes back unfrozen.
			if (frozen)
			{
				frozen = false;
				model.Frozen = false;
				navigationAgent.Frozen = false;
			}
			// Listeners are told while the agent and GameObject are still active; the agent then
			// drops any path before the object is disabled.
			gameObject.SendMessage("OnPedestrianDeactivated", SendMessageOptions.DontRequireReceiver);
			navigationAgent.Deactivate();
			gameObject.SetActive(false);
		}

		public void Deactivate(float delay)
		{
			Invoke("Deactivate", delay);
		}

		public void WarpTo(Vector3 destination)
		{
			if (!activated)
				return;
			
			navigationAgent.WarpTo(destination);
			// The container's height is set to the destination first, because
			// UpdateModelPositionAccordingToNavigationAgent keeps the container's Y and copies
			// only X and Z.
			Vector3 pos = modelContainer.transform.position;
			pos.y = destination.y;
			modelContainer.transform.position = pos;
			UpdateModelPositionAccordingToNavigationAgent(false);

			// Set default idle
			model.Idle();
			// Makes the ground aligner realign on its next Update instead of waiting out its
			// random delay.
			groundAligner.ForceAlign();
		}

		public void WarpTo(Vector3 position, PedestrianArea pedestrianArea)
		{
			this.pedestrianArea = pedestrianArea;
			WarpTo(position);
		}

		public void WalkTo(Vector3 destination)
		{
			if (!activated)
				return;
			
			model.Walk();
			navigationAgent.WalkTo(destination);
		}

		public void WalkTo(Vector3 destination, float destinationRadius)
		{
			if (!activated)
				return;
			
			model.Walk();
			navigationAgent.WalkTo(destination, destinationRadius);
		}

		public void RunTo(Vector3 destination)
		{
			if (!activated)
				return;
			
			model.Run();
			navigationAgent.RunTo(destination);
		}

		public void RunTo(Vector3 destination, float destinationRadius)
		{
			if (!activated)
				return;
			
			model.Run();
			navigationAgent.RunTo(destination, destinationRadius);
		}

		public void StopMovement()
		{
			if (!activated)
				return;
			
			model.Idle();
			navigationAgent.StopMovement();
		}

		/// <summary>
		/// Aktualizuje pozici modelu podle pozice navigacniho agenta a nastavi se patricne rotace podle rotace navigacniho agenta.
		/// </summary>
		private void Update()
		{
			// An inactive pedestrian leaves its container where it is.
			if (!activated)
				return;
			
			// Zachovat pozici modelu podle Y
			UpdateModelPositionAccordingToNavigationAgent(false);
		}

		/// <summary>
		/// Aktualizuje pozici modelu podle pozice navigacniho agenta a nastavi se patricne rotace podle rotace navigacniho agenta.
		/// </summary>
		/// <param name="smooth">If set to <c>true</c> tak interpoluje.</param>
		private void UpdateModelPositionAccordingToNavigationAgent(bool smooth)
		{
			Vector3 pos = navigationAgent.transform.position;

			// Zachovat pozici modelu podle Y
			pos.y = modelContainer.transform.position.y;

			// Smooth mode closes 6 x deltaTime of the gap per frame; at 60 fps that is 10 percent.
			// Update and the warp paths pass false, so they always snap.
			if (smooth) 
			{
				modelContainer.transform.position = Vector3.Lerp(modelContainer.transform.position, pos, Time.deltaTime * 6f);
				modelContainer.transform.rotation = navigationAgent.transform.rotation;
			} 
			else 
			{
				modelContainer.transform.position = pos;
				modelContainer.transform.rotation = navigationAgent.transform.rotation;
			}
		}
	}
}
