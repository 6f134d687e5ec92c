/*
 * Base class for a data provider as the IDE uses it. SignUpFeatureList starts the feature list
 * afresh from the base features and empties the data-type dictionaries. It then runs
 * InitializeFeatureList, which subclasses extend, and which derives the DbType and .NET type-name
 * maps from the data-type info. CreateConnection opens the DbConnection if needed, reads the
 * server's product name and version, and asks VSConnectionManager for the matching VSConnection.
 * Most other members either throw NotSupportedException, return false or empty, or do nothing
 * until a subclass overrides them. The properties hand out the live dictionaries, and a later
 * sign-up replaces them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.Extension.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// A data provider as the IDE loads it: it signs up the features and data types of its
    /// servers, wraps their DbConnections in VSConnections and serves the calls that need no open
    /// connection. DB2VSProvider and IfxVSProvider fill it in.
    /// </summary>
    public abstract class VSProvider
    {
        // Filled once per provider: a second sign-up finds it filled and keeps it.
        private readonly Dictionary<string, object> databaseTypeToDbTypeAsObject = new Dictionary<string, object>();

        /// <summary>
        /// Not readonly: each SignUpFeatureList puts a new list here, so a FeatureList fetched
        /// earlier through ListOfFeatures no longer reflects the provider.
        /// </summary>
        private FeatureList listOfFeatures = new FeatureList();
        private Dictionary<string, SupportEnum> listOfDataTypeFeatures = new Dictionary<string, SupportEnum>();
        /// <summary>
        /// Keyed by server type name; InitializeFeatureList reads it to fill the two maps below, so
        /// a type added after that call is missing from both maps.
        /// </summary>
        private Dictionary<string, VSDataTypeInfo> listOfDataTypeInfo = new Dictionary<string, VSDataTypeInfo>();
        private Dictionary<string, DbType> listOfDatabaseTypeToDbType = new Dictionary<string, DbType>();
        private Dictionary<string, string> listOfDatabaseTypeToFWType = new Dictionary<string, string>();
        /// <summary>
        /// The connection-string keyword for the user name, "UID" unless a provider sets
        /// UserIDProperty.
        /// </summary>
        private string userIDProperty = "UID";

        // The base features: on for every server until a provider or a connection class turns
        // one off for its server (the platforms only ever switch these off).
        private static readonly ProviderFeature[] s_baseFeatures =
        {
            ProviderFeature.ALTER_FUNCTION, ProviderFeature.AdministrationSet,
            ProviderFeature.AlterColumnDefault, ProviderFeature.AlterColumnNullable,
            ProviderFeature.AlterDropNonPKColumn, ProviderFeature.AlterRenameColumn,
            ProviderFeature.BasicPLDOC, ProviderFeature.CLPSupport, ProviderFeature.DEBUG_ERROR,
            ProviderFeature.DebugSupport, ProviderFeature.Debug_AdvancedBreakpoints,
            ProviderFeature.Debug_Backtrace, ProviderFeature.Debug_LocalVariable_Change,
            ProviderFeature.EditConP, ProviderFeature.EditIndexP, ProviderFeature.EditViewP,
            ProviderFeature.FunctionWithCheckOption, ProviderFeature.Function_Alter,
            ProviderFeature.Function_Create, ProviderFeature.GetOperationStringOnServerSideWS,
            ProviderFeature.GrantRoutinePrivilege, ProviderFeature.GrantViewPrivilege,
            ProviderFeature.IBMDBGlobalNamedCursor, ProviderFeature.IBMDBZVDBServerListOfProtocols,
            ProviderFeature.IBMDBZvDebugSupport, ProviderFeature.Index,
            ProviderFeature.InstanceManagement, ProviderFeature.OBTAIN_RESULT_SET_FROM_CALL,
            ProviderFeature.PopulateEnvFromService, ProviderFeature.Procedure_BodyLanguage_JSRC,
            ProviderFeature.Procedure_ParameterStyle_Null,
            ProviderFeature.Procedure_ParameterType_InputOutput,
            ProviderFeature.Procedure_ParameterType_Output, ProviderFeature.Querylevel8,
            ProviderFeature.RenameCheckConstraint, ProviderFeature.RenameConstraint,
            ProviderFeature.RenameForeignKey, ProviderFeature.RenameIndex,
            ProviderFeature.RenamePrimaryKey, ProviderFeature.RenameUniqueKey,
            ProviderFeature.ServerManagement, ProviderFeature.SetupDebuggingEnvironment,
            ProviderFeature.SupportSoap12ClientBindingMH_MultipleParamSets,
            ProviderFeature.SupportSoapClientBindingMH_MultipleParamSets,
            ProviderFeature.Table_IsCopyOptionsSupported,
            ProviderFeature.TransactionSupport_SetIsolation_Repeatable, ProviderFeature.Trigger,
            ProviderFeature.Trigger_IsEncrypted,
            ProviderFeature.Trigger_IsReferencingClauseSupported, ProviderFeature.TruncateTable,
            ProviderFeature.UnparsedRoutine_Environment_Server, ProviderFeature.ViewWithCheckOption,
            ProviderFeature.ZSeriesHelpIdMappingFile
        };

        /// <summary>
        /// Nothing is filled here: the feature and type lists stay empty until SignUpFeatureList
        /// runs.
        /// </summary>
        protected VSProvider()
        {
        }

        /// <summary>The key that names the provider's kind of server.</summary>
        public abstract string GetValidateKey();

        public string ExtensionName
        {
            // Ends in a space so that the connection text can follow it directly in
            // CreateConnection's messages; a subclass named X gives "X ".
            get { return GetType().Name + " "; }
        }

        /// <summary>The connection property that holds the user name.</summary>
        public string UserIDProperty
        {
            get { return userIDProperty; }
            set { userIDProperty = value; }
        }

        /// <summary>
        /// Each of these properties returns the field itself, not a copy, so a caller's changes
        /// alter the provider's own state.
        /// </summary>
        public FeatureList ListOfFeatures
        {
            get { return listOfFeatures; }
        }

        public Dictionary<string, SupportEnum> ListOfDataTypeFeatures
        {
            get { return listOfDataTypeFeatures; }
        }

        public Dictionary<string, VSDataTypeInfo> ListOfDataTypeInfoInst
        {
            get { return listOfDataTypeInfo; }
        }

        public Dictionary<string, object> ListOfDatabaseTypeToDbTypeAsObjectInst
        {
            get { return databaseTypeToDbTypeAsObject; }
        }

        public Dictionary<string, DbType> ListOfDatabaseTypeToDbTypeInst
        {
            get { return listOfDatabaseTypeToDbType; }
        }

        public Dictionary<string, string> ListOfDatabaseTypeToFWTypeInst
        {
            get { return listOfDatabaseTypeToFWType; }
        }

        /// <summary>
        /// Starts the feature list afresh from the base features and the data-type lists empty, and
        /// fills them: the IDE calls this once it has constructed the provider.
        /// </summary>
        public virtual void SignUpFeatureList()
        {
            // A fresh list drops every feature that an earlier sign-up set or turned off, so
            // repeated calls start from the same base.
            listOfFeatures = new FeatureList();
            // The base features are set before InitializeFeatureList runs, so an override can
            // switch any of them off afterwards.
            foreach (ProviderFeature feature in s_baseFeatures)
                listOfFeatures.SetFeature(feature, SupportEnum.Supported);
            listOfDataTypeFeatures = new Dictionary<string, SupportEnum>();
            listOfDataTypeInfo = new Dictionary<string, VSDataTypeInfo>();
            listOfDatabaseTypeToDbType = new Dictionary<string, DbType>();
            listOfDatabaseTypeToFWType = new Dictionary<string, string>();
            // Runs last, after the lists are reset, so the overrides fill the new dictionaries and
            // not the discarded ones.
            InitializeFeatureList();
        }

        /// <summary>
        /// Maps each signed-up type name to its DbType and to the name of its .NET type; the
        /// providers add their type names before they call this.
        /// </summary>
        protected virtual void InitializeFeatureList()
        {
            // A provider that filled no client type table of its own gets the DB2 client's names.
            if (databaseTypeToDbTypeAsObject.Count == 0)
                foreach (string name in Enum.GetNames(typeof(IBM.Data.DB2.DB2Type)))
                    databaseTypeToDbTypeAsObject[name.ToUpper()] = Enum.Parse(typeof(IBM.Data.DB2.DB2Type), name);
            // Uses indexer assignment, so a key seen again overwrites its entry instead of
            // throwing. Example: an entry "INTEGER" with DbType Int32 yields Int32 in the DbType
            // map and "System.Int32" in the .NET type map.
            foreach (KeyValuePair<string, VSDataTypeInfo> type in listOfDataTypeInfo)
            {
                listOfDatabaseTypeToDbType[type.Key] = type.Value.DbType;
                // Type.ToString gives the full name, for example "System.Byte[]" for Binary.
                listOfDatabaseTypeToFWType[type.Key] = FrameworkTypeOf(type.Value.DbType).ToString();
            }
        }

        /// <summary>The DbType of a server type name; VarChar-like String where the name is unknown.</summary>
        public virtual DbType ConvertToDbType(string dbType)
        {
            // Null becomes "" and falls to the default; the match ignores case, so "int8" matches
            // INT8 and returns Int64.
            switch ((dbType ?? "").ToUpperInvariant())
            {
                case "CHAR": case "CHAR1": case "NCHAR": case "CHARACTER": case "GRAPHIC":
                    return DbType.StringFixedLength;
                case "SMALLINT":
                    return DbType.Int16;
                case "INTEGER": case "INT": case "SERIAL":
                    return DbType.Int32;
                case "BIGINT": case "INT8": case "SERIAL8": case "BIGSERIAL":
                    return DbType.Int64;
                case "SMALLFLOAT": case "REAL":
                    return DbType.Single;
                case "FLOAT": case "DOUBLE":
                    return DbType.Double;
                case "DECIMAL": case "NUMERIC": case "MONEY":
                    return DbType.Decimal;
                case "DATE":
                    return DbType.Date;
                case "TIME":
                    return DbType.Time;
                case "DATETIME": case "TIMESTAMP":
                    return DbType.DateTime;
                case "BOOLEAN":
                    return DbType.Boolean;
                case "BYTE": case "BLOB": case "BINARY": case "VARBINARY":
                    return DbType.Binary;
                // Any name not listed, such as "VARCHAR", "CLOB" or "", maps to String.
                default:
                    return DbType.String;
            }
        }

        /// <summary>
        /// Gives the .NET type whose name InitializeFeatureList stores; every DbType not listed,
        /// including String, AnsiString and Xml, gives string.
        /// </summary>
        private static Type FrameworkTypeOf(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.Int16: return typeof(short);
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.Single: return typeof(float);
                case DbType.Double: return typeof(double);
                // Currency and VarNumeric never come from ConvertToDbType, but they can come from
                // an entry's DbType in the data-type info.
                case DbType.Decimal: case DbType.Currency: case DbType.VarNumeric: return typeof(decimal);
                case DbType.Date: case DbType.DateTime: case DbType.DateTime2: return typeof(DateTime);
                case DbType.Time: return typeof(TimeSpan);
                case DbType.DateTimeOffset: return typeof(DateTimeOffset);
                case DbType.Boolean: return typeof(bool);
                case DbType.Binary: return typeof(byte[]);
                case DbType.Guid: return typeof(Guid);
                case DbType.Byte: return typeof(byte);
                case DbType.Object: return typeof(object);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Each capability is off until a provider overrides its method.
        /// </summary>
        public virtual bool DbEnumerationSupport() { return false; }
        public virtual bool DbDirectConnectSupport() { return false; }
        public virtual bool DbDiscoverySupport() { return false; }
        public virtual bool DbCreateDropDbSupport() { return false; }

        /// <summary>
        /// Wraps the DbConnection in the VSConnection of its server, known by the product name and
        /// version that the connection reports.
        /// </summary>
        public virtual VSConnection CreateConnection(DbConnection dbConnection)
        {
            // A null connection raises ArgumentException, which is not a
            // CreateConnectionException, so a caller that catches only the latter does not catch
            // it.
            if (dbConnection == null)
                throw new ArgumentException("CreateConnection: DbConnection is null");
            // Set only when this method opened the connection, so the finally block closes only
            // that connection; a connection passed in already open stays open.
            bool needClose = false;
            try
            {
                if (dbConnection.State == ConnectionState.Closed)
                {
                    dbConnection.Open();
                    needClose = true;
                }
                // The DataSourceInformation collection is read from its first row; GetSchema needs
                // an open connection, hence the Open above.
                DataRow info = dbConnection.GetSchema(DbMetaDataCollectionNames.DataSourceInformation).Rows[0];
                string serverType = Convert.ToString(info[DbMetaDataColumnNames.DataSourceProductName]);
                string serverVersion = Convert.ToString(info[DbMetaDataColumnNames.DataSourceProductVersion]);
                // The manager chooses the VSConnection type from the product name and version; a
                // null result means it found none for this server.
                VSConnection vsConnection = VSConnectionManager.GetManager().GetConnection(serverType, serverVersion, this, dbConnection);
                if (vsConnection == null)
                    throw new CreateConnectionException("Could not create VSConnection:" + ExtensionName + dbConnection);
                return vsConnection;
            }
            catch (CreateConnectionException)
            {
                // Rethrown unchanged, so the null-result failure is not wrapped inside a second
                // CreateConnectionException by the handler below.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, such as Open or GetSchema throwing, is wrapped with the
                // original as its inner exception.
                throw new CreateConnectionException("Could not create VSConnection:" + ExtensionName + dbConnection, e);
            }
            finally
            {
                // Runs after the return as well, so a connection that was closed on entry goes
                // back to the VSConnection closed again.
                if (needClose)
                    dbConnection.Close();
            }
        }

        public virtual VSConnection CreateConnection(DbConnection dbConnection, FilterInfo filterInfo)
        {
            // The filter is ignored here; the result is the same as without it.
            return CreateConnection(dbConnection);
        }

        public virtual VSDataAdapter CreateDataAdapter(VSCommand vsSelectCommand)
        {
            // The adapter factories throw until a provider overrides them.
            throw new NotSupportedException("CreateDataAdapter");
        }

        public virtual VSDataAdapter CreateDASetAllCommands(VSCommand vsSelectCommand)
        {
            throw new NotSupportedException("CreateDASetAllCommands");
        }

        public virtual VSDataAdapter CreateDASetDeleteCommand(VSCommand vsSelectCommand)
        {
            throw new NotSupportedException("CreateDASetDeleteCommand");
        }

        public virtual void DeriveParameters(ref VSCommand vsCmd)
        {
            // VSProc.GetDeriveResultSetRoutineCmd catches this exception and builds the command's
            // parameters from the procedure's detail rows instead.
            throw new NotSupportedException("DeriveParameters");
        }

        public virtual void CreateDatabase(string dbName)
        {
            throw new NotSupportedException("CreateDatabase");
        }

        public virtual void DropDatabase(string dbName)
        {
            throw new NotSupportedException("DropDatabase");
        }

        public virtual bool IsPasswordError(Exception exp)
        {
            return false;
        }

        public virtual bool IsDbException(Exception exp, out string dbMessage)
        {
            // Any DbException counts, and its message is passed out; any other exception, or null,
            // gives a null message and false.
            dbMessage = exp is DbException ? exp.Message : null;
            return dbMessage != null;
        }

        public virtual void SetQuoteIgnore() { }
        public virtual void SetQuoteInclude() { }

        public virtual Dictionary<string, string> GetListOfLocalDbs()
        {
            // A new, empty dictionary on each call.
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Opens and closes a DB2 client connection on the string; the failure's message goes into
        /// errorString, which stays null on success.
        /// </summary>
        public virtual bool TestConn(string connStr, out string errorString)
        {
            // Set before the try, so errorString is still null when the method returns true.
            errorString = null;
            try
            {
                // The using block disposes the connection, closing it as soon as it is open; a bad
                // connection string throws here as well and is caught below.
                using (IBM.Data.DB2.DB2Connection connection = new IBM.Data.DB2.DB2Connection(connStr))
                    connection.Open();
                return true;
            }
            catch (Exception e)
            {
                errorString = e.Message;
                return false;
            }
        }

        public virtual void CreateProviderToolbars() { }

        /// <summary>
        /// These hooks leave vsCmd unchanged until a provider overrides them.
        /// </summary>
        public virtual void SetupParams_IBMWSDeploy(string dadxFileName, string dadxContent, VSConnection vsConn, ref VSCommand vsCmd) { }
        public virtual void SetupParams_IBMWSDelete(string dadxFileName, string group, VSConnection vsConn, ref VSCommand vsCmd) { }
        public virtual void SetupParams_IBMWSRedeploy(string dadxFileName, string dadxContent, string group, VSConnection vsConn, ref VSCommand vsCmd) { }
        public virtual void SetupParams_IBMWSUpdatePwd(string group, string pwd, VSConnection vsConn, ref VSCommand vsCmd) { }
        public virtual void SetupParams_IBMWSStopApp(ref VSCommand vsCmd) { }
        public virtual void SetupParams_IBMWSStartApp(ref VSCommand vsCmd) { }
    }
}
