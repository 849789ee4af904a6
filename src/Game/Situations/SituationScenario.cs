/*
 * Base MonoBehaviour for all scenarios. Every member is a virtual no-op or returns null, and each
 * scenario overrides the members it needs.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.TrafficSimulator;

namespace Game.Situations
{
	public class SituationScenario : MonoBehaviour
	{
		public SituationScenario()
		{
		}
		
		public virtual void Init(int cameraMode)
		{
		}
		
		public virtual void SetCameraMode(int cameraMode)
		{
		}
		
		public virtual List<AICar> InvolvedAICars
		{
			get { return null; }
		}
		
		public virtual AICar SelectedAICar
		{
			get { return null; }
			set { }
		}
		
		public virtual void Release()
		{
		}

		public virtual void Play()
		{
		}
		
		public virtual void Stop()
		{
		}
	}
}
