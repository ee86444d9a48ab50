/*
 * Singleton managers that lend coroutines and per-frame updates to plain classes, plus stopwatch
 * and timer types driven by TimerManager. TimerManager's Update advances every timer in its normal
 * and persistent lists and every stopwatch. It then removes finished timers from the normal list
 * only, clearing their events. Persistent timers and stopwatches stay until removed explicitly.
 * Timers count down in scaled or unscaled time, raise their events once per run, and may restart
 * themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace meldefen
{
    /// <summary>
    /// This class is necessary because some scripts are not MonoBehaviours and still need coroutines
    /// </summary>
    public class MBCoroutineManager : GlobalBehaviour
    {
        static SingletonAccessor<MBCoroutineManager> ia = new SingletonAccessor<MBCoroutineManager>();
        public static MBCoroutineManager active { get { return ia.instance; } }

        /// <summary>
        /// Hides the inherited methods with public ones so callers that are not MonoBehaviours can
        /// start and stop coroutines on this object.
        /// </summary>
        public new Coroutine StartCoroutine(IEnumerator routine) { return base.StartCoroutine(routine); }
        public new void StopCoroutine(Coroutine routine) { base.StopCoroutine(routine); }
    }


    /// <summary>
    /// Can't have non-mb classes run Update(), so this class was made to fill that gap
    /// </summary>
    public class MBUpdateManager : GlobalBehaviour
    {
        static SingletonAccessor<MBUpdateManager> ia = new SingletonAccessor<MBUpdateManager>();
        public static MBUpdateManager active { get { return ia.instance; } }

        /// <summary>
        /// Holds every subscriber; all of them are invoked once per frame in the order they
        /// subscribed.
        /// </summary>
        protected event Action UpdateEvent;

        public void Subscribe(Action action)
        {
            UpdateEvent += action;
        }
        public void Unsubscribe(Action action)
        {
            // Removal is skipped when nothing is subscribed; removing an action that was never
            // added has no effect.
            if (UpdateEvent != null)
                UpdateEvent -= action;
        }

        void Update()
        {
            UpdateEvent?.Invoke();
        }
    }

    public class MBStopwatch
    {
        public float timePassed;
        public bool paused;
        public float scale = 1;
        public string hint;

        public MBStopwatch(float startTime = 0, float scale = 1, string hint = null)
        {
            this.timePassed = startTime;
            this.scale = scale;
            this.hint = hint;
        }

        protected virtual float deltaTime { get { return Time.deltaTime; } }
        public virtual string GetTime_MinSecString() { return TimerManager.TimeToString(timePassed); }

        public virtual void Update()
        {
            if (!paused) { timePassed += deltaTime * scale; }
            // Clamped at zero, so a negative scale can run time backwards but never below zero;
            // for example, 0.5 s passed with scale -1 and a 1 s frame ends at 0.
            timePassed = Mathf.Max(0, timePassed);
        }

        public virtual void Reset() { this.timePassed = 0; }
        /// <summary>
        /// Start zeroes the time and unpauses; Stop zeroes it and pauses.
        /// </summary>
        public virtual void Start() { Reset(); paused = false; }
        public virtual void Stop() { Reset(); paused = true; }
    }

    public class MBTimer
    {
        public float interval;
        public float timeLeft;
        public bool paused, autoRestart;
        public string hint;

        //Results
        public bool isDone;
        /// <summary>
        /// Makes the elapsed events fire only once per run; only Reset clears it.
        /// </summary>
        bool eventWasRaised;

        //Soft = can clear events
        public event Action TimerElapsed;
        public event Action<MBTimer> TimerElapsed_Tgtd;

        protected bool isRealTime;
        public float scale = 1;

        /// <summary>
        /// Fraction elapsed: with interval 10 and 2.5 left this gives 0.75, while relativeTimeLeft
        /// gives 0.25.
        /// </summary>
        public virtual float relativeTime { get { return 1 - (timeLeft / interval); }  }
        public virtual float relativeTimeLeft { get { return timeLeft / interval; } }
        public virtual string GetTimeLeft_MinSecString() { return TimerManager.TimeToString(timeLeft); }

        public MBTimer(float interval, float scale = 1, string hint = null)
        {
            if (interval < 0)
            {
                throw new System.ArgumentException("Timer's interval is negative");
            }
            // A new timer is unpaused with the full interval left, so it counts down as soon as
            // something calls Update on it.
            this.interval = timeLeft = interval;
            this.scale = scale;
            this.hint = hint;

            isRealTime = false;
        }

        public void Update(float deltaT, float rtdeltaT)
        {
            // A finished timer stays frozen until Reset, Start or Stop clears isDone.
            if (paused || isDone) return;

            // Real-time timers use the unscaled delta, so they keep counting while the time scale
            // is zero.
            timeLeft = Mathf.Max(0, timeLeft - (isRealTime ? rtdeltaT : deltaT) * scale);
            isDone = timeLeft == 0;

            RaiseEvents();
        }

        protected void RaiseEvents()
        {
            // A timer that is done but paused raises no events, so ForceFinish on a paused timer
            // marks it done without notifying anyone.
            if (isDone && !paused && !eventWasRaised)
            {
                eventWasRaised = true;
                TimerElapsed?.Invoke();
                TimerElapsed_Tgtd?.Invoke(this);
                // With autoRestart the restart happens after the handlers run and resets isDone,
                // so TimerManager does not cull the timer and it keeps cycling.
                if (autoRestart) { Start(); }  //restarting may put timeLeft to non-zero!
            }
        }

        public void ClearEvents()
        {
            TimerElapsed = null;
            TimerElapsed_Tgtd = null;
        }
        public virtual void Reset() { timeLeft = interval; isDone = false; eventWasRaised = false; }
        public virtual void Start() { Reset(); paused = false; }
        /// <summary>
        /// Changing the interval this way also resets and unpauses the timer.
        /// </summary>
        public virtual void Start(float interval) { this.interval = interval; Start(); }
        public virtual void Stop() { Reset(); paused = true; }
        /// <summary>
        /// Marks the timer done and raises its events immediately, without waiting for the next
        /// Update.
        /// </summary>
        public virtual void ForceFinish() { timeLeft = 0; isDone = true; RaiseEvents(); }
    }

    public class RTStopwatch : MBStopwatch
    {
        public RTStopwatch(float startTime = 0, float scale = 1, string hint = null) : base(startTime, scale, hint) { }
        protected override float deltaTime { get { return Time.unscaledDeltaTime; } }
    }
    public class RTTimer : MBTimer
    {
        public RTTimer(float interval, float scale = 1, string hint = null) : base(interval, scale, hint) { isRealTime = true; }
        public RTTimer(float interval, string hint) : base(interval, 1, hint) { isRealTime = true; }
    }

    /// <summary>
    /// Class that manages timers
    /// </summary>
    public class TimerManager : GlobalBehaviour
    {
        static SingletonAccessor<TimerManager> ia = new SingletonAccessor<TimerManager>();
        public static TimerManager active { get { return ia.instance; } }

        /// <summary>
        /// Timers here are removed, with their events cleared, once done; persistentTimers are
        /// updated the same way but are never culled.
        /// </summary>
        public List<MBTimer> timers = new List<MBTimer>();
        public List<MBTimer> persistentTimers = new List<MBTimer>();
        public List<MBStopwatch> stopwatches = new List<MBStopwatch>();
        /// <summary>
        /// Scratch list reused every frame, so culling never removes from timers while iterating
        /// over it.
        /// </summary>
        List<MBTimer> timersToRemove = new List<MBTimer>();

        protected virtual void Update()
        {
            // Updating first lets timers that finish this frame raise their events before
            // CullTimers clears and removes them.
            UpdateTimers();
            CullTimers();
        }

        void UpdateTimers()
        {
            float deltaT = Time.deltaTime;
            float rtdeltaT = Time.unscaledDeltaTime;

            for (int ii = 0; ii < timers.Count; ii++)
            {
                MBTimer tt = timers[ii];
                tt.Update(deltaT, rtdeltaT);
            }

            for (int ii = 0; ii < persistentTimers.Count; ii++)
            {
                MBTimer tt = persistentTimers[ii];
                tt.Update(deltaT, rtdeltaT);
            }

            for (int ii = 0; ii < stopwatches.Count; ii++)
            {
                MBStopwatch sw = stopwatches[ii];
                sw.Update();
            }
        }

        void CullTimers()
        {
            timersToRemove.Clear();
            for (int ii = 0; ii < timers.Count; ii++)
            {
                if (timers[ii].isDone)
                {
                    timersToRemove.Add(timers[ii]);
                }
            }

            for (int ii = 0; ii < timersToRemove.Count; ii++)
            {
                timersToRemove[ii].ClearEvents();
                timers.Remove(timersToRemove[ii]);
            }
        }

        protected override void OnSceneSetUp()
        {
            Debug.Log("Scene Setup - Persistent timers: " + persistentTimers.Count);
        }
        protected override void OnSceneUnloaded() 
        {
            Debug.Log("Scene Unloaded - Persistent timers: " + persistentTimers.Count);
        }


        public static string TimeToString(float totalSeconds)
        {
            // Starts from DateTime's zero value, so only the minute and second fields are read;
            // for example, 125 seconds gives "2:05", and whole hours are not shown.
            System.DateTime tDT = new System.DateTime();
            tDT = tDT.AddSeconds(totalSeconds);
            int min = tDT.Minute;
            int sec = tDT.Second;
            return min + ":" + sec.ToString("00");
        }

        public MBTimer GetTimer(float interval)
        {
            var timer = new MBTimer(interval);
            timers.Add(timer);
            return timer;
        }

        public MBTimer GetPersistentTimer(float interval, string hint = null)
        {
            var timer = new MBTimer(interval, 1, hint);
            persistentTimers.Add(timer);
            return timer;
        }

        public RTTimer GetRTTimer(float interval)
        {
            var timer = new RTTimer(interval);
            timers.Add(timer);
            return timer;
        }

        public RTTimer GetRTPersistentTimer(float interval, string hint = null)
        {
            var timer = new RTTimer(interval, 1, hint);
            persistentTimers.Add(timer);
            return timer;
        }

        public MBStopwatch GetStopwatch()
        {
            var sw = new MBStopwatch();
            stopwatches.Add(sw);
            return sw;
        }

        public RTStopwatch GetRTStopwatch()
        {
            var sw = new RTStopwatch();
            stopwatches.Add(sw);
            return sw;
        }

        public void RemovePersistentTimer(MBTimer timer)
        {
            if (timer == null) return;
            timer.ClearEvents();
            // Clearing isDone means a caller still holding the timer sees it as not finished.
            timer.isDone = false;
            persistentTimers.Remove(timer);
        }

        public void RemoveStopwatch(MBStopwatch sw)
        {
            stopwatches.Remove(sw);
        }

        private void PrintOutTimers()
        {
            StringBuilder sb = new StringBuilder();
            for (int ii = 0; ii < persistentTimers.Count; ii++)
            {
                sb.Append(persistentTimers[ii].hint + "\n");
            }
            // Lists each persistent timer's hint on its own line.
            Debug.Log("Timers: " + sb);
        }

    }
}
