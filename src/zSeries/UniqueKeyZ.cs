/*
 * Builds the catalog query that reads unique constraints of a DB2 for z/OS table and supplies z/OS
 * property objects, while DDL generation is inherited from VSUniqueKeyDB2. GetDbObjectDetails
 * checks its two names, turns them into a filter and passes the statement from GetSQLStatement to
 * GetSQLCommand.
 */
using System;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Provides DB2 for z/Os V8 and DB2 UDB for z/OS V7 specific implementation of ...
	/// </summary>
	public class UniqueKeyZ : VSUniqueKeyDB2
	{
		public UniqueKeyZ(VSConnection vsConnection)
			: base(vsConnection)
		{
		}
		public override void CreateUIParamPropertyInst()
		{
			// Gives the UI the z/OS property set in place of the one the DB2 base class creates.
			UIParamPropertiesInst = new UniqueKeyPropertiesZ();
		}

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{			
			if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UniqueKey).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(VsaiDB2pFnc.GetDbObjectDetails, VsaiDB2pDta.excepn_obj, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			// Single quotes are doubled, so O'B becomes 'O''B' inside the literal; the second name
			// is matched against TBNAME, the table name column.
			string cond = " and a.TBCREATOR='" + schemaName.Replace("'", "''") + "'" +
				"and a.TBNAME = '" + uniqueName.Replace("'", "''") + "'";
			return GetSQLCommand(GetSQLStatement(cond));
		}
		private string GetSQLStatement(string cond)
		{
			// Only constraints of type 'U' are read. SYSCOLUMNS is joined on creator, table and
			// column name.
			string sqlStr = "SELECT a.CONSTNAME, a.TBCREATOR AS TABSCHEMA, a.TBNAME AS TABNAME, " +
				"a.CREATOR AS DEFINER, a.TYPE, c.TYPENAME, b.COLNAME, b.COLSEQ " +
				" FROM SYSIBM.SYSTABCONST a, " +
				"SYSIBM.SYSKEYCOLUSE b , " +
				"SYSIBM.SYSCOLUMNS c WHERE a.TBCREATOR = b.TBCREATOR " +
				"AND  a.TBNAME = b.TBNAME  AND  a.CONSTNAME = b.CONSTNAME AND a.TYPE IN ('U') " +
				" AND b.TBCREATOR = c.TBCREATOR AND b.TBNAME = c.TBNAME AND b.COLNAME = c.NAME ";
			// Sorting by constraint and then COLSEQ keeps each key's rows together, with columns
			// in key order.
			string orderBy = " ORDER BY a.CONSTNAME, COLSEQ";
            VsaiDB2Trace.FncData(VsaiDB2pFnc.GetSQLStatement, VsaiDB2pDta.sql_stmt, sqlStr + cond + orderBy);
			return sqlStr + cond + orderBy;
		}
	}
}
