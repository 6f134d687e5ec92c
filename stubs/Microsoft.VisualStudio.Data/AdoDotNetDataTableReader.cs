// Stands in for the IDE's data designer API (Microsoft.VisualStudio.Data.AdoDotNet), which no registry serves.

using System;
using System.Data;

namespace Microsoft.VisualStudio.Data.AdoDotNet
{
    /// <summary>Reads the rows of a DataTable.</summary>
    public class AdoDotNetDataTableReader : DataReader
    {
        private readonly DataTable dataTable;
        private int position = -1;

        public AdoDotNetDataTableReader(DataTable dataTable)
        {
            if (dataTable == null)
                throw new ArgumentNullException("dataTable");
            this.dataTable = dataTable;
        }

        public override bool Read()
        {
            if (position < dataTable.Rows.Count)
                position++;
            return position < dataTable.Rows.Count;
        }

        public override int ItemCount
        {
            get { return dataTable.Columns.Count; }
        }

        public override string GetName(int index)
        {
            return dataTable.Columns[index].ColumnName;
        }

        public override object GetItem(int index)
        {
            return CurrentRow[index];
        }

        public override object GetItem(string name)
        {
            return CurrentRow[name];
        }

        public override bool IsNullItem(int index)
        {
            return CurrentRow.IsNull(index);
        }

        private DataRow CurrentRow
        {
            get
            {
                if (position < 0 || position >= dataTable.Rows.Count)
                    throw new InvalidOperationException("The reader is not on a row.");
                return dataTable.Rows[position];
            }
        }
    }
}
