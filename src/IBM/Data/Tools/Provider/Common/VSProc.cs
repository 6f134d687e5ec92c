using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the stored procedures of a connection.</summary>
    public class VSProc : VSProviderObjectBase<IProcedure>
    {
        private readonly Dictionary<string, string> routineResultSets = new Dictionary<string, string>();

        public VSProc(VSConnection vsConnection) : base(vsConnection, "SP")
        {
        }

        /// <summary>The COMMENT statements for a changed comment.</summary>
        public virtual string GetComments(IProcedure oldDbObject, IProcedure newDbObject)
        {
            return null;
        }

        /// <summary>The version a new procedure gets; null where the server has no versions.</summary>
        public virtual string GetDefaultVersion(IProcedure dbObject)
        {
            return null;
        }

        public virtual bool DeployMSWebService(string schemaName, string objectName)
        {
            return false;
        }

        public virtual bool DeployIBMWebService(string schemaName, string objectName)
        {
            return false;
        }

        /// <summary>Deploys a web service that decomposes XML into the procedure's parameters by an XML schema.</summary>
        public virtual bool DeployXSRWebService(string schemaName, string objectName, string xsrschema, string xsrname)
        {
            return false;
        }

        /// <summary>The result sets the procedure returns, as tables of their columns.</summary>
        public virtual DataSet DeriveResultSetsDS(string schemaName, string uniqueName)
        {
            throw new NotSupportedException("DeriveResultSetsDS");
        }

        public virtual DataSet DeriveResultSetsDS(string schemaName, string uniqueName, VSCommand vsCmd)
        {
            throw new NotSupportedException("DeriveResultSetsDS");
        }

        /// <summary>
        /// The command that calls the procedure to learn its result sets: a call of the procedure
        /// (by its name, found by its specific name) with the parameters the provider derives for
        /// it, or, where the provider derives none, an input for each parameter row of the
        /// procedure's details; their values not set.
        /// </summary>
        public virtual VSCommand GetDeriveResultSetRoutineCmd(string schemaName, string uniqueName)
        {
            if (string.IsNullOrEmpty(schemaName) || string.IsNullOrEmpty(uniqueName))
                throw new ArgumentException("GetDeriveResultSetRoutineCmd");
            Procedure procedure = new Procedure(VsConnectionInst.DataConn);
            procedure.SetXML(GetXmlDbObjectDetails(schemaName.Trim(), uniqueName.Trim()));
            // A DADX deploy passes the procedure's name (its call's text) for the specific name.
            string name = string.IsNullOrEmpty(procedure.Name) ? uniqueName.Trim() : procedure.Name.Trim();
            VSCommand command = VsConnectionInst.CreateCommand(schemaName.Trim() + "." + name, CommandType.StoredProcedure);
            try
            {
                VsConnectionInst.VsProviderInst.DeriveParameters(ref command);
            }
            catch (NotSupportedException)
            {
                // One parameter per parameter row; a value that an Informix routine returns is a row of mode R.
                DataTable parameters = GetDbObjectDetails(schemaName.Trim(), uniqueName.Trim()).GetDataTable();
                foreach (DataRow row in parameters.Rows)
                    if (!parameters.Columns.Contains("PARM_MODE") || Convert.ToString(row["PARM_MODE"]).Trim() != "R")
                        command.DbCommandInst.Parameters.Add(command.CreateParameter().DbParameterInst);
            }
            return command;
        }

        /// <summary>
        /// The stored description of a procedure's result sets, as DataSet XML; null until one is
        /// stored for it on this connection.
        /// </summary>
        protected string GetRoutineResultSets(string schemaName, string uniqueName)
        {
            string xml;
            routineResultSets.TryGetValue(schemaName.Trim() + "." + uniqueName.Trim(), out xml);
            return xml;
        }

        protected void SetRoutineResultSets(string schemaName, string uniqueName, string xml)
        {
            routineResultSets[schemaName.Trim() + "." + uniqueName.Trim()] = xml;
        }

        /// <summary>
        /// The stored description of the procedure's result sets on the connection, as the
        /// result set dialog starts from it; empty when none is stored.
        /// </summary>
        protected DataSet getResultSetDefDataset(VSConnection vsConnection, string schemaName, string uniqueName)
        {
            DataSet ds = new DataSet();
            string xml = vsConnection.ProceduresFolderProvider.GetRoutineResultSets(schemaName, uniqueName);
            if (!string.IsNullOrEmpty(xml))
                ds.ReadXml(new System.IO.StringReader(xml));
            return ds;
        }

        /// <summary>
        /// A reader's description of its columns holds values (a System.Type, ...) that the
        /// DataSet's XML cannot be read back into; those columns become text.
        /// </summary>
        protected void cleanUpDatasetForMsBug(ref DataSet ds)
        {
            foreach (DataTable table in ds.Tables)
            {
                foreach (DataColumn column in new ArrayList(table.Columns))
                {
                    if (column.DataType != typeof(object) && column.DataType != typeof(Type))
                        continue;
                    DataColumn text = new DataColumn(column.ColumnName + "_", typeof(string));
                    table.Columns.Add(text);
                    foreach (DataRow row in table.Rows)
                        row[text] = row.IsNull(column) ? DBNull.Value : row[column].ToString();
                    int ordinal = column.Ordinal;
                    table.Columns.Remove(column);
                    text.ColumnName = column.ColumnName;
                    text.SetOrdinal(ordinal);
                }
            }
        }

        /// <summary>The procedure's source text as the designer shows it.</summary>
        public virtual string GetSource(IProcedure dbObject)
        {
            return null;
        }

        /// <summary>The command that reads the source of one version of a procedure; a server without versions reads the one there is.</summary>
        public virtual VSCommand GetSourceSQL(string owner, string uniqueName, string version)
        {
            return GetSourceSQL(owner, uniqueName);
        }

        /// <summary>Whether procedures are called and dropped by their specific name.</summary>
        public virtual bool SupportsSpecificName()
        {
            return true;
        }

        /// <summary>Whether the procedure can have versions.</summary>
        public virtual bool SupportsVersion(IProcedure dbObject)
        {
            return false;
        }

        /// <summary>The command that lists the versions of a procedure; null where there are none.</summary>
        public virtual VSCommand GetVersionRoutineCmd(string schemaName, string routineName, string specificName)
        {
            return null;
        }

        /// <summary>The command that makes the version current for the calls that follow; null where there are none.</summary>
        public virtual VSCommand GetSetCurrentRoutineVersion(string version)
        {
            return null;
        }

        /// <summary>The command that drops one version of a procedure; the whole procedure where there are none.</summary>
        public virtual VSCommand GetDbObjectDrop(string schemaName, string uniqueName, string version)
        {
            return GetDbObjectDrop(schemaName, uniqueName);
        }

        /// <summary>The commented-out script that drops one version of the procedure.</summary>
        public virtual string GetDropSource(IProcedure dbObject, string version)
        {
            return GetDropSource(dbObject);
        }

        /// <summary>Debugs one version of a procedure; the procedure itself where there are none.</summary>
        public virtual void LaunchDebugger(string procedureName, string procedureSchema, string specificName, string version)
        {
            LaunchDebugger(procedureName, procedureSchema, specificName);
        }

        /// <summary>Where the procedure's body starts in the text the debugger shows.</summary>
        public virtual int GetProcedureBodyOffsetForDebugger()
        {
            return 0;
        }

        /// <summary>
        /// The name under which the IDE opens a procedure's document for the debugger: the
        /// provider, the connection and the procedure's parts, one per segment.
        /// </summary>
        public virtual string GenerateMoniker(string name, string schema, string specificName, string connectionGuid, string providerName, string specificSchema, string version)
        {
            string moniker = providerName + "://" + connectionGuid + "/" + schema + "/" + name + "/" + specificSchema + "/" + specificName;
            if (!string.IsNullOrEmpty(version))
                moniker += "/" + version;
            return moniker;
        }

        /// <summary>Whether the parameter holds a large object.</summary>
        public virtual bool IsLarge(DbParameter parameter)
        {
            return false;
        }

        /// <summary>Whether the parameter holds XML.</summary>
        public virtual bool IsXml(DbParameter parameter)
        {
            return false;
        }

        /// <summary>Whether the IDE shows, and enables, the debug command for the procedure.</summary>
        public virtual void QueryStatusDebug(string procedureName, string procedureSchema, string specificName, out bool visible, out bool enabled)
        {
            visible = false;
            enabled = false;
        }

        public virtual void LaunchDebugger(string procedureName, string procedureSchema, string specificName)
        {
            throw new NotSupportedException("LaunchDebugger");
        }
    }
}
