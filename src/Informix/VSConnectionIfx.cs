/*
 * Adapts the DB2 connection class to Informix (IDS) servers for the Visual Studio data tooling. It
 * installs Informix object providers, edits the inherited feature and data type lists, maps
 * Informix type names to ADO.NET and framework types, and supplies script templates.
 * InitializeConnection has to run before the other members, because it sets DefaultUserID, the
 * object providers, and the data type helper that GetCastAsStringForType reads. The server
 * version, parsed by UIUtilities.getDBMajorMinorVersion, decides two things: the procedure
 * provider (11.70 or later) and whether BIGINT and BIGSERIAL are offered (11.50 or later).
 * SupportsScriptType and GenerateScript share the same eight script keys.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;
using IBM.Data.DB2;
using IBM.Data.Tools;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.WebService.DB2.Informix;


namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Summary description for VSConnectionIfx.
    /// </summary>
    public class VSConnectionIfx : VSConnectionDB2
    {
        /// <summary>
        /// Does nothing; the providers, the type helper and DataConn are only assigned in
        /// InitializeConnection.
        /// </summary>
        public VSConnectionIfx()
        {
        }

        /// <summary>
        /// Runs the base setup first and then overwrites the inherited provider fields, so each
        /// provider field assigned here holds an Informix implementation built around this
        /// connection when the method returns. Errors while building DataConn are caught and
        /// ignored, so the method can return with DataConn left as it was.
        /// </summary>
        public override void InitializeConnection(VSProvider vsProvider, System.Data.Common.DbConnection dbConnection)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.IDS).TraceInfo);

            base.InitializeConnection(vsProvider, dbConnection);

            // With no connection, DefaultUserID keeps its earlier value. Otherwise the cast
            // expects a DB2Connection, and GetDataReaderDbObject later reports this value as the
            // User column.
            if (this.DbConnectionInst != null)
            {
                base.DefaultUserID = ((DB2Connection)DbConnectionInst).UserId;
            }

            tablesFolderProvider = new TableIfx(this);
            viewsFolderProvider = new ViewIfx(this);
            funcFolderProvider = new FunctionIfx(this);
            // Servers at 11.70 or later get ProcedureIfx1170 and older ones get ProcedureIfx; with
            // no connection, isIDS1170OrLater returns false and ProcedureIfx is used. For example,
            // a version that parses to major 11, minor 70 gives ProcedureIfx1170, while 11.50
            // gives ProcedureIfx.
            procFolderProvider = isIDS1170OrLater(this.DbConnectionInst) ? new ProcedureIfx1170(this) : new ProcedureIfx(this);
            indexObjectProvider = new IndexIfx(this);
            primaryKeysObjectProvider = new PrimaryKeyIfx(this);
            uniqueKeysObjectProvider = new UniqueKeyIfx(this);
            foreignKeysObjectProvider = new ForeignKeyIfx(this);
            constraintsObjectProvider = new VSConstraintIfx(this);
            // GetCastAsStringForType gets its type names through this helper, so it depends on
            // this assignment.
            this.VsDataTypeInst = new VSDataTypeIfx(this);
            triggerObjectProvider = new TriggerIfx(this);
            schemaObjectProvider = new SchemaIfx(this);
            tablespaceObjectProvider = new TablespaceIfx(this);
            privilegeUserObjectProvider = new PrivilegeUserIfx(this);
            privilegeGroupObjectProvider = new PrivilegeGroupIfx(this);
            privilegeTableObjectProvider = new PrivilegeTableIfx(this);
            privilegeViewObjectProvider = new PrivilegeViewIfx(this);
            privilegeRoutineObjectProvider = new PrivilegeRoutineIfx(this);
            this.MSWebServiceProvider = new Informix_DWSWrapper(this);

            // DataConn records the server type and version. A DB2Connection supplies both itself;
            // any other DbConnection is labelled "IDS" with its own ServerVersion. An exception
            // here is swallowed and leaves DataConn unchanged.
            try
            {
                //Get our server Type and Version
                if ((DbConnectionInst is DB2Connection))
                    base.DataConn = new DataConnIfx(this, ((DB2Connection)DbConnectionInst).ServerType, ((DB2Connection)DbConnectionInst).ServerVersion);
                else
                    base.DataConn = new DataConnIfx(this, "IDS", this.DbConnectionInst.ServerVersion);
            }
            catch (Exception)
            {
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.IDS).TraceInfo);
        }

		/// <summary>
		/// Builds a table with one row and four columns (User, Database, ServerType, ServerVersion)
		/// that describes this connection, and returns it wrapped in an AdoDotNetDataTableReader.
		/// It returns null only when there is no connection; any failure while building is rethrown
		/// as a VSConnectionException.
		/// </summary>
		public override DataReader GetDataReaderDbObject()
		{
			DataReader dataReader = null;
			DbConnection tempConn = this.DbConnectionInst;

			if (tempConn == null)
				return null;

			try
			{
				DataTable table = new DataTable("RootTable");

				DataColumnCollection c = table.Columns;
				c.Add(new DataColumn("User", typeof(string)));
				c.Add(new DataColumn("Database", typeof(string)));
				c.Add(new DataColumn("ServerType", typeof(string)));
				c.Add(new DataColumn("ServerVersion", typeof(string)));

				DataRow row = table.NewRow();
				// DefaultUserID is filled by InitializeConnection from the DB2Connection's UserId,
				// so this value depends on that method having run.
				row["User"] = this.DefaultUserID;
				row["Database"] = tempConn.Database;

				// open the connection as we need to fetch the server type
				bool connectionIsClosed = false;
				// The flag records whether this method opened the connection, so that only a
				// connection it opened itself is closed again below; a connection the caller
				// already had open stays open.
				if (tempConn.State != ConnectionState.Open)
				{
					tempConn.Open();
					connectionIsClosed = true;
				}

				// Same rule as in InitializeConnection: a DB2Connection reports its own server
				// type, and any other DbConnection is labelled "IDS".
				if ((DbConnectionInst is DB2Connection))
				{
					row["ServerType"] = ((DB2Connection)DbConnectionInst).ServerType;
					row["ServerVersion"] = ((DB2Connection)DbConnectionInst).ServerVersion;
				}
				else
				{
					row["ServerType"] = "IDS";
					row["ServerVersion"] = this.DbConnectionInst.ServerVersion;
				}

				if (connectionIsClosed)
					tempConn.Close();

				table.Rows.Add(row);
				// Sets the row's RowState to Unchanged, so the reader is given a committed row
				// rather than one marked as Added.
				row.AcceptChanges();

				// The reader works over the in-memory table only; by this point the connection may
				// already have been closed again.
				dataReader = new AdoDotNetDataTableReader(table);
			}
			catch (Exception e)
			{
				// The original exception is turned into text and appended to the message instead
				// of being kept as the inner exception.
				throw new VSConnectionException("Could not initialize connection name" + e);
			}

			if (dataReader == null)
				throw new VSConnectionException("Could not initialize connection name");

			return dataReader;
		}




        /// <summary>
        /// Add one connection to the parent structure.
        /// </summary>
        /// <param name="filterInfo"></param>
        /// <returns></returns>
        public override string AddConnection(FilterInfo filterInfo)
        {
            // A null filter fails with an ArgumentException whose message is just the method name,
            // before the base class is called.
            if (filterInfo == null)
                throw new ArgumentException("AddConnection");

            String connection = null;
            try
            {
                //Add in connection
                connection = base.AddConnection(filterInfo);

                // always populate the necessary nodes:
                // we have to retrieve all the schemas first, so that the
                // objects can attach themselves to the schemas
                this.SchemaObjectProvider.GetDataReaderDbObject();
            }
            catch (Exception e)
            {
                // A failure in the schema load is reported the same way as a failure in the base
                // call, even when the base call had already returned a connection.
                throw new VSConnectionException("Could not add connection to VSCache", e);
            }

            // A null or empty result from the base call counts as failure, so a successful call
            // always returns a non-empty string.
            if (connection == null || connection.Length == 0)
                throw new VSConnectionException("Could not add connection to VSCache");

            return connection;
        }

        /// <summary>
        /// Starts from the base lists and adjusts them for Informix: types with a predefined size,
        /// types barred from primary keys, and the set of data types offered, part of which depends
        /// on the server version. Everything runs inside one try block. An exception stops the
        /// edits where it happened, keeps the edits already made, and is only written to the trace.
        /// </summary>
        protected override void InitializeFeatureList()
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VSProvider).TraceInfo);

            base.InitializeFeatureList();

            try
            {
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_SERIAL);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_SERIAL8);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_BIGSERIAL);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_DATETIME);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_BYTE);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_TEXT);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_INTERVAL);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_INT8);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_BIGINT);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_SMALLFLOAT);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_BOOLEAN);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_BLOB);
                base.DataTypesWithPredefinedSize.Add(VSDataType.SQL_TYPE_CLOB);

                base.DataTypesThatCannotBeSetAsPKey.Add(VSDataType.SQL_TYPE_BYTE);
                base.DataTypesThatCannotBeSetAsPKey.Add(VSDataType.SQL_TYPE_TEXT);

                // LVARCHAR, INTERVAL and DOUBLE PRECISION are added as supported on top of the
                // base list.
                ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_LVARCHAR, SupportEnum.Supported);

                ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_INTERVAL, SupportEnum.Supported);

                ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_DOUBLE_PRECISION, SupportEnum.Supported);

                //DataTypes removal for IDS
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_DBCLOB);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_CHAR_VARYING);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_CHAR2_VARYING);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARCHAR);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_GRAPHIC);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_VARGRAPHIC);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARGRAPHIC);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_TIME);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_TIMESTAMP);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_REAL);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_ROWID);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BINARY);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_VARBINARY);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_DATALINK);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_DECFLOAT);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARBINARY);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARCHAR);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARGRAPHIC);

                ListOfDataTypeFeatures.Remove("REAL370");
                ListOfDataTypeFeatures.Remove("DECIMALFLOAT");
                ListOfDataTypeFeatures.Remove("LONGVARGRAPHIC");
                ListOfDataTypeFeatures.Remove("LONGVARCHAR");

                // Remove BIG * tyes because they might not be supported by all servers
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BIGINT);
                // BIGINT and BIGSERIAL are taken out here for every server. The version check at
                // the end puts them back according to the connected server, and with no connection
                // they stay out.
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BIGSERIAL);

                ListOfDataTypeFeatures.Remove("XML");
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_DOUBLE);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BINARYXML);
                ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_DYNARRAY);

                // This edits ListOfModelFeatures, not the data type list that the surrounding
                // calls change.
                ListOfModelFeatures.Remove("WebServices");

                //For IDS removal
                ListOfDataTypeFeatures.Remove("TIMESTAMPWITHTIMEZONE");
                ListOfDataTypeFeatures.Remove("CHAR1");
                ListOfDataTypeFeatures.Remove("NULL");
                ListOfDataTypeFeatures.Remove("INTERVALYEARMONTH");
                ListOfDataTypeFeatures.Remove("INTERVALDAYFRACTION");
                ListOfDataTypeFeatures.Remove("SET");
                ListOfDataTypeFeatures.Remove("MULTISET");
                ListOfDataTypeFeatures.Remove("LIST");
                ListOfDataTypeFeatures.Remove("ROW");
                ListOfDataTypeFeatures.Remove("SQLUDTVAR");
                ListOfDataTypeFeatures.Remove("SQLUDTFIXED");
                ListOfDataTypeFeatures.Remove("SMARTLOBLOCATOR");
                ListOfDataTypeFeatures.Remove("OTHER");

                // getIDSServerVersion returns true for servers older than 11.50. A version that
                // parses to 11.10 gives true, so BIGINT comes back as NotSupported and BIGSERIAL
                // stays out. 11.50 or 12.10 give false, and both come back as Supported.
                if (DbConnectionInst != null)
                {
                    if (this.getIDSServerVersion(this.DbConnectionInst))
                    {
                        ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_BIGINT, SupportEnum.NotSupported);
                    }
                    else
                    {
                        ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_BIGINT, SupportEnum.Supported);
                        ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_BIGSERIAL, SupportEnum.Supported);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged; the exception does not reach the caller.
                VsaiDB2Trace.FncData(223, 1, ex.StackTrace);
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VSProvider).TraceInfo);
        }

        /// <summary>
        /// Returns true when the server is older than 11.50, so the result means "old server"
        /// rather than carrying a version. It starts true and turns false only when major is above
        /// 11, or major is 11 with minor at least 50; for example 11.70 gives false and 10.00 gives
        /// true. Unlike isIDS1170OrLater it has no null check, and its one caller checks
        /// DbConnectionInst first.
        /// </summary>
        private bool getIDSServerVersion(DbConnection aconn)
        {
            int major = 0, minor = 0;
            bool returnResult = true;

            UIUtilities.getDBMajorMinorVersion(aconn.ServerVersion, out major, out minor);

            if (major > 11 || (major == 11 && minor >= 50))
            {
                returnResult = false;
            }

            return returnResult;
        }


        /// <summary>
        /// True for 11.70 servers and later, whose procedures ProcedureIfx1170 reads from their
        /// CREATE text; no connection means false.
        /// </summary>
        private bool isIDS1170OrLater(DbConnection aconn)
        {
            int major = 0, minor = 0;

            // A missing connection counts as older than 11.70.
            if (aconn == null)
                return false;

            UIUtilities.getDBMajorMinorVersion(aconn.ServerVersion, out major, out minor);
            // Same shape as getIDSServerVersion with the cut at 11.70: 11.70 and 12.10 give true,
            // 11.50 gives false.
            return major > 11 || (major == 11 && minor >= 70);
        }
        
        /// <summary>
        /// These calls run after the base registration, so where both set a feature, the value set
        /// here is the later one. Administration, trigger, index, server and instance management
        /// are marked NotSupported; every other feature named here is marked Supported.
        /// </summary>
        public override void SignUpFeatureList()
        {
            base.SignUpFeatureList();

            base.ListOfFeatures.SetFeature(ProviderFeature.IdentifierTranslation, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.Schema, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.WebServices, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.DatabaseSecurityManagement, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.LanguageManagement, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.IndoubtTransaction, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.Tablespace, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.PrivilegSet, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.Privileges, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.AdministrationSet, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.Package, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.GlobalVariables, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.ContextAwareHelp, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.Trigger, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.Index, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.ServerManagement, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.PseudoColumn, SupportEnum.Supported);
            base.ListOfFeatures.SetFeature(ProviderFeature.InstanceManagement, SupportEnum.NotSupported);
            base.ListOfFeatures.SetFeature(ProviderFeature.Data, SupportEnum.Supported);
        }

        /// <summary>
        /// Maps an Informix type name to a boxed System.Data.DbType; the incoming outObj is ignored
        /// and replaced. Matching is exact and case-sensitive, so "char" or an unlisted name
        /// reaches the default and throws a plain Exception. A null name is matched as
        /// "&lt;null&gt;" and fails the same way.
        /// </summary>
        public override object GetProviderDBType(object outObj, string strTypeName)
        {
            switch ((strTypeName != null) ? strTypeName : "<null>")
            {
                case "CHAR":
                case "CHARACTER":
                case "LVARCHAR":
                case "LONG VARCHAR":
                case "LONGVAR":
                case "VARCHAR":
                case "CLOB":
                case "NVARCHAR":
                case "NCHAR":
                case "TEXT":
                    outObj = System.Data.DbType.String;
                    break;

                case "TIME":
                    outObj = System.Data.DbType.DateTime;
                    break;

                case "TIMESTAMP":
                case "TIMESTMP":
                case "DATE":
                case "DATETIME":
                    outObj = System.Data.DbType.DateTime;
                    break;

                case "SERIAL":
                case "INTEGER":
                    outObj = System.Data.DbType.Int32;
                    break;

                case "SMALLINT":
                    outObj = System.Data.DbType.Int16;
                    break;

                case "BIGINT":
                case "INT8":
                case "SERIAL8":
                case "BIGSERIAL":
                    outObj = System.Data.DbType.Int64;
                    break;

                case "DECIMAL":
                case "DECFLOAT":
                    outObj = System.Data.DbType.Decimal;
                    break;

                case "MONEY":
                    outObj = System.Data.DbType.Currency;
                    break;

                case "DOUBLE":
                case "FLOAT":
                    outObj = System.Data.DbType.Double;
                    break;

                case "REAL":
                case "SMALLFLOAT":
                    outObj = System.Data.DbType.Single;
                    break;

                case "NUMERIC":
                    outObj = System.Data.DbType.VarNumeric;
                    break;

                case "VARBIN":
                case "VARBINARY":
                case "BYTE":
                    outObj = System.Data.DbType.Binary;
                    break;

                case "BINARY":
                    outObj = System.Data.DbType.Binary;
                    break;

                case "BLOB":
                    outObj = System.Data.DbType.Binary;
                    break;

                case "BOOLEAN":
                    outObj = System.Data.DbType.Boolean;
                    break;

                // INTERVAL and the collection types map to DbType.Object. The extended and opaque
                // type names below, including the literal phrases "Variable-length opaque type"
                // and "Named ROW", map to String.
                case "INTERVAL":
                case "SET":
                case "MULTISET":
                case "LIST":
                case "ROW":
                    outObj = System.Data.DbType.Object;
                    break;

                case "NULL":
                case "COLLECTION":
                case "ROWREF":
                case "Variable-length opaque type":
                case "UDTFIXED":
                case "REFSER8":
                case "SENDRECV":
                case "IMPEXP":
                case "IMPEXPBIN":
                case "UDRDEFAULT":
                case "DBSENDRECV":
                case "SRVSENDRECV":
                case "UNKNOWN":
                case "Named ROW":
                    outObj = System.Data.DbType.String;
                    break;

                default:
                    throw new Exception("Unknown typename" + strTypeName);
            }
            return outObj;

        }

        /// <summary>
        /// Resolves a database type name to the value stored in the provider's
        /// ListOfDatabaseTypeToDbTypeAsObjectInst. A few Informix names are first rewritten to the
        /// key of another type, the lookup upper-cases the name, and a name with no entry falls
        /// back to the VARCHAR entry. Null and empty names throw ArgumentException.
        /// </summary>
        public override object GetDbTypeAsObjectFromDatabaseType(string databaseTypeStr)
        {
            if (databaseTypeStr == null)
                throw new System.ArgumentException("GetDbTypeFromDatabaseType");

            System.Object outObj = null;

            // For example, "money" upper-cases to "MONEY", is rewritten to "DECIMAL", and the
            // DECIMAL entry is returned; "serial8" likewise resolves through "INTEGER".
            switch (databaseTypeStr.ToUpper())
            {
                case "LONG VARCHAR":
                    {
                        databaseTypeStr = "LONGVARCHAR";
                        break;
                    }
                case "DECFLOAT":
                    {
                        databaseTypeStr = "DECIMALFLOAT";
                        break;
                    }
                case "SERIAL":
                case "SERIAL8":
                    {
                        databaseTypeStr = "INTEGER";
                        break;
                    }
                case "MONEY":
                    {
                        databaseTypeStr = "DECIMAL";
                        break;
                    }
                case "SMALLFLOAT":
                    {
                        databaseTypeStr = "REAL";
                        break;
                    }
                default:
                    {
                        // Only the empty string reaches this throw, since a length cannot be
                        // negative; every other unmatched name goes on to the lookup unchanged.
                        if (databaseTypeStr.Length < 0x1)
                        {
                            throw new System.ArgumentException("GetDbTypeFromDatabaseType");
                        }
                    }
                    break;
            }

            this.VsProviderInst.ListOfDatabaseTypeToDbTypeAsObjectInst.TryGetValue(databaseTypeStr.ToUpper(), out outObj);

            // For example, "NCHAR" with no entry in the table returns the VARCHAR entry instead;
            // if VARCHAR is missing too, the result is null.
            if (outObj == null)
            {
                databaseTypeStr = "VARCHAR";
                this.VsProviderInst.ListOfDatabaseTypeToDbTypeAsObjectInst.TryGetValue(databaseTypeStr.ToUpper(), out outObj);
            }

            return outObj;
        }

        /// <summary>
        /// Maps an Informix type name to the .NET type of its values. Most cases return a
        /// System.Type, but TIME, the REAL/SINGLE/SMALLFLOAT/NUMERIC group and the
        /// VARBIN/VARBINARY/BINARY group return the type's name as a string, so callers can receive
        /// either form. Unknown, wrongly cased or null names throw, as in GetProviderDBType.
        /// </summary>
        public override object GetFrameworkType(object outObj, string strTypeName)
        {
            switch ((strTypeName != null) ? strTypeName : "<null>")
            {
                case "CHAR":
                case "CHARACTER":
                    outObj = typeof(string);
                    break;

                case "LVARCHAR":
                case "LONG VARCHAR":
                case "LONGVAR":
                case "VARCHAR":
                case "TEXT":
                case "CLOB":
                case "NVARCHAR":
                case "NCHAR":
                    outObj = typeof(string);
                    break;

                case "TIME":
                    outObj = "System.TimeSpan";
                    break;

                case "TIMESTAMP":
                case "TIMESTMP":
                case "DATE":
                case "DATETIME":
                    outObj = typeof(System.DateTime);
                    break;

                case "SERIAL":
                case "INTEGER":
                    outObj = typeof(int);
                    break;

                case "SMALLINT":
                    outObj = typeof(short);
                    break;

                case "BIGINT":
                case "INT8":
                case "SERIAL8":
                case "BIGSERIAL":
                    outObj = typeof(long);
                    break;

                case "DECIMAL":
                case "DECFLOAT":
                case "MONEY":
                    outObj = typeof(decimal);
                    break;

                case "DOUBLE":
                case "FLOAT":
                    outObj = typeof(double);
                    break;

                case "REAL":
                case "SINGLE":
                case "SMALLFLOAT":
                case "NUMERIC":
                    outObj = "System.Single";
                    break;

                case "VARBIN":
                case "VARBINARY":
                case "BINARY":
                    outObj = "System.Byte[]";
                    break;

                case "BLOB":
                case "BYTE":
                    outObj = typeof(byte[]);
                    break;

                case "BOOLEAN":
                    outObj = typeof(bool);
                    break;

                // Extended, collection and opaque types are all surfaced as string.
                case "NULL":
                case "INTERVAL":
                case "SET":
                case "MULTISET":
                case "LIST":
                case "ROW":
                case "COLLECTION":
                case "ROWREF":
                case "Variable-length opaque type":
                case "UDTFIXED":
                case "REFSER8":
                case "SENDRECV":
                case "IMPEXP":
                case "IMPEXPBIN":
                case "UDRDEFAULT":
                case "DBSENDRECV":
                case "SRVSENDRECV":
                case "UNKNOWN":
                case "Named ROW":
                    outObj = typeof(string);
                    break;

                default:
                    throw new Exception("Unknown typename" + strTypeName);
            }
            return outObj;
        }

        /// <summary>
        /// A new converter is created on each call, bound to the DataConnection passed in rather
        /// than to this object's connection.
        /// </summary>
        public override AdoDotNetObjectIdentifierConverter GetObjectIdentifierConvertor(DataConnection connection)
        {
            return new IfxObjectIdentifierConverter(connection);
        }

        /// <summary>
        /// Returns the string used to cast the specified VSParameter to a string.
        /// </summary>
        /// <param name="parm">VSParameter </param>
        /// <returns></returns>
        public override string GetCastAsStringForType(VSParameter parm)
        {
            // The result is "VARCHAR(254)" when the parameter's DbParameterInst is not a
            // DB2Parameter. Otherwise the type name comes from VsDataTypeInst, which
            // InitializeConnection sets, and sized types get "(Size)" appended. SmallInt, Integer,
            // BigInt, Double, Decimal, Numeric and Date are left without a size.
            string outStr = "VARCHAR(254)";
            try
            {
                DB2Parameter dbParm = parm.DbParameterInst as DB2Parameter;
                if (dbParm != null)
                {
                    outStr = base.VsDataTypeInst._GetDB2TypeFromIBMDataDB2DtypeEnum(dbParm.DB2Type);
                    DB2Type type = dbParm.DB2Type;
                    switch (type)
                    {
                        case DB2Type.SmallInt:
                        case DB2Type.Integer:
                        case DB2Type.BigInt:
                        case DB2Type.Double:
                        case DB2Type.Decimal:
                        case DB2Type.Numeric:
                        case DB2Type.Date:
                            break;

                        default:
                            {
                                // For example, a type whose name comes back as "VARCHAR" with Size
                                // 30 gives "VARCHAR(30)". With Size 0 it gives "VARCHAR(0)", which
                                // the check below turns into plain "VARCHAR".
                                outStr = outStr + "(" + dbParm.Size + ")";
                                break;
                            }
                    }

                    if (outStr.Equals("VARCHAR(0)"))
                    {
                        outStr = "VARCHAR";
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is traced and outStr is returned as it stood: either the default, or
                // an unsized type name if the exception came after that name was set.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSProvider).TraceError, "Could not get cast string for type : " + parm.ToString() + parm.DbParameterInst.DbType.ToString());
                VsaiDB2Trace.FncData(498, 1, "Could not get cast string for type : " + parm.ToString() + parm.DbParameterInst.DbType.ToString());
                VsaiDB2Trace.FncData(498, 2, ex.Message);
            }
            return outStr;
        }

        public override FormatFlags GetFormatFlags()
        {
            return FormatFlags.OptionalSync;
        }

        public override int GetKeywordListID()
        {
            return 2;
        }

        #region Script generation Methods
        /// <summary>
        /// True for exactly the eight script keys that GenerateScript maps to resources. Matching
        /// is case-sensitive, and a null key is compared as "&lt;null&gt;" and returns false.
        /// </summary>
        public override bool SupportsScriptType(string scriptType)
        {
            switch (scriptType != null ? scriptType : "<null>")
            {
                case "NEWINDEX":
                case "NEWPROCEDURE":
                case "NEWQUERY":
                case "NEWSCRIPT":
                case "NEWTABLE":
                case "NEWTRIGGER":
                case "NEWUDF":
                case "NEWVIEW":
                    return true;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// Each supported key loads an IDS template from the resource strings; any other key,
        /// including null, is passed to the base class.
        /// </summary>
        public override string GenerateScript(string scriptType)
        {
            switch (scriptType != null ? scriptType : "<null>")
            {
                case "NEWINDEX":
                    return GetResourceValue("IDSIndex");
                case "NEWPROCEDURE":
                    return GetResourceValue("IDSProc");
                case "NEWQUERY":
                    return GetResourceValue("IDSQuery");
                case "NEWSCRIPT":
                    return GetResourceValue("IDSScript");
                case "NEWTABLE":
                    return GetResourceValue("IDSTable");
                case "NEWTRIGGER":
                    return GetResourceValue("IDSTrigger");
                case "NEWUDF":
                    return GetResourceValue("IDSUDF");
                case "NEWVIEW":
                    return GetResourceValue("IDSView");
                default:
                    break;
            }
            return base.GenerateScript(scriptType);
        }

        /// <summary>
        /// ResourceManager.GetString looks the name up for the current UI culture and returns null
        /// when no resource has that name, so a missing template reaches the caller as null.
        /// </summary>
        private static string GetResourceValue(String sName)
        {
            return global::IBM.Data.Tools.Provider.DB2.Informix.DataConstants.ResourceManager.GetString(sName);
        }
        #endregion
    }
}
