/*
 * Drives timers from repeated Update calls: TimerController measures ticks elapsed since its last
 * Update and hands them to each registered UnityTimer, which fires its callback once its
 * accumulated ticks pass its interval. A timer joins through SetController and leaves through
 * Stop.
 */
using System;
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Platforms;
using UnityEngine;

namespace GameSparks.Platforms //This namespace has to match whatever namespace is declared in the generated SDK files. 
{
    public class TimerController
    {
        private List<IControlledTimer> timers = new List<IControlledTimer>();
        private long timeOfLastUpdate;

        /// <summary>
        /// Call before the first Update; otherwise the first elapsed value is counted from tick
        /// zero.
        /// </summary>
        public void Initialize()
        {
            timeOfLastUpdate = DateTime.UtcNow.Ticks;
        }

        public void Update()
        {
            // UtcNow is read once, and the stored time advances by exactly the value handed to
            // timers.
            long ticksElapsedSinceLastUpdate = DateTime.UtcNow.Ticks - timeOfLastUpdate;
            timeOfLastUpdate += ticksElapsedSinceLastUpdate;

            foreach (IControlledTimer timer in timers)
            {
                timer.Update(ticksElapsedSinceLastUpdate);
            }
        }

        public void AddTimer(IControlledTimer timer)
        {
            timers.Add(timer);
        }

        public void RemoveTimer(IControlledTimer timer)
        {
            timers.Remove(timer);
        }
    }

    public class UnityTimer : IControlledTimer, IGameSparksTimer
    {
        private Action callback;
        private int interval;
        private long elapsedTicks;
        private bool running;
        private TimerController controller;

        /// <summary>
        /// Registers with the controller; calling it twice adds the timer twice.
        /// </summary>
        public void SetController(TimerController controller)
        {
            this.controller = controller;
            this.controller.AddTimer(this);
        }

        public void Initialize(int interval, Action callback)
        {
            this.callback = callback;
            this.interval = interval;
            running = true;
        }

        public void Trigger()
        {
            //NOP
        }

        /// <summary>
        /// Needs SetController first, since it removes itself through controller.
        /// </summary>
        public void Stop()
        {
            running = false;
            callback = null;
            controller.RemoveTimer(this);
        }

        /// <summary>
        /// Example: with interval 100 and updates of 60 ticks, the total goes 60, then 120, which
        /// fires and keeps 20; it fires at most once per Update, and reaching exactly the interval
        /// does not fire.
        /// </summary>
        public void Update(long ticks)
        {
            if (running)
            {
                elapsedTicks += ticks;
                if (elapsedTicks > interval)
                {
                    elapsedTicks -= interval;

                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        }
        
    }

    public class FusionPlatform : DefaultPlatform
    {
            public FusionPlatform()
            {
            }
    }
}
