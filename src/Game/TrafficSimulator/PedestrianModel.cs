/*
 * Wraps the Animator found on its own GameObject in Awake. Idle, Walk and Run each set exactly one
 * of three animator bools, and freezing pauses playback by setting the animator speed to 0. Most
 * calls do nothing when no Animator is present.
 */
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class PedestrianModel : MonoBehaviour
	{
		Animator animator;

		public void SetPedestrianAnimation(RuntimeAnimatorController animatorController)
		{
			if (animator != null) 
			{
				animator.runtimeAnimatorController = animatorController;
			}
		}

		public void Idle()
		{
			if (animator != null)
			{
				animator.SetBool("Idle", true);
				animator.SetBool("Walk", false);
				animator.SetBool("Run", false);
			}
		}

		public void Walk()
		{
			if (animator != null)
			{
				animator.SetBool("Idle", false);
				animator.SetBool("Walk", true);
				animator.SetBool("Run", false);
			}			
		}

		public void Run()
		{
			if (animator != null)
			{
				animator.SetBool("Idle", false);
				animator.SetBool("Walk", false);
				animator.SetBool("Run", true);
			}
		}

		public bool Frozen
		{
			get 
			{
				return animator.speed == 0f;
			}
			set 
			{
				if (value)
				{
					animator.speed = 0f;
				} 
				else 
				{
					animator.speed = 1f;
				}
			}
		}

		void Awake()
		{
			animator = GetComponent<Animator>();
		}
	}
}
