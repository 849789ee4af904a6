/*
 * Base component for a traffic-simulator car. Init stores the AICarProxy and Simulator it is
 * given, and subclasses can override it.
 */
using UnityEngine;
using Game.Traffic;

namespace Game.TrafficSimulator
{
	public class Car : MonoBehaviour
	{
		protected AICarProxy carProxy;
		protected Simulator simulator;

		public AICarProxy AICarProxy {
			get {
				return this.carProxy;
			}
		}

		public virtual void Init (AICarProxy carProxy, Simulator simulator)
		{
			this.carProxy = carProxy;
			this.simulator = simulator;
		}
	}
}
