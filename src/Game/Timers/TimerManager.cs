/*
 * Keeps one static list of timers for the whole game and ticks each timer once per frame. Every
 * public entry first calls Validate, which lazily creates the list together with a hidden,
 * scene-persistent TimerManager object. That object's Unity Update feeds Time.deltaTime into the
 * static Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Timers
{
	public class TimerManager : MonoBehaviour
	{	
		private static List<Timer> timers;

		public TimerManager ()
		{
			// A manager added by hand creates the shared list here, so no second hidden manager is
			// made before any timer.
			if (timers == null)
				timers = new List<Timer>();
		}

		public static Timer CreateTimer(float delay, long repeatCount)
		{
			Validate();

			Timer timer = new Timer(delay, repeatCount);
			timers.Add(timer);
			return timer;
		}
		
		public static void DestroyTimer(Timer timer)
		{
			Validate();

			timer.ClearHandlers();
			timers.Remove(timer);
		}

		public static void Update(float deltaTime)
		{
			Validate();

			// Iterating over a snapshot lets a timer's update create or destroy timers without
			// breaking the loop.
			Timer[] current = timers.ToArray();
			for (int i = 0; i < current.Length; i++)
				current[i].Update(deltaTime);
		}

		private static void Validate()
		{
			if (timers == null)
			{	
				// The list is assigned before AddComponent, so the new component's constructor
				// sees it and keeps it.
				timers = new List<Timer>();

				GameObject gameObject = new GameObject();
				gameObject.name = "TimerManager";
				DontDestroyOnLoad(gameObject);
				gameObject.AddComponent<TimerManager>();
			}
		}
		
		void Update()
		{
			Update(Time.deltaTime);
		}
	}
}
