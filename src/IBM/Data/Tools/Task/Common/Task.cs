using System;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>
    /// A piece of work that the provider hands to the IDE's task manager: a server call that can
    /// take a while. The callers run it synchronously and read its outcome.
    /// </summary>
    public abstract class Task
    {
        private readonly TaskManager taskManager;

        protected Task(TaskManager taskManager)
        {
            this.taskManager = taskManager;
        }

        /// <summary>The manager that lists the task while it runs; null when there is none.</summary>
        public TaskManager TaskManagerInst
        {
            get { return taskManager; }
        }

        /// <summary>
        /// Runs the task and waits for it. message is what the task reports: the server's error
        /// text for a failed call, null when it succeeded. An exception is caught and reported by
        /// its message. True when the task succeeded.
        /// </summary>
        public bool RunSync(out string message)
        {
            message = null;
            if (taskManager != null)
                taskManager.Started(this);
            try
            {
                message = Run();
            }
            catch (Exception e)
            {
                message = e.Message;
                if (message == null || message.Trim().Length == 0)
                    message = e.GetType().Name;
            }
            finally
            {
                if (taskManager != null)
                    taskManager.Finished(this);
            }
            return message == null;
        }

        /// <summary>
        /// Starts the task on a thread of its own and returns at once; nobody waits for its outcome.
        /// </summary>
        public void RunAsync()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                string message;
                RunSync(out message);
            });
        }

        /// <summary>Does the work; returns the error text, or null on success.</summary>
        protected abstract string Run();
    }
}
