using System.Data;
using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>A provider command on a VSConnection.</summary>
    public class VSCommand
    {
        private readonly DbCommand dbCommand;
        private readonly VSConnection vsConnection;

        public VSCommand(string commandText, CommandType commandType, VSConnection vsConnection)
        {
            this.vsConnection = vsConnection;
            dbCommand = vsConnection.DbConnectionInst.CreateCommand();
            dbCommand.CommandText = commandText;
            dbCommand.CommandType = commandType;
        }

        public DbCommand DbCommandInst
        {
            get { return dbCommand; }
        }

        public VSConnection VsConnectionInst
        {
            get { return vsConnection; }
        }

        /// <summary>A new parameter of the command's provider, not yet added to the command.</summary>
        public VSParameter CreateParameter()
        {
            return new VSParameter(dbCommand.CreateParameter());
        }
    }
}
