namespace IBM.Data.Tools.Provider.DB2
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using IBM.Data.DB2;
    using IBM.Data.Tools.DataType.Common;
    using IBM.Data.Tools.db2vcxml;
    using IBM.Data.Tools.Extension.Common;
    using IBM.Data.Tools.ModelExtension.Common;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Provider.Package.Common;
    using IBM.Data.Tools.Utilities.Common;
    using IBM.Data.Tools.WebService.Common;
    using IBM.Data.Tools.WebService.DB2;
    using Microsoft.VisualStudio.Data;
    using Microsoft.VisualStudio.Data.AdoDotNet;

    /// <summary>Represents the IBM.Data.DB2 data provider-specific implementation of VSConnection</summary>
    public abstract class VSConnectionDB2 : VSConnection
    {
        /// <summary>Initializes a new instance of the VSConnectionDB2 class</summary>
        public VSConnectionDB2()
        {
        } // VSConnectionDB2

        /// <summary>Initializes whatever is needed for the connection</summary>
        /// <param name="vsProvider">Back pointer to VSProvider implementation</param>
        /// <param name="dbConnection">Contains provider specific DbConnection instance</param>
        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Server).TraceInfo);
            VsaiDB2Trace.FncEntry(35);

            // The connection must be open before the base initialization runs; a seeded connection
            // arrives closed.
            if (dbConnection.State != System.Data.ConnectionState.Open)
            {
                dbConnection.Open();                                // Seeded connection isn't open
            } // if ..VSConnectionDB2

            base.InitializeConnection(vsProvider, dbConnection);
            bool dbConnOpenedByMe = false;

            DB2Connection db2Conn = (DB2Connection)base.DbConnectionInst;
            if (null != db2Conn)
            {
                db2Conn.CacheData = true;
            } // if ..db2Conn

            // If id info is not present then take it from the opened connection
            if ((null == db2Conn.UserId) || ((db2Conn.UserId.Length == 0) && (db2Conn.State != ConnectionState.Open)))
            {
                db2Conn.Open();
                dbConnOpenedByMe = true;
            } // if ..UserId

            // DefaultUserID is taken here once and later reused by GetDataReaderDbObject for the
            // User column.
            base.DefaultUserID = db2Conn.UserId;

            if (dbConnOpenedByMe)
            {
                db2Conn.Close();
            } // if ..dbConnOpenedByMe

            // Object providers are created only after the base initialization, because they
            // receive this connection and rely on DbConnectionInst being set.
            primaryKeysObjectProvider = new VSPrimaryKeyDB2(this);
            foreignKeysObjectProvider = new VSForeignKeyDB2(this);
            uniqueKeysObjectProvider = new VSUniqueKeyDB2(this);
            constraintsObjectProvider = new VSConstraintDB2(this);

            // Create Instance for data type provider and link it with VSProvider implementation
            base.VsDataTypeInst = new VSDataTypeDB2(this);

            base.MSWebServiceProvider = new VSMSWebServiceDB2(this);
            base.IBMWebServiceProvider = new VSIBMWebServiceDB2(this);

            base.IBMWebServiceConsumer = new VSIBMWebServiceConsumerDB2(this);

            Guid transactionId = Guid.NewGuid();

            // Any failure while writing or importing the registry file is swallowed, so connection
            // initialization continues even when the install folder is not writable.
            try
            {
                string installPath = VSHelperFncs.GetToolsInstallPath();
                // Backslashes are doubled because the path is substituted into a .reg file, where
                // string values treat a backslash as an escape character; C:\Tools becomes
                // C:\\Tools.
                installPath = installPath.Replace("\\", "\\\\");
                RichTextBox regText = new RichTextBox();
                regText.Text = getStringFromResource("reg8VSAtooling");
                regText.Text = regText.Text.Replace("$1", installPath);
                string regFileName = VSHelperFncs.GetToolsInstallPath() + "\\reg8VSAtooling.reg";

                // The registry file is written and imported only when it is absent, so the tooling
                // settings are registered on first use and later connections skip regedit
                // entirely.
                if (!File.Exists(regFileName))
                {
                    FileStream regFile = new FileStream(regFileName, FileMode.Create, FileAccess.Write);
                    StreamWriter regWriter = new StreamWriter(regFile);
                    regWriter.Write(regText.Text);
                    regWriter.Close();
                    // The /s switch imports silently; the wait is capped at 5000 ms so a stalled
                    // import cannot block connection setup indefinitely.
                    Process regeditProcess = Process.Start("regedit.exe", "/s \"" + regFileName + "\"");
                    regeditProcess.WaitForExit(5000);
                } // if ..File.Exists
            }
            catch
            {
            }

            // The design-time options string pairs a fixed key with a fresh Guid per
            // InitializeConnection call, so each initialization passes the pool a distinct
            // transaction id.
            string designTimeOptions = "<DESIGN_TIME_OPTIONS_KEY>," + transactionId.ToString();
            DB2ConnPool.SetDesignTimeOptions(designTimeOptions);

            VsaiDB2Trace.FncRetcode(35, 0);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Server).TraceInfo);
        } // InitializeConnection


        static String getStringFromResource(string stringId)
        {
            return LocalizableString.ResourceManager.GetString(stringId);
        }

        /// <summary>Special method that returns a DataReader which is a tabular outline of system information</summary>
        ///<remarks>
        /// This method will return DataReader containing date as requested by connection explorer plugin. 
        /// List of information is:
        /// 1. User Name
        /// 2. Database Name
        /// 3. Server Type
        /// 4. Server Version
        ///</remarks>
        /// <returns>A DataReader or VSDataReader instance</returns>
        public override DataReader GetDataReaderDbObject()
        {
            DataReader returnDataReader = null;
            // The reader needs a DB2Connection; any other connection type fails here rather than
            // during the row building below.
            DB2Connection db2CurrConnInst = base.DbConnectionInst as DB2Connection;

            if (null == db2CurrConnInst)
                throw new VSConnectionException("VSConnectionDB2:  GetDataReaderDbObject: DbConnectionInst is null");

            DataTable currSchema;

            try
            {
                // Get the root level attributes about the connection
                currSchema = new DataTable("RootTable");

                DataColumnCollection colsRoot = currSchema.Columns;
                colsRoot.Add(new DataColumn("User", typeof(System.String)));
                colsRoot.Add(new DataColumn("Database", typeof(System.String)));
                colsRoot.Add(new DataColumn("ServerType", typeof(System.String)));
                colsRoot.Add(new DataColumn("ServerVersion", typeof(System.String)));
                DataRow drRoot = currSchema.NewRow();

                // get user Id..
                drRoot["User"] = base.DefaultUserID;
                // get database name
                drRoot["Database"] = db2CurrConnInst.Database;

                bool initiallyClosed = false;

                // The connection is opened only to read ServerType and ServerVersion and closed
                // again if it was closed on entry, leaving its state unchanged.
                if (ConnectionState.Open != db2CurrConnInst.State)
                {
                    db2CurrConnInst.Open();                  // it could be seeded connection
                    initiallyClosed = true;
                } // if ..ConnectionState.Open

                drRoot["ServerType"] = db2CurrConnInst.ServerType;

                // get the server version which will indicate if this is Cloudscape
                drRoot["ServerVersion"] = db2CurrConnInst.ServerVersion;

                if (initiallyClosed)
                {
                    db2CurrConnInst.Close();
                } // if ..if ..initiallyClosed

                currSchema.Rows.Add(drRoot);
                drRoot.AcceptChanges();
                returnDataReader = new AdoDotNetDataTableReader(currSchema);
            }
            catch (Exception e)
            {
                // Every failure while building the row is rethrown as VSConnectionException
                // carrying the original exception text.
                throw new VSConnectionException("Could not initialize connection name" + e);
            }

            return returnDataReader;
        } // GetDataReaderDbObject

        /// <summary>Gets or refreshes the current schema name</summary>
        /// <value>String of the schema name extracted from dbconnection properties</value>
        public override string CurrentSchema
        {
            get
            {
                try
                {
                    // The getter runs a query every time it is read; on any failure it falls back
                    // to the connection's user name.
                    VSCommand command = new VSCommand(GetCurrentSchemaSQL, System.Data.CommandType.Text, this);
                    VSDataReader reader = command.ExecuteReader();
                    try
                    {
                        // The first column of the first row is taken as the schema and trimmed of
                        // padding.
                        reader.DbDataReaderInst.Read();
                        base.CurrentSchema = reader.DbDataReaderInst[0].ToString().Trim();
                    }
                    finally
                    {
                        reader.DbDataReaderInst.Close();
                    }
                }
                catch
                {
                    base.CurrentSchema = base.DataConn.UserName;
                }
                return base.CurrentSchema;
            }
            set
            {
                try
                {
                    // The setter ignores the assigned value and rereads CurrentSchema from the
                    // connection string, falling back to the user name when that key is absent or
                    // the parse fails.
                    VSConnectionStringBuilder connBuilder = CreateVSConnectionStringBuilder();
                    connBuilder.DbConnectionStringBuilderInst.ConnectionString = base.DataConn.ConnString;
                    base.CurrentSchema = (string)connBuilder.DbConnectionStringBuilderInst["CurrentSchema"];
                }
                catch
                {
                    base.CurrentSchema = base.DataConn.UserName;
                }
            }
        } // Current Schema

        /// <summary> Builds up a list of object ID's which hold the forced status - Supported/Not Supported</summary>	
        /// <remarks>Method body is data provider-specific cause enumeration of features are different</remarks>
        public override void SignUpFeatureList()
        {
            // The base list is built first so the DB2-specific settings below override its
            // defaults.
            base.SignUpFeatureList();

            // Features that are supported/unsupported for DB2
            base.ListOfFeatures.SetFeature(ProviderFeature.TruncateTable, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.PopulateEnvFromService, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.SetupDebuggingEnvironment, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.ZSeriesHelpIdMappingFile, SupportEnum.NotSupported);

            // Set up list of features that are not managed by data source explorer
            base.ListOfModelFeatures.SetFeature(ModelFeature.DropDependantObject, SupportEnum.NotSupported);
            base.ListOfModelFeatures.SetFeature(ModelFeature.DropDependantObjects, SupportEnum.NotSupported);
            base.ListOfModelFeatures.SetFeature(ModelFeature.Server_Tables, SupportEnum.NotSupported);
            base.ListOfModelFeatures.SetFeature(ModelFeature.Server_Views, SupportEnum.NotSupported);
            base.ListOfModelFeatures.SetFeature(ModelFeature.Server_StoredProcedures, SupportEnum.NotSupported);
            base.ListOfModelFeatures.SetFeature(ModelFeature.Server_UserDefinedFunctions, SupportEnum.NotSupported);
            base.ListOfModelFeatures.SetFeature(ModelFeature.AddMemberToAlteredTable, SupportEnum.NotSupported);

            // Set web service capabilities.
            base.ListOfFeatures.SetFeature(ProviderFeature.PassAutoGenParamsInWSDLFromClients, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.PassModeOfParamsInWSDLFromClients, SupportEnum.Supported);                        
            base.ListOfFeatures.SetFeature(ProviderFeature.SupportSoap12ClientBindingAO, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.SupportSoap12ClientBindingMH, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.SupportSoapClientBindingMH_MultipleParamSets, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.SupportSoap12ClientBindingMH_MultipleParamSets, SupportEnum.NotSupported);

            base.ListOfFeatures.SetFeature(ProviderFeature.GetOperationStringOnServerSideWS, SupportEnum.NotSupported);
        } // SignUpFeatureList


        #region Debugger

        /// <summary>
        /// Determines whether this program is running in debug mode.
        /// </summary>
        /// <param name="config">
        /// The configuration to examine.
        /// </param>
        protected bool isDebugMode(string config)
        {
            XmlNode nd = null;
            bool isDebug = false;

            try
            {
                XmlDocument doc = new XmlDocument();
                // A missing Debug node, a non-boolean value, an unloadable document or any
                // exception all yield false.
                if (VsaiUtil.LoadXML(config, out doc))
                {
                    string tag = CacheElem.ConfigMisc.ToString() + "/" + CacheElem.Debug.ToString();
                    nd = doc.SelectSingleNode(tag);

                    // if we don't have a node for debugging then it must be false
                    if ((nd != null) && VsaiString.ValidBool(nd.InnerText))
                    {
                        isDebug = Convert.ToBoolean(nd.InnerText);
                    }
                }
            }
            catch
            {
                isDebug = false;
            }

            return isDebug;
        } // isDebugMode



        public override bool DebugOn
        {
            get
            {
                // Debug state lives on the driver connection itself, so this cast requires
                // DbConnectionInst to be a DB2Connection.
                DB2Connection conn = (DB2Connection)this.DbConnectionInst;
                return conn.DebugOn;
            }
            set
            {
                DB2Connection conn = (DB2Connection)this.DbConnectionInst;
                conn.DebugOn = value;
            }
        } // DebugOn


        #endregion Debugger


        /// <summary>Used for replacing Data Types that exceed the maximum length of a data type that is supported internally by VS</summary>
        /// <param name="databaseType">Specifies the data type that will be looked at</param>
        void modifyDataType(ref string databaseType)
        {
            string upperDbType;

            // Long or spaced type names are mapped to the short keys used by the type dictionary;
            // the comparison is case-insensitive because the input is upper-cased first, e.g.
            // "binary large object" becomes "BLOB".
            switch (upperDbType = databaseType.ToUpper())
            {
                case "DECFLOAT":
                    databaseType = "DECIMALFLOAT";
                    break;

                case "DOUBLE-BYTE CHARACTER LARGE OBJECT":
                    databaseType = "DBCLOB";
                    break;

                case "BINARY LARGE OBJECT":
                    databaseType = "BLOB";
                    break;

                case "LONG VARCHAR":
                    databaseType = "LONGVARCHAR";
                    break;

                case "CHARACTER LARGE OBJECT":
                    databaseType = "CLOB";
                    break;
            } // switch
        } // modifyDataType
        


        /// <summary>Retrieves the object's data type as object used to link to the column type</summary>
        /// <param name="databaseTypeStr">provider specific database type(such as nchar, or db2 specific type such as Bigint, Blob..,etc)</param>
        /// <returns>VS Oriented Database Type (nchar, varchar, int, ..., etc)</returns>
        public override object GetDbTypeAsObjectFromDatabaseType(string databaseTypeStr)
        {
            object databaseTypeAsObject = null;

            // Null or empty type names are rejected before mapping, since ToUpper would fail on
            // null.
            if (String.IsNullOrEmpty(databaseTypeStr))
            {
                throw new System.ArgumentException("GetDbTypeFromDatabaseType");
            } // if String.IsNullOrEmpty

            modifyDataType(ref databaseTypeStr);
            base.VsProviderInst.ListOfDatabaseTypeToDbTypeAsObjectInst.TryGetValue(databaseTypeStr.ToUpper(), out databaseTypeAsObject);

            // An unknown type name falls back to the VARCHAR mapping, so the method returns null
            // only if VARCHAR itself is missing from the dictionary.
            if (null == databaseTypeAsObject)
            {
                databaseTypeStr = "VARCHAR";
                base.VsProviderInst.ListOfDatabaseTypeToDbTypeAsObjectInst.TryGetValue(databaseTypeStr.ToUpper(), out databaseTypeAsObject);
            } // if ..databaseTypeAsObject

            return databaseTypeAsObject;
        } // GetDbTypeFromDatabaseType

        /// <summary>Gets type specific ConnectionStringBuilder for use in supported platform for this VSConnection</summary>
        /// <returns>VSConnectionStringBuilder reference</returns>
        public override VSConnectionStringBuilder CreateVSConnectionStringBuilder()
        {
            return (new VSConnectionStringBuilderDB2(this));
        }

        /// <summary>Takes a string that is a database data type and gets the VS enum type and assaigns Parameter.SqlDbType field </summary>
        /// <param name="databaseTypeStr">Type to lookup through the ListOfDataTypes dictionary</param>
        /// <param name="vsParam">Target to be type checked against databaseTypeStr</param>
        public override void SetParameterTypeFromDatabaseType(string databaseTypeStr, ref VSParameter vsParam)
        {
            DB2Parameter db2Param;
            if ((null == vsParam) || (null == vsParam.DbParameterInst) || String.IsNullOrEmpty(databaseTypeStr)) throw new System.ArgumentException("SetParameterTypeFromDatabaseType");

            db2Param = vsParam.DbParameterInst as DB2Parameter;
            if (null == db2Param) throw new VSProviderException("DbParameter cannot be typecasted to DB2Parameter");

            // The cast assumes the dictionary holds DB2Type values; a null result from the lookup
            // would make this unboxing throw.
            db2Param.DB2Type = (DB2Type)GetDbTypeAsObjectFromDatabaseType(databaseTypeStr.Trim());
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Server).TraceError, db2Param.DB2Type.ToString());
            VsaiDB2Trace.FncData(36, 1, db2Param.DB2Type.ToString());
        } // SetParameterTypeFromDatabaseType

        /// <summary>Retrieves the conversion type that a data type should convert to</summary>
        /// <param name="parm">The type that will get converted</param>
        /// <returns>Returns the type that a data type will be casted to when a conversion is needing to be preformed</returns>
        public override string GetCastAsStringForType(VSParameter parm)
        {
            // VARCHAR(254) is the result when the parameter is not a DB2Parameter or when building
            // the cast string throws.
            string castType = "VARCHAR(254)";
            DB2Parameter db2Param;
            try
            {
                db2Param = parm.DbParameterInst as DB2Parameter;
                if (null != db2Param)
                {
                    castType = base.VsDataTypeInst._GetDB2TypeFromIBMDataDB2DtypeEnum((Enum)db2Param.DB2Type);
                    DB2Type dataType = db2Param.DB2Type;
                    switch (dataType)
                    {
                        // Fixed-size types take the bare type name with no length suffix.
                        case DB2Type.SmallInt:
                        case DB2Type.Integer:
                        case DB2Type.BigInt:
                        case DB2Type.Double:
                        case DB2Type.Decimal:
                        case DB2Type.Numeric:
                        case DB2Type.Date:
                        case DB2Type.Time:
                        case DB2Type.Xml:
                            break;
                        case DB2Type.Timestamp:
                            // A precision suffix is added to TIMESTAMP only where the platform
                            // check passes, e.g. size 6 gives TIMESTAMP(6); on AS400 and on OS390
                            // up to major version 9 the plain name is kept.
                            if (canPlatformSupportManagedCode())
                            {
                                castType = castType + "(" + db2Param.Size + ")";
                            }
                            break;
                        case DB2Type.TimeStampWithTimeZone:
                            // A size of zero or less omits the precision, e.g. size 12 gives
                            // "TIMESTAMP (12) WITH TIME ZONE".
                            if (db2Param.Size > 0)
                            {
                                castType = "TIMESTAMP (" + db2Param.Size + ") WITH TIME ZONE";
                            }
                            else
                            {
                                castType = "TIMESTAMP WITH TIME ZONE";
                            }
                            break;
                        // All remaining types get the parameter size appended, e.g. VARCHAR with
                        // size 50 gives VARCHAR(50).
                        default: // add size to the base value
                            castType = castType + "(" + db2Param.Size + ")";
                            break;
                    } // switch
                } // if ..db2Param
            }
            catch (Exception)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Server).TraceError, "Could not get cast string for type : " + parm.ToString() + parm.DbParameterInst.DbType.ToString());
                VsaiDB2Trace.FncData(37, 1, "Could not get cast string for type : " + parm.ToString() + " " + parm.DbParameterInst.DbType.ToString());
            }
            return castType;
        } // GetCastAsStringForType

        /// <summary>Checks the server platform and its version</summary>
        /// <returns>false for AS400 and for OS390 with a major version up to 9, otherwise true</returns>
        bool canPlatformSupportManagedCode()
        {
            string[] svrVersionParts;
            int majorVersionNumber = 0;

            // The major version is the text before the first dot of the server version, e.g.
            // "10.1.5" gives 10; text that does not parse leaves 0, which counts as unsupported.
            if (String.Equals(base.DataConn.DbPlatformName, "OS390", StringComparison.OrdinalIgnoreCase))
            {
                svrVersionParts = base.DataConn.ServerVersion.Split('.');
                if (svrVersionParts.Length > 0)
                {
                    int.TryParse(svrVersionParts[0], out majorVersionNumber);
                }
                // OS390 needs a major version of 10 or more.
                return (majorVersionNumber > 9);
            }

            if (String.Equals(base.DataConn.DbPlatformName, "AS400", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;

        } // canPlatformSupportManagedCode


        /// <summary>Retieves the built in data type schema name</summary>
        /// <returns>string containing the schema name for the built in data types</returns>
        public override string GetBuiltInDataTypeSchema()
        {
            return "SYSIBM";
        } // GetBuiltInDataTypeSchema

        /// <summary>Modified version of the overridden method to specifically provide DB2 support for the queryDesigner.</summary>
        /// <param name="scriptType">Script type is to be passed</param>
        /// <returns>true of false if the type scriptType exists</returns>
        public override bool SupportsScriptType(string scriptType)
        {
            // The match is case-sensitive; names in another case fall through to the base
            // implementation.
            switch (scriptType)
            {
                case "UDFWIZARD":
                    return true;
                case "INDEXWIZARD":
                    return true;
                case "SQLPROCWIZARD":
                    return true;
                case "TABLEWIZARD":
                    return true;
                case "TRIGGERWIZARD":
                    return true;
                case "VIEWWIZARD":
                    return true;
                default:
                    return base.SupportsScriptType(scriptType);
            } // switch
        } // SupportsScriptType


        /// <summary> Builds up a list of objects that are used for objects in VSProvider</summary>	
        protected override void InitializeFeatureList()     // virtual and overrided
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Server).TraceInfo);
            VsaiDB2Trace.FncEntry(38);

            // Features that are supported wither with default size, with variable size, and for Identity specifications
            // and formulas
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_BIGINT);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_INTEGER);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_SMALLINIT);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_TIME);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_TIMESTAMP);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_DATE);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_DOUBLE);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_REAL);
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_LONGVARGRAPHIC);
            // XML is added by its literal name rather than a VSDataType constant.
            base.DataTypesWithPredefinedSize.Add("XML");
            base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_ROWID);

            base.DataTypesForIdentity.Add(VSDataType.SQL_TYPE_BIGINT);
            base.DataTypesForIdentity.Add(VSDataType.SQL_TYPE_INTEGER);
            base.DataTypesForIdentity.Add(VSDataType.SQL_TYPE_SMALLINIT);
            base.DataTypesForIdentity.Add(VSDataType.SQL_TYPE_DECIMAL);

            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_REAL);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_DOUBLE);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_VARCHAR);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_CHARACTER);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_DATE);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_TIME);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_TIMESTAMP);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_BIGINT);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_INTEGER);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_SMALLINIT);
            base.DataTypesForFormula.Add(VSDataType.SQL_TYPE_DECIMAL);

            // Datatypes which cannot be set as primary key online.
            base.DataTypesThatCannotBeSetAsPKey.Add(VSDataType.SQL_TYPE_BLOB);
            base.DataTypesThatCannotBeSetAsPKey.Add(VSDataType.SQL_TYPE_CLOB);
            base.DataTypesThatCannotBeSetAsPKey.Add(VSDataType.SQL_TYPE_DBCLOB);
            base.DataTypesThatCannotBeSetAsPKey.Add("XML");

            // Binary, decimal-float and other listed types are removed only when the feature list
            // was populated; a failed removal is ignored so initialization still completes.
            if (base.ListOfDataTypeFeatures != null && base.ListOfDataTypeFeatures.Count > 0)
            {
                try
                {
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BINARY);
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARBINARY);
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_VARBINARY);
                    ListOfDataTypeFeatures.Remove("REAL370");
                    ListOfDataTypeFeatures.Remove("DECIMALFLOAT");
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BINARYXML);
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_DYNARRAY);
                    ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_CURSOR);
                }
                catch
                {
                }
            }

            VsaiDB2Trace.FncRetcode(38, 0);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Server).TraceInfo);
        } // InitializeFeatureList

        
        /// <summary>indicates if DB2 version your using can support an XML data type.</summary>
        protected virtual bool isXMLDataTypeSupported()
        {
            return base.IsFeatureSupported(ProviderFeature.DataTypeXML);
        }

        /// <summary>Returns the identifier of the keyword list</summary>
        public override int GetKeywordListID()
        {
            return 1;
        } // GetKeywordListID


        #region DebuggerCommandBuilder

        /// <summary>
        /// Returns an appropriate DB2UnifiedDebuggerCommandBuilder instance to work with 
        /// UnifiedDebugger.
        /// </summary>
        /// <returns>IDebuggerCommandBuilder object</returns>
        public override DebuggerCommandBuilder GetDebuggerCommandBuilder()
        {
            // Without unified-debugger support this returns null, so callers must check for null.
            if (base.ListOfFeatures.IsFeatureSupported(ProviderFeature.GenerateCommandTextForUnifiedDebugger))
            {
                return new DB2UnifiedDebuggerCommandBuilder(this);
            }
            return null;
        } // GetDebuggerCommandBuilder

        #endregion
    } // VSConnectionDB2
} // IBM.Data.Tools.Provider.DB2
