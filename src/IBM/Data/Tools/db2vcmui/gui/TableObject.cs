using System;
using System.Collections;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.db2vcmui.gui
{
    /// <summary>
    /// A table as the LIKE choices of a parameter sheet list it: its name and its column names
    /// (keyed by column number), read from the table provider's column query (COLNAME) the first
    /// time they are asked for.
    /// </summary>
    public class TableObject
    {
        private readonly string schemaName;
        private readonly string name;
        private readonly VSConnection connection;
        private SortedList columns;

        public TableObject(string schemaName, string name, VSConnection connection)
        {
            this.schemaName = schemaName;
            this.name = name;
            this.connection = connection;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>The column names in column order; empty when they cannot be read.</summary>
        public SortedList Columns
        {
            get
            {
                if (columns == null)
                    columns = LoadColumns();
                return columns;
            }
        }

        private SortedList LoadColumns()
        {
            SortedList list = new SortedList();
            if (connection == null || connection.TablesFolderProvider == null)
                return list;
            try
            {
                using (DataReader reader = connection.TablesFolderProvider.GetDataReaderDbObjectDetails(schemaName, name))
                {
                    while (reader.Read())
                    {
                        object column = reader.GetItem("COLNAME");
                        if (column != null && column != DBNull.Value)
                            list.Add(list.Count, column.ToString().Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, ex.Message);
            }
            return list;
        }
    }
}
