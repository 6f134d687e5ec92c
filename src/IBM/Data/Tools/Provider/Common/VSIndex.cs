using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the indexes of a connection's tables.</summary>
    public class VSIndex : VSProviderObjectBase<IIndex>
    {
        public VSIndex(VSConnection vsConnection) : base(vsConnection, "INDEX")
        {
        }

        /// <summary>
        /// The command that reads a table's primary key in the shape of the index rows with their
        /// COLNAMES, for a server that keeps the key apart from its indexes; null elsewhere.
        /// </summary>
        public virtual VSCommand GetAsConstrainDataTable(string schemaName, string uniqueName)
        {
            return null;
        }

        /// <summary>As GetAsConstrainDataTable, in the shape of the index detail rows (one row a column).</summary>
        public virtual VSCommand GetAsConstrainIndexDataTable(string schemaName, string uniqueName)
        {
            return null;
        }

        /// <summary>The table's indexes, with its primary key as one more where the server keeps it apart.</summary>
        public override DataReader GetDataReaderDbObject(string schemaName, string uniqueName)
        {
            return new AdoDotNetDataTableReader(WithKeyRows(GetDataTableDbObject(GetDbObject(schemaName, uniqueName), false), GetAsConstrainDataTable(schemaName, uniqueName), false));
        }

        /// <summary>The columns of the table's indexes, with those of its primary key where the server keeps it apart.</summary>
        public override DataReader GetDataReaderDbObjectDetails(string schemaName, string uniqueName)
        {
            return new AdoDotNetDataTableReader(WithKeyRows(GetDataTableDbObject(GetDbObjectDetails(schemaName, uniqueName), true), GetAsConstrainIndexDataTable(schemaName, uniqueName), true));
        }

        /// <summary>Adds the rows of the key command (none: nothing) after the index rows, column by column name.</summary>
        private DataTable WithKeyRows(DataTable dt, VSCommand keyCommand, bool details)
        {
            if (keyCommand == null)
                return dt;
            DataTable key = GetDataTableDbObject(keyCommand, details);
            foreach (DataColumn column in key.Columns)
            {
                if (!dt.Columns.Contains(column.ColumnName))
                    dt.Columns.Add(column.ColumnName, column.DataType);
            }
            foreach (DataRow keyRow in key.Rows)
            {
                DataRow row = dt.NewRow();
                foreach (DataColumn column in key.Columns)
                    row[column.ColumnName] = keyRow.IsNull(column) ? DBNull.Value : Convert.ChangeType(keyRow[column], dt.Columns[column.ColumnName].DataType);
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>The drop statements of the objects, one after another.</summary>
        public virtual string GenerateDropStatement(List<IIndex> listOfDbObjects)
        {
            throw new NotSupportedException("GenerateDropStatement");
        }

        /// <summary>The create statements of the objects, one after another.</summary>
        public virtual string GenerateCreateStatement(List<IIndex> listOfDbObjects)
        {
            throw new NotSupportedException("GenerateCreateStatement");
        }

        /// <summary>
        /// The statements that bring each index of the list to its state in the designer, after a
        /// statement separator: the table's alter script puts them after its ALTER TABLE.
        /// </summary>
        public virtual string GenerateAlterStatement(List<IIndex> listOfDbObjects)
        {
            string stmt = "";
            if (listOfDbObjects != null)
            {
                foreach (IIndex dbObject in listOfDbObjects)
                    stmt += GetAlterDDL(dbObject);
            }
            return stmt.Trim().Length == 0 ? stmt : IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n" + stmt;
        }

        /// <summary>The statements that change the index.</summary>
        public virtual string GetAlterDDL(IIndex dbObject)
        {
            throw new NotSupportedException("GetAlterDDL");
        }
    }
}
