/*
 * Supplies the check-constraint side of a DB2 connection: the UI property object is a
 * CheckConstraintPropertiesZ, and GetDbObjectDetails turns a schema and table name into a query on
 * SYSIBM.SYSCHECKS built by GetSql.
 */
using System;
using System.Data;
using System.Data.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.Utilities;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.zSeries;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class ConstraintZ : VSConstraintDB2
	{
		public ConstraintZ(VSConnection vsConnection) :  base(vsConnection)
		{
		}

		public override void CreateUIParamPropertyInst()
		{
			UIParamPropertiesInst = new CheckConstraintPropertiesZ();
		}

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			// A null or empty schema or table name is traced and rejected before any SQL is built.
			if(schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Constraint).TraceError,
					"ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(605, 1,
					"ArgumentException: GetDbObjectDetails");
				throw new System.ArgumentException("GetDbObjectDetails");
			}

			// Doubling single quotes keeps each name inside its literal; for example, A'B becomes
			// 'A''B'.
			string chkC = " where TBOWNER='" + schemaName.Replace("'", "''") + "' and TBNAME = '" + uniqueName.Replace("'", "''") + "'";
			return GetSQLCommand(GetSql(chkC));
		}// public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)

		/// <summary>
		/// The whereClause goes between FROM and ORDER BY, so it must be empty or a complete clause
		/// starting with WHERE.
		/// </summary>
		private string GetSql(string whereClause)
		{
			string statement =
				"SELECT CHECKNAME AS ConstName, TBOWNER AS TabSchema, TBNAME AS TabName, " +
				"CHECKCONDITION AS text " +
				" FROM SYSIBM.SYSCHECKS ";
			string end = " ORDER BY TBOWNER, TBNAME, CHECKNAME";
			return statement + whereClause + end;

		}
	}
}
