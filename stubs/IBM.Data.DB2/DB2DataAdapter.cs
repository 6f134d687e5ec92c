// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    public delegate void DB2RowUpdatingEventHandler(object sender, DB2RowUpdatingEventArgs e);

    public delegate void DB2RowUpdatedEventHandler(object sender, DB2RowUpdatedEventArgs e);

    public sealed class DB2RowUpdatingEventArgs : RowUpdatingEventArgs
    {
        public DB2RowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping)
        {
        }

        public new DB2Command Command
        {
            get { return (DB2Command)base.Command; }
            set { base.Command = value; }
        }
    }

    public sealed class DB2RowUpdatedEventArgs : RowUpdatedEventArgs
    {
        public DB2RowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping)
        {
        }

        public new DB2Command Command
        {
            get { return (DB2Command)base.Command; }
        }
    }

    /// <summary>Fills data sets from a DB2Command and writes changes back.</summary>
    public sealed class DB2DataAdapter : DbDataAdapter
    {
        public DB2DataAdapter()
        {
        }

        public DB2DataAdapter(DB2Command selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public DB2DataAdapter(string selectCommandText, DB2Connection connection)
            : this(new DB2Command(selectCommandText, connection))
        {
        }

        public DB2DataAdapter(string selectCommandText, string connectionString)
            : this(selectCommandText, new DB2Connection(connectionString))
        {
        }

        public new DB2Command SelectCommand
        {
            get { return (DB2Command)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new DB2Command InsertCommand
        {
            get { return (DB2Command)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new DB2Command UpdateCommand
        {
            get { return (DB2Command)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new DB2Command DeleteCommand
        {
            get { return (DB2Command)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }

        public event DB2RowUpdatingEventHandler RowUpdating;

        public event DB2RowUpdatedEventHandler RowUpdated;

        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new DB2RowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new DB2RowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            RowUpdating?.Invoke(this, (DB2RowUpdatingEventArgs)value);
        }

        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            RowUpdated?.Invoke(this, (DB2RowUpdatedEventArgs)value);
        }
    }
}
