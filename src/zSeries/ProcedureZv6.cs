/*
 * Supplies the SQL that the v6 zSeries provider runs to list stored procedures and to read a
 * procedure's CREATE text from the catalog. Both queries go through the inherited GetSQLCommand.
 */
#pragma warning disable 1591

#region Imports

using System;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Common;

#endregion

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class ProcedureZv6 : ProcedureZ
	{
		#region Constructor
		public ProcedureZv6(VSConnection vsConnection) : base(vsConnection)
		{		}
		#endregion
		

		#region GetSQL

         public override VSCommand GetSourceSQL(string owner, string uniqueName)
        {
			// Returns PROCCREATESTMT under the alias TEXT, matching one procedure by name and
			// schema.
			return GetSQLCommand(
				"SELECT PROCCREATESTMT  as TEXT " +
				"FROM SYSIBM.SYSPSM  WHERE " +
				"PROCEDURENAME = '" + EscapeLiteral(uniqueName) + "' " +
				"and SCHEMA = '" + EscapeLiteral(owner) + "'");
        }

		/// <summary>
		/// Doubles single quotes for use in a literal. A null stays null, which C# concatenation
		/// treats as empty, so the query compares against ''.
		/// </summary>
		private static string EscapeLiteral(string value)
		{
			return (value == null) ? null : value.Replace("'", "''");
		}
		#endregion

		#region GetDbObject
		/// <summary>
		/// The left join keeps procedures with no SYSPSMOPTS row, whose option columns come back
		/// null. The outer select drops DETERMINISTIC and IMPLEMENTATION and sorts by name, then
		/// schema.
		/// </summary>
		public override VSCommand GetDbObject()
		{
			string filter= null;
			
			// The filter uses the PROCSCHEMA alias, so it is appended after the derived table;
			// 'SYS%' drops every schema starting with SYS. When the option is off, filter stays
			// null and adds nothing.
			if (base.Filter.ExcludeSystemSchemas)
			{
				filter=" where PROCSCHEMA not like 'SYS%' ";
			}
			
			// ROUTINETYPE = 'P' is a WHERE on SYSROUTINES, not part of the outer join ON clause.
			return GetSQLCommand(
				"SELECT PROCSCHEMA, " +
				"PROCNAME, " +
				"SPECIFICNAME, " +
				"DEFINER, " +
				"PARM_COUNT, " +
				"FENCED, " +
				"LANGUAGE, " +
				"PARM_STYLE, " +
				"CONTAINS_SQL, " +
                "PROGRAM_TYPE, " +
				"RESULT_SETS, " +
				"REMARKS, " +
				"COLLID, " +
				"WLM_ENVIRONMENT, " +
				"BUILDSCHEMA, " +
				"BUILDNAME, " +
				"BUILDOWNER, " +
				"PRECOMPILE_OPTS, " +
				"COMPILE_OPTS, " +
				"PRELINK_OPTS, " +
				"LINK_OPTS, " +
				"BIND_OPTS FROM " +
				"(SELECT PP.SCHEMA AS PROCSCHEMA, " +
				"PP.NAME AS PROCNAME, " +
				"SPECIFICNAME, " +
				"PP.CREATEDBY AS DEFINER, " +
				"PARM_COUNT, " +
				"DETERMINISTIC, " +
				"FENCED, " +
				"LANGUAGE, " +
				"EXTERNAL_NAME AS IMPLEMENTATION, " +
				"PARAMETER_STYLE AS PARM_STYLE, " +
				"SQL_DATA_ACCESS AS CONTAINS_SQL, " +
                "PROGRAM_TYPE, " +
                "RESULT_SETS, " +
				"REMARKS, " +
				"PP.COLLID AS COLLID, " +
				"WLM_ENVIRONMENT, " +
				"BUILDSCHEMA, " +
				"BUILDNAME, " +
				"BUILDOWNER, " +
				"PRECOMPILE_OPTS, " +
				"COMPILE_OPTS, " +
				"PRELINK_OPTS, " +
				"LINK_OPTS, " +
				"BIND_OPTS " +
				"FROM SYSIBM.SYSROUTINES PP " +
				"LEFT OUTER JOIN SYSIBM.SYSPSMOPTS OPTS ON ( PP.SCHEMA = OPTS.SCHEMA " +
				"AND PP.NAME = OPTS.PROCEDURENAME)  " +
                "WHERE PP.ROUTINETYPE = 'P') AS TEMP " + filter + " ORDER BY PROCNAME, PROCSCHEMA");
		}
		#endregion

	}
}
