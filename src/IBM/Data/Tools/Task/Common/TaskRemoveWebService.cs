/*
 * Removes a deployed web service when the task runs, by calling the server's RemoveWebService with
 * the group and service name; the server appends .dadx, so the name goes without it.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>Removes a deployed web service from its group.</summary>
    public class TaskRemoveWebService : Task
    {
        private readonly string group;
        private readonly string serviceName;
        private readonly VSConnection connection;
        private readonly TaskServerDataAccess server;

        public TaskRemoveWebService(string group, string serviceName, VSConnection connection, TaskServerDataAccess server, TaskManager taskManager)
            : base(taskManager)
        {
            this.group = group;
            this.serviceName = serviceName;
            this.connection = connection;
            this.server = server;
        }

        protected override string Run()
        {
            // A non-zero return code from the routine surfaces as an exception from this call.
            server.RemoveWebService(connection, group, serviceName);
            return null;
        }
    }
}
