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

        /// <summary>
        /// Runs the command; the rows it changed. A statement the server rejects raises
        /// VSCommandException; a routine call raises the provider's own exception, which its
        /// callers read (SQLSTATE, native error).
        /// </summary>
        public int ExecuteCommand()
        {
            try
            {
                return WithOpenConnection(() => dbCommand.ExecuteNonQuery());
            }
            catch (DbException e)
            {
                if (dbCommand.CommandType == CommandType.StoredProcedure)
                    throw;
                throw new VSCommandException(e.Message, e);
            }
        }

        /// <summary>
        /// Has the server check the command without running it; its messages, empty when the
        /// command is valid.
        /// </summary>
        public string ValidateSQL()
        {
            try
            {
                return WithOpenConnection(() => { dbCommand.Prepare(); return ""; });
            }
            catch (System.Exception e)
            {
                return e.Message + "\r\n";
            }
        }

        /// <summary>
        /// Runs the command and reads its rows. A closed connection is opened for the reader and
        /// closed with it.
        /// </summary>
        public VSDataReader ExecuteReader()
        {
            DbConnection connection = dbCommand.Connection;
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                connection.Open();
                return new VSDataReader(dbCommand.ExecuteReader(CommandBehavior.CloseConnection));
            }
            return new VSDataReader(dbCommand.ExecuteReader());
        }

        /// <summary>Runs the command and reads all of its rows into a table.</summary>
        public DataTable GetDataTable()
        {
            return WithOpenConnection(() =>
            {
                DataTable table = new DataTable();
                using (DbDataReader reader = dbCommand.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            });
        }

        /// <summary>
        /// Runs the command (a procedure's CALL) and describes what it returns: a table per result
        /// set, ResultSet1, ResultSet2, ..., with a row per column as the reader describes it.
        /// </summary>
        public DataSet DeriveResultSets()
        {
            return WithOpenConnection(() =>
            {
                DataSet ds = new DataSet();
                using (DbDataReader reader = dbCommand.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount == 0)
                            continue;
                        DataTable columns = reader.GetSchemaTable();
                        columns.TableName = "ResultSet" + (ds.Tables.Count + 1);
                        ds.Tables.Add(columns);
                    } while (reader.NextResult());
                }
                return ds;
            });
        }

        /// <summary>Opens a closed connection for the call and closes it after, as it found it.</summary>
        private T WithOpenConnection<T>(System.Func<T> call)
        {
            DbConnection connection = dbCommand.Connection;
            bool opened = false;
            if (connection != null && connection.State == ConnectionState.Closed)
            {
                connection.Open();
                opened = true;
            }
            try
            {
                return call();
            }
            finally
            {
                if (opened)
                    connection.Close();
            }
        }

        /// <summary>A new parameter of the command's provider, not yet added to the command.</summary>
        public VSParameter CreateParameter()
        {
            return new VSParameter(dbCommand.CreateParameter());
        }
    }
}
