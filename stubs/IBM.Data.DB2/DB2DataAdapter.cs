// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

using System.Data;
using System.Data.Common;

namespace IBM.Data.DB2
{
    public delegate void DB2RowUpdatingEventHandler(object sender, DB2RowUpdatingEventArgs e);

    public sealed class DB2RowUpdatingEventArgs : RowUpdatingEventArgs
    {
        public DB2RowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            : base(row, command, statementType, tableMapping)
        {
        }
    }

    /// <summary>Fills data sets from a DB2Command and writes changes back.</summary>
    public sealed class DB2DataAdapter : DbDataAdapter
    {
        public DB2DataAdapter(DB2Command selectCommand)
        {
            SelectCommand = selectCommand;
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

        /// <summary>
        /// This stub offers only RowUpdating; the IBM client also has a RowUpdated event, with its
        /// own DB2RowUpdatedEventArgs.
        /// </summary>
        public event DB2RowUpdatingEventHandler RowUpdating;

        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            return new DB2RowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
        }

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            RowUpdating?.Invoke(this, (DB2RowUpdatingEventArgs)value);
        }
    }
}
