using System;
using System.Text;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	/// <summary>
	/// This class provides view information from iSeries
	/// </summary>
	public class ViewI : VSViewDB2
	{
		///<summary> Holds the validation messages collected while producing the ALTER DDL </summary>
		private String validationErrors = "";

		public ViewI(Common.VSConnection vsConnection) : base(vsConnection)
		{
			UIColumnMaxLength = 30;
			UIMaxLength = 128;
		}
		

		/// <summary>
		/// This method forms the SQL for retrieving all the views in the catalog
		/// </summary>
		/// <returns>the SQL statement to execute</returns>
		public override Common.VSCommand GetDbObject()
		{
			///Filter is the string which holds the additional condition to be applied when fetching
			///the schemas. Filter is formed by applying a FilterDlg
			string filter = null;
                if (Filter != null)
                    filter = Filter.GetFilterString("TABLE_SCHEMA", "TABLE_NAME");
                // When a filter was produced it already starts its own WHERE clause, so the
                // view-type test is joined with AND; otherwise this test opens the WHERE clause
                // itself.
                if (filter != null && filter.Length != 0)
                    filter += " AND TYPE IN ('V') ";
                else
                    filter = " WHERE TYPE IN ('V') ";

			String executeSql = "SELECT RTRIM(TABLE_SCHEMA) as TABSCHEMA, "
				+ "RTRIM(TABLE_NAME) as TABNAME, TABLE_TEXT as text, "
				+ " COLUMN_COUNT as COLCOUNT, LONG_COMMENT AS REMARKS "
				+ "FROM QSYS2.SYSTABLES " + filter
				+ " ORDER BY TABNAME, TABSCHEMA";
				
			return GetSQLCommand(executeSql);
		}

		/// <summary>
		/// This method forms the SQL for retrieving a specified view.
		/// </summary>
		/// <param name="schemaName">The schema for the specified view.</param>
		/// <param name="uniqueName">The unique name of the specified view.</param>
		/// <returns>VSCommand The structure which holds the SQL statement to execute</returns>
		public override Common.VSCommand GetDbObject(String schemaName,string uniqueName)
		{
			///Filter is the string which holds the additional condition to be applied when fetching
			///the schemas. Filter is formed by applying a FilterDlg
			String filter = null;
			if (Filter != null) filter = Filter.GetFilterString("QSYS2.SYSVIEWS.TABLE_SCHEMA","QSYS2.SYSVIEWS.NAME");

                     // Both branches end with the view-type test and no trailing AND, so the
                     // schema and name conditions added below always begin with AND and stay valid
                     // with or without a filter.
                     if (filter != null && filter.Length != 0) filter += " and QSYS2.SYSVIEWS.TABLE_NAME =  QSYS2.SYSTABLES.TABLE_NAME"
				+ " and QSYS2.SYSVIEWS.TABLE_SCHEMA= QSYS2.SYSTABLES.TABLE_SCHEMA  AND QSYS2.SYSTABLES.TYPE IN ('V') ";
                     else   filter = " Where QSYS2.SYSVIEWS.TABLE_NAME =  QSYS2.SYSTABLES.TABLE_NAME"
				+ " and QSYS2.SYSVIEWS.TABLE_SCHEMA= QSYS2.SYSTABLES.TABLE_SCHEMA  AND QSYS2.SYSTABLES.TYPE IN ('V') ";

			String executeSql	= "SELECT RTRIM(QSYS2.SYSVIEWS.TABLE_SCHEMA) as TABSCHEMA, "
				+ "RTRIM(QSYS2.SYSVIEWS.TABLE_NAME) as TABNAME, "
				+ " CHECK_OPTION as VIEWCHECK, VIEW_DEFINITION  AS TEXT,"
				+	" COLUMN_COUNT as  COLCOUNT, LONG_COMMENT as REMARKS "
				+ " FROM QSYS2.SYSVIEWS, QSYS2.SYSTABLES " +
				filter +
				"AND QSYS2.SYSTABLES.TABLE_SCHEMA= '" + EscapeLiteral(schemaName) + "' " +
				"  AND QSYS2.SYSVIEWS.TABLE_NAME ='" + EscapeLiteral(uniqueName) + "'" +
				" ORDER BY TABNAME, TABSCHEMA ";

			return GetSQLCommand(executeSql);
		}

		/// <summary>
		/// This method forms the SQL for retrieving details of a specified view
		/// </summary>
		/// <param name="schemaName">the schema for the specified view</param>
		/// <param name="uniqueName">the unique name of the specified view</param>		
		/// <returns>VSCommand The structure which holds the SQL statement to execute</returns>
		public override Common.VSCommand GetDbObjectDetails(String schemaName,string uniqueName)
		{
			
			if( schemaName == null || schemaName.Length == 0 || uniqueName == null ||
				uniqueName.Length == 0 )
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTID1005).TraceError, "ArgumentException: GetDbObjectDetails");
				Utilities.Common.VsaiDB2Trace.FncData(541, 1 ,"ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}
			
			// The column names here are the aliases produced by the inner select of
			// getDbObjectDetailsSQL, which is why this condition uses tabschema and tabname and
			// not the catalog column names.
			string extraCondn			= " where tabschema='"	+ EscapeLiteral(schemaName)		+
										  "' and tabname = '"	+ EscapeLiteral(uniqueName)		+ "'";
			return GetSQLCommand(getDbObjectDetailsSQL(extraCondn));
		}

		/// <summary>
		/// This method forms the SQL for applying filter on
		/// retrieving all the views from the catalog.
		/// </summary>
		/// <returns>VSCommand The structure which holds the SQL statement to execute</returns>
		public override Common.VSCommand GetDbObjectDetails()
		{
			///Filter is the string which holds the additional condition to be applied when fetching
			///the object. Filter is formed by applying a FilterDlg
			string filter = null;
			if(Filter != null)
				filter		= Filter.GetFilterString("tabschema", "tabname");
			return GetSQLCommand(getDbObjectDetailsSQL(filter));
		}

		//returns the CREATE DDL of the view.
		public override string GetSource(IBM.Data.Tools.IBMObjects.IView obj)
		{
			if( null == obj )
			{
				throw new System.ArgumentException("GetSource");
			}

			return GetCreateDDL(obj);
		}

        /// <summary>
        /// Formulate the SQL statement for obtaining the details of an object.
        /// </summary>
        /// <param name="filter">the SQL filter defining the scope of the details</param>
        /// <returns>the SQL statement for obtaining the details</returns>
        private string getDbObjectDetailsSQL(String filter)
        {
            // A null filter becomes empty, so with no filter the query returns the columns of
            // every view.
            if (filter == null)
                filter = "";
		
            StringBuilder objectDetailsSQL = new StringBuilder();
            // DISTINCT together with the left outer join to SYSTYPES keeps one row per column;
            // columns without a user-defined type still appear, with null type fields.
            objectDetailsSQL.Append("SELECT distinct TABSCHEMA, TABNAME, COLNAME, ");
            objectDetailsSQL.Append("TYPENAME, LENGTH, SCALE, NULLS, REMARKS, ");
            objectDetailsSQL.Append("ORDINAL_POSITION as COLNO, ");
            objectDetailsSQL.Append(" UDSCHEMA, UDTYPE, SOURCETYPE ");
            objectDetailsSQL.Append("FROM ");
            objectDetailsSQL.Append(" (SELECT C.TABLE_SCHEMA AS TABSCHEMA, ");
            objectDetailsSQL.Append("C.TABLE_NAME AS TABNAME, ");
            objectDetailsSQL.Append("C.COLUMN_NAME AS COLNAME, ");
            objectDetailsSQL.Append(" C.DATA_TYPE AS TYPENAME, ");
            objectDetailsSQL.Append("C.LENGTH AS LENGTH, ");
            objectDetailsSQL.Append("C.NUMERIC_SCALE AS SCALE, ");
            objectDetailsSQL.Append("  C.IS_NULLABLE AS NULLS, ");
            objectDetailsSQL.Append("C.LONG_COMMENT AS REMARKS, ");
            objectDetailsSQL.Append(" ORDINAL_POSITION, ");
            objectDetailsSQL.Append("C.USER_DEFINED_TYPE_SCHEMA AS UDSCHEMA, ");
            objectDetailsSQL.Append(" C.USER_DEFINED_TYPE_NAME AS UDTYPE, ");
            objectDetailsSQL.Append("SOURCE_TYPE AS SOURCETYPE ");
            objectDetailsSQL.Append("FROM QSYS2.SYSCOLUMNS C ");
            objectDetailsSQL.Append("JOIN QSYS2.SYSTABLES T ON ");
            objectDetailsSQL.Append(" (C.TABLE_SCHEMA = T.TABLE_SCHEMA AND   ");
            objectDetailsSQL.Append("C.TABLE_NAME = T.TABLE_NAME AND   ");
            objectDetailsSQL.Append("T.TYPE = 'V') ");
            objectDetailsSQL.Append("LEFT OUTER JOIN QSYS2.SYSTYPES TYPES ON ");
            objectDetailsSQL.Append("( C.USER_DEFINED_TYPE_SCHEMA = TYPES.USER_DEFINED_TYPE_SCHEMA AND ");
            // The columns are wrapped in a derived table named TEMP so that the caller's filter
            // can refer to the short aliases TABSCHEMA and TABNAME.
            objectDetailsSQL.Append("C.USER_DEFINED_TYPE_NAME = TYPES.USER_DEFINED_TYPE_NAME)) AS TEMP "); 
            // The filter must be empty or begin with its own WHERE keyword, because it is appended
            // straight after the derived table.
            objectDetailsSQL.Append(filter);
            objectDetailsSQL.Append(" ORDER BY TABSCHEMA, TABNAME, ORDINAL_POSITION ");
            return objectDetailsSQL.ToString();
        }

		public override Common.VSCommand GetSourceSQL(String owner,String uniqueName)
		{
			// The two catalogs are listed with a comma, so the first two conditions act as the
			// join; the SYSTABLES schema equals the SYSVIEWS schema by that join.
			String extraCondn			= " Where QSYS2.SYSVIEWS.TABLE_NAME =  QSYS2.SYSTABLES.TABLE_NAME"
				+ " and QSYS2.SYSVIEWS.TABLE_SCHEMA= QSYS2.SYSTABLES.TABLE_SCHEMA  AND QSYS2.SYSTABLES.TABLE_SCHEMA= '" + EscapeLiteral(owner) + "'"
				+ " AND QSYS2.SYSVIEWS.TABLE_NAME ='" + EscapeLiteral(uniqueName) + "'";

			return GetSQLCommand("SELECT VIEW_DEFINITION AS TEXT "
				+ "  from QSYS2.SYSVIEWS, QSYS2.SYSTABLES " + extraCondn);
		}

		/// <summary>
		/// Doubles the single quotes of a value that is placed inside an SQL string literal
		/// </summary>
		/// <param name="value">the value to escape</param>
		/// <returns>the escaped value</returns>
		private static string EscapeLiteral(string value)
		{
			// A null value stays null, and string concatenation then adds nothing, so a null name
			// compares against an empty literal.
			return value == null ? null : value.Replace("'", "''");
		}
    
		
		/// <summary>
		/// Method to produce the schema level alter script
		/// </summary>
		/// <param name="oldView">The old view</param>
		/// <param name="newView">The new view</param>
		/// <returns>The alter script to rename the table</returns>
		private string GetSchemaAlterDDL(IBM.Data.Tools.IBMObjects.IView oldView, IBM.Data.Tools.IBMObjects.IView newView)
		{
			IBM.Data.Tools.IBMObjects.View view = oldView as IBM.Data.Tools.IBMObjects.View;
			string sqlTemp = "";
             
			sqlTemp = "RENAME TABLE " + db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName((view as IBM.Data.Tools.IBMObjects.ServerCore).SchemaName,view.Name,null) +
				" TO "  + db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(null,newView.Name,null);


			String nameCompareError = "";

			nameCompareError = Utilities.Common.CNLS.loadString("SQLVIEW_VIEW_VALID_MISSING_NAME");
			// The message is collected in validationErrors rather than thrown here; GetAlterDDL checks validationErrors after
			// the whole script has been built.
			if (newView.Name.Trim().Length == 0)
			{
				validationErrors = validationErrors + nameCompareError + "\r\n";
			}
			return sqlTemp;
		}


		/// <summary>
		/// Produce the ALTER DDL
		/// </summary>
		/// <param name="oldObj">the object as stored in the dialog</param>
		/// <param name="newObj">the object as edited in the dialog</param>
		/// <returns>the ALTER DDL</returns>
		public override string GetAlterDDL(IBM.Data.Tools.IBMObjects.IView oldObj, IBM.Data.Tools.IBMObjects.IView newObj)
		{
			String sqlAlterScript	= "";
			String sqlAlterDrop		= "";
			String alterSQL			= "";
			String privilegessql;
			// validationErrors is reset on each call so that messages from an earlier call never cause an
			// exception on this one.
			validationErrors = "";
			
			IBM.Data.Tools.IBMObjects.View oldView;
			IBM.Data.Tools.IBMObjects.View newView;
			oldView	= oldObj as IBM.Data.Tools.IBMObjects.View;
			newView = newObj as IBM.Data.Tools.IBMObjects.View;

			// A rename script is produced only when the schema or the trimmed name has changed.
			if (oldView.GetDefinitionText() != null &&
				((oldView as IBM.Data.Tools.IBMObjects.ServerCore).SchemaName != (newView as IBM.Data.Tools.IBMObjects.ServerCore).SchemaName ||
				 oldView.Name.Trim() != newView.Name.Trim()))
			{
				// When the stored view has no name yet, the edited view is used as both the old
				// and the new side of the rename.
				if (oldView.Name.Length == 0 && newView.Name.Length > 0)
				{
					oldObj				= newObj;
				}

				sqlAlterScript = this.GetSchemaAlterDDL(oldObj, newObj);

				if (!BgenNewLine)
					alterSQL = sqlAlterScript + sqlAlterDrop;
				else
					alterSQL = sqlAlterScript + "\r\n" + sqlAlterDrop;
			}

			//
			// Generate privileges' alter sql
			//
			if (alterSQL != null)
			{
				privilegessql = this.GenerateAlterPrivilegeSQL(oldView, newView);
				if (privilegessql != null && privilegessql.Trim().Length > 0)
				{
					// The separator is carrier return after line feed, which is the reverse of the
					// one used after the rename script.
					alterSQL = alterSQL + "\n\r" + privilegessql;
				}
			}

			// Any collected validation message is thrown together with the script built so far, so
			// the caller receives both.
			if(validationErrors != null && validationErrors.Trim().Length > 0)
			{
				throw new Common.VSCreateDDLException(validationErrors,alterSQL);
			}
			return alterSQL;
		}

		/// <summary>
		/// Generate the triggers' alter sql.
		/// </summary>
		/// <param name="oldView">oldView</param>
		/// <param name="newView">newView</param>
		/// <returns>altersql</returns>
		private string GenerateAlterTrgSQL(IBM.Data.Tools.IBMObjects.View oldView, IBM.Data.Tools.IBMObjects.View newView) 
		{
			///one trigger's create or alter ddl
			String altersql = null;
			///one trigger provider
			Common.VSTrigger	trigObj			= null;
			IBM.Data.Tools.IBMObjects.DataConn dataConn = null;

			// Any failure is traced and swallowed, so a failed trigger lookup returns null instead
			// of stopping the caller.
			try{
				//
				// Get the Trigger provider
				//

			
				dataConn = newView.Parent as IBM.Data.Tools.IBMObjects.DataConn;

				if(dataConn != null)
				{
					if(dataConn.VsConnInst != null )
					{
					trigObj			= dataConn.VsConnInst.TriggerObjectProvider;
					}
				}
				if (trigObj != null )
				{				
					//
					// Generate Alter Statement
					//
					altersql = trigObj.GenerateAlterStatement( 
						(oldView as IBM.Data.Tools.IBMObjects.AbstractTable).ListOfTriggers, 
						(newView as IBM.Data.Tools.IBMObjects.AbstractTable).ListOfTriggers
						);
				}
			}
			catch(System.Exception ae)
			{
				Utilities.Common.VSTrace.WriteLineIf(Utilities.Common.VSTrace.GetTraceSwitch(VSComponent.VSCOMPONENTID1031).TraceError, ae.StackTrace);
				Utilities.Common.VsaiDB2Trace.FncData(541, 1 ,ae.StackTrace);
			}
			return altersql;
		}

		/// <summary>
		/// to generate privileges' Alter DDL
		/// </summary>
		/// <param name="oldView">The privilege object (oldView)</param>
		/// <param name="newView">The privilege object (newView)</param>
		/// <returns>The GRANT and REVOKE statements</returns>
		private string GenerateAlterPrivilegeSQL(IBM.Data.Tools.IBMObjects.View oldView, IBM.Data.Tools.IBMObjects.View newView)
		{
			//
			// Get the ViewPrivilege provider
			//
			IBM.Data.Tools.Provider.Common.VSPrivilege	privObj;

			IBM.Data.Tools.IBMObjects.DataConn dataConn = newView.Parent as IBM.Data.Tools.IBMObjects.DataConn;

			string sql = "";

			try
			{
				// Grant and revoke statements are produced only when both the old and the new view
				// hold at least one privilege entry; otherwise an empty string is returned.
				if ((oldView as IBM.Data.Tools.IBMObjects.ServerCore).ListOfPrivileges != null &&
					(oldView as IBM.Data.Tools.IBMObjects.ServerCore).ListOfPrivileges.Count > 0 &&
					(newView as IBM.Data.Tools.IBMObjects.ServerCore).ListOfPrivileges != null &&
					(newView as IBM.Data.Tools.IBMObjects.ServerCore).ListOfPrivileges.Count > 0)
				{
					privObj			= dataConn.VsConnInst.PrivilegeViewObjectProvider;

					//
					// Generate the alter statement
					//
					if (privObj != null)
					{
						sql += privObj.GetGrantRevokeStatement(
							(oldView as IBM.Data.Tools.IBMObjects.ServerCore).ListOfPrivileges, 
							(newView as IBM.Data.Tools.IBMObjects.ServerCore).ListOfPrivileges, newView);
					}
				}
			}
			catch (System.Exception ae)
			{
				// A failure here is shown to the user and an empty or partial script is returned
				// rather than thrown.
				System.Windows.Forms.MessageBox.Show("Error construction ALTER PRIVILEGES sql_LUW: " + ae.Message);
			}

			return sql;
		}
    }
}
