using System;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>
    /// Makes the tasks that work on a server, and makes the server calls they run: the DADX web
    /// services of the server's embedded application server are deployed, replaced and removed
    /// by its routines (db2eas.createdadxwebservice, replacedadxwebservice, removedadxwebservice),
    /// called as the connection's provider sets them up.
    /// </summary>
    public partial class TaskServerDataAccess
    {
        public TaskDeployWebService createTaskDeployWS(string serviceName, string dadx, VSConnection connection, TaskServerDataAccess server, TaskManager taskManager)
        {
            return new TaskDeployWebService(serviceName, dadx, connection, server, taskManager);
        }

        public TaskReplaceWebService createTaskReplaceWS(string group, string dadx, string serviceName, VSConnection connection, TaskServerDataAccess server, TaskManager taskManager)
        {
            return new TaskReplaceWebService(group, dadx, serviceName, connection, server, taskManager);
        }

        public TaskRemoveWebService createTaskRemoveWS(string group, string serviceName, VSConnection connection, TaskServerDataAccess server, TaskManager taskManager)
        {
            return new TaskRemoveWebService(group, serviceName, connection, server, taskManager);
        }

        public TaskExecuteCommand createTaskExecuteCommand(string command, string arguments, TaskManager taskManager)
        {
            return new TaskExecuteCommand(command, arguments, taskManager);
        }

        /// <summary>
        /// Deploys the DADX document as the service name (file name.dadx) on the connection's
        /// server, with the call that the provider sets up (SetupParams_IBMWSDeploy); gives the
        /// service's URL. A non-zero return code raises the routine's message.
        /// </summary>
        public string DeployWebService(VSConnection connection, string serviceName, string dadx)
        {
            VSCommand command = connection.CreateCommand("", CommandType.StoredProcedure);
            connection.VsProviderInst.SetupParams_IBMWSDeploy(serviceName, dadx, connection, ref command);
            Execute(command);
            return OutputText(command, "url");
        }

        /// <summary>Replaces the DADX document of a deployed service (SetupParams_IBMWSRedeploy); gives the service's URL.</summary>
        public string ReplaceWebService(VSConnection connection, string group, string serviceName, string dadx)
        {
            VSCommand command = connection.CreateCommand("", CommandType.StoredProcedure);
            connection.VsProviderInst.SetupParams_IBMWSRedeploy(serviceName + ".dadx", dadx, group, connection, ref command);
            Execute(command);
            return OutputText(command, "url");
        }

        /// <summary>Removes a deployed service (SetupParams_IBMWSDelete).</summary>
        public void RemoveWebService(VSConnection connection, string group, string serviceName)
        {
            VSCommand command = connection.CreateCommand("", CommandType.StoredProcedure);
            connection.VsProviderInst.SetupParams_IBMWSDelete(serviceName + ".dadx", group, connection, ref command);
            Execute(command);
        }

        /// <summary>
        /// Changes the password with which the services of a group connect
        /// (SetupParams_IBMWSUpdatePwd, on db2eas.updatepassword); gives the routine's message.
        /// </summary>
        public string UpdateWebServicePassword(VSConnection connection, string group, string password)
        {
            VSCommand command = connection.CreateCommand("db2eas.updatepassword", CommandType.StoredProcedure);
            connection.VsProviderInst.SetupParams_IBMWSUpdatePwd(group, password, connection, ref command);
            Execute(command);
            return OutputText(command, "outmsg");
        }

        /// <summary>Starts (SetupParams_IBMWSStartApp) or stops (SetupParams_IBMWSStopApp) the web-service application; gives the routine's message.</summary>
        public string StartStopWebServiceApp(VSConnection connection, bool start)
        {
            VSCommand command = connection.CreateCommand("", CommandType.StoredProcedure);
            if (start)
                connection.VsProviderInst.SetupParams_IBMWSStartApp(ref command);
            else
                connection.VsProviderInst.SetupParams_IBMWSStopApp(ref command);
            Execute(command);
            return OutputText(command, "outmsg");
        }

        private static string OutputText(VSCommand command, string name)
        {
            DbParameterCollection parameters = command.DbCommandInst.Parameters;
            if (!parameters.Contains(name))
                return null;
            object value = parameters[name].Value;
            return value == null || value == DBNull.Value ? null : value.ToString();
        }

        /// <summary>
        /// Runs the call, opening the connection for it when it is closed. The routines answer
        /// with a return code (outrc) and a message (outmsg); a non-zero code is raised as an
        /// exception with the message.
        /// </summary>
        private static void Execute(VSCommand command)
        {
            DbCommand dbCommand = command.DbCommandInst;
            DbConnection connection = dbCommand.Connection;
            bool openedHere = false;
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
                openedHere = true;
            }
            try
            {
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (openedHere)
                    connection.Close();
            }
            string returnCode = OutputText(command, "outrc");
            if (returnCode != null && returnCode.Trim() != "0")
            {
                string message = OutputText(command, "outmsg");
                throw new InvalidOperationException(message != null && message.Trim().Length != 0 ? message : "Return code " + returnCode);
            }
        }
    }
}
