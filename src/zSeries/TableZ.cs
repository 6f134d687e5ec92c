/*
 * Provides DB2 table support for the zSeries tools provider. It builds catalog queries against
 * SYSIBM.SYSTABLES and SYSIBM.SYSCOLUMNS to list tables and their columns, and it generates ALTER
 * and DROP scripts from in-memory table models. GetAlterDDL drives script generation by calling
 * the per-part helpers in a fixed order (columns, primary key, unique keys, foreign keys, check
 * constraints, indexes, triggers, privileges) and joining their text. It shares two fields with
 * those helpers: m_alterPrefix, which it sets before any helper runs, and validationErrors, where
 * helpers append messages that make GetAlterDDL throw with the partial script. Table-type
 * filtering for both catalog queries comes from getTableTypeFilter, and literal values are
 * quote-doubled by EscapeLiteral.
 */
using System;
using System.Data;
using System.Data.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public partial class TableZ : VSTableDB2
	{
		#region Private fields
		/// <summary>
		/// Connection whose feature flags and object providers (keys, constraints, indexes,
		/// triggers, privileges) the DDL helpers consult.
		/// </summary>
		private VSConnection m_vsConnection;
		/// <summary>
		/// Text placed between generated statements; copied once from Core.StatementSeparator in
		/// the constructor.
		/// </summary>
		private string m_statementSeparator;
		/// <summary>
		/// "ALTER TABLE &lt;qualified new name&gt;" for the table being altered. GetAlterDDL sets
		/// it before calling any helper, and the column, foreign key and check constraint helpers
		/// reuse it to open another ALTER TABLE statement. While it is empty they add no
		/// separators.
		/// </summary>
		private string m_alterPrefix = "";

		/// <summary>
		/// Method identifiers passed as the first argument to VsaiDB2Trace.FncData, so each
		/// method's trace records carry its own ID plus a step number.
		/// </summary>
		private const int TABLE_G_DBOD_METHOD_ID = 645;
		private const int TABLE_GAD_METHOD_ID = 644;
		private const int TABLE_GPRS_METHOD_ID = 643;
		private const int TABLE_GACS_METHOD_ID = 642;
		private const int TABLE_GAIS_METHOD_ID = 641;
		private const int TABLE_GPS_METHOD_ID = 640;
		private const int TABLE_GPT_METHOD_ID = 639;
		private const int TABLE_GFAS_METHOD_ID = 637;
		private const int TABLE_GCCS_METHOD_ID = 636;
		private const int TABLE_GIS_METHOD_ID = 635;
		private const int TABLE_GTS_METHOD_ID = 634;
		#endregion private fields
		#region Public fields
		/// <summary>
		/// Validation messages collected during one GetAlterDDL call. They are cleared at its
		/// start, appended to by the helpers, and turned into a VSCreateDDLException if any remain.
		/// </summary>
		public string validationErrors = "";
		#endregion Public fields

		#region ctor
		public TableZ(VSConnection vsConnection) : base (vsConnection)
		{
			this.m_vsConnection = vsConnection;
			this.m_statementSeparator = Core.StatementSeparator;

		}
		#endregion ctor

		
		public override void CreateUIParamPropertyInst()
		{
		   // Uses the z-specific column property set bound to the same connection.
		   UIParamPropertiesInst = new TableColumnPropertiesZ(VsConnectionInst);
		}

		public override VSCommand GetDbObject()
		{
			// Filter text is applied in two places: the DBNAME filter goes inside the subquery on
			// raw SYSTABLES columns, and the schema, name and type filters go outside on the
			// renamed TABSCHEMA/TABNAME columns.
			string tableTypeFilter;
			string filter = null;
			string dbNameFilter;
			if(this.Filter != null)
			{
				filter = this.Filter.GetFilterString("tabschema" , "tabname");
			}
			// The type list comes from getTableTypeFilter, for example "'T', 'G', 'X', 'N'" when
			// no zOS-specific type filter is set. It is attached as either a new WHERE clause or
			// an extra AND condition, depending on whether the user filter produced any text.
			tableTypeFilter = getTableTypeFilter();
			if(filter == null || filter.Length == 0)
				filter = " WHERE TYPE IN ("+ tableTypeFilter +") ";
			else
				filter += " AND TYPE IN (" + tableTypeFilter + ") ";

			// The database name is quote-doubled before it is embedded, so a value such as O'X
			// becomes 'O''X' in the SQL.
			if(this.Filter != null && !string.IsNullOrEmpty(this.Filter.DbNameFilter))
				dbNameFilter = " WHERE DBNAME = '" + EscapeLiteral(this.Filter.DbNameFilter) + "'";
			else
				dbNameFilter = "";

			return this.GetSQLCommand("SELECT TABSCHEMA, TABNAME, TYPE, TBSPACE, REMARKS FROM " +
									"(SELECT CREATOR AS TABSCHEMA, NAME AS TABNAME, TYPE, TSNAME AS TBSPACE, REMARKS FROM SYSIBM.SYSTABLES" +
									dbNameFilter + ") AS TEMP " + filter + " ORDER BY TABNAME, TABSCHEMA" );
		}

		public override VSCommand GetDbObject(string schemaName, string uniqueName)
		{
			string filter;
			
			// Looks up one table by exact schema and name. It goes through the private overload,
			// which applies no type or database filter.
			filter = " where tabschema='" + EscapeLiteral(schemaName) + "' and tabname = '" + EscapeLiteral(uniqueName) + "'";

			return GetDbObject(filter);
		}

		public override VSCommand GetDbObjectDetails()
		{
			string filter = null;
			if(this.Filter != null)
			{
				filter = this.Filter.GetFilterString("tabschema" , "tabname");
			}
			// Returns one row per column for every table that passes the current Filter (all
			// matching tables when Filter is null).
			return this.GetSQLCommand(getDetailString(filter));
		}

		protected override void customizeVSDataTable(ref System.Data.DataTable dt)
		{
			// Fills in a COLCOUNT column set to 0 on every row, unless the base customisation or
			// the query already supplied one. The guard keeps the column from being added twice.
			if(null == dt)
				throw new ArgumentException("customizeVSDataTable");
			base.customizeVSDataTable(ref dt);
			if(dt.Columns["COLCOUNT"] != null)
				return;

			dt.Columns.Add("COLCOUNT");
			foreach(DataRow dr in dt.Rows)
			{
				dr["COLCOUNT"] = 0;
			}
		}

		protected override void customizeVSDataTableDetails(ref System.Data.DataTable dt)
		{
			// Adds an IDENTITY column of empty strings only when it is absent. The detail query in
			// getDetailString already selects IDENTITY, so for those results this step returns
			// early.
			if(null == dt)
				throw new ArgumentException("customizeVSDataTable");
			base.customizeVSDataTableDetails(ref dt);
			if(dt.Columns["IDENTITY"] != null)
				return;
			dt.Columns.Add("IDENTITY");
			foreach(DataRow dr in dt.Rows)
			{
				dr["IDENTITY"] = "";
			}
		}

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			string filter;
			// Both names must be non-empty. The error is traced to both trace sinks before the
			// ArgumentException is thrown.
			if(schemaName == null  || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2ZPROVIDER).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(TABLE_G_DBOD_METHOD_ID,1,"ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			filter = " where tabschema='" + EscapeLiteral(schemaName) + "' and tabname = '" + EscapeLiteral(uniqueName) + "'";

			// The same detail SQL that is executed is also written to the trace as step 2.
			VsaiDB2Trace.FncData(TABLE_G_DBOD_METHOD_ID,2,getDetailString(filter));
			return this.GetSQLCommand(getDetailString(filter));
		}


		private VSCommand GetDbObject(string filter)
		{
			// Catalog listing with no type or DBNAME restriction. The caller's filter must be a
			// complete clause starting with WHERE, or empty.
			return GetSQLCommand("SELECT TABSCHEMA, TABNAME, TYPE, TBSPACE, REMARKS FROM " +
									"(SELECT CREATOR AS TABSCHEMA, NAME AS TABNAME, TYPE, TSNAME AS TBSPACE, REMARKS FROM SYSIBM.SYSTABLES" +
									") AS TEMP " + filter + " ORDER BY TABNAME, TABSCHEMA");
		}
		
		private string getDetailString(string filter)
		{
			string tableTypeFilter;
			// A null filter becomes empty so that concatenation yields a query without a WHERE
			// clause.
			if(filter == null)
					filter = "";
			tableTypeFilter = getTableTypeFilter();
			// COLNO-1 makes column numbers zero-based. The same catalog DEFAULT column is exposed
			// as both GENERATED and IDENTITY, and DEFAULTVALUE as both DEFAULT and TEXT. The left
			// outer join to the sequence dependency tables supplies INCREMENT, START and CACHE
			// only for columns tied to a sequence, leaving them null otherwise. The inner join to
			// SYSTABLES restricts columns to the allowed table types, and FOR FETCH ONLY makes the
			// cursor read-only.
			return "SELECT TABSCHEMA, TABNAME, COLNO, COLNAME, TYPESCHEMA, TYPENAME, UDSCHEMA, LENGTH, LENGTH2, " + 
					" SCALE, SOURCETYPEID,  DATATYPEID, NULLS, REMARKS , GENERATED, DEFAULT, TEXT  , INCREMENT, START, CACHE, IDENTITY, ISBINARYDATA " +
					" FROM (SELECT C.TBCREATOR AS TABSCHEMA, C.TBNAME AS  TABNAME, COLNO-1 as COLNO, C.NAME AS COLNAME, TYPESCHEMA, TYPENAME, TYPESCHEMA AS UDSCHEMA, C.LENGTH AS "+
					" LENGTH, C.LENGTH2 AS LENGTH2, C.SCALE AS SCALE, SOURCETYPEID, DATATYPEID, C.NULLS AS NULLS, C.KEYSEQ, C.REMARKS AS REMARKS , " +
					" C.DEFAULTVALUE AS DEFAULT, C.DEFAULT AS GENERATED, C.DEFAULT AS IDENTITY, C.DEFAULTVALUE AS TEXT " +
					" , C.FOREIGNKEY AS ISBINARYDATA, SEQ.INCREMENT, SEQ.START, SEQ.CACHE " +
					" FROM SYSIBM.SYSCOLUMNS C LEFT " +
					" OUTER JOIN TABLE ( SELECT SQD.DCREATOR, SQD.DNAME, SQD.DCOLNAME, SQ.INCREMENT, SQ.START, SQ.CACHE " +
					" FROM   SYSIBM.SYSSEQUENCESDEP SQD, SYSIBM.SYSSEQUENCES SQ WHERE " +
					" SQ.SEQUENCEID =  SQD.BSEQUENCEID ) SEQ ON (C.TBCREATOR=SEQ.DCREATOR AND C.TBNAME=SEQ.DNAME AND C.NAME=SEQ.DCOLNAME) " +
					" JOIN SYSIBM.SYSTABLES T ON (C.TBCREATOR = T.CREATOR AND C.TBNAME = T.NAME AND T.TYPE IN ("+tableTypeFilter+")) "+
					" ) AS TEMP " +
					 filter + " ORDER BY TABSCHEMA, TABNAME, COLNO FOR FETCH ONLY ";
		}

		/// <summary>
		/// Returns the alter ddl for Tables
		/// </summary>
		/// <param name="oldObj">The actual Table</param>
		/// <param name="newObj">The changed Table</param>
		/// <returns>SQL Alter statement</returns>
		/// <exception cref="VSCreateDDLException">thrown if DDL can not be generated</exception>
		public override string GetAlterDDL(ITable oldObj, ITable newObj)
		{
			// alterSql holds an optional RENAME statement, and ddl accumulates the whole script in
			// section order.
			string alterSql = "";
			string ddl = "";
			bool hasAlterPrefix;
			validationErrors = "";
			try
			{
				Table oldTable = oldObj as Table;
				Table newTable = newObj as Table;
				// When either object is not a Table, an empty script is returned without raising
				// an error.
				if(oldTable == null || newTable == null)
					return ddl;

				// The name comparison is case-sensitive, so changing only letter case also emits a
				// RENAME. The RENAME uses the qualified old name, the bare new name, and ends with
				// a separator.
				if (String.Compare(oldTable.Name, newTable.Name, false) != 0)
				{
					alterSql = "RENAME TABLE " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(oldTable.SchemaName, oldTable.Name, null ) + " TO " + newTable.Name + "\n\r" + m_statementSeparator + "\n\r";
				}

				// The prefix uses the new name because any RENAME has already been emitted ahead
				// of it. The column, foreign key and check constraint helpers read this field, so
				// it must be set before they run.
				m_alterPrefix = "ALTER TABLE " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(newTable.SchemaName, newTable.Name, null );
				hasAlterPrefix = false;

				//Columns
				ddl = alterSql;
				// An empty result (no columns, or an exception inside the helper) adds nothing.
				string columnsString = generateAlterColumnsString(oldTable, newTable);
				if(columnsString != null && columnsString.Length != 0)
				{
					ddl += m_alterPrefix + columnsString;
					hasAlterPrefix = true;
				}

				//Primary key
				string pkString = generatePkString(oldTable, newTable);
				if(pkString != null && pkString.Length != 0)
				{
					// Only the first non-empty section among columns, primary key, unique keys,
					// foreign keys and check constraints gets the ALTER TABLE prefix. The later
					// ones follow on new lines under the same prefix.
					if(!hasAlterPrefix)
					{
						ddl += m_alterPrefix;
						hasAlterPrefix = true;
					}
					ddl = ddl + "\n\r" + pkString;
				}

				//Unique keys
				string keysString = generateUniqueKeysString(oldTable, newTable);
				if(keysString != null && keysString.Length != 0)
				{
					if(!hasAlterPrefix)
					{
						ddl += m_alterPrefix;
						hasAlterPrefix = true;
					}
					ddl = ddl + "\n\r" + keysString;
				}

				//Foreign keys
				string fkString = generateFkString(oldTable, newTable);
				if(fkString != null && fkString.Length != 0)
				{
					if(!hasAlterPrefix)
					{
						ddl += m_alterPrefix;
						hasAlterPrefix = true;
					}
					ddl = ddl + "\n\r" + fkString;
				}

				//check constraints
				string ckConstraintsString = generateCkConstraintsString(oldTable, newTable);
				if(ckConstraintsString != null && ckConstraintsString.Length != 0)
				{
					if(!hasAlterPrefix)
					{
						ddl += m_alterPrefix;
						hasAlterPrefix = true;
					}
					ddl = ddl + "\n\r" + ckConstraintsString;
				}

				//Indexes
				string indexesString = generateIndexesString(oldTable, newTable);
				// Index, trigger and privilege text is appended without the ALTER TABLE prefix.
				// Whitespace-only results are ignored because of the Trim check.
				if(indexesString != null && indexesString.Trim().Length != 0)
				{
					ddl = ddl + "\n\r" + indexesString;
				}

				//triggers
				string triggersString = generateTriggersString(oldTable, newTable);
				if(triggersString != null && triggersString.Trim().Length != 0)
				{
					ddl = ddl + "\n\r" + triggersString;
				}

				//privileges
				string privilegesString = generatePrivilegesString(oldTable, newTable);
				if(privilegesString != null && privilegesString.Trim().Length != 0)
				{
					ddl = ddl + "\n\r" + privilegesString;
				}
			}
			catch(Exception e)
			{
				// An unexpected exception stops generation but keeps the ddl built so far.
				// Collected validationErrors still cause a throw below.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GAD_METHOD_ID,1,e.Message);
			}
			if(validationErrors != null && validationErrors.Length != 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, validationErrors);
				VsaiDB2Trace.FncData(TABLE_GAD_METHOD_ID,2,validationErrors);
				// The exception carries both the messages and the partial script, so callers can
				// show what was generated.
				throw new VSCreateDDLException(validationErrors, ddl );
			}
			VsaiDB2Trace.FncData(TABLE_GAD_METHOD_ID,3,ddl);
			return ddl;
		}

		private string generatePrivilegesString(Table origTable , Table curTable)
		{
			string str = "";
			try
			{
				// Privileges are compared only when both lists exist and the current list is
				// non-empty. The privilege provider builds the GRANT/REVOKE text from the old and
				// new lists.
				if(origTable.ListOfPrivileges != null
					&& curTable.ListOfPrivileges != null
					&& curTable.ListOfPrivileges.Count > 0)
				{
					VSPrivilege compObj = m_vsConnection.PrivilegeTableObjectProvider;
					if(compObj != null)
					{
						str += compObj.GetGrantRevokeStatement(origTable.ListOfPrivileges, curTable.ListOfPrivileges, curTable);
					}
				}
			}
			catch(VSCreateDDLException e)
			{
				if(e.Message != null && e.Message.Length != 0)
				{
					// A localized heading line precedes the provider's message. The provider's
					// partial DDL is still appended to the output.
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
					validationErrors = validationErrors + e.Message + "\r\n";
					str += e.DDL;
					VsaiDB2Trace.FncData(TABLE_GPRS_METHOD_ID,1,validationErrors);
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GPRS_METHOD_ID,2,e.Message);
			}
			VsaiDB2Trace.FncData(TABLE_GPRS_METHOD_ID,3,str);
			return str;
		}

		private string generateAlterColumnsString(Table origTable, Table curTable)
		{
			string colStr = "";
			string str = "";
			string errorString;
			try
			{
				// With either column list null or empty, no column DDL is produced.
				if(curTable.ListOfColumns == null || curTable.ListOfColumns.Count == 0
					|| origTable.ListOfColumns == null || origTable.ListOfColumns.Count == 0)
					return colStr;

				errorString = "";
				// This flag decides whether SET DATA TYPE text uses the full data type options
				// when the AlterColumnType feature is available.
				bool fullDataType = m_vsConnection.IsFeatureSupported(ProviderFeature.AlterColumnTypeOptions);
				int addCount = 0;
				// For each current column, colStr holds that column's fragment; it is appended to
				// str with a trailing " \r\n" and then reset at the end of the iteration.
				foreach(object key in curTable.ListOfColumns.Keys)
				{
					Column curCol = (Column)curTable.ListOfColumns[key];
					if(curCol == null)
						continue;

					// For NEW columns, the first ADD continues the ALTER TABLE prefix written by
					// GetAlterDDL. Each later ADD starts a new statement with a separator and the
					// prefix, so three new columns yield one ADD under the caller's prefix and two
					// separated "ALTER TABLE … ADD COLUMN" statements.
					if(string.Compare(curCol.ActionFlag, ServerCore.ACTION_FLAG.NEW.ToString(), false) == 0)
					{
						colStr = "";
						if(addCount > 0 && !string.IsNullOrEmpty(m_alterPrefix))
							colStr = colStr + m_statementSeparator + "\r\n" + m_alterPrefix;
						colStr += " ADD COLUMN ";
						// GetColumnDDL reports problems through errorString. These are moved into
						// validationErrors at the end of the iteration.
						colStr += curCol.GetColumnDDL(m_vsConnection, ref errorString);
						addCount++;
					}
					else if(string.Compare(curCol.ActionFlag, ServerCore.ACTION_FLAG.DELETED.ToString(), false) != 0
						&& string.Compare(curCol.ActionFlag, ServerCore.ACTION_FLAG.MODIFIED.ToString(), false) == 0)
					{
						int curIndex = -1;
						// The index returned by ContainsMatch is then used as a key: the original
						// column is the entry whose key equals curIndex. When no match is found,
						// no ALTER text is built.
						Core.ContainsMatch(origTable.ListOfColumns, curCol, out curIndex);
						Column origCol = null;
						if(curIndex >= 0)
							origCol = origTable.ListOfColumns.GetByIndex(origTable.ListOfColumns.IndexOfKey(curIndex)) as Column;
						if(origCol != null)
						{
							if(m_vsConnection.IsFeatureSupported(ProviderFeature.AlterColumnType))
							{
								// Either a trimmed type-name difference or a length difference
								// triggers SET DATA TYPE. For example, VARCHAR(10) changed to
								// VARCHAR(20) emits "ALTER COLUMN <name> SET DATA TYPE …".
								if(string.Compare(origCol.TypeName.Trim(), curCol.TypeName.Trim(), false) != 0
									|| origCol.Length != curCol.Length)
								{
									colStr = " ALTER COLUMN ";
									colStr = colStr + curCol.Name + " SET DATA TYPE ";
									colStr += curCol.GetDataTypeString(m_vsConnection, fullDataType);
								}
							}
							else
							{
								// Without general type alteration, only a length change on
								// VARCHAR, CHAR or CHARACTER produces SET DATA TYPE, using the
								// short type string (fullDataType false).
								string typeName = curCol.TypeName.Trim();
								if(origCol.Length != curCol.Length
									&& (typeName.Equals(VSDataType.SQL_TYPE_VARCHAR)
									|| typeName.Equals(VSDataType.SQL_TYPE_CHAR)
									|| typeName.Equals(VSDataType.SQL_TYPE_CHARACTER)))
								{
									colStr = " ALTER COLUMN ";
									colStr = colStr + curCol.Name + " SET DATA TYPE ";
									colStr += curCol.GetDataTypeString(m_vsConnection, false);
								}
							}

							// If identity settings changed, they follow any SET DATA TYPE text built
							// above for the same column, in an ALTER TABLE statement of their own.
							if(m_vsConnection.IsFeatureSupported(ProviderFeature.IdentityAlter))
							{
								string identityStr = GetAlterIdentityString(origCol, curCol);
								if(identityStr != null && identityStr.Length != 0)
								{
									// The separator and a fresh prefix are added only when a SET
									// DATA TYPE fragment for this column comes first.
									if(colStr.Length != 0 && !string.IsNullOrEmpty(m_alterPrefix))
										colStr = colStr + " \r\n" + m_statementSeparator + "\r\n" + m_alterPrefix;
									colStr += " ALTER COLUMN ";
									colStr = colStr + curCol.Name + " SET GENERATED ALWAYS ";
									colStr += identityStr;
								}
							}
						}
					}

					if(colStr != null && colStr.Length != 0)
						str = str + colStr + " \r\n";
					if(errorString != null && errorString.Length != 0)
					{
						// Each column's error text is added on its own line and then cleared, so
						// errors are not repeated for the next column.
						validationErrors = validationErrors + errorString + "\r\n";
						VsaiDB2Trace.FncData(TABLE_GACS_METHOD_ID,1,validationErrors);
					}
					errorString = "";
					colStr = "";
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GACS_METHOD_ID,2,e.Message);
			}
			VsaiDB2Trace.FncData(TABLE_GACS_METHOD_ID,3,str);
			return str;
		}

		public string GetAlterIdentityString(Column origCol, Column curCol )
		{
			string curStr = "";

			try
			{
				// Identity changes are emitted only when the column was and still is an identity
				// column. A switch into or out of identity yields an empty string.
				if(origCol.GetIdentityValue() == curCol.GetIdentityValue() && curCol.GetIdentityValue())
				{
					// Worked example: original start 1, increment 1, current start 100, increment
					// 5 yields " RESTART WITH 100 SET INCREMENT BY 5".
					if(origCol.GetStartWith() != curCol.GetStartWith())
						curStr += " RESTART WITH " + curCol.GetStartWith();
					if(origCol.GetIncrement() != curCol.GetIncrement())
						curStr += " SET INCREMENT BY " + curCol.GetIncrement();
					// Turning caching off takes precedence. Otherwise a change in cache size
					// yields SET CACHE with the new size.
					if(origCol.GetCache() && !curCol.GetCache())
						curStr += " SET NO CACHE ";
					else if(origCol.GetCacheSize() != curCol.GetCacheSize())
						curStr += " SET CACHE " + curCol.GetCacheSize();
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GAIS_METHOD_ID,1,e.Message);
			}
			VsaiDB2Trace.FncData(TABLE_GAIS_METHOD_ID,2,curStr);
			return curStr;

		}

		private string generatePkString(Table origTable , Table curTable)
		{
			string str = "";
			try
			{
				VSPrimaryKey compObj = m_vsConnection.PrimaryKeysObjectProvider;
				// The primary key provider is called only when comparePartOfTable reports a
				// difference in name, column count or column names.
				if(compObj != null && comparePartOfTable(origTable.PrimaryKey , curTable.PrimaryKey))
				{
					str += compObj.GetAlterDDL(origTable.PrimaryKey, curTable.PrimaryKey);
				}
			}
			catch(VSCreateDDLException e)
			{
				if(e.Message != null && e.Message.Length != 0)
				{
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIMARY_KEY_DEF") + "\r\n";
					validationErrors = validationErrors + e.Message + "\r\n";
					// On a provider validation error, the provider's partial DDL is appended after
					// ", ", and a localized heading plus the message go to validationErrors.
					str = str + ", " + e.DDL;
					VsaiDB2Trace.FncData(TABLE_GPS_METHOD_ID,1,e.Message);
				}
	
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GPS_METHOD_ID,2,e.Message);
			}
			VsaiDB2Trace.FncData(TABLE_GPS_METHOD_ID,3,str);
			return str;	
			
		}

		private bool comparePartOfTable(Core origTableObj, Core curTableObj)
		{
			bool hasChanged = false;
			try
			{ 
				ColumnsCore origTable = origTableObj as ColumnsCore;
				ColumnsCore curTable = curTableObj as ColumnsCore;
				// If neither object is a ColumnsCore, the parts count as unchanged. If only one
				// is, they count as changed.
				if(origTable == null && curTable == null)
					return false;
				if(origTable == null || curTable == null)
					return true;
				if(string.Compare(origTableObj.Name, curTableObj.Name, false) != 0)
					return true;
				if(origTable.ListOfColumns.Count != curTable.ListOfColumns.Count)
					return true;

				Core origColObj;
				Core curColObj;

				// Columns are matched by key. Keys whose entry is missing or not a Core on either
				// side are skipped, so only a name difference at a shared key returns true here.
				foreach(object key in curTable.ListOfColumns.Keys)
				{
					origColObj = origTable.ListOfColumns[key] as Core;
					curColObj = curTable.ListOfColumns[key] as Core;
					if(origColObj == null || curColObj == null)
						continue;
					if(string.Compare(origColObj.Name, curColObj.Name, false) != 0)
						return true;
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GPT_METHOD_ID,1,e.Message);
			}
			// Reaching this point, including after a caught exception, returns hasChanged, which
			// is still false.
			VsaiDB2Trace.FncData(TABLE_GPT_METHOD_ID,2,hasChanged.ToString());
			return hasChanged;
		}

		private string generateFkString(Table origTable , Table curTable)
		{
			string str = "";
			string fkeyDDL = "";
			string errors = "";
			try
			{
				// With no current foreign keys, no foreign key text is produced.
				if(curTable.ListOfForeignKeys != null && curTable.ListOfForeignKeys.Count != 0)
				{
					VSForeignKey compObj = m_vsConnection.ForeignKeysObjectProvider;
					int addCount = 0, dropCount = 0;
					foreach(object key in curTable.ListOfForeignKeys.Keys)
					{
						try
						{
							fkeyDDL = "";
							ForeignKey foreignKey = curTable.ListOfForeignKeys[key] as ForeignKey;
							if(compObj == null || foreignKey == null)
								continue;

							ForeignKey forKey = null;
							// Only MODIFIED keys are looked up in the original list. Here the
							// match index is treated as one-based, hence curIndex - 1. For any
							// other flag the provider receives a null original.
							if(foreignKey.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString())
							{
								int curIndex = -1;
								if(Core.ContainsMatch(origTable.ListOfForeignKeys, foreignKey.Key, out curIndex) && curIndex >= 0)
									forKey = origTable.ListOfForeignKeys.GetByIndex(curIndex - 1) as ForeignKey;
							}
							fkeyDDL += compObj.GetAlterDDL(forKey, foreignKey);
							// Keys that yield only whitespace are skipped and do not affect the
							// separator counters.
							if(fkeyDDL == null || fkeyDDL.Trim().Length == 0)
								continue;

							// After the first ADD or DROP fragment, each further fragment opens a
							// new ALTER TABLE statement. Fragments starting with neither " ADD "
							// nor "DROP" do not increment the counters.
							if((addCount > 0 || dropCount > 0) && !string.IsNullOrEmpty(m_alterPrefix))
								str = str + m_statementSeparator + "\r\n" + m_alterPrefix + " ";
							if(fkeyDDL.StartsWith(" ADD "))
								addCount++;
							if(fkeyDDL.StartsWith("DROP"))
								dropCount++;
							str += fkeyDDL;
						}
						catch(VSCreateDDLException e)
						{
							if(e.Message != null && e.Message.Length != 0)
							{
								errors = errors + e.Message + "\r\n";
								// A failure on one key does not stop the loop. Its partial DDL is
								// appended with ", ", and its message is collected.
								str = str + e.DDL + ", ";
								VsaiDB2Trace.FncData(TABLE_GFAS_METHOD_ID,1,errors);
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GFAS_METHOD_ID,2,e.Message);
			}
			if(errors != null && errors.Length != 0)
			{
				// Collected key errors go into validationErrors once, under a localized heading,
				// after all keys are processed.
				validationErrors = validationErrors + CNLS.loadString("USER_ERROR_FOREIGN_KEY_DEF") + "\r\n";
				validationErrors = validationErrors + errors + "\r\n";
				VsaiDB2Trace.FncData(TABLE_GFAS_METHOD_ID,3,validationErrors);
			}
			VsaiDB2Trace.FncData(TABLE_GFAS_METHOD_ID,4,str);
			return str;
		}

		private string generateCkConstraintsString(Table origTable , Table curTable)
		{
			string str = "";
			string checkDDL = "";
			string errors = "";
			try
			{
				// Same flow as generateFkString, applied to check constraints.
				if(curTable.ListOfConstraints != null && curTable.ListOfConstraints.Count != 0)
				{
					VSConstraint compObj = m_vsConnection.ConstraintsObjectProvider;
					int addCount = 0, dropCount = 0;
					foreach(object key in curTable.ListOfConstraints.Keys)
					{
						try
						{
							checkDDL = "";
							CheckConstraint constraint = curTable.ListOfConstraints[key] as CheckConstraint;
							if(compObj == null || constraint == null)
								continue;

							// Each constraint's Parent is set to its table (current or original)
							// before the provider generates DDL from it.
							constraint.Parent = curTable;
							CheckConstraint origCon = null;
							if(constraint.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString())
							{
								int curIndex = -1;
								if(Core.ContainsMatch(origTable.ListOfConstraints, constraint.Key, out curIndex) && curIndex >= 0)
								{
									// As for foreign keys, the match index is taken as one-based.
									origCon = origTable.ListOfConstraints.GetByIndex(curIndex - 1) as CheckConstraint;
									if(origCon != null)
										origCon.Parent = origTable;
								}
							}
							checkDDL += compObj.GetAlterDDL(origCon, constraint);
							if(checkDDL == null || checkDDL.Trim().Length == 0)
								continue;

							// The first ADD or DROP fragment continues the caller's ALTER TABLE.
							// Later ones start new statements with the separator and prefix.
							if((addCount > 0 || dropCount > 0) && !string.IsNullOrEmpty(m_alterPrefix))
								str = str + m_statementSeparator + "\r\n" + m_alterPrefix + " ";
							if(checkDDL.StartsWith(" ADD "))
								addCount++;
							if(checkDDL.StartsWith("DROP"))
								dropCount++;
							str += checkDDL;
						}
						catch(VSCreateDDLException e)
						{
							if(e.Message != null && e.Message.Length != 0)
							{
								errors = errors + e.Message + "\r\n";
								str = str + e.DDL + ", ";
								VsaiDB2Trace.FncData(TABLE_GCCS_METHOD_ID,4,errors);
							}
						}
					}
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GCCS_METHOD_ID,1,e.Message);
			}
			if(errors != null && errors.Length != 0)
			{
				// The heading and all collected constraint errors are appended to validationErrors
				// once.
				validationErrors = validationErrors + CNLS.loadString("USER_ERROR_CHECK_CONSTRAINT_DEF") + "\r\n";
				validationErrors = validationErrors + errors + "\r\n";
				VsaiDB2Trace.FncData(TABLE_GCCS_METHOD_ID,2,validationErrors);
			}
			VsaiDB2Trace.FncData(TABLE_GCCS_METHOD_ID,3,str);
			return str;
		}

		private string generateIndexesString(Table origTable , Table curTable)
		{
			VSIndex compObj;
			string str = "";

			try
			{
				// Only the current index list is passed. The index provider builds the statements
				// from it alone.
				if(curTable.ListOfIndexes != null && curTable.ListOfIndexes.Count > 0)
				{
					compObj = m_vsConnection.IndexObjectProvider;
					if(compObj != null)
						str += compObj.GenerateAlterStatement(curTable.ListOfIndexes);
				}
			}	
			catch(VSCreateDDLException e)
			{
				if(e.Message != null && e.Message.Length != 0)
				{
					// Index validation messages are added without a localized heading, and the
					// partial DDL is kept.
					validationErrors = validationErrors + e.Message + "\r\n";
					str += e.DDL ;
					VsaiDB2Trace.FncData(TABLE_GIS_METHOD_ID,1,validationErrors);
				}
	
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GIS_METHOD_ID,2,e.Message);
			}
			VsaiDB2Trace.FncData(TABLE_GIS_METHOD_ID,3,str);
			return str;
		}

		private string generateTriggersString(Table origTable , Table curTable)
		{
			VSTrigger compObj;
			string str = "";

			try
			{
				compObj = m_vsConnection.TriggerObjectProvider;
				if(compObj != null)
					str += compObj.GenerateAlterStatement(origTable.ListOfTriggers, curTable.ListOfTriggers);
			}	
			catch(VSCreateDDLException e)
			{
				if(e.Message != null && e.Message.Length != 0)
				{
					validationErrors = validationErrors + e.Message + "\r\n";
					str = str + e.DDL;
					VsaiDB2Trace.FncData(TABLE_GTS_METHOD_ID,1,validationErrors);
				}
	
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2PROVIDER).TraceError, e.Message);
				VsaiDB2Trace.FncData(TABLE_GTS_METHOD_ID,2,e.Message);
			}
			VsaiDB2Trace.FncData(TABLE_GTS_METHOD_ID,3,str);
			return str;
		}

		public override string GetDropSource(ITable obj)
		{
			// A null table is rejected. A table whose parent is not a DataConn with a connection
			// gets a drop script built from an empty string.
			if(obj == null)
				throw new ArgumentException("GetDropSource");

			ITable table = obj;
			string dropSrcStr = "";

			DataConn origin = table.Parent as DataConn;
			if(origin == null || origin.VsConnInst == null)
				return VSProviderUtil.GenerateDrop(dropSrcStr);

			#region for indexes
			// Index drop statements come first and are followed by one separator, but only if any
			// text was produced.
			if(origin.VsConnInst.IsFeatureSupported(ProviderFeature.Index))
			{
				VSIndex compObj = origin.VsConnInst.IndexObjectProvider;
				if(compObj != null)
				{
					if(table.ListOfIndexes != null && table.ListOfIndexes.Count > 0)
					{
						foreach(IIndex index in table.ListOfIndexes)
						{
							dropSrcStr += compObj.GetDropSource(index);
						}
						if(dropSrcStr != null && dropSrcStr.Length != 0)
							dropSrcStr = dropSrcStr + "\r\n" + Core.StatementSeparator + "\r\n";
					}
				}
			}
			#endregion for indexes
			#region for triggers
			// Trigger drops follow. A separator is added whenever the table has triggers, even if
			// the provider returned no text.
			if (origin.VsConnInst.IsFeatureSupported(ProviderFeature.Trigger))
			{
				VSTrigger compObj = origin.VsConnInst.TriggerObjectProvider;
				if(compObj != null)
				{
					if(table.ListOfTriggers != null && table.ListOfTriggers.Count > 0)
					{
						foreach(ITrigger trigger in table.ListOfTriggers)
						{
							dropSrcStr += compObj.GetDropSource(trigger);
						}
						dropSrcStr = dropSrcStr + "\r\n" + Core.StatementSeparator + "\r\n";
					}
				}
			}
			#endregion for triggers

			// The DROP TABLE and COMMIT lines are written as SQL comments ("--") and separated
			// like statements. The assembled text is passed to GenerateDrop.
			dropSrcStr = dropSrcStr + "-- DROP TABLE " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(table.SchemaName, table.Name, null );
			dropSrcStr = dropSrcStr + "\r\n" + Core.StatementSeparator + "\r\n-- COMMIT\r\n" + Core.StatementSeparator + "\r\n";
			return VSProviderUtil.GenerateDrop(dropSrcStr);
		}

		#region Helper
		
		public override bool GetIdentityValue(string str)
		{
			 // Case-insensitive, so "I" and "i" both return true. Any other value, including null,
			 // returns false.
			 if(string.Compare(str, "I", true) == 0)
				 return true;
			 return false; 
		}

		public string getTableTypeFilter()
		{
			// Used whenever no filter is set, its TableTypesFilter is null, or the text has no
			// "(zOS)" marker.
			string defaultFilter = "'T', 'G', 'X', 'N'";
			string typeFilter;
			string strReturn;
			int zosIndex, start, end, comma, pos;
			bool found;

			typeFilter = Filter != null ? Filter.TableTypesFilter : null;
			if(typeFilter == null)
				return defaultFilter;

			zosIndex = typeFilter.IndexOf("(zOS)");
			if(zosIndex == -1)
				return defaultFilter;

			start = 0;
			// Finds the last ")" that appears before the "(zOS)" marker. The search always ends,
			// because the marker itself contains a ")" at or past zosIndex.
			end = typeFilter.IndexOf(")", 0);
			if(end > -1)
			{
				found = false;
				while(!found)
				{
					if(end >= zosIndex)
						found = true;
					else
					{
						start = end;
						end = typeFilter.IndexOf(")", end + 1);
					}
				}
				// If an earlier group exists, the start skips its ")" and the one character after
				// it.
				if(start > 0)
					start += 2;
			}

			// Worked example: "A,B(LUW),T,G(zOS)" has zosIndex 12. The first ")" is at 7, so start
			// becomes 9, and the substring is "T,G".
			typeFilter = typeFilter.Substring(start, zosIndex - start);
			strReturn = "";
			pos = 0;
			// Each comma-separated item is quoted verbatim, without trimming. "T,G" becomes "'T',
			// 'G'", and the final TrimEnd removes any trailing comma or space.
			while(pos < typeFilter.Length)
			{
				comma = typeFilter.IndexOf(',', pos);
				if(comma <= -1)
				{
					strReturn = strReturn + "'" + typeFilter.Substring(pos) + "'";
					pos = typeFilter.Length;
				}
				else
				{
					strReturn = strReturn + "'" + typeFilter.Substring(pos, comma - pos) + "', ";
					pos = comma + 1;
				}
			}
			return strReturn.TrimEnd(',', ' ');
		}

		private static string EscapeLiteral(string value)
		{
			// Null passes through. Otherwise every single quote is doubled for use inside a SQL
			// string literal.
			if(value == null)
				return null;
			return value.Replace("'", "''");
		}
		#endregion
	}

}
