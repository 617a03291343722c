namespace SolnoRio.Common
{
    /// <summary>
    /// 计划任务
    /// </summary>
    public class Scheduler
    {
        /// <summary>
        /// 计划任务回调
        /// </summary>
        /// <param name="sender">计划任务对象</param>
        /// <param name="param">计划参数</param>
        public delegate void SchedulerMehtod(Scheduler sender, object param);
        /// <summary>
        /// Invoked with the scheduler and Param each time During elapses.
        /// </summary>
        internal SchedulerMehtod Callback;

        /// <summary>
        /// Private: instances come only from Do, which also registers them with the manager.
        /// </summary>
        private Scheduler()
        {
            IsPause = false;
            Loop = false;
            // Starts with no elapsed time, unpaused and one-shot, until Do overrides Loop.
            CurrentDuring = 0;
        }

        /// <summary>
        /// 回调持续时间
        /// </summary>
        public float During { get; set; }

        /// <summary>
        /// 回调参数
        /// </summary>
        public object Param { get; set; }

        /// <summary>
        /// 是否循环
        /// </summary>
        public bool Loop { get; set; }


        /// <summary>
        /// 是否暂停
        /// </summary>
        public bool IsPause { get; set; }

        /// <summary>
        /// 当前已执行的时间
        /// </summary>
        public float CurrentDuring { get; set; }


        /// <summary>
        /// 暂停计划任务
        /// </summary>
        public void Pause()
        {
            IsPause = true;
        }

        /// <summary>
        /// 继续计划任务
        /// </summary>
        public void Resume()
        {
            IsPause = false;
        }

        /// <summary>
        /// 停止计划任务
        /// </summary>
        public void Stop()
        {
            // Removal from the manager is what stops further callbacks. Pausing only suspends
            // them.
            SchedulerManager.Instance.RemoveScheduler(this);
        }


        /// <summary>
        /// 执行计划任务
        /// </summary>
        /// <param name="callback">计划任务回调</param>
        /// <param name="param">计划参数</param>
        /// <param name="during">间隔时间（秒）</param>
        /// <param name="loop">是否循环</param>
        public static Scheduler Do(SchedulerMehtod callback, object param, float during, bool loop)
        {
            Scheduler scheduler = new Scheduler();
            scheduler.Loop = loop;
            scheduler.Callback = callback;
            scheduler.Param = param;
            // The caller passes seconds and they are stored as milliseconds: 0.5 becomes 500.
            scheduler.During = during * 1000f;
            // Registered as soon as it is created, so the timer runs without any further call.
            SchedulerManager.Instance.AddScheduler(scheduler);
            return scheduler;
        }
    }
}
