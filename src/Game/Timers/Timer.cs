/*
 * A timer that advances only when its Update is called with a time step. Each time the accumulated
 * time reaches delay, it counts an iteration and raises Elapsed. With a positive repeatCount it
 * stops after that many iterations, raises Completed and removes itself through TimerManager. A
 * new timer is not running until Start is called.
 */
using System;

namespace Game.Timers
{
	public class Timer
	{
        private float delay = 0;
        /// <summary>
        /// Zero or a negative value means the timer repeats until stopped.
        /// </summary>
        private long repeatCount = 0;
        private float deltaTime = 0;
        private float totalTime = 0;
        private long iterations = 0;
        private bool running = false;
        private float timeCounter = 0;
        
        public Timer(float delay, long repeatCount = 0)
        {
            this.delay = delay;
            this.repeatCount = repeatCount;
            
            Reset();
        }

        public event EventHandler<TimerArgs> Elapsed;
        public event EventHandler<TimerArgs> Completed;
        
        /// <summary>
        /// Clears the counters and the running flag but keeps delay, repeatCount and the event
        /// handlers.
        /// </summary>
        public void Reset()
        {
            deltaTime = 0;
            totalTime = 0;
            iterations = 0;
            running = false;
            timeCounter = 0;
        }

        public void Start()
        {
            running = true;
        }

        public void Stop()
        {
            // Unlike Reset, Stop keeps totalTime and iterations and only discards the partial
            // interval.
            running = false;
            timeCounter = 0;
        }

        public void Destroy()
        {
            TimerManager.DestroyTimer(this);
        }

        public void ClearHandlers()
        {
            Elapsed = null;
            Completed = null;
        }

        public void Update(float deltaTime)
        {
            if (running == true)
            {
                this.deltaTime = deltaTime;
                totalTime += deltaTime;
                timeCounter += deltaTime;

                // At most one iteration fires per Update. Any time past delay is dropped when the
                // counter is zeroed, so with delay 1 and a step of 1.5 the next interval starts
                // from 0, not 0.5. A delay of zero or less fires on every running Update.
                if (timeCounter >= delay)
                {
                    timeCounter = 0;
                    Iteration();
                }
            }
        }

        public float Delay
        {
            get { return delay; }
        }

        public long RepeatCount
        {
            get { return repeatCount; }
        }

        public float DeltaTime
        {
            get { return deltaTime; }
        }

        public float TotalTime
        {
            get { return totalTime; }
        }

        public long Iterations
        {
            get { return iterations; }
        }

        public bool Running
        {
            get { return running; }
        }

        protected virtual void OnElapsed()
        {
            // The handler is copied to a local, so the null check and the call use the same
            // delegate.
            EventHandler<TimerArgs> handler = Elapsed;
            if (handler != null) 
                handler(this, new TimerArgs(delay, repeatCount, deltaTime, totalTime, iterations));
        }

        protected virtual void OnCompleted()
        {
            EventHandler<TimerArgs> handler = Completed;
            if (handler != null) 
                handler(this, new TimerArgs(delay, repeatCount, deltaTime, totalTime, iterations));
        }

        private void Iteration()
        {
            iterations++;

            OnElapsed();

            // With repeatCount 3, the third iteration raises Elapsed, then Completed, then the
            // timer destroys itself. With repeatCount 0 this branch is never taken.
            if ((repeatCount > 0) && (iterations == repeatCount))
            {
                running = false;

                OnCompleted();
                
                Destroy();
            }
        }
	}

}
