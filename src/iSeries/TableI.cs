using System;
using System.Collections;
using System.Data;
using System.Data.Common;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	/// <summary>
	/// For iSeries Table object provider.
	/// </summary>
	public partial class TableI : VSTableDB2
	{
		private VSConnection  vsConn;
		public String StatementSeparator;
		public string validationErrors = "";

		public TableI(VSConnection vsConnection) : base(vsConnection)
		{
			vsConn = vsConnection;
			StatementSeparator = Core.StatementSeparator;
			this.UIColumnMaxLength = 30;
			this.UIMaxLength = 128;
		}
    
		/// <summary>
		/// Creates the UIParamPropertiesInst
		/// </summary>
		public override void CreateUIParamPropertyInst()
		{
			UIParamPropertiesInst = new TableColumnPropertiesI(base.VsConnectionInst);
		}

		/// <summary>
		/// Doubles the single quotes of a value that is placed inside a SQL string literal.
		/// </summary>
		/// <param name="value">Value</param>
		/// <returns>Escaped value</returns>
		private static String EscapeSqlLiteral(String value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Get a list of tables.
		/// </summary>
		/// <returns>SQL command that lists tables</returns>      
		public override VSCommand GetDbObject()
		{      
			String strTableTypes = null;
			String strFilter = null;
			VSFilter objectFilter = new VSFilter(this);

			// GetFilterString is expected to return a clause that starts with WHERE, because the
			// type condition is appended with "and".
			if (Filter != null)
			{
				strFilter = objectFilter.GetFilterString("TABLE_SCHEMA", "TABLE_NAME");
			}

			strTableTypes = getTableTypeFilter();

			if (strFilter == null || strFilter.Length == 0)
			{
				// With no user filter, only the table type restricts the list.
				strFilter = " WHERE TABLE_TYPE IN (" + strTableTypes + ") ";
			}
			else
			{
				strFilter = strFilter + " and TABLE_TYPE IN (" + strTableTypes + ") ";
			}

			VSCommand cmd = GetSQLCommand("SELECT RTRIM(TABLE_SCHEMA) as TABSCHEMA, RTRIM(TABLE_NAME) as TABNAME, TABLE_TYPE AS TYPE, LONG_COMMENT AS REMARKS FROM QSYS2.SYSTABLES " + strFilter + " ORDER BY TABNAME, TABSCHEMA");
			return cmd;      
		}//GetDbObject  

		/// <summary>
		/// Get a table with the specified name.
		/// </summary>
		/// <param name="uniqueName">Nname of the table</param>
		/// <returns>SQL command that returns a table by the unique name</returns>   
		public override VSCommand GetDbObject(String schemaName, String uniqueName)
		{
			String strFilter = " where TABLE_SCHEMA='" + EscapeSqlLiteral(schemaName) + "'" +
				"and TABLE_NAME = '" + EscapeSqlLiteral(uniqueName) + "'";

			return GetDBObj(strFilter);      
		}

		/// <summary>
		/// gets the tabel with the filter
		/// </summary>
		/// <param name="strFilter">filter</param>
		/// <returns>SQLCommand</returns>
		private VSCommand GetDBObj(String strFilter)
		{
			VSCommand cmd = GetSQLCommand("SELECT RTRIM(TABLE_SCHEMA) as TABSCHEMA, RTRIM(TABLE_NAME) as TABNAME, TABLE_TYPE AS TYPE, LONG_COMMENT AS REMARKS FROM QSYS2.SYSTABLES " + strFilter + " ORDER BY TABNAME, TABSCHEMA");
			return cmd;      
		}

		/// <summary>
		/// Gets the SQLCommand to get details about a specific table.
		/// </summary>
		/// <param name="schemaName">Nname of the schema</param>
		/// <param name="uniqueName">Nname of the table</param>
		/// <returns>SQLCommand</returns>   
		public override VSCommand GetDbObjectDetails(String schemaName, String uniqueName)
		{
			String strFilter = null;

			// Both names are required, because the query would otherwise match nothing or
			// everything.
			if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Table).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(532, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}

			strFilter = " where tabschema='" + EscapeSqlLiteral(schemaName) + "' and tabname = '" + EscapeSqlLiteral(uniqueName) + "'";
			return GetSQLCommand(GetDbObjectDetailsSQL(strFilter));
		}

		/// <summary>
		/// Return details for a table.
		/// </summary>
		/// <returns>VSCommand object</returns>   
		public override VSCommand GetDbObjectDetails()
		{      
			String strFilter = Filter != null ? Filter.GetFilterString("tabschema", "tabname") : null;
			return GetSQLCommand(GetDbObjectDetailsSQL(strFilter));      
		}

		/// <summary>
		/// Creates the SQL that will be used to get the details.
		/// </summary>
		/// <param name="strFilter">Filter</param>
		/// <returns>SQL that will be used to get the details</returns>
		private String GetDbObjectDetailsSQL(String strFilter)
		{
			String strTableTypes = getTableTypeFilter(); //i5/OS table types.			
			String strPKFilter;
			String strPKSeq;

			if (strFilter == null)
			{
				strFilter = "";
			}
			
			// The primary key column is only computed when a filter narrows the rows. Otherwise
			// KEYSEQ is missing from the result and customizeVSDataTableDetails adds it with 0.
			if (strFilter.Trim().Length > 0)
			{
				// The subquery reads the constraint catalogs through alias a, so the filter's
				// column names are rewritten to that alias. The rest of the filter text is kept as
				// it is.
				strPKFilter = strFilter.Replace("tabschema", "a.TABLE_SCHEMA");
				strPKFilter = strPKFilter.Replace("tabname", "a.TABLE_NAME");

				// Yields '1' for columns that belong to a PRIMARY KEY constraint and NULL for all
				// others. The correlated COLNAME refers to the outer TEMP row.
				strPKSeq = " CASE WHEN (select count(1) from syscstcol a, syscst b " + strPKFilter +
					"and a.column_name = COLNAME  and b.constraint_name = a.constraint_name and b.table_name = a.table_name and b.table_schema = a.table_schema " +
					" and a.constraint_name = b.constraint_name and b.constraint_type = 'PRIMARY KEY') > 0 THEN '1' END AS KEYSEQ, ";
			}
			else
			{
				strPKSeq = "";
			}

			// DISTINCT is needed because the SQLCOLUMNS outer join can match a column more than
			// once. The filter is applied to the derived table, so it must use the TEMP aliases
			// tabschema and tabname.
			return "SELECT distinct TABSCHEMA, TABNAME, COLNAME, TYPENAME, LENGTH, UDSCHEMA, UDTYPE, SOURCETYPE, " +
                " SCALE, NULLS, REMARKS, ORDINAL_POSITION, " +
				strPKSeq + 
				"GENERATED, DEFAULT, TEXT, INCREMENT, START, CACHE, IDENTITY, ISBINARYDATA " +
				"FROM " +
				" (SELECT C.TABLE_SCHEMA AS TABSCHEMA, C.TABLE_NAME AS TABNAME, C.COLUMN_NAME AS COLNAME, " +
				" C.DATA_TYPE AS TYPENAME, C.LENGTH AS LENGTH, " +
				" C.USER_DEFINED_TYPE_SCHEMA AS UDSCHEMA, C.USER_DEFINED_TYPE_NAME AS UDTYPE, TYPES.SOURCE_TYPE AS SOURCETYPE, C.NUMERIC_SCALE AS SCALE, C.IS_NULLABLE AS NULLS, C.LONG_COMMENT AS REMARKS, " +
				"C.ORDINAL_POSITION , " +
				"C.COLUMN_DEFAULT AS DEFAULT, " +
				"C.HAS_DEFAULT AS GENERATED, " +
				"C.COLUMN_DEFAULT AS TEXT , " +
				"C.IDENTITY_INCREMENT AS INCREMENT, " +
				"C.IDENTITY_START AS START, " +
				"C.IDENTITY_CACHE AS CACHE, " +
				"C.IS_IDENTITY AS IDENTITY, " +
    			"SQLCOLS.DATA_TYPE AS ISBINARYDATA " +
				"FROM QSYS2.SYSCOLUMNS C JOIN QSYS2.SYSTABLES T ON " +
				" (C.TABLE_SCHEMA = T.TABLE_SCHEMA AND " +
				"  C.TABLE_NAME = T.TABLE_NAME AND " +
				"  T.TYPE IN (" + strTableTypes +")) " +
				"LEFT OUTER JOIN QSYS2.SYSTYPES TYPES " +
				"ON ( C.USER_DEFINED_TYPE_SCHEMA = TYPES.USER_DEFINED_TYPE_SCHEMA AND C.USER_DEFINED_TYPE_NAME = TYPES.USER_DEFINED_TYPE_NAME) " +
				"LEFT OUTER JOIN SYSIBM.SQLCOLUMNS SQLCOLS " +
				"ON  (C.TABLE_SCHEMA = SQLCOLS.TABLE_SCHEM AND " +
				"  C.TABLE_NAME = SQLCOLS.TABLE_NAME AND " +
				"  C.COLUMN_NAME = SQLCOLS.COLUMN_NAME)) AS TEMP " +				
				strFilter + " ORDER BY TABSCHEMA, TABNAME, ORDINAL_POSITION ";
		}

		/// <summary>
		///  Customizes the data table
		/// </summary>
		/// <param name="dt">DataTable to customize</param>
		protected override void customizeVSDataTable(ref DataTable dt)
		{
			if (dt == null)
				throw new ArgumentException("customizeVSDataTable");

			base.customizeVSDataTable(ref dt);

			// The shared table UI expects these columns. Providers that do not supply them get
			// empty or zero defaults.
			if (dt.Columns["TBSPACE"] == null)
			{
				dt.Columns.Add("TBSPACE");

				foreach (DataRow oRow in dt.Rows)
					oRow["TBSPACE"] = "";
			}
            
			//Add the colower column to hold the number of columns in the table. This will not be the actual number of columns in the table.
			if (dt.Columns["COLCOUNT"] == null)
			{
				dt.Columns.Add("COLCOUNT");

				foreach (DataRow oRow in dt.Rows)
					oRow["COLCOUNT"] = 0;
			}
		}

		 
		/// <summary>
		/// Customizes the data table of the table details.
		/// </summary>
		/// <param name="dt">DataTable to customize</param>
		protected override void customizeVSDataTableDetails(ref DataTable dt)
		{
			if (dt == null)
				throw new ArgumentException("customizeVSDataTableDetails");

			base.customizeVSDataTableDetails(ref dt);

			if (dt.Columns["COLNO"] == null)
			{
				dt.Columns.Add("COLNO");

				foreach (DataRow dr in dt.Rows)
				{
					// When the ORDINAL_POSITION column is absent, the catch puts 0 in COLNO.
					try
					{
						dr["COLNO"] = dr["ORDINAL_POSITION"];
					}
					catch
					{ //Just set to 0
						dr["COLNO"] = 0;
					}
				}
			}

			if (dt.Columns["KEYSEQ"] == null)
			{
				dt.Columns.Add("KEYSEQ");

				foreach (DataRow dr in dt.Rows)
					dr["KEYSEQ"] = 0;
			}

			if (dt.Columns["IDENTITY"] == null)
			{
				dt.Columns.Add("IDENTITY");

				foreach (DataRow dr in dt.Rows)
					dr["IDENTITY"] = 0;
			}

			if (dt.Columns["SCALE"] == null)
			{
				dt.Columns.Add("SCALE");

				foreach (DataRow dr in dt.Rows)
					dr["SCALE"] = 0;
			}			            
		}
		
		/// <summary> 
		///  Alter an Object 
		/// </summary>
		/// <param name="oldObj">The original table</param>
		/// <param name="newObj">The edited table</param>
		/// <returns>string alter statement</returns>
		public override String GetAlterDDL(ITable oldObj, ITable newObj)
		{
			string strRename = "";
			string strAlter = "";
			string strAlterTable, strColumns, strColDDL, strPKeys, strUniqueKeys, strFKeys, strChecks, strIndexes, strTriggers, strPrivileges;
			bool isAlterTableAdded;

			validationErrors  = "";

			try
			{
				Table iOldTbl = oldObj as Table;
				Table iNewTbl = newObj as Table;

				if (iOldTbl == null || iNewTbl == null)
				{
					return strAlter;
				}

				//Table heading
				if (string.Compare(iOldTbl.Name, iNewTbl.Name, false) != 0)
				{
					strRename = "RENAME TABLE " + NameFormatter.FormatQualifiedName(iOldTbl.SchemaName, iOldTbl.Name, null) + 
						" TO " + iNewTbl.Name + "\n\r" + StatementSeparator + "\n\r";
				}

				// One "ALTER TABLE" heading is shared by the column, key and check clauses.
				// isAlterTableAdded makes sure it is written only once.
				strAlterTable = "ALTER TABLE " + NameFormatter.FormatQualifiedName(iNewTbl.SchemaName, iNewTbl.Name, null);
				isAlterTableAdded = false;

				//Columns
				strColumns = Columns(iOldTbl, iNewTbl);
				strColDDL = "";
				if (strColumns != null && strColumns.Length > 0)
				{
					strColDDL = strAlterTable + strColumns;
					isAlterTableAdded = true;
				}

				strAlter = strRename;
				if (strColDDL.Length > 0)
				{
					strAlter += strColDDL;
				}

				//Primary key
				strPKeys = PrimaryKeys(iOldTbl, iNewTbl);
				if (strPKeys != null && strPKeys.Length > 0)
				{
					if (!isAlterTableAdded)
					{
						// The primary key provider may return complete statements that already
						// start with their own separator and ALTER TABLE. In that case a second
						// heading would leave a dangling ALTER TABLE.
						if (!strPKeys.StartsWith("\r\n" + StatementSeparator + "\r\nALTER TABLE"))
						{
							strAlter += strAlterTable;
						}
						isAlterTableAdded = true;
					}
					strAlter = strAlter + "\n\r" + strPKeys;
				}

				//Unique keys
				strUniqueKeys = UniqueKeys(iOldTbl, iNewTbl);
				if (strUniqueKeys != null && strUniqueKeys.Length > 0)
				{
					if (!isAlterTableAdded)
					{
						strAlter += strAlterTable;
						isAlterTableAdded = true;
					}
					strAlter = strAlter + "\n\r" + strUniqueKeys;
				}

				//Foreign keys
				strFKeys = ForeignKeys(iOldTbl, iNewTbl);
				if (strFKeys != null && strFKeys.Length > 0)
				{
					if (!isAlterTableAdded)
					{
						strAlter += strAlterTable;
						isAlterTableAdded = true;
					}
					strAlter = strAlter + "\n\r" + strFKeys;
				}

				//Check Restrictions
				strChecks = ChecksString(iOldTbl, iNewTbl);
				if (strChecks != null && strChecks.Length > 0)
				{
					if (!isAlterTableAdded)
					{
						strAlter += strAlterTable;
						isAlterTableAdded = true;
					}
					strAlter = strAlter + "\n\r" + strChecks;
				}

				//Indexes
				strIndexes = Indexes(iOldTbl, iNewTbl);
				if (strIndexes != null && strIndexes.Trim().Length > 0)
				{
					strAlter = strAlter + "\n\r" + strIndexes;
				}

				//Triggers
				strTriggers = Triggers(iOldTbl, iNewTbl);
				if (strTriggers != null && strTriggers.Trim().Length > 0)
				{
					strAlter = strAlter + "\n\r" + strTriggers;
				}

				//Privileges
				strPrivileges = Privileges(iOldTbl, iNewTbl);
				if (strPrivileges != null && strPrivileges.Trim().Length > 0)
				{
					strAlter = strAlter + "\n\r" + strPrivileges;
				}
			} 
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(531, 1, e.Message);
			}

			// Problems collected by the helper methods are raised once, at the end, together with
			// the partial DDL. This lets the caller show both.
			if (validationErrors != null && validationErrors.Length != 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, validationErrors);
				VsaiDB2Trace.FncData(531, 2, validationErrors);
				VsaiDB2Trace.FncData(531, 3, strAlter);
				throw new VSCreateDDLException(validationErrors, strAlter);
			}

			return strAlter; 
		}

		/// <summary> This method creates the "ALTER TABLE DDL" for altered and added
		/// columns.</summary>
		/// <param name="iOldTbl">A table containing the original column information.
		/// </param>
		/// <param name="iNewTbl">A table containing the new column information.
		/// </param>
		/// <returns>A string containing the column clauses of the "ALTER TABLE DDL".
		/// </returns>
		private string Columns(Table iOldTbl, Table iNewTbl)
		{
			string strColDDL = "";
			string sqlAlterClause = "";
			string strNameWarning;
			string strTypeName;
			string strIdentity;
			bool isForBitData;
			int currIndex;
			IEnumerator colEnum;
			Column origCol, curCol;

			try
			{
				// An empty column list on either side produces no column clauses.
				if (iNewTbl.ListOfColumns == null || iNewTbl.ListOfColumns.Count == 0 ||
					iOldTbl.ListOfColumns == null || iOldTbl.ListOfColumns.Count == 0)
				{
					return sqlAlterClause;
				}

				strNameWarning = "";
				colEnum = iNewTbl.ListOfColumns.Keys.GetEnumerator();
				// Decides whether FOR BIT DATA may be kept when a column type is changed.
				isForBitData = vsConn.IsFeatureSupported(ProviderFeature.AlterColumnForBitData);
				
				while (colEnum.MoveNext())
				{
					// Get the current column object
					curCol = (Column)iNewTbl.ListOfColumns[colEnum.Current];
					if (curCol == null)
					{
						continue;
					}
				    
					// if this is a new column..
					if (string.Compare(curCol.ActionFlag, ServerCore.ACTION_FLAG.NEW.ToString(), false) == 0)
					{						
                        sqlAlterClause = " ADD COLUMN ";
						sqlAlterClause += curCol.GetColumnDDL(vsConn, ref strNameWarning);
					}
						// If there has been a change to the column..
					else if (string.Compare(curCol.ActionFlag, ServerCore.ACTION_FLAG.MODIFIED.ToString(), false) == 0)
					{
							// Must find the column that has been changed in the original table.
						currIndex = -1;
						// Finds the unchanged copy of the column in the old table. If there is no
						// match, origCol stays null and no clause is built.
						Core.ContainsMatch(iOldTbl.ListOfColumns, curCol, out currIndex);
						origCol = null;
						
						if (currIndex >= 0)
						{
							origCol = iOldTbl.ListOfColumns.GetByIndex(iOldTbl.ListOfColumns.IndexOfKey(currIndex)) as Column;
						}

						if (origCol != null)
						{
							if (vsConn.IsFeatureSupported(ProviderFeature.AlterColumnDataType))
							{
								if (string.Compare(origCol.TypeName.Trim(), curCol.TypeName.Trim(), false) != 0
									|| origCol.Length != curCol.Length)
								{
									sqlAlterClause = " ALTER COLUMN ";
									sqlAlterClause = sqlAlterClause + curCol.Name + " SET DATA TYPE ";
									sqlAlterClause += curCol.GetDataTypeString(vsConn, isForBitData);
								}
							}
							else
							{
								strTypeName = curCol.TypeName.Trim();
								if (origCol.Length != curCol.Length &&
									(strTypeName.Equals(VSDataType.SQL_TYPE_VARCHAR) ||
									 strTypeName.Equals(VSDataType.SQL_TYPE_CHAR) ||
									 strTypeName.Equals(VSDataType.SQL_TYPE_CHARACTER)))
								{
									sqlAlterClause = " ALTER COLUMN ";
									sqlAlterClause = sqlAlterClause + curCol.Name + " SET DATA TYPE ";
									sqlAlterClause += curCol.GetDataTypeString(vsConn, false);
								}
							}

							if (vsConn.IsFeatureSupported(ProviderFeature.AlterIdentity))
							{
								strIdentity = GetAlterIdentityString(origCol, curCol);
								if (strIdentity != null && strIdentity.Length > 0)
								{
									// A column is named in one ALTER COLUMN clause only: the identity
									// options follow its SET DATA TYPE when there is one.
									if (sqlAlterClause.Length == 0)
										sqlAlterClause = " ALTER COLUMN " + curCol.Name;
									sqlAlterClause += strIdentity;
								}
							}
						}
					}

					if (sqlAlterClause != null && sqlAlterClause.Length > 0)
					{
						strColDDL = strColDDL + sqlAlterClause + " \r\n";
					}

					if (strNameWarning != null && strNameWarning.Length > 0)
					{
						validationErrors = validationErrors + strNameWarning + "\r\n";
					}

					// The clause and the warning are reset for each column, so that nothing
					// carries over into the next one.
					strNameWarning = "";
					sqlAlterClause = "";
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(530, 1, e.Message);
			}
			return strColDDL;
		}

        /// <summary> This method returns a string that alters the identity properties for
		/// an identity column.
		/// If a property has been changed, the query string will return containing
		/// the proper identity properties corressponding to the current (updated)
		/// values.
		/// </summary>
		/// <param name="origCol">The column that contains the original values.
		/// </param>
		/// <param name="curCol">The column that contains the edited values.
		/// </param>
		/// <returns>The string containing the alter statement.
		/// </returns>
		public string GetAlterIdentityString(Column origCol, Column curCol)
		{
			string str = "";
						
			try
			{
				// Only columns that are identity columns both before and after get identity
				// changes. Otherwise the result is empty.
				if (origCol.GetIdentityValue() == curCol.GetIdentityValue() && curCol.GetIdentityValue())
				{
					// Example: a start value changed from 1 to 100, with the other values
					// unchanged, gives " RESTART WITH 100".
					if (origCol.GetStartWith() != curCol.GetStartWith())
					{
						str = str + " RESTART WITH " + curCol.GetStartWith();
					}

					if (origCol.GetIncrement() != curCol.GetIncrement())
					{
						str = str + " SET INCREMENT BY " + curCol.GetIncrement();
					}

					// Removing the cache takes precedence over a change of the cache size.
					if (origCol.GetCache() && !curCol.GetCache())
					{
						str += " SET NO CACHE ";
					}
					else if (origCol.GetCache() != curCol.GetCache())
					{
						str = str + " SET CACHE " + curCol.GetCache();
					}
				}
			}
			catch (System.Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(529, 1, e.Message);
			}

			return str;
		}
        
		/// Alter the primary keys.
		private string PrimaryKeys(Table iOldTbl, Table iNewTbl)
		{
            string pKeyStr = "";
				        
            try
            {
				// built-in primary key provider
				VSPrimaryKey pKeysProvider = vsConn.PrimaryKeysObjectProvider; 

				// The primary key DDL is regenerated only when the key's name or its column list
				// has changed.
				if (pKeysProvider != null && isDifferentCols(iOldTbl.PrimaryKey, iNewTbl.PrimaryKey))
				{
					if (iNewTbl.PrimaryKey != null)
					{
						iNewTbl.PrimaryKey.Parent = iNewTbl;
					}

					pKeyStr += pKeysProvider.GetAlterDDL(iOldTbl.PrimaryKey, iNewTbl.PrimaryKey);
				}
			}
			catch (VSCreateDDLException e)
			{
				if (e.Message != null && e.Message.Length > 0)
				{
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIMARY_KEY_DEF") + "\r\n";
					validationErrors = validationErrors + e.Message + "\r\n";
					// On a definition error, the DDL built so far is still appended after ", ", so
					// that it is returned along with the errors.
					pKeyStr += ", " + e.DDL;
					VsaiDB2Trace.FncData(528, 1, validationErrors);
				}
			}
			catch (System.Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
                VsaiDB2Trace.FncData(528, 2, e.Message);
			}

			return pKeyStr;
		}

        /// <summary>
        /// Compares two objects to see if they differ in name, in the quantity
        /// of their columns, or in the names of their columns.
        /// </summary>
        /// <param name="sourceTable">
        /// Source object to be compared to the target object.
        /// </param>
        /// 
        /// <param name="targetTable">
        /// Target object that the source object will be compared to.
        /// </param>
        /// 
        /// <returns>
        /// true  - The objects differ, or only one of them holds columns.
        /// false - The objects hold the same columns, or neither holds columns.
        /// </returns>
		private bool isDifferentCols(Core sourceTable, Core targetTable)
		{
			bool isDifferent = false;

			System.Collections.IEnumerator newEnum;

			Core sourceTableItem, targetTableItem;

			try
			{
				ColumnsCore sourceColl = sourceTable as ColumnsCore;
				ColumnsCore targetColl = targetTable as ColumnsCore;

				// Both missing means nothing changed. Exactly one missing means the key was added
				// or removed.
				if (sourceColl == null && targetColl == null)
				{
					return false;
				}

				if (sourceColl == null || targetColl == null)
				{
					return true;
				}

				if (string.Compare(sourceTable.Name, targetTable.Name, false) != 0)
				{
					return true;
				}

                // The columns are compared by key. A difference in count alone already counts as a
                // change.
                if (sourceColl.ListOfColumns.Count != targetColl.ListOfColumns.Count)
                {
                    return true;
                }
 
				newEnum = targetColl.ListOfColumns.Keys.GetEnumerator();
				while (newEnum.MoveNext())
				{					
					sourceTableItem = sourceColl.ListOfColumns[newEnum.Current] as Core;
					targetTableItem = targetColl.ListOfColumns[newEnum.Current] as Core;
					
					// When a column differs in name, the objects differ.
					if (sourceTableItem != null && targetTableItem != null &&
						string.Compare(sourceTableItem.Name, targetTableItem.Name, false) != 0)
					{
						return true;
					}    
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(527, 1, e.Message);
			}
			return isDifferent;
		}

		/// <summary> This method creates the "ALTER TABLE DDL" for altered and added foreign
		/// keys.</summary>
		/// <param name="iOldTbl">A table containing the original foreign key information.
		/// </param>
		/// <param name="iNewTbl">A table containing the new foreign key information.
		/// </param>
		/// <returns>A string containing "ALTER TABLE DDL" for foreign key changes
		/// and additions.
		/// </returns>
		private string ForeignKeys(Table iOldTbl, Table iNewTbl)
		{
			string sqlAlterClause = "";
			string sqlAddClause = "";
			string infoErrors = "";

			int idxXref = -1;

			try
			{
				if (iNewTbl.ListOfForeignKeys != null && iNewTbl.ListOfForeignKeys.Count != 0)
				{
					// built-in Foreign key provider
					VSForeignKey iProvider = vsConn.ForeignKeysObjectProvider;
									
					ForeignKey origForeignKey;
					ForeignKey newForeignKey;
					IEnumerator keyEnum = iNewTbl.ListOfForeignKeys.Keys.GetEnumerator();

					while (keyEnum.MoveNext())
					{
						// Each key has its own try block, so one invalid key does not stop the
						// others from being processed. Its errors are gathered into infoErrors.
						try
						{
							sqlAddClause = "";
							newForeignKey = iNewTbl.ListOfForeignKeys[keyEnum.Current] as ForeignKey;

							if (iProvider == null || newForeignKey == null)
							{
								continue;
							}

							origForeignKey = null;
							// Only altered keys are given their original for comparison. New keys
							// are passed with a null original.
							if (newForeignKey.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString())
							{
								// Must find the original foreign key in the original table.
								idxXref = -1;
								if (Core.ContainsMatch(iOldTbl.ListOfForeignKeys, newForeignKey.Key, out idxXref) == true && idxXref >= 0)
								{
									origForeignKey = iOldTbl.ListOfForeignKeys.GetByIndex(idxXref - 1) as ForeignKey;
								}
							}

							sqlAddClause += iProvider.GetAlterDDL(origForeignKey, newForeignKey);

							if (sqlAddClause != null && sqlAddClause.Trim().Length > 0)
							{
								sqlAlterClause += sqlAddClause;
							}
						}
						catch (VSCreateDDLException e)
						{
							if (e.Message != null && e.Message.Length > 0)
							{
								infoErrors = infoErrors + e.Message + "\r\n";
								sqlAlterClause = sqlAlterClause + e.DDL + ", ";
								VsaiDB2Trace.FncData(525, 1, e.Message);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(525, 2, e.Message);
			}

			// A single heading is added above all foreign key errors.
			if (infoErrors != null && infoErrors.Length > 0)
			{
				validationErrors = validationErrors + CNLS.loadString("USER_ERROR_FOREIGN_KEY_DEF") + "\r\n";
				validationErrors = validationErrors + infoErrors + "\r\n";
				VsaiDB2Trace.FncData(525, 3, validationErrors);
			}

			return sqlAlterClause;
		}


		/// <summary> This method creates the "ALTER TABLE DDL" for new and altered unique keys.</summary>
		/// <param name="iOldTbl">A table that contains the original unique keys.</param>
		/// <param name="iNewTbl">A table that contains the new unique keys.</param>
		/// <returns>The unique key clauses, or an empty string when none changed.</returns>
		private string UniqueKeys(Table iOldTbl, Table iNewTbl)
		{
			string sqlAlterClause = "";
			string infoErrors = "";
			int idxXref = -1;

			try
			{
				VSUniqueKey iProvider = vsConn.UniqueKeysObjectProvider;
				if (iProvider == null || iNewTbl.ListOfUniqueKeys == null)
				{
					return sqlAlterClause;
				}

				foreach (object key in iNewTbl.ListOfUniqueKeys.Values)
				{
					UniqueKey newUniqueKey = key as UniqueKey;
					if (newUniqueKey == null)
					{
						continue;
					}

					// Keys read from the server and left alone give no DDL; an altered key is
					// given its original, a new key none.
					UniqueKey origUniqueKey = null;
					if (newUniqueKey.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString()
						&& Core.ContainsMatch(iOldTbl.ListOfUniqueKeys, newUniqueKey.Key, out idxXref) && idxXref >= 0)
					{
						origUniqueKey = iOldTbl.ListOfUniqueKeys.GetByIndex(idxXref - 1) as UniqueKey;
					}
					else if (newUniqueKey.ActionFlag != ServerCore.ACTION_FLAG.NEW.ToString())
					{
						continue;
					}

					try
					{
						newUniqueKey.Parent = iNewTbl;
						sqlAlterClause += iProvider.GetAlterDDL(origUniqueKey, newUniqueKey);
					}
					catch (VSCreateDDLException e)
					{
						infoErrors = infoErrors + e.Message + "\r\n";
						sqlAlterClause += e.DDL;
					}
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
			}

			if (infoErrors.Length > 0)
			{
				validationErrors = validationErrors + infoErrors + "\r\n";
			}

			return sqlAlterClause;
		}

		/// <summary> This method checks the check constraints to see if "ALTER TABLE DDL" needs to be generated.</summary>
		/// <param name="iOldTbl">A table that contains the original information.
		/// </param>
		/// <param name="iNewTbl">A table that contains the new check constraint information.
		/// </param>
		/// <returns>A string that will be appended to the "ALTER TABLE DDL" string.
		/// If no check constraint is found the method will return an empty string.
		/// </returns>
		private string ChecksString(Table iOldTbl, Table iNewTbl)
		{
			string sqlAlterClause = "";
			string sqlCheckClause = "";
			string infoErrors = "";

			int idxXref = -1;

			try
			{
				if (iNewTbl.ListOfConstraints != null && iNewTbl.ListOfConstraints.Count != 0)
				{
					VSConstraint iProvider = vsConn.ConstraintsObjectProvider;
					CheckConstraint origCheckKey;
					CheckConstraint newCheckKey;
					IEnumerator keyEnum = iNewTbl.ListOfConstraints.Keys.GetEnumerator();

					while (keyEnum.MoveNext())
					{
						try
						{
							sqlCheckClause = "";
							newCheckKey = iNewTbl.ListOfConstraints[keyEnum.Current] as CheckConstraint;

							if (iProvider == null || newCheckKey == null)
							{
								continue;
							}

							// The providers build the qualified constraint names from Parent, so
							// Parent is set on both the new and the original constraint.
							newCheckKey.Parent = iNewTbl;
							origCheckKey = null;

							if (newCheckKey.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString())
							{
								// Code to find the original check constraint
								idxXref = -1;
								if (Core.ContainsMatch(iOldTbl.ListOfConstraints, newCheckKey.Key, out idxXref) == true)
								{
									if (idxXref >= 0)
									{
										origCheckKey = iOldTbl.ListOfConstraints.GetByIndex(idxXref - 1) as CheckConstraint;
									}

									if (origCheckKey != null)
									{
										origCheckKey.Parent = iOldTbl;
									}
								}
							}

							sqlCheckClause += iProvider.GetAlterDDL(origCheckKey, newCheckKey);

							if (sqlCheckClause != null && sqlCheckClause.Trim().Length > 0)
							{
								sqlAlterClause += sqlCheckClause;
							}
						}
						catch (VSCreateDDLException e)
						{
							if (e.Message != null && e.Message.Length > 0)
							{
								infoErrors = infoErrors + e.Message + "\r\n";
								sqlAlterClause = sqlAlterClause + e.DDL + ", ";
								VsaiDB2Trace.FncData(524, 3, e.Message);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
                VsaiDB2Trace.FncData(524, 1, e.Message);
			}

			if (infoErrors != null && infoErrors.Length > 0)
			{
                validationErrors = validationErrors + CNLS.loadString("USER_ERROR_CHECK_CONSTRAINT_DEF") + "\r\n";
                validationErrors = validationErrors + infoErrors + "\r\n";
				VsaiDB2Trace.FncData(524, 2, validationErrors);
			}

			return sqlAlterClause;
        }
        
        private string Indexes(Table iOldTbl, Table iNewTbl)
        {
            string sqlAlterClause;
            VSIndex iProvider;

            sqlAlterClause = "";

            try
            {
				if ((iNewTbl.ListOfIndexes != null) && (iNewTbl.ListOfIndexes.Count > 0))
				{
					iProvider = vsConn.IndexObjectProvider;
					if (iProvider != null)
					{
                        sqlAlterClause += iProvider.GenerateAlterStatement(iNewTbl.ListOfIndexes);
					}
				}
			}
            catch (VSCreateDDLException e)
            {
                if (e.Message != null && e.Message.Length > 0)
                {
                    validationErrors = validationErrors + e.Message + "\r\n";
                    sqlAlterClause += e.DDL;
                    VsaiDB2Trace.FncData(523, 1, e.Message);
                }
            }
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(523, 2, e.Message);
			}

			return sqlAlterClause;
        }

        private string Triggers(Table iOldTbl, Table iNewTbl)
        {
            string sqlAlterClause;
            VSTrigger iProvider;

            sqlAlterClause = "";
            
            try
            {
                if ((iNewTbl.ListOfTriggers != null) && (iNewTbl.ListOfTriggers.Count > 0))
				{
					iProvider = vsConn.TriggerObjectProvider;
					if (iProvider != null)
					{
                        sqlAlterClause += iProvider.GenerateAlterStatement(iOldTbl.ListOfTriggers, iNewTbl.ListOfTriggers);
					}
				}
			}
            catch (VSCreateDDLException e)
            {
                if (e.Message != null && e.Message.Length > 0)
                {
                    validationErrors = validationErrors + e.Message + "\r\n";
                    sqlAlterClause += e.DDL;
                    VsaiDB2Trace.FncData(522, 1, e.Message);
                }
            }
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(522, 2, e.Message);
			}

            return sqlAlterClause;
        }

        /// Alter the privileges.
		private string Privileges(Table iOldTbl, Table iNewTbl)
		{
			string sqlAlterClause = "";

			try
            {
				if (iOldTbl.ListOfPrivileges != null && iNewTbl.ListOfPrivileges != null && iNewTbl.ListOfPrivileges.Count > 0)
				{
					// built-in privilege provider
					VSPrivilege iProvider = vsConn.PrivilegeTableObjectProvider;

					if (iProvider != null)
					{
						sqlAlterClause += iProvider.GetGrantRevokeStatement(iOldTbl.ListOfPrivileges, iNewTbl.ListOfPrivileges, iNewTbl);
					}
				}
            }
			catch (VSCreateDDLException e)
			{
				if (e.Message != null && e.Message.Length > 0)
				{
					validationErrors = validationErrors + CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
					validationErrors = validationErrors + e.Message + "\r\n";
					sqlAlterClause += e.DDL;
					VsaiDB2Trace.FncData(521, 1, e.Message);
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, e.Message);
				VsaiDB2Trace.FncData(521, 2, e.Message);
			}
				
			return sqlAlterClause;
		}

		/// <summary>
		/// Generates the Drop Source.
		/// </summary>
		/// <param name="obj">obj</param>
		/// <returns>String</returns>
		public override string GetDropSource(ITable obj)
		{         
			if(obj == null )
				throw new ArgumentException("GetDropSource");
         
			string result = "";
			ITable iTbl = obj;
			// Dependent objects can only be listed through a live connection. Without one, only
			// the empty drop text is wrapped.
			DataConn parent = iTbl.Parent as DataConn;

			if (parent == null || parent.VsConnInst == null)
			{
				return (VSProviderUtil.GenerateDrop(result));
			}

			// Indexes and triggers are dropped before the table that they depend on.
			if(parent.VsConnInst.IsFeatureSupported( ProviderFeature.Index))
			{
				VSIndex provider = parent.VsConnInst.IndexObjectProvider;
				if (provider != null && iTbl.ListOfIndexes != null && iTbl.ListOfIndexes.Count > 0)
				{
					foreach(IIndex ind in iTbl.ListOfIndexes)
					{
						result += provider.GetDropSource(ind);
					}

					if (result != null && result.Length > 0)
					{
						result = result + "\r\n" + Core.StatementSeparator + "\r\n";
					}
				}
			}

			if(parent.VsConnInst.IsFeatureSupported( ProviderFeature.Trigger ))
			{
				VSTrigger provider  = parent.VsConnInst.TriggerObjectProvider;
				if (provider != null && iTbl.ListOfTriggers != null && iTbl.ListOfTriggers.Count > 0)
				{
					foreach(ITrigger trig  in iTbl.ListOfTriggers)
					{
						result +=provider.GetDropSource(trig);
					}

					result = result + "\r\n" + Core.StatementSeparator + "\r\n";
				}
			}

			// The DROP TABLE and COMMIT lines are written as SQL comments. Running the script
			// therefore removes only the dependent objects, unless these lines are uncommented.
			result = result + "-- DROP TABLE " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(iTbl.SchemaName, iTbl.Name, null);

			// result always contains at least the DROP TABLE line at this point.
			if (result != null && result.Length > 0)
			{
				result = result + "\r\n" + Core.StatementSeparator + "\r\n-- COMMIT\r\n" + Core.StatementSeparator + "\r\n";
			}
			
			return (VSProviderUtil.GenerateDrop(result));
		}



		/// <summary>
		/// Gets the value of the Identity column.
		/// </summary>
		/// <param name="str">The value as a string</param>
		/// <returns>Boolean</returns>   
		public override Boolean GetIdentityValue(String str)
		{
			// The comparison is case-insensitive. A null value or any other text gives false.
			if (string.Compare(str, "YES", true) == 0)
				return true;
			return false;            
		}

		/// <summary>
		/// Gets the specific filter of the query based on the table type.
		/// </summary>
		/// <returns>String</returns>   
		public String getTableTypeFilter()
		{					
			int index = -1;
			int paraPos = 0; //position of the last ")" before "(iSeries)"
			int paraPos2 = -1;//position of ")"
			Boolean isTypeFound = false;
			String strTablTypes = "'T'"; //For iSeries, we return only Physical Table.
			String types = "";						
			string filterOut = "";
			int start = 0;
			int end = 0;

			if (Filter != null)
			{
				types = Filter.TableTypesFilter;
			}

			if (types == null)
			{
				return strTablTypes;
			}

			index = types.IndexOf("(iSeries)");
			if (index == -1)
			{
				return strTablTypes;
			}

			// Finds the last ")" before the marker, so that only the type list just ahead of
			// "(iSeries)" is kept. For "A,B(LUW),T,P(iSeries)" the last ")" before the marker
			// closes "(LUW)".
			paraPos = 0;
			paraPos2 = types.IndexOf(")", 0);
			if (paraPos2 > -1)
			{
				while (!isTypeFound)
				{
					if (paraPos2 >= index)
					{
						isTypeFound = true;
					}
					else
					{
						paraPos = paraPos2;
						paraPos2 = types.IndexOf(")", paraPos2 + 1);
					}
				}

				if (paraPos > 0)
				{
					// Skips the ")" and the comma after it. In the example this leaves "T,P".
					paraPos += 2;//go behind "),"
				}
			}

			// When no ")" precedes the marker, paraPos stays 0 and the whole prefix before
			// "(iSeries)" is taken.
			types = types.Substring(paraPos, index - paraPos);
			filterOut = "";
			end = 0;
			start = 0;

			// Quotes each comma-separated entry and joins them with ", ", so "T,P" becomes "'T',
			// 'P'".
			while (start < types.Length)
			{
				end = types.IndexOf(',', start);
				if (end > -1)
				{
					filterOut = filterOut + "'" + types.Substring(start, end - start) + "', ";
					start = end + 1;
				}
				else
				{
					filterOut = filterOut + "'" + types.Substring(start) + "'";
					start++;
				}
			}
								
			return filterOut.TrimEnd(',', ' ');
		}
	}
}
