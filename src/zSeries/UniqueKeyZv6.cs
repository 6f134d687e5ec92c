/*
 * Adapts unique key handling so the key clause is generated without a constraint name, while
 * catalog reads reuse the UniqueKeyZ query. GetCreateDDL is overridden so that callers, including
 * the base ALTER logic through its virtual call, reach the hiding GetUKCodeGen below.
 */
using System;
using System.Windows.Forms;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Provides DB2 for z/Os V8 specific implementation of ...
	/// </summary>
	public class UniqueKeyZv6 : UniqueKeyZ
	{
		public UniqueKeyZv6(VSConnection vsConnection)
			: base(vsConnection)
		{
		}
		/// <summary>
		/// Needed because GetUKCodeGen is not virtual: the inherited GetCreateDDL would bind to the
		/// base version and emit a CONSTRAINT name.
		/// </summary>
		public override string GetCreateDDL(IUniqueKey dbObject)
		{
			string UKCode = "";			
			IBMObjects.UniqueKey uk = dbObject as IBMObjects.UniqueKey;
			if (uk != null)
			{
                UKCode = this.GetUKCodeGen(uk);
			}
			return UKCode;
		}
		/// <summary>
		/// Throws no VSCreateDDLException; for a key whose ToString() gives "A, B" it returns
		/// "\r\n\tUNIQUE (A, B)", and it returns null when the key is incomplete or ToString()
		/// yields null.
		/// </summary>
		public new string GetUKCodeGen(UniqueKey uk)
		{
			string colDDL = null;
			string result = null;
			try
			{
				// requirement for unique in CREATE TABLE dialog, at least one column 
				// is selected for unique, so no need check list count here.
				if(uk.IsComplete())
				{
					colDDL = uk.ToString();
					if (colDDL == null)
					{
						return null;
					}
					result = "\r\n\tUNIQUE (" + colDDL + ")";
				}
				else
				{
					return null;
				}
				
			}
			catch (Exception exp)
			{
				// After the message the method returns result, which is still null if the failure
				// came before it was assigned.
				MessageBox.Show("In GetUKCodeGen: " + exp.Message);
			}
			return result; 
		}
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{			
			if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UniqueKey).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(VsaiDB2pFnc.GetDbObjectDetailsV6, VsaiDB2pDta.excepn_obj, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			string cond = " and a.TBCREATOR='" + schemaName.Replace("'", "''") + "'" +
				"and a.TBNAME = '" + uniqueName.Replace("'", "''") + "'";
			// Overridden so this class's private GetSQLStatement, with its own trace id, is used;
			// the private one in UniqueKeyZ cannot be reached from here.
			return GetSQLCommand(GetSQLStatement(cond));
		}
		private string GetSQLStatement(string cond)
		{
			string sqlStr = "SELECT a.CONSTNAME, a.TBCREATOR AS TABSCHEMA, a.TBNAME AS TABNAME, " +
				"a.CREATOR AS DEFINER, a.TYPE, c.TYPENAME, b.COLNAME, b.COLSEQ " +
				" FROM SYSIBM.SYSTABCONST a, " +
				"SYSIBM.SYSKEYCOLUSE b , " +
				"SYSIBM.SYSCOLUMNS c WHERE a.TBCREATOR = b.TBCREATOR " +
				"AND  a.TBNAME = b.TBNAME  AND  a.CONSTNAME = b.CONSTNAME AND a.TYPE IN ('U') " +
				" AND b.TBCREATOR = c.TBCREATOR AND b.TBNAME = c.TBNAME AND b.COLNAME = c.NAME ";
			string orderBy = " ORDER BY a.CONSTNAME, COLSEQ";
            VsaiDB2Trace.FncData(VsaiDB2pFnc.GetSQLStatementV6, VsaiDB2pDta.sql_stmt, sqlStr + cond + orderBy);
			return sqlStr + cond + orderBy;
		}
	}
}
