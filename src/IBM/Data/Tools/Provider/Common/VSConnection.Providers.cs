using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.ModelExtension.Common;
using IBM.Data.Tools.WebService.Common;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// The object providers of a connection, which its subclass creates in InitializeConnection,
    /// and the calls that run commands on the connection.
    /// </summary>
    public abstract partial class VSConnection
    {
        protected VSTable tablesFolderProvider;
        protected VSView viewsFolderProvider;
        protected VSProc procFolderProvider;
        protected VSFunc funcFolderProvider;
        protected VSWebService webServiceFolderProvider;
        protected VSIndex indexObjectProvider;
        protected VSTrigger triggerObjectProvider;
        protected VSSchema schemaObjectProvider;
        protected VSTablespace tablespaceObjectProvider;
        protected VSPrimaryKey primaryKeysObjectProvider;
        protected VSUniqueKey uniqueKeysObjectProvider;
        protected VSForeignKey foreignKeysObjectProvider;
        protected VSConstraint constraintsObjectProvider;
        protected PrivilegeUser privilegeUserObjectProvider;
        protected PrivilegeGroup privilegeGroupObjectProvider;
        protected VSPrivilege privilegeTableObjectProvider;
        protected VSPrivilege privilegeViewObjectProvider;
        protected VSPrivilege privilegeRoutineObjectProvider;

        private MSWebService msWebServiceProvider;
        private IBMWebService ibmWebServiceProvider;
        private IBMWebServiceConsumer ibmWebServiceConsumer;
        private readonly ModelFeatureList listOfModelFeatures = new ModelFeatureList();
        private string defaultUserID;
        private string currentSchema;
        private FilterInfo connFilterInfo;
        private readonly List<string> dataTypesWithPredefinedSize = new List<string>();
        private readonly List<string> dataTypesForIdentity = new List<string>();
        private readonly List<string> dataTypesForFormula = new List<string>();
        private readonly List<string> dataTypesThatCannotBeSetAsPKey = new List<string>();
        private readonly Dictionary<string, List<string>> listOfEquivalentTypes = new Dictionary<string, List<string>>();

        public VSTable TablesFolderProvider { get { return tablesFolderProvider; } }
        public VSView ViewsFolderProvider { get { return viewsFolderProvider; } }
        public VSProc ProceduresFolderProvider { get { return procFolderProvider; } }
        public VSFunc FuncFolderProvider { get { return funcFolderProvider; } }
        public VSWebService WebServiceFolderProvider { get { return webServiceFolderProvider; } }
        public VSIndex IndexObjectProvider { get { return indexObjectProvider; } }
        public VSTrigger TriggerObjectProvider { get { return triggerObjectProvider; } }
        public VSSchema SchemaObjectProvider { get { return schemaObjectProvider; } }
        public VSTablespace TablespaceObjectProvider { get { return tablespaceObjectProvider; } }
        public VSPrimaryKey PrimaryKeysObjectProvider { get { return primaryKeysObjectProvider; } }
        public VSUniqueKey UniqueKeysObjectProvider { get { return uniqueKeysObjectProvider; } }
        public VSForeignKey ForeignKeysObjectProvider { get { return foreignKeysObjectProvider; } }
        public VSConstraint ConstraintsObjectProvider { get { return constraintsObjectProvider; } }
        public PrivilegeUser PrivilegeUserObjectProvider { get { return privilegeUserObjectProvider; } }
        public PrivilegeGroup PrivilegeGroupObjectProvider { get { return privilegeGroupObjectProvider; } }
        public VSPrivilege PrivilegeTableObjectProvider { get { return privilegeTableObjectProvider; } }
        public VSPrivilege PrivilegeViewObjectProvider { get { return privilegeViewObjectProvider; } }
        public VSPrivilege PrivilegeRoutineObjectProvider { get { return privilegeRoutineObjectProvider; } }

        public MSWebService MSWebServiceProvider
        {
            get { return msWebServiceProvider; }
            set { msWebServiceProvider = value; }
        }

        public IBMWebService IBMWebServiceProvider
        {
            get { return ibmWebServiceProvider; }
            set { ibmWebServiceProvider = value; }
        }

        public IBMWebServiceConsumer IBMWebServiceConsumer
        {
            get { return ibmWebServiceConsumer; }
            set { ibmWebServiceConsumer = value; }
        }

        /// <summary>What the IDE's designers may do on this connection.</summary>
        public ModelFeatureList ListOfModelFeatures
        {
            get { return listOfModelFeatures; }
        }

        /// <summary>Types whose size the designer does not ask for (INTEGER, DATE, ...).</summary>
        public List<string> DataTypesWithPredefinedSize
        {
            get { return dataTypesWithPredefinedSize; }
        }

        /// <summary>Types a column may have when it is an identity column.</summary>
        public List<string> DataTypesForIdentity
        {
            get { return dataTypesForIdentity; }
        }

        /// <summary>Types a column may have when its value is computed by a formula.</summary>
        public List<string> DataTypesForFormula
        {
            get { return dataTypesForFormula; }
        }

        /// <summary>Types a primary key column may not have.</summary>
        public List<string> DataTypesThatCannotBeSetAsPKey
        {
            get { return dataTypesThatCannotBeSetAsPKey; }
        }

        /// <summary>For a type, the types ALTER COLUMN ... SET DATA TYPE may change a column of it to.</summary>
        public Dictionary<string, List<string>> ListOfEquivalentTypes
        {
            get { return listOfEquivalentTypes; }
        }

        /// <summary>The data types the server takes, as the designers offer them.</summary>
        public List<string> GetSupportedDataTypes()
        {
            List<string> types = new List<string>();
            foreach (KeyValuePair<string, SupportEnum> entry in ListOfDataTypeFeatures)
            {
                if (entry.Value != SupportEnum.NotSupported)
                    types.Add(entry.Key);
            }
            return types;
        }

        /// <summary>The types a column of the given type may be changed to; null when there are none.</summary>
        public string[] GetEquivalentTypes(string dataType)
        {
            List<string> types;
            if (dataType == null || !listOfEquivalentTypes.TryGetValue(dataType.Trim().ToUpper(), out types))
                return null;
            return types.ToArray();
        }

        /// <summary>The user the connection was opened for.</summary>
        public string DefaultUserID
        {
            get { return defaultUserID; }
            set { defaultUserID = value; }
        }

        /// <summary>The schema that unqualified names resolve to.</summary>
        public virtual string CurrentSchema
        {
            get { return currentSchema; }
            set { currentSchema = value; }
        }

        /// <summary>The statement that reads the current schema.</summary>
        public virtual string GetCurrentSchemaSQL
        {
            get { return "VALUES CURRENT SCHEMA"; }
        }

        /// <summary>The start of the statement that sets the current schema; the schema follows.</summary>
        public virtual string SetCurrentSchemaSQL
        {
            get { return "SET CURRENT SCHEMA"; }
        }

        /// <summary>The filter the IDE added the connection with; null before AddConnection.</summary>
        public FilterInfo ConnFilterInfo
        {
            get { return connFilterInfo; }
        }

        /// <summary>Whether the server takes the XML data type.</summary>
        public virtual bool XMLEnabled
        {
            get { return IsFeatureSupported(ProviderFeature.DataTypeXML); }
        }

        public virtual bool DebugOn
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// The IDE adds the connection to its explorer with the user's filter, which the object
        /// providers apply from then on; returns the connection string it is known by.
        /// </summary>
        public virtual string AddConnection(FilterInfo filterInfo)
        {
            if (filterInfo == null)
                throw new ArgumentException("AddConnection");
            connFilterInfo = filterInfo;
            return DbConnectionInst.ConnectionString;
        }

        /// <summary>
        /// The connection as the designers keep it: its DataConn written as XML (a DATACONNECTION
        /// element); null before the subclass made one.
        /// </summary>
        public virtual string GetXml()
        {
            if (DataConn == null)
                return null;
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(DataConn.GetType());
            using (System.IO.StringWriter writer = new System.IO.StringWriter())
            {
                serializer.Serialize(writer, DataConn);
                return writer.ToString();
            }
        }

        /// <summary>The server's own outline: one row of the connection's properties.</summary>
        public abstract DataReader GetDataReaderDbObject();

        public VSCommand CreateCommand(string commandText)
        {
            return CreateCommand(commandText, CommandType.Text);
        }

        public VSCommand CreateCommand(string commandText, CommandType commandType)
        {
            return new VSCommand(commandText, commandType, this);
        }

        /// <summary>Runs the command; the platform may first act on the designer's configuration.</summary>
        protected virtual int ExecuteCommand(VSCommand vsCmd, string config)
        {
            return ExecuteCommand(vsCmd);
        }

        protected int ExecuteCommand(VSCommand vsCmd)
        {
            if (vsCmd == null || string.IsNullOrEmpty(vsCmd.DbCommandInst.CommandText))
                throw new ArgumentException("ExecuteCommand");
            return vsCmd.ExecuteCommand();
        }

        /// <summary>
        /// Runs a script the designer wrote (a create or alter of one object) with the designer's
        /// configuration, statement by statement as ExecuteScript(script, config, out message)
        /// does; the server's messages of the statements that failed, empty when none did.
        /// </summary>
        public virtual string ExecuteScript(string script, string config)
        {
            if (string.IsNullOrEmpty(script))
                throw new ArgumentException("ExecuteScript");
            string errorMessage;
            ExecuteScript(script, config, out errorMessage);
            return errorMessage ?? "";
        }

        public virtual VSConnectionStringBuilder CreateVSConnectionStringBuilder()
        {
            return new VSConnectionStringBuilder(this);
        }

        /// <summary>The provider's type value (e.g. a DB2Type) of a server type name.</summary>
        public virtual object GetDbTypeAsObjectFromDatabaseType(string databaseTypeStr)
        {
            object value;
            VsProviderInst.ListOfDatabaseTypeToDbTypeAsObjectInst.TryGetValue((databaseTypeStr ?? "").ToUpper(), out value);
            return value;
        }

        public virtual void SetParameterTypeFromDatabaseType(string databaseTypeStr, ref VSParameter vsParam)
        {
            if (vsParam == null || string.IsNullOrEmpty(databaseTypeStr))
                throw new ArgumentException("SetParameterTypeFromDatabaseType");
            vsParam.DbParameterInst.DbType = VsProviderInst.ConvertToDbType(databaseTypeStr);
        }

        /// <summary>The type a parameter marker is cast to.</summary>
        public virtual string GetCastAsStringForType(VSParameter parm)
        {
            return "VARCHAR(254)";
        }

        /// <summary>The schema of the server's built-in data types.</summary>
        public virtual string GetBuiltInDataTypeSchema()
        {
            return null;
        }

        /// <summary>Whether the IDE's wizard or designer of that name works on this connection.</summary>
        public virtual bool SupportsScriptType(string scriptType)
        {
            return false;
        }

        /// <summary>Which of the IDE's keyword lists colours this server's SQL.</summary>
        public virtual int GetKeywordListID()
        {
            return 0;
        }

        /// <summary>The builder of the routine debugger's commands; null where there is no debugger.</summary>
        public virtual DebuggerCommandBuilder GetDebuggerCommandBuilder()
        {
            return null;
        }

        /// <summary>The commands that start and end a debug session on the server.</summary>
        public virtual void InitializeDebug(int sessionID, out VSCommand setSessionCommand, out VSCommand cleanupSessionCommand, out string daemonHost, out ushort daemonPort)
        {
            setSessionCommand = null;
            cleanupSessionCommand = null;
            daemonHost = null;
            daemonPort = 0;
        }

        public virtual void CheckDebuggerSupport()
        {
        }
    }
}
