/*
 * Replaces a deployed service's DADX document when the task runs, through the server's
 * ReplaceWebService, and keeps the URL it gives.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>Replaces the DADX document of a deployed web service.</summary>
    public class TaskReplaceWebService : Task
    {
        private readonly string group;
        private readonly string dadx;
        private readonly string serviceName;
        private readonly VSConnection connection;
        private readonly TaskServerDataAccess server;

        /// <summary>The service's URL, once the task succeeded.</summary>
        public string url;

        /// <summary>
        /// The parameter order is group, dadx, serviceName here, but ReplaceWebService takes
        /// serviceName before dadx.
        /// </summary>
        public TaskReplaceWebService(string group, string dadx, string serviceName, VSConnection connection, TaskServerDataAccess server, TaskManager taskManager)
            : base(taskManager)
        {
            this.group = group;
            this.dadx = dadx;
            this.serviceName = serviceName;
            this.connection = connection;
            this.server = server;
        }

        protected override string Run()
        {
            // The name goes without .dadx because the server adds it; url stays null if the call
            // throws.
            url = server.ReplaceWebService(connection, group, serviceName, dadx);
            return null;
        }
    }
}
