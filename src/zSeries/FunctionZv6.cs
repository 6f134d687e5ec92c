/*
 * Supplies catalog queries for functions: one lists functions from SYSIBM.SYSROUTINES renamed to a
 * common column shape, the other reads a routine's creation statement from SYSIBM.SYSPSM. Both
 * assemble SQL text and pass it to GetSQLCommand.
 */
using System;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
  public class FunctionZv6: FunctionZ
  {
    public FunctionZv6(VSConnection vsConnection) : base (vsConnection)
    {
    }
    public override VSCommand GetSourceSQL(string owner, string uniqueName)
    {
      return GetSQLCommand("SELECT PROCCREATESTMT "
        +" as TEXT FROM SYSIBM.SYSPSM "
        +" WHERE PROCEDURENAME = '" + QuoteLiteral(uniqueName) + "' and SCHEMA = '" + QuoteLiteral(owner)+"'");
      
    }
    /// <summary>
    /// Doubles single quotes so a name is embedded as one SQL string literal; A'B becomes A''B, and
    /// null passes through.
    /// </summary>
    private static string QuoteLiteral(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }
	  public override VSCommand GetDbObject()
		{
			string filterString = null;
			// Without a Filter, filterString stays null and concatenates as empty, so every
			// function is listed; the return runs in both cases.
			if (base.Filter != null)
				filterString = base.Filter.GetFilterString("FUNCSCHEMA", "FUNCNAME");
				// Codes D, G and N map to names and other codes become NULL; PARM_COUNT adds
				// RESULT_COLS, so 2 parameters and 1 result column report 3.
				return GetSQLCommand("SELECT FUNCSCHEMA, FUNCNAME, SPECIFICNAME, DEFINER, ORIGIN, TYPE, PARM_COUNT, FENCED, CONTAINS_SQL, LANGUAGE, NULLCALL, CASE PARM_STYLE WHEN 'D' THEN 'DB2SQL' WHEN 'G' THEN 'DB2GENRL' WHEN 'N' THEN 'DB2GENRL' END AS PARM_STYLE, RESULT_COLS, REMARKS, WLM_ENVIRONMENT, COLLID FROM (SELECT SCHEMA AS FUNCSCHEMA, "+
					"NAME AS FUNCNAME, SPECIFICNAME, CREATEDBY AS DEFINER, ORIGIN, FUNCTION_TYPE AS TYPE, PARM_COUNT + RESULT_COLS AS PARM_COUNT, FENCED, SQL_DATA_ACCESS AS CONTAINS_SQL, LANGUAGE, NULL_CALL AS NULLCALL, CAST (PARAMETER_STYLE AS CHAR(8)) AS PARM_STYLE, RESULT_COLS, REMARKS, WLM_ENVIRONMENT, COLLID "+
					"FROM SYSIBM.SYSROUTINES " +
					"where ROUTINETYPE = 'F') AS TEMP "+filterString+" ORDER BY FUNCNAME, FUNCSCHEMA");
	  }
	}
}
