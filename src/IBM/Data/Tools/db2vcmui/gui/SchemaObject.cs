using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.db2vcmui.gui
{
    /// <summary>
    /// A schema as the LIKE choices of a parameter sheet list it: its tables, read through the
    /// connection's table provider (TABSCHEMA, TABNAME) by VSLoadTheTables.
    /// </summary>
    public class SchemaObject
    {
        private readonly string name;
        private ListOfDB2Objects listOfTables;

        public SchemaObject(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>The tables, each a TableObject keyed by name; null until VSLoadTheTables.</summary>
        public ListOfDB2Objects ListOfTables
        {
            get { return listOfTables; }
        }

        /// <summary>Reads the schema's tables; a failing query leaves the tables read so far.</summary>
        public void VSLoadTheTables(VSConnection connection)
        {
            listOfTables = new ListOfDB2Objects();
            if (connection == null || connection.TablesFolderProvider == null)
                return;
            try
            {
                using (DataReader reader = connection.TablesFolderProvider.GetDataReaderDbObject())
                {
                    while (reader.Read())
                    {
                        object schema = reader.GetItem("TABSCHEMA");
                        object table = reader.GetItem("TABNAME");
                        if (schema == null || table == null || schema == DBNull.Value || table == DBNull.Value)
                            continue;
                        string tableName = table.ToString().Trim();
                        if (schema.ToString().Trim() == name && !listOfTables.ContainsKey(tableName))
                            listOfTables.Add(tableName, new TableObject(name, tableName, connection));
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UILayer).TraceError, ex.Message);
            }
        }
    }
}
