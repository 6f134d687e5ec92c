/*
 * Builds the zSeries catalog query that fetches one table's primary key. DDL generation comes
 * unchanged from VSPrimaryKeyDB2.
 */
#pragma warning disable 1591

#region Imports

using System;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
//PMD OPEN
using IBM.Data.Tools.db2vcxml;
// PMD CLOSE
#endregion

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class PrimaryKeyZ : VSPrimaryKeyDB2
	{

		#region Constructor
		public PrimaryKeyZ(VSConnection vsConnection) : base(vsConnection)
		{}
		#endregion
	
		#region GetDbObjectDetails
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{		

			// Both names are required; a null or empty one is traced and rejected before any SQL
			// is built.
			if ((schemaName == null) || (schemaName.Length == 0) ||
				(uniqueName == null) || (uniqueName.Length == 0))
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_DB2_P_PRIMARYKEYZ).TraceError,
					"ArgumentException: GetDbObjectDetails");
				
				VsaiDB2Trace.FncData (620, 1, 
					"ArgumentException: GetDbObjectDetails");

				throw new ArgumentException("GetDbObjectDetails");
			}

			// Quotes are doubled, so schema O'B becomes 'O''B' inside the literal.
			string sFilter = " and a.TBCREATOR='" + schemaName.Replace("'", "''") + "'" + 
				"and a.TBNAME = '" + uniqueName.Replace("'", "''") + "'";  
										  
			return base.GetSQLCommand(
				PrimaryKey(sFilter));
		}

		#endregion

		#region SqlStatements
		private string PrimaryKey(string conditionalFilter) 
		{
			// Joins the three catalog tables on creator, table and constraint or column name,
			// keeping only type 'P'. conditionalFilter must start with " and" because it is
			// appended after these conditions. Ordering by CONSTNAME then COLSEQ returns each
			// key's columns together in key order.
			return(			
				"SELECT a.CONSTNAME, " +
				"a.TBCREATOR AS TABSCHEMA, " +
				"a.TBNAME AS TABNAME, " +
				"a.CREATOR AS DEFINER, " +
				"a.TYPE, " +
				"c.TYPENAME , " +
				"b.COLNAME, b.COLSEQ  " +
				"FROM SYSIBM.SYSTABCONST a, SYSIBM.SYSKEYCOLUSE b , SYSIBM.SYSCOLUMNS c " +
				"WHERE a.TBCREATOR = b.TBCREATOR AND  a.TBNAME = b.TBNAME  AND  a.CONSTNAME = " + 
				"b.CONSTNAME AND a.TYPE IN ('P')  AND b.TBCREATOR = c.TBCREATOR AND b.TBNAME = c.TBNAME AND " +
				"b.COLNAME = c.NAME " + 
				conditionalFilter + 
				" ORDER BY a.CONSTNAME, COLSEQ");
		}

		#endregion SqlStatements

	}
}
