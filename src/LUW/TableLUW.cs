/*
 * Builds DB2 LUW catalog queries over SYSCAT.TABLES and SYSCAT.COLUMNS, and produces ALTER DDL by
 * comparing an old and a new Table object. GetAlterDDL drives the DDL side: first a rename, then
 * one shared ALTER TABLE statement for column, key and constraint clauses, then separate index,
 * trigger and privilege statements from the connection's object providers. The helpers share the
 * validationErrors field: GetAlterDDL clears it, the helpers append messages to it, and
 * GetAlterDDL throws at the end if anything was recorded. getTableTypeFilter supplies the TYPE IN
 * list used by both the table and the column queries.
 */
using System;
using System.Collections;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;
namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public partial class TableLUW : VSTableDB2
    {
        /// <summary>
        /// Connection used to reach the object providers (privileges, indexes, triggers, primary
        /// keys, constraints, foreign keys) and to check provider features while building DDL.
        /// </summary>
        VSConnection mydbConnection;
          
        /// <summary>
        /// Placed after a RENAME statement, wrapped in "\n\r" on both sides, so the rename runs as
        /// its own statement before the ALTER.
        /// </summary>
        public string StatementSeparator;

        /// <summary>
        /// Error text shared by the DDL helpers during one GetAlterDDL call. A non-empty value at
        /// the end of that call makes it throw instead of returning.
        /// </summary>
        public string validationErrors = "";

        public TableLUW(VSConnection vsConnection) : base(vsConnection)
        {
            mydbConnection = vsConnection;
            // The separator is copied once here, so later changes to the core value do not reach
            // an existing instance.
            StatementSeparator = IBMObjects.Core.StatementSeparator;
        }

        /// <summary>
        /// Gets the command that lists the tables matching the current filter
        /// </summary>
        public override VSCommand GetDbObject()
        {

            string where_clause = null;

            // The filter string is expected to carry its own WHERE keyword, because the non-empty
            // branch below continues it with " and".
            if (Filter != null)
                where_clause = Filter.GetFilterString("tabschema", "tabname");

            // With no table-type filter this is "'T', 'H', 'S', 'U', 'N'".
            string tableTypeFilter = getTableTypeFilter(); 

            if (where_clause != null && where_clause.Length != 0)
            {
                where_clause += " and TYPE IN (" + tableTypeFilter + ") ";
            }
            else
            {
                // With no filter the clause becomes " WHERE TYPE IN ('T', 'H', 'S', 'U', 'N') ".
                where_clause = " WHERE TYPE IN (" + tableTypeFilter + ") ";
            }

            // RTRIM strips trailing blanks from the catalog names. Rows are sorted by table name
            // first and schema second.
            return GetSQLCommand(
    				"SELECT RTRIM(TABSCHEMA) as TABSCHEMA, RTRIM(TABNAME) as TABNAME, "+
                    "TYPE, TBSPACE, COLCOUNT, REMARKS " +
    				"FROM SYSCAT.TABLES " + where_clause +
                    " ORDER BY TABNAME, TABSCHEMA");



        }

        /// <summary>
        /// Shared query for the single-table lookup. Unlike GetDbObject(), no table-type predicate
        /// is added, so the caller's filter must include the WHERE keyword and the full condition.
        /// </summary>
        private VSCommand returnGetDbObjectCommand(string filter)
        {

            //Filter on Unique Name.
            return GetSQLCommand(
                "SELECT RTRIM(TABSCHEMA) as TABSCHEMA, RTRIM(TABNAME) as TABNAME, " +
                    "TYPE, TBSPACE, COLCOUNT, REMARKS " +
                    "FROM SYSCAT.TABLES " + filter +
                    " ORDER BY TABNAME, TABSCHEMA");
        }

        /// <summary>
        /// Gets the command that returns a single table (filter on unique name)
        /// </summary>		
        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            // Quotes are doubled before embedding, so schema O'X becomes 'O''X'. A null name
            // passes through escapeLiteral unchanged, and string concatenation turns it into an
            // empty literal.
            string filter = " where tabschema='" + escapeLiteral(schemaName) + "'" +
            "and tabname = '" + escapeLiteral(uniqueName) + "'";

            return returnGetDbObjectCommand(filter);
        }


        /// <summary>
        /// Gets the command that returns the columns of a single table (filter on Schema and Table Names)
        /// </summary>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {

                // Both names are required, and null and empty are rejected alike. This overload
                // never returns a query covering all tables.
                if ((schemaName == null || schemaName.Length == 0) || (uniqueName == null || uniqueName.Length == 0))
                {

                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, "ArgumentException: GetDbObjectDetails");
                    // The argument error is traced and then thrown to the caller.
                    VsaiDB2Trace.FncData(593, 1, "ArgumentException: GetDbObjectDetails");
                    throw new ArgumentException("GetDbObjectDetails");
                    
                }
                else
                {
                    // This predicate applies to the outer TEMP select, so tabschema and tabname
                    // refer to TEMP's columns.
                    string filter = " where tabschema='" + escapeLiteral(schemaName) + "'" +
                    "and tabname = '" + escapeLiteral(uniqueName) + "'";

                    return GetSQLCommand(getGetDbObjectDetailsString(filter));
                }
            
        }
        
        /// <summary>
        /// Gets the command that returns the columns of the tables matching the current filter
        /// </summary>
        public override VSCommand GetDbObjectDetails()
        {

            // Filter stays null when no Filter is set; getGetDbObjectDetailsString turns that into
            // an empty string, so the query covers every column of every matching table type.
            string filter = null;
            if (Filter != null)
                filter = Filter.GetFilterString("tabschema", "tabname");

          
            return GetSQLCommand(getGetDbObjectDetailsString(filter));
        }

        /// <summary>
        /// Doubles the single quotes of a value placed inside a SQL string literal
        /// </summary>
        private static string escapeLiteral(string value)
        {
            // Null is returned as is rather than becoming an empty string.
            if (value == null)
                return value;

            // For example, "a'b" becomes "a''b", which DB2 reads as the literal a'b.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Gets the query that returns the columns of the tables
        /// </summary>
        private string getGetDbObjectDetailsString(string filter)
        {
            // A null filter is replaced with an empty string so the concatenation below leaves no
            // stray text.
            if (filter == null)
                filter = "";

            string tableTypeFilter = getTableTypeFilter();

             // The inner join keeps only columns of tables whose TYPE is in the type list. The
             // left joins add the distinct type's SOURCENAME and the identity
             // INCREMENT/START/CACHE, which are NULL when no row matches. The outer select lets
             // the caller's filter use the plain TABSCHEMA/TABNAME names. UDSCHEMA repeats
             // TYPESCHEMA and ISBINARYDATA repeats CODEPAGE.
             return "SELECT RTRIM(TABSCHEMA) as TABSCHEMA, RTRIM(TABNAME) as TABNAME, RTRIM(COLNAME) as COLNAME, "+
				"COLNO, TYPESCHEMA, TYPENAME, LENGTH, UDSCHEMA, " +
				"SOURCETYPE, SCALE, CODEPAGE, NULLS, KEYSEQ, IDENTITY, REMARKS, GENERATED, DEFAULT, TEXT, INCREMENT, START, CACHE, " +
                "ISBINARYDATA " +
				"FROM  " +
				"(SELECT C.TABSCHEMA, C.TABNAME, C.COLNO, C.COLNAME, C.TYPESCHEMA, C.TYPENAME, C.LENGTH, " +
				" C.TYPESCHEMA AS UDSCHEMA, DD.SOURCENAME AS SOURCETYPE, C.SCALE, C.CODEPAGE, C.NULLS, C.KEYSEQ, C.IDENTITY, " +
				"C.REMARKS " + "" + ", C.DEFAULT, C.GENERATED, C.TEXT " +
				", IDENT.INCREMENT, IDENT.START, IDENT.CACHE, C.CODEPAGE AS ISBINARYDATA  " +
				"FROM SYSCAT.COLUMNS C INNER JOIN SYSCAT.TABLES T ON  " +
				"(C.TABSCHEMA = T.TABSCHEMA AND    " +
				"C.TABNAME = T.TABNAME AND    " +
                "T.TYPE IN (" +tableTypeFilter + ")) " +
				"LEFT OUTER JOIN SYSCAT.DATATYPES DD ON  " +
				"(C.TYPESCHEMA = DD.TYPESCHEMA AND C.TYPENAME = DD.TYPENAME) " +
				"LEFT OUTER JOIN SYSCAT.COLIDENTATTRIBUTES IDENT ON " +
				"(C.TABSCHEMA = IDENT.TABSCHEMA AND C.TABNAME = IDENT.TABNAME AND C.COLNAME = IDENT.COLNAME) " +
				" ) AS TEMP " + filter + " ORDER BY TABSCHEMA, TABNAME, COLNO";    

        }

        /// <summary> Gets the ALTER table DDL using the provider's DDL producer logic </summary>
		/// <param name="oldObj"> Old obj </param>
		/// <param name="newObj">	new obj </param>
		/// <returns> ddl </returns>
		public override string GetAlterDDL(ITable oldObj, ITable newObj)
		{
            // Stays empty unless the table name changed.
            string renameStatement = "";
            string ddl = "";
            // Cleared on every call so messages from an earlier call cannot trigger a throw now.
            validationErrors = "";
            try{

				Table oldTable = oldObj as Table;
				Table newTable = newObj as Table;

				// A non-Table argument returns an empty string at once. Because this return is
				// inside the try, the validationErrors check at the end is skipped.
				if (oldTable == null || newTable == null)
					return ddl;

				//rename database object
				if (string.Compare(oldTable.Name, newTable.Name, false) != 0)
				{
					// Renames from the old qualified name to the new, unqualified name. For
					// example, S.A renamed to B gives "RENAME TABLE <S.A> TO B", followed by the
					// separator.
					renameStatement = "RENAME TABLE " +
						NameFormatter.FormatQualifiedName(oldTable.SchemaName, oldTable.Name, null) +
						" TO " + newTable.Name + "\n\r" + StatementSeparator + "\n\r";
				}

				// Built from the new name because the rename statement comes first in the script.
				string alterStatement = "ALTER TABLE " +
					NameFormatter.FormatQualifiedName(newTable.SchemaName, newTable.Name, null);
				// Ensures the "ALTER TABLE x" prefix is written at most once. The column, primary
				// key, unique key, foreign key and constraint clauses all follow that single
				// prefix.
				bool alterStatementAdded = false;

				string columns = createColumnDDL(oldTable, newTable);
				string columnStatement = "";

				if (columns != null && columns.Length != 0)
				{
					// The column text begins with its own leading space (" ADD COLUMN ..." or "
					// ALTER COLUMN ..."), so it can be appended directly after the prefix.
					columnStatement = alterStatement + columns;
					alterStatementAdded = true;
				}

				ddl = renameStatement;

				if (columnStatement.Length != 0)
					ddl += columnStatement;

				// When no column clause was written, the first non-empty key or constraint clause
				// writes the prefix before itself.
				string primaryKey = createPrimaryKeyDDL(oldTable, newTable);

				if (primaryKey != null && primaryKey.Length != 0)
				{
					if (!alterStatementAdded)
					{
						ddl += alterStatement;
						alterStatementAdded = true;
					}
					ddl += "\n\r" + primaryKey;
				}

				string uniqueKeys = createUniqueKeyDDL(oldTable, newTable);

				if (uniqueKeys != null && uniqueKeys.Length != 0)
				{
					if (!alterStatementAdded)
					{
						ddl += alterStatement;
						alterStatementAdded = true;
					}
					ddl += "\n\r" + uniqueKeys;
				}

				string foreignKeys = createForeignKeyDDL(oldTable, newTable);

				if (foreignKeys != null && foreignKeys.Length != 0)
				{
					if (!alterStatementAdded)
					{
						ddl += alterStatement;
						alterStatementAdded = true;
					}
					ddl += "\n\r" + foreignKeys;
				}

				string constraints = createConstraintDDL(oldTable, newTable);

				if (constraints != null && constraints.Length != 0)
				{
					if (!alterStatementAdded)
					{
						ddl += alterStatement;
						alterStatementAdded = true;
					}
					ddl += "\n\r" + constraints;
				}

				// Indexes, triggers and privileges are standalone statements, so they are appended
				// without the ALTER TABLE prefix. The Trim check ignores whitespace-only results.
				string indexes = createIndexDDL(oldTable, newTable);

				if (indexes != null && indexes.Trim().Length != 0)
					ddl += "\n\r" + indexes;

				string triggers = createTriggerDDL(oldTable, newTable);

				if (triggers != null && triggers.Trim().Length != 0)
					ddl += "\n\r" + triggers;

				string privileges = createPrivilegeDDL(oldTable, newTable);
						
				if (privileges != null && privileges.Trim().Length != 0)
					ddl += "\n\r" + privileges;
			}
			catch(Exception e)
			{
				// Any unexpected exception is traced and swallowed; ddl keeps whatever was built
				// before the failure.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
				VsaiDB2Trace.FncData(592, 1, e.Message);				
			}

			// Errors collected by the helpers turn into an exception that carries both the
			// messages and the partial DDL.
			if (validationErrors != null && validationErrors.Length > 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, validationErrors);
				VsaiDB2Trace.FncData(592, 2, validationErrors);

				throw new VSCreateDDLException(validationErrors, ddl);
			}
			
				return ddl;
			
		}

        /// <summary>
        /// Changes the privilege of the object and logs any error.
        /// </summary>
        /// <param name="oldObj">Object to alter</param>
        /// <param name="newObj">Latest Object</param>
        /// <returns>a string which contains the sql to change the object's privilege</returns>
		private string createPrivilegeDDL (Table oldObj, Table newObj )
		{		
            IBM.Data.Tools.Provider.Common.VSPrivilege objectPrivilege;
            // Returns an empty string unless both privilege lists exist and the new list has
            // entries.
            string privileges="";

			try
			{	
                
				if (oldObj.ListOfPrivileges != null && newObj.ListOfPrivileges != null &&
					newObj.ListOfPrivileges.Count > 0)
				{
                objectPrivilege = this.mydbConnection.PrivilegeTableObjectProvider;
					// A missing privilege provider yields no privilege statements and no error.
					if (objectPrivilege != null)
                        privileges += objectPrivilege.GetGrantRevokeStatement(oldObj.ListOfPrivileges, newObj.ListOfPrivileges, newObj);	
				}
		
			}
			catch(VSCreateDDLException e)
			{
				//	Error message was created in GetCreateDDL
				if (e.Message != null)
					if (e.Message.Length != 0)
					{
						// A localized heading is added before the provider's message. The DDL
						// carried by the exception is kept so the caller still sees it. An
						// exception with an empty message is dropped entirely, DDL included.
						validationErrors += CNLS.loadString("USER_ERROR_PRIVILEGE_DEF") + "\r\n";
						validationErrors += e.Message + "\r\n";
						privileges += e.DDL;					
                        VsaiDB2Trace.FncData(591, 1, validationErrors);
                        VsaiDB2Trace.FncData(591, 2, privileges);
                    }
			}
			catch(Exception e)
			{
				// Other exceptions are only traced, and the method returns an empty string.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(591, 3, e.Message);
            }
			return privileges;

		}
		/// <summary>
		/// Generate alter column statements
		/// </summary>
		/// <param name="oldObj">Object to alter</param>
		/// <param name="newObj">Latest Object</param>
		/// <returns>a string which contains the sql to modify the object columns</returns>
		private string createColumnDDL (Table oldObj, Table newObj )
		{		
			string columnStatement = "";
			string ddl = "";  				
			string columnErrors;
			

			try
			{	
			    // When either column list is missing or empty, no column clauses are produced at
			    // all.
			    if (newObj.ListOfColumns == null || newObj.ListOfColumns.Count == 0 ||
					oldObj.ListOfColumns == null || oldObj.ListOfColumns.Count == 0)
				{
					return ddl;
				}
				else
				{
					//	Column's own Definition
					columnErrors = "";
					IEnumerator cols;					
					Column col3;
					Column zCol;

                    // Read once per call; it is passed only when the AlterColumnDataType feature
                    // path builds the type string.
                    bool ziMobileEnabled = mydbConnection.IsFeatureSupported(ProviderFeature.ziMobileEnabled);

					// Walks the new table's columns by key. Each column contributes at most one
					// clause, and a column's errors are added to validationErrors whether or not
					// it produced a clause.
					for (cols = newObj.ListOfColumns.Keys.GetEnumerator(); cols.MoveNext(); )
					{
						col3 = (Column)newObj.ListOfColumns[cols.Current];

						if (col3 == null)
							continue;

						// Action flags are stored as strings and compared with the enum member's
						// name.
						if (IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.NEW.ToString().Equals(col3.ActionFlag))
						{
							//Add				
							columnStatement = " ADD COLUMN ";
                            // GetColumnDDL writes any problems into columnErrors through the ref
                            // argument.
                            columnStatement += col3.GetColumnDDL(mydbConnection, ref columnErrors);
						}
						else if (IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.DELETED.ToString().Equals(col3.ActionFlag))
						{							
							//	Dropped columns are not altered
						}
						else if (IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.MODIFIED.ToString().Equals(col3.ActionFlag))
						{
							int col4 = -1;
							// The value ContainsMatch returns is looked up as a key in the old
							// list. When no match leaves col4 at -1, zCol stays null and the
							// column produces no clause.
							IBM.Data.Tools.IBMObjects.Core.ContainsMatch(oldObj.ListOfColumns,col3,out col4);
							zCol = null;
							if (col4 >= 0)
							{
								zCol = oldObj.ListOfColumns.GetByIndex(oldObj.ListOfColumns.IndexOfKey(col4)) as Column;
							}
							if (zCol != null)
							{
								// With AlterColumnDataType, a change in type name (trimmed,
								// case-sensitive) or in length triggers SET DATA TYPE. A
								// scale-only change produces nothing on this path.
								if (mydbConnection.IsFeatureSupported(ProviderFeature.AlterColumnDataType))
								{
									//	Datatype or size has been modified
									if (string.Compare(zCol.TypeName.Trim(), col3.TypeName.Trim(), false) != 0 || zCol.Length != col3.Length)
									{
										columnStatement = " ALTER COLUMN " + col3.Name + " SET DATA TYPE ";
                                        columnStatement += col3.GetDataTypeString(mydbConnection, ziMobileEnabled);
									}
								}
								else
								{
									// Without that feature, two cases are handled. At the same
									// length, only a TIMESTAMP scale change is altered. At a
									// different length, only VARCHAR, CHAR and CHARACTER are
									// altered. For example, VARCHAR length 10 changed to 20 gives
									// " ALTER COLUMN name SET DATA TYPE " plus the type string.
									string typeName = col3.TypeName.Trim();

									if (zCol.Length == col3.Length)
									{
										if (zCol.Scale != col3.Scale && typeName.Equals(VSDataType.SQL_TYPE_TIMESTAMP))
										{
											columnStatement = " ALTER COLUMN " + col3.Name + " SET DATA TYPE ";
											columnStatement += col3.GetDataTypeString(mydbConnection, false);
										}
									}
									else if (typeName.Equals(VSDataType.SQL_TYPE_VARCHAR) ||
										typeName.Equals(VSDataType.SQL_TYPE_CHAR) ||
										typeName.Equals(VSDataType.SQL_TYPE_CHARACTER))
									{
										//Size is different -> We are converting to a larger type
										columnStatement = " ALTER COLUMN " + col3.Name + " SET DATA TYPE ";
										columnStatement += col3.GetDataTypeString(mydbConnection, false);
									}
								}
							}
						}

						// Each clause ends with " \r\n" and is appended after the single ALTER
						// TABLE prefix written by GetAlterDDL.
						if (columnStatement != null && columnStatement.Length != 0)
							ddl += columnStatement + " \r\n";

						if (columnErrors != null && columnErrors.Length != 0)
							validationErrors += columnErrors + "\r\n";

						// Reset per column so one column's clause or errors are not repeated for
						// the next.
						columnErrors = "";
						columnStatement = "";
					}
				}
		
			}
			catch(Exception e)
			{
				// An exception ends the loop; the clauses built so far are still returned.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(590, 1, e.Message);
            }
			return ddl;
		}
		

		/// <summary>
		/// Generate alter Index statements
		/// </summary>
		/// <param name="oldObj">Object to alter</param>
		/// <param name="newObj">Latest Object</param>
		/// <returns>a string which contains the sql to add new indexes</returns>
		private string createIndexDDL (Table oldObj, Table newObj )
		{
			string ddl = "";

			try
			{
				// Only the new table's index list is passed to the provider. An empty or missing
				// list yields no index DDL.
				if (newObj.ListOfIndexes != null)
				{
					if (newObj.ListOfIndexes.Count > 0)
					{	
                        VSIndex indexProvider = this.mydbConnection.IndexObjectProvider;
											
						if (indexProvider != null)
							ddl += indexProvider.GenerateAlterStatement(newObj.ListOfIndexes);
					}
				}
			}
			catch(VSCreateDDLException e)
			{
				//	Error message was created in GetCreateDDL
				if (e.Message != null)
					if (e.Message.Length != 0)
					{					
						// Unlike the privilege and key helpers, no localized heading is added
						// before this message.
						validationErrors += e.Message + "\r\n";
						ddl += e.DDL;
						VsaiDB2Trace.FncData(589, 1, validationErrors);
                        VsaiDB2Trace.FncData(589, 2, ddl);
                    }
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(589, 3, e.Message);
            }
			return ddl;
		}


		/// <summary>
		/// Generate alter trigger statements
		/// </summary>
		/// <param name="oldObj">Object to alter</param>
		/// <param name="newObj">Latest Object</param>
		/// <returns>a string which contains the sql to add new triggers</returns>
		private string createTriggerDDL (Table oldObj, Table newObj )
		{
			string ddl = "";	
			
			try
			{
                    // Both trigger lists are handed to the provider as they are, with no null or
                    // count check here.
                    VSTrigger triggerProvider = this.mydbConnection.TriggerObjectProvider;
					if (triggerProvider != null)
						ddl += triggerProvider.GenerateAlterStatement(oldObj.ListOfTriggers, newObj.ListOfTriggers);
			}			
			catch(VSCreateDDLException e)
			{
				//	Error message was created in GetCreateDDL
				if (e.Message != null)
					if (e.Message.Length != 0)
					{					
						validationErrors += e.Message + "\r\n";
						ddl += e.DDL;
						VsaiDB2Trace.FncData(588, 1, validationErrors);
                        VsaiDB2Trace.FncData(588, 2, ddl);
                    }
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(588, 3, e.Message);
            }
			return ddl;	
		}

		/// <summary>
		/// Generate alter primary key statements
		/// </summary>
		/// <param name="oldObj">Object to alter</param>
		/// <param name="newObj">Latest Object</param>
		/// <returns>a string which contains the sql to add a new primary key</returns>
		private string createPrimaryKeyDDL (Table oldObj, Table newObj )
		{	
			string ddl = "";
			
			try
			{
					VSPrimaryKey primaryKeyProvider = this.mydbConnection.PrimaryKeysObjectProvider;
					if (primaryKeyProvider != null)
						if (hasChanged(oldObj.PrimaryKey, newObj.PrimaryKey))							
						{
							ddl += primaryKeyProvider.GetAlterDDL(oldObj.PrimaryKey, newObj.PrimaryKey);							
						}
			}
			catch(VSCreateDDLException e)
			{
				//	Error message was created in GetCreateDDL
				if (e.Message != null)
					if (e.Message.Length != 0)
					{					
						validationErrors += CNLS.loadString("USER_ERROR_PRIMARY_KEY_DEF") + "\r\n";
						validationErrors += e.Message + "\r\n";
						// On error, the exception's DDL is appended with a leading ", ".
						ddl += ", " + e.DDL;
                VsaiDB2Trace.FncData(587, 1, validationErrors);
                VsaiDB2Trace.FncData(587, 2, ddl);
                    }
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(587, 3, e.Message);
            }
			return ddl;
		}

		/// <summary>
		/// Checks whether two keys differ in presence, name or columns
		/// </summary>
		private bool hasChanged(Core item1, Core item2)
		{
			// Remains false and is returned when the names, column counts and column names all
			// match, or when an exception interrupts the check.
			bool retVal = false;

			try{

                // Any value that is not a ColumnsCore is treated as null. Both null means no key
                // on either side, so nothing changed; exactly one null means the key was added or
                // removed.
                ColumnsCore keyOne = item1 as ColumnsCore;
                ColumnsCore keyTwo = item2 as ColumnsCore;

			if (keyOne == null && keyTwo == null)
			{
				return false;
			}

			if (keyOne == null || keyTwo == null)
			{
				return true;
			}

			//	Checking if names match
			if (string.Compare(item1.Name, item2.Name, false) != 0)
			{
				return true;
			}

			if (keyOne.ListOfColumns.Count != keyTwo.ListOfColumns.Count)
			{
				return true;
			}

			//	The names are the same, now it's asking if the key columns match
            IEnumerator cols = keyTwo.ListOfColumns.Keys.GetEnumerator();                    

			// Compares entries under the same key in both lists. For example, {1:A, 2:B} against
			// {1:A, 2:C} returns true at key 2. A key missing on either side gives null and is
			// skipped, not counted as a change.
			while(cols.MoveNext())
			{
                Core PK1 = keyOne.ListOfColumns[cols.Current] as Core;
                Core PK2 = keyTwo.ListOfColumns[cols.Current] as Core;

				if (PK1 != null && PK2 != null && string.Compare(PK1.Name,PK2.Name,false)!=0)
				{
					return true;
				}
			}

			}catch(Exception e)
			{
				// A failure is traced and reported as "not changed", so no primary key DDL is
				// generated.
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
                VsaiDB2Trace.FncData(586, 1, e.Message);
            }

			return retVal;	
		}


		/// <summary>
		/// Generate alter constraint statements
		/// </summary>
		/// <param name="oldObj">Object to alter</param>
		/// <param name="newObj">Latest Object</param>
		/// <returns>a string which contains the sql to add a new constraint</returns>
		private string createConstraintDDL (Table oldObj, Table newObj )
		{
			string ddl = "";
			string constraintDDL = "";
			string defaultValidationMessages = "";			

			try
			{
				// With no constraints on the new table, nothing is produced, including drops.
				if (newObj.ListOfConstraints != null && newObj.ListOfConstraints.Count != 0)
				{
				//CONSTRAINTS
                IBM.Data.Tools.Provider.Common.VSConstraint constraintProvider = this.mydbConnection.ConstraintsObjectProvider;									
				IEnumerator constraints;		
				constraints = newObj.ListOfConstraints.Keys.GetEnumerator();
				int i = 0;
				IBM.Data.Tools.IBMObjects.Constraint constraint3 = null;
				IBM.Data.Tools.IBMObjects.Constraint constraint2 = null;
										
				while (constraints.MoveNext())
				{
					// The inner try lets one constraint's validation error be recorded without
					// stopping the remaining constraints.
					try
					{
						constraintDDL = "";
						constraint3 = newObj.ListOfConstraints[constraints.Current] as IBM.Data.Tools.IBMObjects.Constraint;

						if (constraintProvider == null || constraint3 == null)
							continue;

						// Parent is set before the provider call, presumably so the provider can
						// reach the owning table.
						constraint3.Parent = newObj;
						constraint2 = null;
						
							// Only constraints flagged MODIFIED get an old counterpart; all others
							// reach the provider with a null old constraint.
							if ((constraint3).ActionFlag == IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.MODIFIED.ToString())
							{					
								i = -1;
								//	Search for memory constraint
								if (IBM.Data.Tools.IBMObjects.Core.ContainsMatch(oldObj.ListOfConstraints,constraint3.Key,out i) && i >= 0)
								{
									//	Get memory constraint
									constraint2 = oldObj.ListOfConstraints.GetByIndex(i-1) as IBM.Data.Tools.IBMObjects.Constraint;
								}

								if (constraint2 != null)
									constraint2.Parent = oldObj;
							}

						//	Generate ddl statement
						constraintDDL += constraintProvider.GetAlterDDL(constraint2, constraint3);

                        if (constraintDDL != null && constraintDDL.Trim().Length != 0)
                        {
                            ddl += constraintDDL;
                        }
					}
					catch(VSCreateDDLException e)
					{
						//	Error message was created in GetCreateDDL
						if (e.Message != null)
							if (e.Message.Length != 0)
							{					
								// Messages are gathered locally, and the failed DDL is appended
								// followed by ", ".
								defaultValidationMessages += e.Message + "\r\n";
								ddl +=  e.DDL + ", ";
							}
					}
				}
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
				VsaiDB2Trace.FncData(584, 1, e.Message);
			}

				// Runs after the outer catch, so messages gathered before an unexpected failure
				// are still reported, under one localized heading.
				if (defaultValidationMessages != null && defaultValidationMessages.Length>0)
				{
					//	Add error message to validation errors
					validationErrors += CNLS.loadString("USER_ERROR_CHECK_CONSTRAINT_DEF") + "\r\n";
					validationErrors += defaultValidationMessages + "\r\n";
					VsaiDB2Trace.FncData(584, 2, validationErrors);
                }		

			return ddl;
		}


		/// <summary>
		/// Generate alter foreign key statements
		/// </summary>
		/// <param name="oldObj">Object to alter</param>
		/// <param name="newObj">Latest Object</param>
		/// <returns>a string which contains the sql to add a new foreign key</returns>
		private string createForeignKeyDDL (Table oldObj, Table newObj )
		{	
			string ddl = "";
			string fkDDL = "";
			string defaultValidationMessages = "";																		

			try
			{
				// The same scheme as createConstraintDDL: only a MODIFIED foreign key gets its old
				// version, found at position i-1.
				if (newObj.ListOfForeignKeys != null && newObj.ListOfForeignKeys.Count != 0)
				{
				//FOREIGN KEYS
				VSForeignKey fkProvider = this.mydbConnection.ForeignKeysObjectProvider;									
				IEnumerator FKEYS;		
				FKEYS = newObj.ListOfForeignKeys.Keys.GetEnumerator();
				int i = 0;
				IBM.Data.Tools.IBMObjects.ForeignKey tableF3 = null;
				IBM.Data.Tools.IBMObjects.ForeignKey tableF2 =	null;
									
				while (FKEYS.MoveNext())
				{
					try
					{
						fkDDL = "";
						tableF3 = newObj.ListOfForeignKeys[FKEYS.Current] as IBM.Data.Tools.IBMObjects.ForeignKey;

						if (fkProvider == null || tableF3 == null)
							continue;

						tableF2 = null;
						
							// Unlike constraints, no Parent is assigned to either foreign key
							// before the provider call.
							if ((tableF3).ActionFlag	== IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.MODIFIED.ToString())
							{		
								i = -1;
								//	Search for memory matching foreign key
								if (IBM.Data.Tools.IBMObjects.Core.ContainsMatch(oldObj.ListOfForeignKeys,tableF3.Key,out i) && i >= 0)
								{
									//	Store old FKEY
									tableF2 = oldObj.ListOfForeignKeys.GetByIndex(i-1) as IBM.Data.Tools.IBMObjects.ForeignKey;				
								}
							}

						//	Generate ddl
						fkDDL += fkProvider.GetAlterDDL(tableF2, tableF3);

                        if (fkDDL != null && fkDDL.Trim().Length != 0)
                        {
                            ddl += fkDDL;
                        }
					}
					catch(VSCreateDDLException e)
					{
						// Error message was created in GetCreateDDL
						if (e.Message != null)
							if (e.Message.Length != 0)
							{					
								// A provider error is collected rather than thrown, so the
								// remaining foreign keys are still processed.
								defaultValidationMessages += e.Message + "\r\n";
								ddl +=  e.DDL + ", ";
							}
					}
				}
				}
			}
			catch(Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DB2).TraceError, e.Message);
				VsaiDB2Trace.FncData(583, 1, e.Message);
			}

				// Reported once under a localized heading after the loop, even if the outer catch
				// ran.
				if (defaultValidationMessages != null && defaultValidationMessages.Length > 0)
				{
					//	Add error message to validation errors
					validationErrors += CNLS.loadString("USER_ERROR_FOREIGN_KEY_DEF") + "\r\n";
					validationErrors += defaultValidationMessages + "\r\n";
					VsaiDB2Trace.FncData(583, 2, validationErrors);
                }

			return ddl;
		}

		#region IBMObjects.ITable
		/// <summary>
		/// A case-insensitive match on "Y" returns true; any other value, including null, returns
		/// false.
		/// </summary>
		public override bool GetIdentityValue(string str)
		{
			if (string.Compare(str,"Y",true)==0)
			{
				return true;
			}
			return false;
		}
        #endregion

        /// <summary>
        /// Generates the filter to get the appropiate table types.
        /// </summary>
        /// <returns>A string wich contains the predicate with the table types that the provider can handle</returns>
         public string getTableTypeFilter()
        {
            // The default type list, used when no usable table-type filter is present.
            string filter = "'T', 'H', 'S', 'U', 'N'";
            
            

                string tableTypesFilter = "";
                int delimiterIndex = 0;
                string formattedString = "";
                int index;


                // Returns the default when there is no Filter or no table-type text.
                tableTypesFilter = Filter != null ? Filter.TableTypesFilter : null;

                if (tableTypesFilter == null)
                    return filter;

                // Only the text before the "(LUW)" marker is used. Without the marker the default
                // list is returned.
                int pos = tableTypesFilter.IndexOf("(LUW)");

                if (pos != -1)
                {
                    tableTypesFilter = tableTypesFilter.Substring(0, pos);

                    formattedString = "";
                    index = 0;
                    delimiterIndex = 0;


                    // Splits on commas and quotes each piece as it stands, without trimming. For
                    // example, "T,V(LUW)" gives "'T', 'V'", while "T, V(LUW)" gives "'T', ' V'".
                    // An empty prefix skips the loop, and the result is an empty string.
                    while (index < tableTypesFilter.Length)
                    {
                        delimiterIndex = tableTypesFilter.IndexOf(',', index);


                        if (delimiterIndex < 0)
                        {
                            formattedString += "'" + tableTypesFilter.Substring(index) + "'";
                            break;
                        }
                        else
                        {
                            formattedString += "'" + tableTypesFilter.Substring(index, delimiterIndex - index) + "', ";
                            index = delimiterIndex + 1;
                        }
                    }

                    // Removes the trailing ", " left when the text ends with a comma. For example,
                    // "T,(LUW)" builds "'T', " and returns "'T'".
                    return formattedString.TrimEnd(',', ' ');
                }
           

            return filter;
        }
    
    }
}
