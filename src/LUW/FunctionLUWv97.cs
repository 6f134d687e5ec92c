/*
 * Builds DB2 catalog queries about user-defined functions, adding module awareness to the
 * FunctionLUW base class. Owner and schema arguments may be plain "schema" or "schema.module".
 * Each query method splits that argument on '.' and uses the first part as the schema. It then
 * adds a module condition: routines outside any module when there is no second part, the named
 * module when there is one, and no module condition when the second part equals the sentinel
 * constant. String values pass through sqlLiteral before they are concatenated into the SQL.
 * GetSQLCommand turns the final text into a command.
 */
using System;
using System.Data;

using IBM.Data.Tools.Utilities.Common;

using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
  public class FunctionLUWv97 : FunctionLUW
  {
    /// <summary>
    /// Sentinel compared with the second dot-separated part of an owner or schema argument; a match
    /// suppresses every module condition.
    /// </summary>
    private const string IgnoreModuleImplementation = "IGNOR_MODULE_IMPLEMENTATION_4NOW_LID014504" ;

    public FunctionLUWv97(VSConnection vsConnection)
      : base(vsConnection)
    {
    }

    #region TCR overrides

    /// <summary>
    /// Only adds a null check before delegating; the base class does all of the customizing.
    /// </summary>
    protected override void customizeVSDataTable( ref DataTable dt )
    {
      if ( dt == null )
        throw new ArgumentException( "customizeVSDataTable" );

      base.customizeVSDataTable(ref dt);
    }

    protected override void customizeVSDataTableDetails( ref DataTable dt )
    {
      if ( dt == null )
        throw new ArgumentException( "customizeVSDataTable" );

      base.customizeVSDataTableDetails( ref dt ) ;
      // Runs after the base call, so MODULENAME is added after the items the base class adds.
      VSFunc.addVSDataTableItem( dt, "MODULENAME" ) ;
    }

    #endregion

    /// <summary>
    /// Example: owner "S.M" and uniqueName "X.Y" query specificname 'X' in schema 'S' with
    /// ROUTINEMODULENAME 'M'. Unlike the detail methods, values are not trimmed here.
    /// </summary>
    public override VSCommand GetSourceSQL( string owner, string uniqueName )
    {
      string[] sownerls = owner.Split('.');
      string[] objList = uniqueName.Split('.');
      // Only the text before the first dot of the unique name is used as the specific name.
      uniqueName = objList[0];

      string sqlText = "select text from syscat.routines where specificname = '" + sqlLiteral(uniqueName) +
          "' and routineschema = '" + sqlLiteral(sownerls[0]) + "'";
      if (sownerls.Length > 1)
      {
        // When the second part equals IgnoreModuleImplementation, no module condition is added, so routines in any module
        // or none can match.
        if (! IgnoreModuleImplementation.Equals(sownerls[1]))
        {
          sqlText += " and ROUTINEMODULENAME = '" + sqlLiteral(sownerls[1]) + "'";

        }
      } 
      else
      {
        // With no module part, only routines that belong to no module can match.
        sqlText += " and ROUTINEMODULENAME IS NULL";
      }
      return GetSQLCommand(sqlText);
    }

    public override VSCommand GetDbObject()
    {

      string criteria = null ;
      // Always applied, so the list never includes rows whose ASSIGN_FUNCTION is not 'N' or whose
      // ORIGIN is 'S'.
      string filter_mod = " ASSIGN_FUNCTION='N' AND ORIGIN<>'S'" ;
      if (Filter != null)
      {
        criteria = Filter.GetFilterString("ROUTINESCHEMA", "SPECIFICNAME") ;
      }
      // A non-empty filter string is joined with AND, so it must already begin with its own WHERE
      // clause.
      if (criteria == null || criteria.Length == 0)
      {
        criteria = " WHERE " + filter_mod;
      }
      else
      {
        criteria = criteria + " AND " + filter_mod;
      }

      // The left outer join to PARAM keeps routines that have no parameter rows. Results are
      // sorted by routine name, then by schema.
      return this.GetSQLCommand(
          "WITH PARAM (PCOUNT, SP) AS " +
          "(" +
          "SELECT COUNT(*), FF.SPECIFICNAME " +
          "FROM SYSCAT.FUNCPARMS PP, SYSCAT.FUNCTIONS FF " +
          "WHERE PP.SPECIFICNAME = FF.SPECIFICNAME " +
          "GROUP BY FF.SPECIFICNAME" +
          ") " +
          "SELECT FF.ROUTINESCHEMA AS FUNCSCHEMA, " +
          "FF.ROUTINENAME AS FUNCNAME, " +
          "FF.SPECIFICNAME, " +
          "DEFINER, " +
          "ORIGIN, " +
          "FUNCTIONTYPE AS TYPE, " +
          "PARM_COUNT AS PARM_COUNT, " +
          "FENCED, " +
          "FF.IMPLEMENTATION, " +
          "NULLCALL, " +
          "ROUTINEMODULENAME AS MODULENAME," +
          "SQL_DATA_ACCESS AS CONTAINS_SQL, " +
          "LANGUAGE, " +
          "CLASS, " +
          "JAR_ID, " +
          "REMARKS, " +
          "PARAMETER_STYLE AS PARM_STYLE, " +
          "RESULT_COLS " +
          "FROM SYSCAT.ROUTINES FF " +
          "LEFT OUTER JOIN PARAM ON (FF.SPECIFICNAME = SP) " +
          criteria +
          " ORDER BY FF.ROUTINENAME, FF.ROUTINESCHEMA" );
    }

    /// <summary>
    /// Returns parameter rows for one function, excluding rows of type 'C' and 'R'. Rows of type
    /// 'R' are fetched by GetTableFunctionColumns instead.
    /// </summary>
    public override VSCommand GetDbObjectDetails(string schemaName,string uniqueName)
    {
      string criteria=null ;
      if (schemaName == null)
      {
        // The probe number tells the callers apart, because the trace text is the same for all of
        // them.
        traceArgumentError(558);
        throw new ArgumentException("GetDbObjectDetails");
      }
      string[] owner = schemaName.Split('.');
      schemaName = owner[0];

      // Checked after the split, so "" or ".MOD" as a schema is rejected the same way as a missing
      // name.
      if (schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
      {
        traceArgumentError(558);
        throw new ArgumentException("GetDbObjectDetails");
      }

      // Catalog columns are right-trimmed and the arguments are trimmed, so trailing blanks on
      // either side do not block a match.
      criteria = " where RTRIM(ROUTINESCHEMA) = '"+sqlLiteral(schemaName.Trim())+"' and RTRIM(SPECIFICNAME) = '"+sqlLiteral(uniqueName.Trim())+"'" +
        " and rowtype !='C' and rowtype !='R' and ROUTINETYPE = 'F'";
      if (owner.Length > 1)
      {
        if (! IgnoreModuleImplementation.Equals(owner[1]))
        {
          // The module is matched by looking up its id from its schema and name in SYSCAT.MODULES.
          criteria += " and ROUTINEMODULEID = (SELECT MODULEID FROM SYSCAT.MODULES WHERE MODULESCHEMA = '" + sqlLiteral(schemaName.Trim()) + "' AND MODULENAME = '" + sqlLiteral(owner[1].Trim()) + "')";
        }
      }
      else
      {
        criteria += " and ROUTINEMODULEID IS NULL";
      }


      return GetSQLCommand(getDbObjectDetailsCmdString(criteria));
    }

    /// <summary>
    /// Same shape as GetDbObjectDetails, but it selects only rows of type 'R', the result columns
    /// of a table function.
    /// </summary>
    public override VSCommand GetTableFunctionColumns(string schemaName, string uniqueName)
    {
      string criteria=null ;
      if (schemaName == null)
      {
        traceArgumentError(557);
        throw new ArgumentException("GetTableFunctionColumns");
      }
      string[] owner = schemaName.Split('.');
      schemaName = owner[0];

      if (schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
      {
        traceArgumentError(557);
        throw new ArgumentException("GetTableFunctionColumns");
      }

      criteria = " where RTRIM(ROUTINESCHEMA) = '"+sqlLiteral(schemaName.Trim())+"' and RTRIM(SPECIFICNAME) = '"+sqlLiteral(uniqueName.Trim())+"'" +
        " and rowtype ='R'";
      if (owner.Length > 1)
      {
        if (! IgnoreModuleImplementation.Equals(owner[1]))
        {
          criteria += " and ROUTINEMODULEID = (SELECT MODULEID FROM SYSCAT.MODULES WHERE MODULESCHEMA = '" + sqlLiteral(schemaName.Trim()) + "' AND MODULENAME = '" + sqlLiteral(owner[1].Trim()) + "')";
        }
      }
      else
      {
        criteria += " and ROUTINEMODULEID IS NULL";
      }
      return GetSQLCommand(getDbObjectDetailsCmdString(criteria));
    }

    public override VSCommand GetFunctionDetails(string schemaName, string uniqueName)
    {
      string criteria = null;
      if (schemaName == null)
      {
        traceArgumentError(556);
        throw new ArgumentException("GetFunctionDetails");
      }
      string[] owner = schemaName.Split('.');
      schemaName = owner[0];
      if (schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
      {
        traceArgumentError(556);
        throw new ArgumentException("GetFunctionDetails");
      }
      // Unlike the other two detail methods, the arguments are not trimmed here. They are compared
      // as given against the right-trimmed columns, and this query has no rowtype condition.
      criteria = " where RTRIM(ROUTINESCHEMA) = '"+sqlLiteral(schemaName)+"' and RTRIM(SPECIFICNAME) = '"+sqlLiteral(uniqueName)+ "' and ROUTINETYPE = 'F'";
      if (owner.Length > 1)
      {
        if (! IgnoreModuleImplementation.Equals(owner[1]))
        {
          criteria += " and ROUTINEMODULEID = (SELECT MODULEID FROM SYSCAT.MODULES WHERE MODULESCHEMA = '" + sqlLiteral(schemaName.Trim()) + "' AND MODULENAME = '" + sqlLiteral(owner[1].Trim()) + "')";
        }
      }
      else
      {
        criteria += " and ROUTINEMODULEID IS NULL";
      }

      return GetSQLCommand(getDbObjectDetailsCmdString(criteria));
    }

    /// <summary>
    /// A null criteria string yields no WHERE clause, so parameter rows of every routine are
    /// returned. Ordering by SPECIFICNAME then ORDINAL keeps each routine's parameters together and
    /// in position order.
    /// </summary>
    private string getDbObjectDetailsCmdString(string criteria)
    {
      if (criteria == null)
        criteria = "";

      return "SELECT DISTINCT ROUTINESCHEMA as FUNCSCHEMA, ROUTINENAME as FUNCNAME, "+
        "PP.SPECIFICNAME, PP.ORDINAL, PP.PARMNAME as PARMNAME, PP.TYPENAME, PP.TYPESCHEMA AS UDSCHEMA, "+
        "DD.SOURCENAME AS SOURCETYPE, ROWTYPE, PP.LENGTH, PP.SCALE, LOCATOR AS AS_LOCATOR, "+
        "PP.CODEPAGE "+
        " FROM SYSIBM.SYSROUTINEPARMS PP" +
        " LEFT OUTER JOIN SYSCAT.DATATYPES DD ON (DD.TYPESCHEMA =  PP.TYPESCHEMA AND DD.TYPENAME = PP.TYPENAME) " +
        criteria + " ORDER BY SPECIFICNAME, ORDINAL ASC";
    }

    private static void traceArgumentError( int probe )
    {
      VSTrace.WriteLineIf( VSTrace.GetTraceSwitch( VSComponent.Provider ).TraceError, "ArgumentException: GetDbObjectDetails" );
      VsaiDB2Trace.FncData( probe, 1, "ArgumentException: GetDbObjectDetails" );
    }

    /// <summary>
    /// Doubles single quotes so a value stays inside its SQL string literal, e.g. "a'b" becomes
    /// "a''b". A null input returns null, which concatenates as empty text.
    /// </summary>
    private static string sqlLiteral( string value )
    {
      if ( value == null )
        return null;
      return value.Replace( "'", "''" );
    }

  }
}
