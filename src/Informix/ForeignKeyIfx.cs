using System;

using System.Data.Common;
using System.Collections;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class ForeignKeyIfx : VSForeignKey
	{
		string m_DELIMIT=Core.StatementSeparator;
		protected VSConnection vsConn;
		protected bool useOriginalNameForDrop=false;


		/// <summary>
		/// Constructor for ForeignKeyIfx.
		/// </summary>
		/// <param name="vsConnection"> A VSConnection object. It gets stored in the base class. </param>
		public ForeignKeyIfx(VSConnection vsConnection):base(vsConnection)
		{
			vsConn = vsConnection;
		}

		#region CreateUIParamPropertyInst
		/// <summary>
		/// This method creates an instance of UIParamProperties. This instance is used by the
		/// UI to display the properties of the object.
		/// </summary>
		public override void CreateUIParamPropertyInst()
		{
            UIParamPropertiesInst = new ForeignKeyPropertiesIfx();
		}
		#endregion

		/// <summary>
		/// Retrieves the DROP statement for a database object. 
		/// </summary>
		/// <param name="dbObject"> The database object for which to retrieve the DROP statement. </param>
		/// <returns> The DROP statement as a string. </returns>
		public override string GetDropDDL(IForeignKey dbObject)
		{		
			string ReturnString = "";
	
			ForeignKey dbsObject = dbObject as ForeignKey;

			if (dbsObject != null)
			{
				if (useOriginalNameForDrop)
				{
					ReturnString = ReturnString + "DROP FOREIGN KEY " + dbsObject.OriginalName;			
				}
				else
				{
					ReturnString = ReturnString + "DROP FOREIGN KEY " + dbsObject.Name;	
				}
			}
			
			return ReturnString;
		}

		/// <summary>
		/// Write the drop source .
		/// </summary>
		/// <param name="dbObject"> The database object . </param>
		/// <returns> The drop source in string. </returns>
		public override string GetDropSource(IForeignKey dbObject)
		{
			string strSource;
			#region retreive the source
			// When no source is available, "@" is used as the statement terminator.
			if(!ScriptSettings.TryGetStatementTerminator(out strSource))
				strSource="@";
			#endregion 
			// The drop statement is written after "-- ", so it appears as a SQL comment line
			// followed by the source.
			return 
				"-- "+ GetDropDDL(dbObject) +"\r\n"+ 
				strSource +
				"\r\n";
		}

		/// <summary>
		/// Retrieves the CREATE statement for a database object.
		/// </summary>
		/// <param name="dbObject"> The database object for which to retrieve the CREATE statement. </param>
		/// <returns> The CREATE statement as a string. </returns>
		public override string GetCreateDDL(IForeignKey dbObject)
		{
			string createStr = "";

			ForeignKey dbsObject = dbObject as ForeignKey;

			if (dbsObject != null)
			{
				createStr=GetFKCodeGen(dbsObject);
			}
			return createStr;
		}

		/// <summary>
		/// Writes the code for the foreign key.
		/// </summary>
		/// <param name="fk">The foreign key. It can be null.</param>
		/// <returns></returns>
		public string GetFKCodeGen(ForeignKey fk)
		{
			string columns = null;
			string msg = "";
			string ddl = null;
			string strObjName=null;
			try
			{
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceInfo);
                VsaiDB2Trace.FncEntry(445);
				if(fk==null)
					return null;
				if(fk.ListOfColumns==null || fk.ListOfColumns.Count <= 0)
				{			
					msg += CNLS.loadString("USER_ERROR_FKEY_NO_COLUMNS") + "\r\n";
				}
				columns= fk.GetColumnList();
				if(columns==null || columns.Length==0)
					columns="";
				if(fk.GetRefTableName() == null || fk.GetRefTableName().Length==0)
				{
					msg += CNLS.loadString("USER_ERROR_FKEY_NO_TABLENAME") + "\r\n";
					// An empty name, not null, keeps the REFERENCES text well formed even though
					// the exception below will still be thrown.
					fk.SetRefTableName("");	//so the parse in the dtv won't fail.
				}

				strObjName = fk.Name;

				// Example: columns "(A)", owner "own", table "t" and referenced columns ID and
				// CODE give " \r\n\t FOREIGN KEY (A)\r\n\t\tREFERENCES own.t (ID, CODE)".
				ddl=
					" \r\n\t FOREIGN KEY "+
					columns + 
					"\r\n\t\tREFERENCES " +
					fk.GetRefSchema()+
					"."+fk.GetRefTableName() +
					" "+ ListPKCols(fk);

				if(fk.GetDeleteAction()!=null && fk.GetDeleteAction().Length !=0 )
					ddl+="\r\n\t\tON DELETE "+fk.GetDeleteAction();
				// ON UPDATE is written only when the connection reports this feature, while ON
				// DELETE is always written when it is set.
				bool featcheck = vsConn.ListOfFeatures.IsFeatureSupported(ProviderFeature.IsKeyIndexCreate_SUPPORTED);
				if(featcheck)
				{
					if(fk.GetUpdateAction() != null && fk.GetUpdateAction().Length !=0)
						ddl+="\r\n\t\tON UPDATE "+fk.GetUpdateAction();
				}
				// The CONSTRAINT clause comes after the rules and is left out when the name is not
				// a valid name.
				if(StringUtil.HasValue(strObjName))
					ddl+="\t\t CONSTRAINT "+strObjName;
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceError, e.Message); 
                VsaiDB2Trace.FncData(445, 1, e.Message);
			}

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceError, ddl);
			VsaiDB2Trace.FncData(445, 2, ddl);
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceInfo);

			// Errors are gathered first and thrown only after tracing, so the caller gets every
			// message at once together with the partly built DDL.
			if(msg != null && msg.Length != 0)
				throw new VSCreateDDLException(msg, ddl);
			return ddl;
		}


		/// List the column names of the primary key table.
		public string ListPKCols(ForeignKey fk)
		{
			string columnsPK="(";
			// With no referenced columns the result is "()".
			if(fk.GetRefColumns().Count>0)
			{
				IEnumerator enmKey = fk.GetRefColumns().Keys.GetEnumerator();
				while(enmKey.MoveNext())
				{
					string colName = (string)fk.GetRefColumns()[enmKey.Current];
					columnsPK+=colName+", ";
				}
				//remove the last ", "
				columnsPK=columnsPK.Substring(0,columnsPK.Length -2);							
			}
			columnsPK+=")";
			return columnsPK;
		}


		/// <summary>
		/// Retrieves the ALTER statement for an object of this class.
		/// </summary>
		/// <param name="oldObj"> The original database object. </param>
		/// <param name="newObj"> The changed database object. </param>
		/// <returns> The ALTER statement as a string. </returns>
		public override string GetAlterDDL(IForeignKey oldObj, IForeignKey newObj)
		{
			string alterStr = "";
			ForeignKey oldFKeyObj = oldObj as ForeignKey;
			ForeignKey newFKeyObj = newObj as ForeignKey;

			string ddl = this.GetForeignDDL(oldFKeyObj, newFKeyObj);

			if (ddl != null && ddl.Length != 0)
				alterStr = ddl;
			// A trailing newline is added only to non-empty text, so an unchanged key yields "".
			if (alterStr.Length != 0)
				alterStr += "\r\n";
			return alterStr;
		}
		private string GetForeignDDL(ForeignKey oldrFKeyRuleObj, ForeignKey newFKeyRuleObj)
		{
			string ddl = null;

			try
			{
				// ActionFlag is compared with the names of ACTION_FLAG values. Any other action, or
				// ALTER with no changed property, leaves ddl null.
				if (newFKeyRuleObj.ActionFlag == ForeignKey.ACTION_FLAG.DELETED.ToString())
				{
					// ddl starts as null. In C#, concatenating null with a string gives just the
					// string, so no starting value is needed.
					ddl += this.GetDropDDL(newFKeyRuleObj);
					ddl += "\r\n";
				}
				else if (newFKeyRuleObj.ActionFlag == ForeignKey.ACTION_FLAG.NEW.ToString())
				{
					ddl = ddl + " ADD " + this.GetCreateDDL(newFKeyRuleObj);
					ddl += "\r\n";
				}
				else if (newFKeyRuleObj.ActionFlag == ForeignKey.ACTION_FLAG.MODIFIED.ToString()
					&& AlteredProperties(oldrFKeyRuleObj,newFKeyRuleObj))
				{
					// The drop has to name the constraint as it exists in the database, so the
					// flag makes GetDropDDL use OriginalName, since Name may already hold a new
					// name. It is reset before the ADD so later drops use Name again.
					useOriginalNameForDrop=true;
					ddl += this.GetDropDDL(newFKeyRuleObj);
					useOriginalNameForDrop=false;
					ddl += "\r\n";
					// The drop and the re-add are joined into one text, drop first, because the
					// old constraint must be gone before one with the same columns or name is
					// added.
					ddl = ddl + " ADD " + this.GetCreateDDL(newFKeyRuleObj);
					ddl += "\r\n";
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceError, e.Message); 
                VsaiDB2Trace.FncData(444, 1, e.Message);
				if (e is VSCreateDDLException)
					throw;
			}
			finally
			{
				VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceInfo);
			}
			return ddl;
		}

		private bool AlteredProperties(ForeignKey oldrFKeyRuleObj, ForeignKey newFKeyRuleObj)
		{
			System.Collections.IEnumerator enumFkIn, enumFkOut;

			try
			{
				// Both null counts as unchanged, and exactly one null counts as changed.
				if(oldrFKeyRuleObj == null && newFKeyRuleObj == null)
					return false;
				if(oldrFKeyRuleObj == null || newFKeyRuleObj == null)
					return true;

				// Every comparison is case-sensitive, so a change only in letter case counts as a
				// change.
				if(string.Compare(oldrFKeyRuleObj.Name,newFKeyRuleObj.Name,false) != 0)
					return true;
				if(string.Compare(oldrFKeyRuleObj.GetRefTableName(),newFKeyRuleObj.GetRefTableName(),false) != 0)
					return true;
				if(string.Compare(oldrFKeyRuleObj.GetRefSchema(),newFKeyRuleObj.GetRefSchema(),false) != 0)
					return true;
				if(string.Compare(oldrFKeyRuleObj.GetDeleteAction(),newFKeyRuleObj.GetDeleteAction(),false) != 0)
					return true;
				if(string.Compare(oldrFKeyRuleObj.GetUpdateAction(),newFKeyRuleObj.GetUpdateAction(),false) != 0)
					return true;
				// The counts are checked before the loops, which walk only the keys of the new
				// object. Equal counts keep an extra key in the old object from going unnoticed.
				if(oldrFKeyRuleObj.ListOfColumns.Count != newFKeyRuleObj.ListOfColumns.Count)
					return true;
				if(oldrFKeyRuleObj.GetRefColumns().Count !=newFKeyRuleObj.GetRefColumns().Count)
					return true;

				enumFkIn = newFKeyRuleObj.ListOfColumns.Keys.GetEnumerator();
				while(enumFkIn.MoveNext())
				{
					string strNewIn=null;
					string strOldIn=null;
					strNewIn = newFKeyRuleObj.ListOfColumns[enumFkIn.Current] as string;
					// A key missing from the old list leaves strOldIn null, and that does not
					// equal a non-null new value.
					if(oldrFKeyRuleObj.ListOfColumns[enumFkIn.Current] != null)
						strOldIn = oldrFKeyRuleObj.ListOfColumns[enumFkIn.Current] as string;
					if(string.Compare(strNewIn, strOldIn, false) != 0)
					{
						return true;
					}
				}

				#region Check the primary keys also.
				enumFkOut = newFKeyRuleObj.GetRefColumns().Keys.GetEnumerator();
				while(enumFkOut.MoveNext())
				{
					string strNewOut=null;
					string strOldOut=null;
					strNewOut = (string)newFKeyRuleObj.GetRefColumns()[enumFkOut.Current];
					// For referenced columns a missing old entry is compared as "" instead of
					// null.
					strOldOut = "";
					if(oldrFKeyRuleObj.GetRefColumns()[enumFkOut.Current] != null)
						strOldOut = (string)oldrFKeyRuleObj.GetRefColumns()[enumFkOut.Current];
					if(string.Compare(strNewOut, strOldOut, false) != 0)
					{
						return true;
					}
				}
				#endregion  
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceError, e.Message); 
                VsaiDB2Trace.FncData(443, 1, e.Message);
			}

			// Any exception thrown during the comparison ends up here, and the key is reported as
			// unchanged.
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceInfo);
			return false;
		}
	    /// <summary>
		/// This method retrieves the details of this object. 
		/// </summary>
		/// <returns>A VSCommand object corresponding with the retrieval.</returns>
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)			
		{
			string schemaClause=null;
			string[] strarr;
			// Both schema and table name are required, otherwise ArgumentException is thrown.
			if(schemaName!=null && schemaName.Length!=0)
			{
				if(uniqueName!=null && uniqueName.Length!=0)
				{
					// Single quotes are doubled so the values stay inside the SQL string literals.
					// Example: O'Neil becomes O''Neil.
					strarr= new string[5] {" and fktab.owner ='", 
															  schemaName.Replace("'", "''"),
															  "' and fktab.tabname = '",
															  uniqueName.Replace("'", "''"),
															  "'"
														  };
					schemaClause =String.Concat(strarr);
					return base.GetSQLCommand(SQL(schemaClause));
				}
			}
			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.ForeignKey).TraceError, "ArgumentException: GetDbObjectDetails");
			VsaiDB2Trace.FncData(442, 1, "ArgumentException: GetDbObjectDetails");
			throw new ArgumentException("GetDbObjectDetails");
		}

		/// <summary>
		/// The argument is a filter clause, not a schema name. It is inserted into the inner WHERE
		/// right after "e.tabid = a.tabid", so it must start with " and".
		/// </summary>
		private string SQL(string schemaName)
		{
			// The IN lists over part1 to part16 match a column to any of the sixteen index-part
			// positions. Referenced-key columns are found through the primary constraint's index,
			// and foreign-key columns through the foreign constraint's index.
			string str = "select fkcons.constrname as \"CONSTNAME\", " +
				"t1.tabschema as \"TABSCHEMA\", " +
				"t1.tabname as \"TABNAME\"," +
				"t1.reftabschema as \"REFTABSCHEMA\", " +
				"t1.reftabname as \"REFTABNAME\",   " +
				"t1.refkeyname as \"REFKEYNAME\", " +
				"t1.delete_rule as \"DELETE_RULE\"," +
				"t1.update_rule as \"UPDATE_RULE\", " +
				"fkcols.colname as   \"FKCOLUMN_NAME\", " +
				"fkcols.colno as \"FLCOLSEQ\"," +
				"t1.pkcolumn_name as \"PKCOLUMN_NAME\", " +
				"t1.pkcolseq as \"PKCOLSEQ\" " +
				"from informix.sysconstraints fkcons, " +
				"informix.syscolumns fkcols,   " +
				"informix.sysindexes i, " +
				"(Select c.constrid as fkkeyid, " +
				"fktab.tabid as fktabid, " +
				"fktab.owner as tabschema,  " +
				"fktab.tabname as tabname," +
				"b.owner as reftabschema,"+
				"b.tabname as reftabname, " +
				"a.constrname as refkeyname  " +
				",e.colno as pkcolseq, " +
				"e.colname as pkcolumn_name , "+
				"c.updrule as update_rule,"+
				"c.delrule as delete_rule " +
				" from " +
				"informix.sysreferences c, "+
				"informix.systables b, " +
				"informix.sysconstraints a, " +
				"informix.syscolumns e, " +
				"informix.sysindexes I , " +
				"informix.systables fktab   " +
				"where " +
				"c.primary = a.constrid " +
				"and c.ptabid = b.tabid " +
				"and e.tabid = a.tabid " +
				schemaName +
				" and  i.idxname = a.idxname " +
				"and e.colno IN (I.part1, I.part2, I.part3,"+
				"I.part4, I.part5,I.part6, I.part7, I.part8, "+
				"I.part9, I.part10, I.part11,I.part12, "+
				"I.part13, I.part14,"+
				"I.part15, I.part16)) as t1 " +
				"where fkcons.constrid = t1.fkkeyid " +
				"and fkcols.tabid = fktabid " +
				"and fkcons.tabid = fktabid " +
				"and fkcons.idxname = i.idxname " +
				"and  " +
				"fkcols.colno IN(I.part1, I.part2, I.part3,"+
				"I.part4, I.part5,I.part6, I.part7, I.part8, "+
				"I.part9, I.part10, I.part11,  "+
				"I.part12, I.part13, I.part14,"+
				"I.part15, I.part16) ";
			// Ordering by table, constraint and then column number keeps the rows of one
			// constraint together and in column order.
			string strOrderBy = " ORDER BY " +
				" t1.tabschema , t1.tabname " +
				",fkcons.constrname" +
				",fkcols.colno";

			return str + strOrderBy;
		}

		/// <summary>
		/// This method converts the OnDeleteRule in server's format to a string that the user
		/// can understand.
		/// </summary>
		/// <param name="catalogStr">Database's representation of OnDeleteRule.</param>
		/// <returns>User friendly version of the OnDeleteRule.</returns>
		public override string ConvertOnDeleteRuleToString(string catalogStr)
		{
			string returnString = "";
		
			try
			{
				// Null or blank input gives "".
				if(catalogStr!=null && catalogStr.Trim().Length!=0)
				{
					// Only the first character is read. 'C' maps to CASCADE, and every other code
					// maps to "".
					char [] delRuleCharArr = catalogStr.ToCharArray();
					char delRuleChar = delRuleCharArr[0];
					switch(delRuleChar)
					{
						case 'C':
							returnString="CASCADE";
							break;
						default:
							returnString="";
							break;
					}
				}
			}
			catch (Exception e)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceError, "Error converting onDelete to string"); 
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Code).TraceError, e.Message); 
                VsaiDB2Trace.FncData(441, 1, "Error converting onDelete to string");
                VsaiDB2Trace.FncData(441, 1, e.Message);
			}
			return returnString;
		}
	}
}
