/*
 * Deploys a DADX document as a web service when the task runs, through the server's
 * DeployWebService, and keeps the URL that call gives.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>Deploys a DADX document as a new web service.</summary>
    public class TaskDeployWebService : Task
    {
        private readonly string serviceName;
        private readonly string dadx;
        private readonly VSConnection connection;
        private readonly TaskServerDataAccess server;

        /// <summary>The deployed service's URL, once the task succeeded.</summary>
        public string url;

        public TaskDeployWebService(string serviceName, string dadx, VSConnection connection, TaskServerDataAccess server, TaskManager taskManager)
            : base(taskManager)
        {
            this.serviceName = serviceName;
            this.dadx = dadx;
            this.connection = connection;
            this.server = server;
        }

        protected override string Run()
        {
            // A failing call throws before url is set, so url stays null then; the null return, as
            // in the other tasks, reports no error.
            url = server.DeployWebService(connection, serviceName, dadx);
            return null;
        }
    }
}
