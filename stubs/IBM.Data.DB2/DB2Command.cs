// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System;
using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    /// <summary>
    /// A statement for the stand-in server. CommandType.StoredProcedure and CALL run a
    /// registered routine (DB2Routines); anything else runs on the store after the server's
    /// rewriting.
    /// </summary>
    public sealed class DB2Command : DbCommand
    {
        private readonly DB2ParameterCollection _parameters = new DB2ParameterCollection();
        private string _commandText = "";

        public DB2Command()
        {
        }

        public DB2Command(string commandText)
        {
            CommandText = commandText;
        }

        public DB2Command(string commandText, DB2Connection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText
        {
            get { return _commandText; }
            set { _commandText = value ?? ""; }
        }

        public override int CommandTimeout { get; set; } = 30;

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public new DB2Connection Connection { get; set; }

        public new DB2ParameterCollection Parameters
        {
            get { return _parameters; }
        }

        public new DB2Transaction Transaction { get; set; }

        public override bool DesignTimeVisible { get; set; } = true;

        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (DB2Connection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (DB2Transaction)value; }
        }

        /// <summary>
        /// Cancel returns at once in this stub and leaves any running statement alone, unlike the
        /// DB2 client, which asks the server to interrupt the statement.
        /// </summary>
        public override void Cancel()
        {
        }

        /// <summary>
        /// Prepare does nothing in this stub, whereas the DB2 client has the server prepare the
        /// statement before it is executed.
        /// </summary>
        public override void Prepare()
        {
        }

        public new DB2Parameter CreateParameter()
        {
            return new DB2Parameter();
        }

        protected override DbParameter CreateDbParameter()
        {
            return CreateParameter();
        }

        public override int ExecuteNonQuery()
        {
            using (DbDataReader reader = Run(CommandBehavior.Default))
            {
                while (reader.NextResult())
                {
                }
                reader.Close();
                return reader.RecordsAffected;
            }
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = Run(CommandBehavior.Default))
            {
                return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
            }
        }

        public new DB2DataReader ExecuteReader()
        {
            return Run(CommandBehavior.Default);
        }

        public new DB2DataReader ExecuteReader(CommandBehavior behavior)
        {
            return Run(behavior);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Run(behavior);
        }

        private DB2DataReader Run(CommandBehavior behavior)
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("The command has no connection.");
            }
            return (DB2DataReader)Connection.OpenServer().Execute(this, behavior);
        }
    }
}
