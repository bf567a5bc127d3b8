using System;
using System.Diagnostics;
using System.Threading;
using Common.Infrastructure.Enums;

namespace Common.Core.Tasks
{
    /// <summary>
    /// Common settings for TasksManager
    /// </summary>
    [DebuggerNonUserCode]
    public class TasksManagerSettings
    {
        #region Properties

        /// <summary>
        /// Maximum threads number will be run to process tasks at the same time.
        /// </summary>
        public int MaxThreadsCount { get; set; }

        /// <summary>
        /// Resident threads number. These threads don't dies if don't have tasks and stay used.
        /// </summary>
        public int ResidentThreadsCount { get; set; }

        /// <summary>
        /// How long thread will wait new tasks before dies.
        /// </summary>
        public TimeSpan ThreadIdleTimeout { get; set; }

        /// <summary>
        /// Gets/sets threads priority
        /// </summary>
        public ThreadPriority ThreadPriority { get; set; }

        /// <summary>
        /// Gets/sets tasks priority
        /// </summary>
        public PriorityEnum TaskPriority { get; set; }

        #endregion
    }
}
