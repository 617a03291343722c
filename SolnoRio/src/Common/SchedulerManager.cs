/*
 * Runs timed callbacks once their wait in milliseconds is reached, either once or repeatedly, from
 * one shared instance. AddScheduler only queues a scheduler. Update moves the queue into the
 * active list at the start of each call, even while paused, so a scheduler added inside a callback
 * first counts time on the next frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SolnoRio.Sprite;

namespace SolnoRio.Common
{
    public class SchedulerManager
    {
        private static SchedulerManager instance;

        List<Scheduler> schedulerList = new List<Scheduler>();
        /// <summary>
        /// Schedulers from AddScheduler that are waiting to be merged into schedulerList by the
        /// next Update.
        /// </summary>
        List<Scheduler> tmpSchedulerList = new List<Scheduler>();

        private SchedulerManager()
        {
            
        }
        public static SchedulerManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new SchedulerManager();
                return instance;
            }
        }
        /// <summary>
        /// add new scheduler
        /// </summary>
        /// <param name="scheduler"></param>
        public void AddScheduler(Scheduler scheduler)
        {
            tmpSchedulerList.Add(scheduler);
        }
        /// <summary>
        /// remove
        /// </summary>
        /// <param name="scheduler"></param>
        public void RemoveScheduler(Scheduler scheduler)
        {
            // Only the active list is searched. A scheduler still waiting in tmpSchedulerList
            // stays there and is merged at the next Update.
            schedulerList.Remove(scheduler);
        }

        public bool IsPuase { get; set; }

        public void Puase()
        {
            IsPuase = true;
        }

        public void Resume()
        {
            IsPuase = false;
        }
        /// <summary>
        /// update all scheduler time, and excute the scheduler back when need
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            foreach (Scheduler scheduler in tmpSchedulerList)
            {
                schedulerList.Add(scheduler);
            }
            tmpSchedulerList.Clear();

            List<Scheduler> removedList = new List<Scheduler>();
            if (IsPuase)
            {
                return;
            }
            // A copy is walked, so a callback may call RemoveScheduler.
            foreach (Scheduler scheduler in schedulerList.ToArray())
            {
                if (scheduler.IsPause)
                {
                    continue;
                }
                scheduler.CurrentDuring += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                // Unlike ActerManager, this test is >=. Example: with During 500 and 16 ms frames,
                // the callback fires on the 32nd frame at 512 ms. A looping scheduler then
                // restarts at 0, dropping the extra 12 ms.
                if (scheduler.CurrentDuring >= scheduler.During)
                {
                    scheduler.Callback(scheduler, scheduler.Param);
                    if (scheduler.Loop)
                    {
                        scheduler.CurrentDuring = 0;
                    }
                    else
                    {
                        // Removed after the loop.
                        removedList.Add(scheduler);
                    }
                }
            }
            foreach (Scheduler scheduler in removedList)
            {
                schedulerList.Remove(scheduler);
            }
        }
    }
}
