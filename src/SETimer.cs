/*
 * Frame-driven timers that raise an event once per delay period, either for a set number of
 * repeats or indefinitely. SETimerManager creates a GameObject whose SETimerManagerProxy forwards
 * Time.deltaTime to the manager each frame. The manager then updates every timer it created. A
 * timer counts only while started, and passes handlers a snapshot of its state in SETimerArgs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SETimerArgs : SEGlobalEventArgs
{
	float delay;
	long repeatCount;
	float deltaTime;
	float totalTime;
	long iterations;
	
	public SETimerArgs(float delay, long repeatCount, float deltaTime, float totalTime, long iterations)
	{
		this.delay = delay;
		this.repeatCount = repeatCount;
		this.deltaTime = deltaTime;
		this.totalTime = totalTime;
		this.iterations = iterations;
	}

	public float Delay 
	{
		get
		{
			return delay;
		}
	}
	
	public long RepeatCount
	{
		get
		{
			return repeatCount;
		}
	}
	
	public float DeltaTime
	{
		get
		{
			return deltaTime;
		}
	}
	
	public float TotalTime
	{
		get
		{
			return totalTime;
		}
	}
	
	public long Iterations
	{
		get
		{
			return iterations;
		}
	}
}


// Tato trida nesmi zustat globalni, protoze je nebezpecne predavat udalosti mezi scenami
// pak totiz hrozi zavolani udalosti, ktere uz z pameti neexistuji. Prilis obtizne sledovat udalosti
// v tomto pripade, proto je nejlepsi trida pouzita pouze v ramci jedne sceny
public class SETimer
{
	public event EventHandler<SETimerArgs> Timer;
	public event EventHandler<SETimerArgs> TimerCompleted;
	
	float delay;
	long repeatCount;
	float deltaTime;
	float totalTime;
	
	long iterations;
	bool running;
	
	/// <summary>
	/// Time since the last firing; reset to 0 on each firing and on Stop, while totalTime keeps
	/// growing.
	/// </summary>
	float timeCounter = 0.0f;
	
	SETimerManager timerManager;
	
	public SETimer(SETimerManager timerManager, float delay, long repeatCount = 0)
	{
		this.timerManager = timerManager;
		this.delay = delay;
		// 0, the default, repeats until stopped; a positive value ends the timer after that many
		// firings.
		this.repeatCount = repeatCount;
		
		Reset();
	}
	
	public void Reset()
	{
		// Clears the counters and stops the timer, but leaves it registered with the manager and
		// keeps its handlers.
		deltaTime = 0.0f;
		totalTime = 0.0f;
		iterations = 0;
		running = false;
		timeCounter = 0.0f;
	}
	
	public void Start()
	{
		running = true;
	}
	
	public void Stop()
	{
		running = false;
		timeCounter = 0.0f;
	}
	
	public void Destroy()
	{
		timerManager.DestroyTimer(this);
	}
	
	public void Update(float deltaTime)
	{
		if(running == false)
			return;
		
		this.deltaTime = deltaTime;
		totalTime += deltaTime;
		timeCounter += deltaTime;
		
		// Fires at most once per call and drops the excess time. Example: delay 1.0 with 0.6 s
		// frames fires at 1.2 s and 2.4 s of total time, not every second.
		if(timeCounter >= delay)
		{
			timeCounter = 0;
			Iteration();
		}
	}
	
	void Iteration()
	{
		iterations++;
		OnTimer();
		
		// A zero or negative repeatCount never completes. On completion the order is Timer, then
		// TimerCompleted, then removal from the manager.
		if(repeatCount > 0 && iterations == repeatCount)
		{
			running = false;
			OnTimerCompleted();
			Destroy();
		}
	}
	
	protected virtual void OnTimer()
	{
		if(Timer != null)
		{
			Timer(this, new SETimerArgs(delay, repeatCount, deltaTime, totalTime, iterations));	
		}
	}
	
	protected virtual void OnTimerCompleted()
	{
		if(TimerCompleted != null)
		{
			TimerCompleted(this, new SETimerArgs(delay, repeatCount, deltaTime, totalTime, iterations));
		}
	}
	
	/*
	 * Properties
	 */
	public float Delay 
	{
		get
		{
			return delay;
		}
	}
	
	public long RepeatCount
	{
		get
		{
			return repeatCount;
		}
	}
	
	public float DeltaTime
	{
		get
		{
			return deltaTime;
		}
	}
	
	public float TotalTime
	{
		get
		{
			return totalTime;
		}
	}
	
	public long Iterations
	{
		get
		{
			return iterations;
		}
	}
	
	public bool Running
	{
		get
		{
			return running;
		}
	}
}

public class SETimerManager : SEAppComponent
{
	List<SETimer> timers;
	
	public SETimerManager()
	{
		timers = new List<SETimer>();
		
		InitTimerGameObject();
	}
	
	public SETimer CreateTimer(float delay, long repeatCount)
	{
		// Only timers created here are in the list the manager ticks; an SETimer constructed
		// directly is never updated by it.
		SETimer newTimer = new SETimer(this, delay, repeatCount);
		timers.Add(newTimer);
		
		return newTimer;
	}
	
	public void DestroyTimer(SETimer timer)
	{
		timers.Remove(timer);
	}
	
	public void Update(float deltaTime)
	{
		for(int i = 0; i < timers.Count; i++)
		{
			timers[i].Update(deltaTime);	
		}
	}
	
	void InitTimerGameObject()
	{
		// This proxy drives Update; without it no timer advances.
		GameObject timerManagerProxy = new GameObject();
		timerManagerProxy.name = "SETimerManagerProxy";
		
		SETimerManagerProxy script = timerManagerProxy.AddComponent<SETimerManagerProxy>();
		script.TimerManager = this;
	}
}

class SETimerManagerProxy : MonoBehaviour
{
	public SETimerManager TimerManager;
	
	void Update()
	{
		if(TimerManager != null) 
		{
			TimerManager.Update(Time.deltaTime);
		}
	}
}
