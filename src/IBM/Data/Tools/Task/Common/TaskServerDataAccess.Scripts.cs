/*
 * Adds the factory for script tasks, which only constructs a TaskExecuteScript from its arguments
 * in the same order.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
    public partial class TaskServerDataAccess
    {
        public TaskExecuteScript createTaskExecuteScript(string script, string config, TaskManager taskManager, VSConnection connection)
        {
            return new TaskExecuteScript(script, config, taskManager, connection);
        }
    }
}
