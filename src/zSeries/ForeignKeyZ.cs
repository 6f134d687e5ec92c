/*
 * Looks up the foreign keys of one z/OS table in the SYSIBM catalog and turns catalog delete-rule
 * codes into SQL keywords. GetDbObjectDetails checks the schema and table names, builds a filter
 * from them and splices it into the inner subquery from GetQueryStatement before passing the text
 * to GetSQLCommand. The rule converters work on their own, one catalog value at a time.
 */
using System;

using IBM.Data.Tools.Provider;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries 
{
	public class ForeignKeyZ : VSForeignKeyDB2 
	{
		public ForeignKeyZ(VSConnection vsConnection) : base (vsConnection) 
		{

		}  // VSForeignKey ctor 
		/// <summary>
		/// Create a UIParamProperties instance that inherits from the System.Windows.Forms.PropertyGrid 
		/// </summary>
		public override void CreateUIParamPropertyInst () 
		{
			UIParamPropertiesInst = new ForeignKeyPropertiesZ ();
			return;

		}
		/// <summary>
		/// Get the object details from SYSIBM catalog tables
		/// </summary>
		/// <param name="schemaName">Schema Name</param>
		/// <param name="uniqueName">Table Name</param>
		/// <returns></returns>
		public override VSCommand GetDbObjectDetails (string schemaName, string uniqueName) 
		{   
			string whereClause;
			// Both names are required; if either is missing, the error is traced and thrown before
			// any SQL is built.
			if (schemaName  == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0) 
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDBProviderDB2).TraceError,
					"ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(607, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException ("GetDbObjectDetails");
			}
			// Doubling quotes keeps a name such as O'HARA inside its literal as 'O''HARA'. The
			// clause starts with " and" because it is appended to the join conditions of the inner
			// WHERE.
			whereClause = " and a.CREATOR='" + schemaName.Replace("'", "''") + "' and a.TBNAME = '" + uniqueName.Replace("'", "''") + "'";
			return GetSQLCommand (GetQueryStatement (whereClause));
		}

		private string GetQueryStatement(string WhereClause)
		{
			// T1 pairs each relationship with its foreign-key columns. The outer join matches each
			// one to the parent key column with the same sequence number (FKCOLSEQ = COLSEQ),
			// through the constraint whose index owner and name equal those of the relationship.
			string strRet =  @"SELECT T1.CONSTNAME, T1.TABSCHEMA, T1.TABNAME,  " +
								"T1.REFTABSCHEMA, T1.REFTABNAME, T1.DELETE_RULE, T1.FKCOLUMN_NAME ," +
								"T1.FKCOLSEQ, T2.COLNAME as PKCOLUMN_NAME ,T2.COLSEQ  as PKCOLSEQ FROM " +
								"(SELECT a.RELNAME AS CONSTNAME,  a.CREATOR AS TABSCHEMA, " +
								"a.TBNAME AS TABNAME,  a.REFTBCREATOR AS REFTABSCHEMA, a.REFTBNAME AS " +
								"REFTABNAME, a.DELETERULE as DELETE_RULE,  b.COLNAME as FKCOLUMN_NAME "+
								",b.COLSEQ as FKCOLSEQ, a.IXOWNER AS IXOWNER, a.IXNAME AS IXNAME "+
								"FROM  SYSIBM.SYSRELS a ,SYSIBM.SYSFOREIGNKEYS b  " +
								"where (a.RELNAME = b.RELNAME and a.CREATOR = b.CREATOR  and a.TBNAME = b.TBNAME "
								+ WhereClause + " )) AS T1, SYSIBM.SYSKEYCOLUSE T2, SYSIBM.SYSTABCONST T3  where (T1.REFTABSCHEMA = T2.TBCREATOR" +
								" and  T1.REFTABNAME = T2.TBNAME AND T1.FKCOLSEQ = T2.COLSEQ" +
								" AND T2.CONSTNAME = T3.CONSTNAME AND T2.TBCREATOR = T3.TBCREATOR AND T2.TBNAME = T3.TBNAME" +
								" AND T3.IXOWNER = T1.IXOWNER AND T3.IXNAME = T1.IXNAME )";


			// FKCOLSEQ as the last sort key keeps each constraint's columns in key order, grouped
			// by table and constraint.
			string orderbyClause = " ORDER BY T1.TABSCHEMA, T1.TABNAME, T1.CONSTNAME, T1.FKCOLSEQ";

			return strRet + orderbyClause;
		}

		public override string ConvertOnDeleteRuleToString (string catalogStr) 
		{
			string Result = "";
			char charChkForUpdate;
			try 
			{
				// Null, empty or blank input returns "" before the first character is read, so
				// indexing it cannot fail.
				if (catalogStr == null || catalogStr.Trim().Length == 0) 
				{
					Result = "";
					return (Result);
				}
				char[] tempCharArray = catalogStr.ToCharArray ();
				// Only the first character decides the rule, so "C " gives CASCADE.
				charChkForUpdate = tempCharArray[0];
				// A for NO ACTION , C for CASCADE , N for SET NULL , R for RESTRICT , anything else is empty
				switch (charChkForUpdate) 
				{
					case 'A' : 
						Result = "NO ACTION";
						break;
					case 'B' :
						Result = "";
						break;
					case 'C' :
						Result = "CASCADE";
						break;
					case 'N' :
						Result = "SET NULL";
						break;
					case 'R' :
						Result = "RESTRICT";
						break;
					default : 
						Result = "";
						break;

				}
				return Result;

			}
			catch (Exception exp) 
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDBProviderCommon).TraceError,
					"Error converting onDelete to string");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VSDBProviderCommon).TraceError,
					exp.Message); 
                VsaiDB2Trace.FncData(606, 1, exp.Message);
			}
			// Reached only after a traced exception, returning whatever Result held by then.
			return Result;
		}

		public override string ConvertOnUpdateRuleToString (string catalogStr) 
		{
			// Always empty; no update rule is derived from the catalog value.
			string Result = "";
			return Result;
		}

	}  // VSForeignKey
}  // namespace
