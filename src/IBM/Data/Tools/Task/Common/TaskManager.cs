/*
 * Holds the tasks that Task.RunSync registers through Started before running and removes through
 * Finished afterward, even on failure; each access locks the list because RunAsync runs tasks on
 * pool threads.
 */
using System.Collections.Generic;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>The IDE's list of the provider's running tasks.</summary>
    public class TaskManager
    {
        private readonly List<Task> runningTasks = new List<Task>();

        /// <summary>The tasks that are running now.</summary>
        public IList<Task> RunningTasks
        {
            get
            {
                // Gives a copy taken under the lock, so callers can enumerate it while tasks keep
                // starting and finishing.
                lock (runningTasks)
                    return runningTasks.ToArray();
            }
        }

        internal void Started(Task task)
        {
            lock (runningTasks)
                runningTasks.Add(task);
        }

        internal void Finished(Task task)
        {
            lock (runningTasks)
                runningTasks.Remove(task);
        }
    }
}
