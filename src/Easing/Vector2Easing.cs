/*
 * Eases a Vector2 from one value to another over a duration. Both components go through the same
 * easing function with the same clamped time, so they move in step. The finishing rules and the
 * true/false result of Update are the same as for the float version.
 */
using UnityEngine;

namespace Easing
{
	/// <summary>
	/// Easing of Vector2 values
	/// </summary>
	public class Vector2Easing
	{
		private bool finished;
		
		private Vector2 begin;
		private Vector2 change;
		private float duration;
		
		private Vector2 value;
		
		private float time;
		
		private EasingFunction easingFunction;
		
		public Vector2Easing(Vector2 from, Vector2 to, float duration, EasingType easingType)
		{
			finished = false;
			
			begin = from;
			// The per-axis change is what gets scaled by the easing curve. For example, going from
			// (0,-250) to (0,0) gives a change of (0,250).
			change = to - from;
			this.duration = duration;
			
			value = from;
			
			time = 0f;
			
			easingFunction = EasingFunctions.Get(easingType);
		}
		
		public bool Update()
		{
			return Update(Time.deltaTime);
		}
		
		
		public bool Update(float deltaTime)
		{
			// Once finished, Value stays frozen at the end value and Update reports false.
			if (finished)
			{
				return false;
			}
			
			time += deltaTime;
			if (time >= duration)
			{
				time = duration;
				finished = true;
			}
			
			// Each axis is eased on its own, which for a single curve gives the same path as
			// easing the whole vector.
			value.x = easingFunction(time, begin.x, change.x, duration);
			value.y = easingFunction(time, begin.y, change.y, duration);
			
			return true;
		}
		
		public bool Finished
		{
			get { return finished; }
		}
		
		public Vector2 Value
		{
			get { return value; }
		}
	}
}
