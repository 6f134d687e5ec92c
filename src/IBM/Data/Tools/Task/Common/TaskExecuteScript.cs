using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>
    /// Runs a script on a connection with the designer's configuration (the CONFIG document, on
    /// z/OS with its OS390OPTIONS); reports the server's messages when a statement failed.
    /// </summary>
    public class TaskExecuteScript : Task
    {
        private readonly string script;
        private readonly string config;
        private readonly VSConnection connection;

        public TaskExecuteScript(string script, string config, TaskManager taskManager, VSConnection connection)
            : base(taskManager)
        {
            this.script = script;
            this.config = config;
            this.connection = connection;
        }

        protected override string Run()
        {
            string errorMessage;
            connection.ExecuteScript(script, config, out errorMessage);
            return errorMessage;
        }
    }
}
