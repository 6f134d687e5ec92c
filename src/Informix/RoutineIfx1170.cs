/*
 * Builds per-thread Informix temporary tables that describe stored routines for the provider's
 * metadata queries. FncRoutineIfx1170 copies routine rows from the system catalog into one table,
 * then makes two further passes over that table to fill in each routine's count of return values
 * and a name-plus-types signature. FetchRoutineIfx1170 reads the stored text of a routine, parses
 * it with the regular expressions in InformixMLRoutineParser, and inserts one row per parameter
 * and per return column into a second table. Both methods build their table names from the process
 * id and the current thread's hash code, drop any table left under that name before creating it,
 * and hand the name back through tableName.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;



namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Holds only static helpers; all state lives in the temporary tables on the connection passed
    /// in.
    /// </summary>
    public class RoutineIfx1170 : RoutineIfx
    {
        /// <summary>
        /// Trace category for FncRoutineIfx1170. Steps 1 to 4 mark the drop, the select into temp,
        /// the return count pass and the signature pass.
        /// </summary>
        private const int TraceRoutines = 452;
        /// <summary>
        /// Trace category for FetchRoutineIfx1170. Steps 1 to 4 mark the drop, the create, the
        /// parse-and-insert block and the nested parameter type lookup.
        /// </summary>
        private const int TraceRoutineDetails = 451;

        #region INTERNAL METHODS

        /// <summary>
        ///     Creates a temporary table that holds the routine (procedure or function) owner, name, etc.
        ///     The table also holds a parameter signature, which is needed later if the specific name,
        ///     procname, etc. are not unique, and the number of return values of each routine.
        /// </summary>
        /// <param name="connection">Existing connection to the database.</param>
        /// <param name="isProc">Character indicating if the type of routine is a procedure or a function.</param>
        /// <param name="tableName">Output: name of the temporary table created/used.</param>
        /// <param name="filter">Additional modifiers for the where clause on the main selection statement used below.</param>
        /// <param name="restrictMode">Indicates whether the mode condition precedes the additional modifiers.</param>
        /// <exception cref="Exception"></exception>
        internal static void FncRoutineIfx1170(DbConnection connection, char isProc, out string tableName, string filter, bool restrictMode)
        {
            // The name differs per process and thread; for example, process 4120 on a thread whose
            // hash code is 9 gives _vsiRoutines4120_9. Repeated calls from the same thread reuse
            // and replace the same table.
            tableName = "_vsiRoutines" + Process.GetCurrentProcess().Id + "_" + System.Threading.Thread.CurrentThread.GetHashCode();
            // This one command object is reused for every statement below, including the readers
            // that drive the two update passes.
            DbCommand cmd = connection.CreateCommand();

            // clean up after any prior failed attempt
            try
            {
                // Dropping first lets a call succeed when an earlier call on this thread left the
                // table behind. The connection must already be open, because unlike
                // FetchRoutineIfx1170 this method does not open it.
                cmd.CommandText = "drop table " + tableName;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutines, 1, e.StackTrace);
                // Only failures whose message carries SQLSTATE 42S02 or 42000 are swallowed, which
                // covers the usual case where no table exists yet; any other error is traced and
                // rethrown.
                if (e.Message.Contains("42S02") == false && e.Message.Contains("42000") == false)
                {
                    throw e;
                }
            }

            // pull a list of the routines into a temporary table
            try
            {
                // The outer joins keep a procedure even when it has no language row, no
                // documentation or creation-time body rows, or no privilege rows; those columns
                // then come back null. Each grant in sysprocauth yields its own row, so one procid
                // can appear several times. The signature column starts as the bare procname and
                // numRetCols starts as 0; the later passes replace both.
                cmd.CommandText =
"select\n" +
"    p.procid,\n" +
"    trim(trailing ' ' from p.owner)  as owner,\n" +
"    p.procname,\n" +
"    p.procname as signature,\n" +
"    nvl(p.specificname, p.procname)  as specificname,\n" +
"    p.externalname, \n" +
"    p.mode, \n" +
"    p.procflags , \n" +
"    p.numargs,\n" +
"    0 as numRetCols, \n" +
"    trim(trailing ' ' from rl.langname)            as langname,\n" +
"    p.paramstyle             as paramstyle,\n" +
"    p.isproc,\n" +
"    ifx_param_types(p.procid) as \"param_types\",\n" +
"    ifx_param_ids(p.procid)   as \"param_ids\",\n" +
"    ifx_ret_types(p.procid)   as \"ret_types\",\n" +
"    ifx_ret_ids(p.procid)     as \"ret_ids\" ,\n" +
"    trim(trailing ' ' from b1.data) as documentation ,\n" +
"    trim(trailing ' ' from b2.data) as creation_time ,\n" +
"    trim(trailing ' ' from pa.grantor) as grantor,\n" +
"    trim(trailing ' ' from pa.grantee) as grantee,\n" +
"    pa.procauth\n" +
"from \n" +
"    informix.sysprocedures p, \n" +
"    outer informix.sysroutinelangs rl, \n" +
"    outer informix.sysprocbody b1, \n" +
"    outer informix.sysprocbody b2, \n" +
"    outer informix.sysprocauth pa \n" +
"where \n" +
"    rl.langid = p.langid \n";
                // isProc is compared as a one-character literal against the catalog's isproc flag,
                // which separates procedures from functions.
                cmd.CommandText += "    and p.isproc = '" + isProc + "' \n";
                // The datakey tests pair b1 with the D body row and b2 with the E body row,
                // matching the documentation and creation_time aliases in the select list. The
                // null checks let a routine without such rows survive the outer join.
                cmd.CommandText += "    and b1.procid = p.procid\n" +
"    and b2.procid = p.procid\n" +
"    and (b1.datakey is null or b1.datakey = 'D') \n" +
"    and (b2.datakey is null or b2.datakey = 'E') \n" +
"    and pa.procid = p.procid\n";

                // With restrictMode, only routines whose mode differs from its lowercase form are
                // kept, and filter is written after that condition. Otherwise filter is appended
                // as it stands. In both cases it must be SQL that can follow the conditions
                // already in the where clause.
                if (restrictMode)
                    cmd.CommandText += "    and p.mode != lower(p.mode) " + filter + " \n";
                else
                    cmd.CommandText += filter;

                // Informix select ... into temp creates the temporary table from the result, so
                // its columns are exactly those in the select list above.
                cmd.CommandText += "into temp " + tableName;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // A failure to build the table is always traced and rethrown, since the later
                // passes would have nothing to read.
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutines, 2, e.StackTrace);
                throw e;
            }

            // count the return values of each routine
            try
            {
                // A separate command runs the updates, so cmd can keep its reader open over the
                // same table while rows are rewritten one procid at a time. The update touches
                // every row sharing that procid, one per grant.
                DbCommand cmdCount = connection.CreateCommand();
                cmdCount.CommandText = "update " + tableName + " set numRetCols = ? where procid = ?";
                DbParameter parmNumRetCols = cmdCount.CreateParameter();
                cmdCount.Parameters.Add(parmNumRetCols);
                DbParameter parmProcid = cmdCount.CreateParameter();
                cmdCount.Parameters.Add(parmProcid);
                cmd.CommandText = "select procid, ret_types from " + tableName;
                DbDataReader r = cmd.ExecuteReader();
                while (r.Read())
                {
                    string retTypes = "";
                    parmProcid.Value = r.GetInt32(0);
                    // A null ret_types leaves retTypes empty, so no update runs and numRetCols
                    // stays 0.
                    if (r[1].GetType().ToString().Equals("System.DBNull") == false)
                    {
                        retTypes = r.GetString(1);
                    }
                    if (retTypes.Length != 0)
                    {
                        // The count is the number of comma-separated pieces; for example,
                        // ret_types integer,varchar(20) splits into two pieces and numRetCols
                        // becomes 2.
                        String[] array = Regex.Split(retTypes, ",");
                        parmNumRetCols.Value = array.Length;
                        cmdCount.ExecuteNonQuery();
                    }
                }
                r.Close();
            }
            catch (Exception e)
            {
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutines, 3, e.StackTrace);
                // As in the drop step, errors tagged 42S02 or 42000 are ignored here, which leaves
                // numRetCols at 0 for any rows not yet updated.
                if (e.Message.Contains("42S02") == false && e.Message.Contains("42000") == false)
                {
                    throw e;
                }
            }

            // fill in the signature of each routine
            try
            {
                // The second pass replaces signature with procname followed by the parameter types
                // in parentheses, so overloaded routines that share a procname get distinct
                // signatures.
                DbCommand cmdSignature = connection.CreateCommand();
                cmdSignature.CommandText = "update " + tableName + " set signature = ? where procid = ?";
                cmd.CommandText = "select procid, procname, param_types from " + tableName;
                DbDataReader r = cmd.ExecuteReader();
                DbParameter parmSignature = cmdSignature.CreateParameter();
                cmdSignature.Parameters.Add(parmSignature);
                DbParameter parmProcid = cmdSignature.CreateParameter();
                cmdSignature.Parameters.Add(parmProcid);
                String types = "", parentSpName = "";
                while (r.Read())
                {
                    types = "";
                    parmProcid.Value = r.GetInt32(0);
                    parentSpName = r.GetString(1);
                    // Routines whose param_types is null or empty keep the bare procname as their
                    // signature, so a routine with no parameters gets no empty parentheses.
                    if (r[2].GetType().ToString().Equals("System.DBNull") == false)
                    {
                        types = r.GetString(2);
                    }
                    if (types.Length != 0)
                    {
                        // For example, procname getrate with param_types integer,date gives
                        // getrate(integer,date).
                        parmSignature.Value = parentSpName + "(" + types + ")";
                        cmdSignature.ExecuteNonQuery();
                    }
                }
                r.Close();
            }
            catch (Exception e)
            {
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutines, 4, e.StackTrace);
                if (e.Message.Contains("42S02") == false && e.Message.Contains("42000") == false)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        ///     Creates a temporary table holding the parameters and return columns of the routine
        ///     selected by the given where clause: name, type, length, scale, ordinal, direction, etc.
        /// </summary>
        /// <param name="connection">Existing connection to the database.</param>
        /// <param name="whereClause">Condition selecting the routine from informix.sysprocedures.</param>
        /// <param name="tableName">Output: name of the temporary table created/used.</param>
        /// <exception cref="Exception"></exception>
        internal static void FetchRoutineIfx1170(DbConnection connection, string whereClause, out string tableName)
        {
            // A prefix different from the routine list table keeps the two tables built on the
            // same thread apart.
            tableName = "_vsiRoutineDetails" + Process.GetCurrentProcess().Id + "_" + System.Threading.Thread.CurrentThread.GetHashCode();
            DbCommand cmd = connection.CreateCommand();

            // clean up after any prior failed attempt
            try
            {
                // This method opens the connection itself when needed, before the first statement
                // runs.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                cmd.CommandText = "drop table " + tableName;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutineDetails, 1, e.StackTrace);
                if (e.Message.Contains("42S02") == false && e.Message.Contains("42000") == false)
                {
                    throw e;
                }
            }

            // create a temporary table to hold the procedure/function parameter names, types, etc.
            try
            {
                // xtdtypes_owner and xtdtypes_name are the only nullable columns, and the insert
                // below always writes them as null; codepage is always written as 0.
                cmd.CommandText =
"create temp table " + tableName + "(\n" +
"    owner varchar(128) not null, \n" +
"    procname varchar(128) not null, \n" +
"    specificname varchar(128) not null, \n" +
"    parmname varchar(128) not null, \n" +
"    typename varchar(128) not null, \n" +
"    xtdtypes_owner varchar(128), \n" +
"    xtdtypes_name varchar(128), \n" +
"    length int8 not null, \n" +
"    scale integer not null, \n" +
"    ordinal integer not null, \n" +
"    direction varchar(5) not null, \n" +
"    as_locator char(1) not null, \n" +
"    codepage smallint not null \n" +
")";
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutineDetails, 2, e.StackTrace);
                throw e;
            }

            // read the routine text and fill the temporary table
            try
            {
                // Only body rows with datakey T are read, ordered by procid then seqno, so the
                // routine text is reassembled in storage order. The mode test keeps only routines
                // whose mode has an uppercase letter. whereClause is placed right after where, so
                // it must be a complete condition that the following and can extend.
                cmd.CommandText =
"select\n" +
"    b.procid,\n" +
"    trim(trailing ' ' from p.owner)  as owner,\n" +
"    p.procname,\n" +
"    nvl(p.specificname, p.procname)  as specificname,\n" +
"    b.seqno, \n" +
"    data as proctext \n" +
"from \n" +
"    informix.sysprocedures p \n" +
"    , informix.sysprocbody b \n" +
"where \n" + whereClause +
"    and b.procid = p.procid\n" +
"    and (b.datakey = 'T') \n" +
"    and p.mode != lower(p.mode) \n" +
"order by \n" +
"    b.procid, b.seqno";
                DbDataReader r = cmd.ExecuteReader();

                // Owner, procname and specific name come from the first row only, while the text
                // of every row is appended in order. If whereClause matches several routines,
                // their texts are joined into one string.
                StringBuilder sbDetails = new StringBuilder(8 * 4096);
                string ownerName = null, spName = null, specificName = null;
                while (r.Read())
                {
                    if (ownerName == null)
                    {
                        ownerName = r.GetString(1);
                        spName = r.GetString(2);
                        specificName = r.GetString(3);
                    }
                    sbDetails.Append(r.GetString(5));
                }
                r.Close();

                string def = sbDetails.ToString();

                // A fresh command is created for the insert. The three name parameters are bound
                // once here, and the remaining parameters are set for each row inside the loops.
                cmd = connection.CreateCommand();
                cmd.CommandText = "insert into " + tableName + " ( \n" +
"    owner, \n" +
"    procname, \n" +
"    specificname, \n" +
"    parmname, \n" +
"    typename, \n" +
"    xtdtypes_owner, \n" +
"    xtdtypes_name, \n" +
"    length, \n" +
"    scale, \n" +
"    ordinal, \n" +
"    direction, \n" +
"    as_locator, \n" +
"    codepage\n" +
")values ( \n" +
"    ?, \n" +
"    ?, \n" +
"    ?, \n" +
"    ?, \n" +
"    ?, \n" +
"    null, \n" +
"    null, \n" +
"    ?, \n" +
"    ?, \n" +
"    ?, \n" +
"    ?, \n" +
"    ?, \n" +
"    0\n" +
")";
                // An empty string is written when no body row was read, because these columns are
                // declared not null.
                DbParameter parmOwner = cmd.CreateParameter();
                parmOwner.DbType = System.Data.DbType.AnsiString;
                parmOwner.Direction = ParameterDirection.Input;
                parmOwner.Value = ownerName ?? "";
                cmd.Parameters.Add(parmOwner);
                DbParameter parmProcname = cmd.CreateParameter();
                parmProcname.DbType = System.Data.DbType.AnsiString;
                parmProcname.Direction = ParameterDirection.Input;
                parmProcname.Value = spName ?? "";
                cmd.Parameters.Add(parmProcname);
                DbParameter parmSpecificname = cmd.CreateParameter();
                parmSpecificname.DbType = System.Data.DbType.AnsiString;
                parmSpecificname.Direction = ParameterDirection.Input;
                parmSpecificname.Value = specificName ?? "";
                cmd.Parameters.Add(parmSpecificname);
                // Parameters are added in the order of the ? markers in the insert: the three
                // names, then parameter name, type, length, scale, ordinal, direction and locator.
                DbParameter parmName = cmd.CreateParameter();
                parmName.DbType = System.Data.DbType.AnsiString;
                parmName.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(parmName);
                DbParameter parmType = cmd.CreateParameter();
                parmType.DbType = System.Data.DbType.AnsiString;
                parmType.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(parmType);
                DbParameter parmLength = cmd.CreateParameter();
                parmLength.DbType = System.Data.DbType.Int32;
                parmLength.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(parmLength);
                DbParameter parmScale = cmd.CreateParameter();
                parmScale.DbType = System.Data.DbType.Int32;
                parmScale.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(parmScale);
                DbParameter parmOrdinal = cmd.CreateParameter();
                parmOrdinal.DbType = System.Data.DbType.Int32;
                parmOrdinal.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(parmOrdinal);
                DbParameter parmDirection = cmd.CreateParameter();
                parmDirection.DbType = System.Data.DbType.AnsiString;
                parmDirection.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(parmDirection);
                DbParameter parmLocator = cmd.CreateParameter();
                parmLocator.DbType = System.Data.DbType.AnsiString;
                parmLocator.Direction = ParameterDirection.Input;
                cmd.Parameters.Add(parmLocator);

                // The loops index the Parameter, ParameterName and ParameterType captures with the
                // same x, and the ReturnColumn and ColumnType captures with the same col, reading
                // them as parallel lists. If the text does not match, every capture list is empty
                // and no rows are inserted.
                Regex regxRoutine = new Regex(InformixMLRoutineParser.INFORMIX_ML_ROUTINE_STRING);
                Match refParts = regxRoutine.Match(def);
                GroupCollection routineParts = refParts.Groups;

                // parameters
                for (int x = 0; x < routineParts["Parameter"].Captures.Count; x++)
                {
                    parmName.Value = routineParts["ParameterName"].Captures[x].Value;
                    string declaredType = routineParts["ParameterType"].Captures[x].Value;
                    parmType.Value = declaredType;
                    Regex regxSuffix = new Regex(InformixMLRoutineParser.INFORMIX_ML_UDT_TEXT);
                    // When the declared type matches the INFORMIX_ML_UDT_TEXT pattern, only its
                    // last four characters are kept as the stored type.
                    if (regxSuffix.Match(declaredType).Captures.Count > 0)
                    {
                        parmType.Value = declaredType.Substring(declaredType.Length - 4);
                    }

                    string typeName = "";
                    string paramTypes = "";
                    // A LIKE type takes its type from elsewhere, so the real type is read from the
                    // catalog's parameter type list at the same position x.
                    if (parmType.Value.ToString().ToUpper().StartsWith("LIKE"))
                    {
                        // the type is taken from the routine's parameter type list
                        if (whereClause.IndexOf("ifx_param_types") > -1)
                        {
                            // When whereClause already contains ifx_param_types, the list is cut
                            // out of it. start skips the last = and the two characters after it,
                            // and end drops the final two characters. So a clause ending in =
                            // 'integer,date' followed by one character yields integer,date.
                            int start = whereClause.LastIndexOf("=") + 3;
                            int end = whereClause.Length - 2;
                            paramTypes = whereClause.Substring(start, end - start);
                        }
                        else
                        {
                            // Otherwise the list is fetched with a select into temp under the same
                            // name FncRoutineIfx1170 uses on this thread, so any routine list
                            // table that call left is dropped and replaced here.
                            string myTempTableN = "_vsiRoutines" + Process.GetCurrentProcess().Id + "_" + System.Threading.Thread.CurrentThread.GetHashCode();
                            DbCommand cmdTypes = connection.CreateCommand();
                            try
                            {
                                cmdTypes.CommandText = "drop table " + myTempTableN;
                                cmdTypes.ExecuteNonQuery();
                            }
                            catch (Exception e)
                            {
                                if (e.Message.Contains("42S02") == false && e.Message.Contains("42000") == false)
                                {
                                    throw e;
                                }
                            }
                            try
                            {
                                cmdTypes.CommandText = "select\n" +
"    ifx_param_types(p.procid) as paramtypes\n" +
"from \n" +
"    informix.sysprocedures p \n" +
"where \n" + whereClause +
"into temp " + myTempTableN;
                                cmdTypes.ExecuteNonQuery();
                            }
                            catch (Exception e)
                            {
                                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutineDetails, 4, e.StackTrace);
                                throw e;
                            }
                            cmdTypes.CommandText = "select paramtypes from " + myTempTableN;
                            DbDataReader rTypes = cmdTypes.ExecuteReader();
                            // If several routines match, paramTypes ends up holding the list from
                            // the last row read.
                            while (rTypes.Read())
                            {
                                paramTypes = rTypes.GetString(0);
                            }
                            rTypes.Close();
                        }
                        // Entry x of the comma-split list is the type for this parameter; for
                        // example, integer,date gives date for the second parameter.
                        String[] array = Regex.Split(paramTypes, ",");
                        typeName = array[x].Trim();
                        parmType.Value = typeName;
                    }
                    else
                    {
                        typeName = parmType.Value.ToString().ToLower();
                    }

                    // clob, blob, text and byte are flagged Y in as_locator and every other type
                    // N. The test uses the lowercased declared type, or the trimmed catalog type
                    // for LIKE parameters.
                    if (typeName == "clob" || typeName == "blob" || typeName == "text" || typeName == "byte")
                    {
                        parmLocator.Value = "Y";
                    }
                    else
                    {
                        parmLocator.Value = "N";
                    }

                    // Each parameter's own capture is parsed again with the parameter pattern to
                    // read its Precision, Scale and ParamDirection groups.
                    Regex regxParameter = new Regex(InformixMLRoutineParser.INFORMIX_ML_PARAMETER_STRING);
                    GroupCollection parmParts = regxParameter.Match(routineParts["Parameter"].Captures[x].Value).Groups;
                    // For parameters, length comes only from the Precision group and is otherwise
                    // 0.
                    if (parmParts["Precision"].Captures.Count > 0)
                    {
                        parmLength.Value = int.Parse(parmParts["Precision"].Value);
                    }
                    else
                    {
                        parmLength.Value = 0;
                    }
                    // Without a Scale group in the parameter text, the declared type is tried
                    // against the INFORMIX_ML_DATE_TIME_INTERVAL pattern. Scale becomes 0 only if
                    // that match has no Scale value either.
                    if (parmParts["Scale"].Captures.Count > 0)
                    {
                        parmScale.Value = int.Parse(parmParts["Scale"].Value);
                    }
                    else
                    {
                        Regex regxPrecision = new Regex(InformixMLRoutineParser.INFORMIX_ML_DATE_TIME_INTERVAL);
                        Match typeParts = regxPrecision.Match(declaredType);
                        if (typeParts.Groups["Scale"].Value.Length > 0)
                        {
                            parmScale.Value = int.Parse(typeParts.Groups["Scale"].Value);
                        }
                        else
                        {
                            parmScale.Value = 0;
                        }
                    }
                    // Ordinals are 1-based, and a parameter without a direction keyword is stored
                    // as IN.
                    parmOrdinal.Value = x + 1;
                    if (parmParts["ParamDirection"].Captures.Count > 0)
                    {
                        parmDirection.Value = parmParts["ParamDirection"].Value.Trim();
                    }
                    else
                    {
                        parmDirection.Value = "IN";
                    }
                    cmd.ExecuteNonQuery();
                }

                // return columns
                for (int col = 0; col < routineParts["ReturnColumn"].Captures.Count; col++)
                {
                    // Return columns reuse the same insert command and parameter objects. Their
                    // direction is always R and their ordinals restart at 1, so direction and
                    // ordinal together identify a row.
                    string columnType = routineParts["ColumnType"].Captures[col].Value;
                    parmType.Value = columnType;
                    Regex regxSuffix = new Regex(InformixMLRoutineParser.INFORMIX_ML_UDT_TEXT);
                    if (regxSuffix.Match(columnType).Captures.Count > 0)
                    {
                        parmType.Value = columnType.Substring(columnType.Length - 4);
                    }

                    string typeName = parmType.Value.ToString().ToLower();
                    if (typeName == "clob" || typeName == "blob" || typeName == "text" || typeName == "byte")
                    {
                        parmLocator.Value = "Y";
                    }
                    else
                    {
                        parmLocator.Value = "N";
                    }

                    // If the text names any return column, the name at position col is used; with
                    // no ColumnName captures at all, every return row gets <expression>.
                    if (routineParts["ColumnName"].Captures.Count > 0)
                    {
                        parmName.Value = routineParts["ColumnName"].Captures[col].Value;
                    }
                    else
                    {
                        parmName.Value = "<expression>";
                    }
                    parmDirection.Value = "R";

                    Regex regxReturn = new Regex(InformixMLRoutineParser.INFORMIX_ML_RETURN_COLUMN_STRING);
                    GroupCollection columnParts = regxReturn.Match(routineParts["ReturnColumn"].Captures[col].Value).Groups;
                    // Unlike parameters, a return column's length falls back to the Precision
                    // group of the interval pattern on the column type before settling on 0. Scale
                    // uses the same two-step fallback as for parameters.
                    if (columnParts["Precision"].Captures.Count > 0)
                    {
                        parmLength.Value = int.Parse(columnParts["Precision"].Value);
                    }
                    else
                    {
                        Regex regxPrecision = new Regex(InformixMLRoutineParser.INFORMIX_ML_DATE_TIME_INTERVAL);
                        Match typeParts = regxPrecision.Match(columnType);
                        if (typeParts.Groups["Precision"].Value.Length > 0)
                        {
                            parmLength.Value = int.Parse(typeParts.Groups["Precision"].Value);
                        }
                        else
                        {
                            parmLength.Value = 0;
                        }
                    }
                    if (columnParts["Scale"].Captures.Count > 0)
                    {
                        parmScale.Value = int.Parse(columnParts["Scale"].Value);
                    }
                    else
                    {
                        Regex regxScale = new Regex(InformixMLRoutineParser.INFORMIX_ML_DATE_TIME_INTERVAL);
                        Match typeParts = regxScale.Match(columnType);
                        if (typeParts.Groups["Scale"].Value.Length > 0)
                        {
                            parmScale.Value = int.Parse(typeParts.Groups["Scale"].Value);
                        }
                        else
                        {
                            parmScale.Value = 0;
                        }
                    }
                    parmOrdinal.Value = col + 1;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // Any parse, conversion or insert failure here, including int.Parse on a group
                // value, is traced as step 3 and rethrown. An error from the nested type lookup is
                // traced as step 4 first and then again here.
                IBM.Data.Tools.Utilities.Common.VsaiDB2Trace.FncData(TraceRoutineDetails, 3, e.StackTrace);
                throw e;
            }
        }

        #endregion INTERNAL METHODS
    }
}
