/*
 * Builds Informix temp tables that describe stored routines, drawn from informix.sysprocedures and
 * related catalog tables. CreateRoutinesTable fills a table with routine rows, outer-joined to
 * language, body and privilege rows. It then makes two passes over that table to set a
 * return-column count and a name(param types) signature. CreateRoutineDetailsTable builds a table
 * of parameter and return rows for the routine its filter selects, from catalog column rows, the
 * ifx_param_types list and precision read from the routine text. Table names come from the process
 * id and thread hash, and any earlier table of that name is dropped first.
 */
namespace IBM.Data.Tools.Provider.DB2.Informix
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using IBM.Data.Tools.DataType.Common;

    /// <summary>
    /// Holds only static helpers with no fields; all state passes through the connection and the
    /// temp tables created on it.
    /// </summary>
    public class RoutineIfx
    {
        /// <summary>
        /// Fills tableName with routines whose isproc equals isProcedure, narrowed by the raw SQL
        /// in filter. The connection must already be open, since nothing here opens it. filter is
        /// appended after the fixed where conditions, so it should begin with 'and'. With
        /// filterByMode it follows 'p.mode != lower(p.mode)', which keeps only routines whose mode
        /// changes when lower-cased.
        /// </summary>
        internal static void CreateRoutinesTable(DbConnection connection, char isProcedure, out string tableName, string filter, bool filterByMode)
        {
            // Process id plus thread hash keeps names apart across processes and threads; a repeat
            // call on the same thread gets the same name, hence the drop that follows.
            tableName = "_vsiRoutines" + Process.GetCurrentProcess().Id.ToString() + "_" + Thread.CurrentThread.GetHashCode().ToString();
            DbCommand command = connection.CreateCommand();
            try
            {
                command.CommandText = "drop table " + tableName;
                command.ExecuteNonQuery();
            }
            catch (Exception exception)
            {
                // A failed drop whose message holds SQLSTATE 42S02 (table not found) or 42000 is
                // ignored, so a first call with no earlier table carries on; any other error
                // propagates.
                if (!exception.Message.Contains("42S02") && !exception.Message.Contains("42000"))
                {
                    throw exception;
                }
            }
            try
            {
                // Informix 'outer' tables make language, body and privilege rows optional, so a
                // routine lacking them still appears with nulls. signature starts as the plain
                // name and numRetCols as 0, to be overwritten by the passes below, which treat the
                // ifx_* results as comma-separated lists.
                string query = "select\n    p.procid,\n    trim(trailing ' ' from p.owner)  as owner,\n    p.procname,\n    p.procname as signature,\n    nvl(p.specificname, p.procname)  as specificname,\n    p.externalname, \n    p.mode, \n    p.numargs,\n    0 as numRetCols, \n    trim(trailing ' ' from rl.langname)            as langname,\n    p.paramstyle             as paramstyle,\n    p.isproc,\n    ifx_param_types(p.procid) as \"param_types\",\n    ifx_param_ids(p.procid)   as \"param_ids\",\n    ifx_ret_types(p.procid)   as \"ret_types\",\n    ifx_ret_ids(p.procid)     as \"ret_ids\" ,\n    trim(trailing ' ' from b1.data) as documentation ,\n    trim(trailing ' ' from b2.data) as creation_time ,\n    trim(trailing ' ' from pa.grantor) as grantor,\n    trim(trailing ' ' from pa.grantee) as grantee,\n    pa.procauth\nfrom \n    informix.sysprocedures p, \n    outer informix.sysroutinelangs rl, \n    outer informix.sysprocbody b1, \n    outer informix.sysprocbody b2, \n    outer informix.sysprocauth pa \nwhere \n    rl.langid = p.langid \n";
                // isProcedure is inserted as a quoted one-character literal, e.g. X gives "and
                // p.isproc = 'X'".
                query = query + "    and p.isproc = '" + isProcedure + "' \n";
                // b1 joins only body rows with datakey 'D' and b2 only 'E', feeding documentation
                // and creation_time; the 'is null' branches keep routines that have no such rows
                // under the outer join.
                query = query + "    and b1.procid = p.procid\n    and b2.procid = p.procid\n    and (b1.datakey is null or b1.datakey = 'D') \n    and (b2.datakey is null or b2.datakey = 'E') \n    and pa.procid = p.procid\n";
                if (filterByMode)
                {
                    query = query + "    and p.mode != lower(p.mode) " + filter + " \n";
                }
                else
                {
                    query = query + filter;
                }
                // Informix 'select ... into temp' both creates and fills the table, so no separate
                // create statement is needed.
                query = query + "into temp " + tableName;
                command.CommandText = query;
                command.ExecuteNonQuery();
            }
            catch (Exception exception)
            {
                throw exception;
            }
            // First pass: counts the entries in ret_types and writes the count to numRetCols. For
            // 'integer,varchar(20)' the split gives 2 pieces, so numRetCols becomes 2; a NULL or
            // empty list issues no update and keeps the 0 from the select.
            try
            {
                DbCommand updateCommand = connection.CreateCommand();
                // The ? markers are positional, so the count parameter must be added before the id
                // parameter, matching their order in the statement.
                updateCommand.CommandText = "update " + tableName + " set numRetCols = ? where procid = ?";
                DbParameter countParameter = updateCommand.CreateParameter();
                updateCommand.Parameters.Add(countParameter);
                DbParameter idParameter = updateCommand.CreateParameter();
                updateCommand.Parameters.Add(idParameter);
                // The update runs on the same connection while this reader is still open, so the
                // provider must allow a statement to execute during an open reader.
                command.CommandText = "select procid, ret_types from " + tableName;
                DbDataReader reader = command.ExecuteReader();
                while (reader.Read())
                {
                    string returnTypes = "";
                    idParameter.Value = reader.GetInt32(0);
                    // A NULL column comes back as DBNull, leaving returnTypes empty so the row is
                    // skipped.
                    if (!(reader[1].GetType().ToString().Equals("System.DBNull")))
                    {
                        returnTypes = reader.GetString(1);
                    }
                    if (returnTypes.Length != 0)
                    {
                        string[] types = Regex.Split(returnTypes, ",");
                        countParameter.Value = types.Length;
                        updateCommand.ExecuteNonQuery();
                    }
                }
                reader.Close();
            }
            catch (Exception exception)
            {
                // Same tolerance for the two SQLSTATEs as the drop; other errors propagate.
                if (!exception.Message.Contains("42S02") && !exception.Message.Contains("42000"))
                {
                    throw exception;
                }
            }
            // Second pass: sets signature to name(param types), e.g. procname 'calc' with
            // param_types 'integer,char(10)' gives 'calc(integer,char(10))'. Routines without a
            // parameter list keep the plain name from the select.
            try
            {
                DbCommand updateCommand = connection.CreateCommand();
                updateCommand.CommandText = "update " + tableName + " set signature = ? where procid = ?";
                command.CommandText = "select procid, procname, param_types from " + tableName;
                DbDataReader reader = command.ExecuteReader();
                // Parameters are added in the order of the ? markers: signature first, then
                // procid.
                DbParameter signatureParameter = updateCommand.CreateParameter();
                updateCommand.Parameters.Add(signatureParameter);
                DbParameter idParameter = updateCommand.CreateParameter();
                updateCommand.Parameters.Add(idParameter);
                while (reader.Read())
                {
                    string paramTypes = "";
                    idParameter.Value = reader.GetInt32(0);
                    string procName = reader.GetString(1);
                    if (!(reader[2].GetType().ToString().Equals("System.DBNull")))
                    {
                        paramTypes = reader.GetString(2);
                    }
                    if (paramTypes.Length != 0)
                    {
                        signatureParameter.Value = procName + "(" + paramTypes + ")";
                        updateCommand.ExecuteNonQuery();
                    }
                }
                reader.Close();
            }
            catch (Exception exception)
            {
                if (!exception.Message.Contains("42S02") && !exception.Message.Contains("42000"))
                {
                    throw exception;
                }
            }
        }

        /// <summary>
        /// Fills tableName with one row per parameter or return value of the routine chosen by
        /// filter, opening the connection if needed. filter is placed straight after 'where' and
        /// followed directly by 'and ...' or 'into temp', so it must be a complete condition on
        /// sysprocedures alias p.
        /// </summary>
        internal static void CreateRoutineDetailsTable(DbConnection connection, string filter, out string tableName)
        {
            tableName = "_vsiRoutineDetails" + Process.GetCurrentProcess().Id.ToString() + "_" + Thread.CurrentThread.GetHashCode().ToString();
            DbCommand command = connection.CreateCommand();
            try
            {
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
                command.CommandText = "drop table " + tableName;
                command.ExecuteNonQuery();
            }
            catch (Exception exception)
            {
                if (!exception.Message.Contains("42S02") && !exception.Message.Contains("42000"))
                {
                    throw exception;
                }
            }
            try
            {
                // An explicit create is used here, unlike the routines table, because rows are
                // inserted one at a time below; only the xtdtypes columns may be null, and the
                // insert leaves them null.
                command.CommandText = "create temp table " + tableName + "(\n    owner varchar(128) not null, \n    procname varchar(128) not null, \n    specificname varchar(128) not null, \n    parmname varchar(128) not null, \n    typename varchar(128) not null, \n    xtdtypes_owner varchar(128), \n    xtdtypes_name varchar(128), \n    length int8 not null, \n    scale integer not null, \n    ordinal integer not null, \n    direction varchar(5) not null, \n    as_locator char(1) not null, \n    codepage smallint not null \n)";
                command.ExecuteNonQuery();
            }
            catch (Exception exception)
            {
                throw exception;
            }
            try
            {
                // Reads the stored text rows (datakey 'T') in procid, seqno order so the pieces
                // join back into the full routine text searched later for precision.
                command.CommandText = "select\n    b.procid,\n    trim(trailing ' ' from p.owner)  as owner,\n    p.procname,\n    nvl(p.specificname, p.procname)  as specificname,\n    b.seqno, \n    data as proctext \nfrom \n    informix.sysprocedures p \n    , informix.sysprocbody b \nwhere \n" + filter + "    and b.procid = p.procid\n    and (b.datakey = 'T') \n    and p.mode != lower(p.mode) \norder by \n    b.procid, b.seqno";
                DbDataReader reader = command.ExecuteReader();
                StringBuilder builder = new StringBuilder(0x8000);
                string owner = null;
                string procName = null;
                string specificName = null;
                // Names are taken from the first row only, while text from every row is appended;
                // if the filter matched several routines, their texts run together under the first
                // routine's names.
                while (reader.Read())
                {
                    if (owner == null)
                    {
                        owner = reader.GetString(1);
                        procName = reader.GetString(2);
                        specificName = reader.GetString(3);
                    }
                    builder.Append(reader.GetString(5));
                }
                reader.Close();
                string procText = builder.ToString();
                DbCommand insertCommand = connection.CreateCommand();
                // Values bind by position: owner, procname, specificname, parmname, typename,
                // length, scale, ordinal, direction, as_locator. The three names are fixed for all
                // rows; the rest are set per catalog row before each insert, and codepage is
                // always 0.
                insertCommand.CommandText = "insert into " + tableName + " ( \n    owner, \n    procname, \n    specificname, \n    parmname, \n    typename, \n    xtdtypes_owner, \n    xtdtypes_name, \n    length, \n    scale, \n    ordinal, \n    direction, \n    as_locator, \n    codepage\n)values ( \n    ?, \n    ?, \n    ?, \n    ?, \n    ?, \n    null, \n    null, \n    ?, \n    ?, \n    ?, \n    ?, \n    ?, \n    0\n)";
                DbParameter ownerParameter = insertCommand.CreateParameter();
                ownerParameter.DbType = DbType.AnsiString;
                ownerParameter.Direction = ParameterDirection.Input;
                // An empty text result leaves owner null, so an empty string is bound instead; the
                // same holds for the two names below.
                ownerParameter.Value = owner ?? "";
                insertCommand.Parameters.Add(ownerParameter);
                DbParameter procNameParameter = insertCommand.CreateParameter();
                procNameParameter.DbType = DbType.AnsiString;
                procNameParameter.Direction = ParameterDirection.Input;
                procNameParameter.Value = procName ?? "";
                insertCommand.Parameters.Add(procNameParameter);
                DbParameter specificNameParameter = insertCommand.CreateParameter();
                specificNameParameter.DbType = DbType.AnsiString;
                specificNameParameter.Direction = ParameterDirection.Input;
                specificNameParameter.Value = specificName ?? "";
                insertCommand.Parameters.Add(specificNameParameter);
                // The remaining parameters get their values inside the column loop below.
                DbParameter nameParameter = insertCommand.CreateParameter();
                nameParameter.DbType = DbType.AnsiString;
                nameParameter.Direction = ParameterDirection.Input;
                insertCommand.Parameters.Add(nameParameter);
                DbParameter typeParameter = insertCommand.CreateParameter();
                typeParameter.DbType = DbType.AnsiString;
                typeParameter.Direction = ParameterDirection.Input;
                insertCommand.Parameters.Add(typeParameter);
                DbParameter lengthParameter = insertCommand.CreateParameter();
                lengthParameter.DbType = DbType.Int32;
                lengthParameter.Direction = ParameterDirection.Input;
                insertCommand.Parameters.Add(lengthParameter);
                DbParameter scaleParameter = insertCommand.CreateParameter();
                scaleParameter.DbType = DbType.Int32;
                scaleParameter.Direction = ParameterDirection.Input;
                insertCommand.Parameters.Add(scaleParameter);
                DbParameter ordinalParameter = insertCommand.CreateParameter();
                ordinalParameter.DbType = DbType.Int32;
                ordinalParameter.Direction = ParameterDirection.Input;
                insertCommand.Parameters.Add(ordinalParameter);
                DbParameter directionParameter = insertCommand.CreateParameter();
                directionParameter.DbType = DbType.AnsiString;
                directionParameter.Direction = ParameterDirection.Input;
                insertCommand.Parameters.Add(directionParameter);
                DbParameter locatorParameter = insertCommand.CreateParameter();
                locatorParameter.DbType = DbType.AnsiString;
                locatorParameter.Direction = ParameterDirection.Input;
                insertCommand.Parameters.Add(locatorParameter);
                // Fetches the parameter type list into a scratch temp table whose name is built
                // exactly as in CreateRoutinesTable, so on the same thread this drops and replaces
                // that routines table.
                string paramTypes = "";
                string typesTable = "_vsiRoutines" + Process.GetCurrentProcess().Id.ToString() + "_" + Thread.CurrentThread.GetHashCode().ToString();
                DbCommand typesCommand = connection.CreateCommand();
                try
                {
                    typesCommand.CommandText = "drop table " + typesTable;
                    typesCommand.ExecuteNonQuery();
                }
                catch (Exception exception)
                {
                    if (!exception.Message.Contains("42S02") && !exception.Message.Contains("42000"))
                    {
                        throw exception;
                    }
                }
                try
                {
                    typesCommand.CommandText = "select\n    ifx_param_types(p.procid) as paramtypes\nfrom \n    informix.sysprocedures p \nwhere \n" + filter + "into temp " + typesTable;
                    typesCommand.ExecuteNonQuery();
                }
                catch (Exception exception)
                {
                    throw exception;
                }
                try
                {
                    typesCommand.CommandText = "select paramtypes from " + typesTable;
                    DbDataReader typesReader = typesCommand.ExecuteReader();
                    // Each row overwrites paramTypes, so only the last matched routine's list is
                    // kept; NULL becomes an empty string.
                    while (typesReader.Read())
                    {
                        paramTypes = typesReader.IsDBNull(0) ? "" : typesReader.GetString(0);
                    }
                }
                catch (Exception exception)
                {
                    throw exception;
                }
                // One element per comma-separated type, looked up below at a parameter's ordinal
                // minus one; an empty list yields a single empty element.
                string[] typeNames = Regex.Split(paramTypes, ",");
                // Drops the scratch table just read, ignoring 42S02 and 42000 as before.
                string cleanupTable = "_vsiRoutines" + Process.GetCurrentProcess().Id.ToString() + "_" + Thread.CurrentThread.GetHashCode().ToString();
                DbCommand columnsCommand = connection.CreateCommand();
                try
                {
                    columnsCommand.CommandText = "drop table " + cleanupTable;
                    columnsCommand.ExecuteNonQuery();
                }
                catch (Exception exception)
                {
                    if (!exception.Message.Contains("42S02") && !exception.Message.Contains("42000"))
                    {
                        throw exception;
                    }
                }
                try
                {
                    // The subquery finds the procid by trimmed owner and name, then separates
                    // routines sharing that name by the exact parameter type list or, when there
                    // is none, by specific name; the closing parenthesis comes with that final
                    // condition. The three markers bind in order owner, name, routine filter.
                    string columnsQuery = "select paramname as name, paramtype as type, paramlen as length, paramattr as direction from informix.sysproccolumns \nwhere  procid = (select procid from informix.sysprocedures p where trim(owner) = ? and trim(procname) = ?";
                    DbParameter ownerFilter = columnsCommand.CreateParameter();
                    ownerFilter.DbType = DbType.AnsiString;
                    ownerFilter.Value = owner ?? "";
                    columnsCommand.Parameters.Add(ownerFilter);
                    DbParameter procNameFilter = columnsCommand.CreateParameter();
                    procNameFilter.DbType = DbType.AnsiString;
                    procNameFilter.Value = procName ?? "";
                    columnsCommand.Parameters.Add(procNameFilter);
                    DbParameter routineFilter = columnsCommand.CreateParameter();
                    routineFilter.DbType = DbType.AnsiString;
                    // A list of only blanks counts as empty and falls through to the specific-name
                    // test.
                    if (paramTypes != null && paramTypes.Trim().Length > 0)
                    {
                        columnsQuery = columnsQuery + " and TRIM(trailing ' ' from ifx_param_types(p.procid)) = ?)";
                        routineFilter.Value = paramTypes;
                    }
                    else
                    {
                        columnsQuery = columnsQuery + " and trim(specificname) = ?)";
                        routineFilter.Value = specificName ?? "";
                    }
                    columnsCommand.Parameters.Add(routineFilter);
                    columnsCommand.CommandText = columnsQuery;
                    DbDataReader columnsReader = columnsCommand.ExecuteReader();
                    // Parameters and return values get separate 1-based ordinals: rows with
                    // direction codes 1, 1, 3 get ordinals 1 and 2 as IN, then 1 as R.
                    int paramCount = 0;
                    int returnCount = 0;
                    while (columnsReader.Read())
                    {
                        nameParameter.Value = columnsReader["name"].ToString();
                        lengthParameter.Value = columnsReader["length"].ToString();
                        if (columnsReader["direction"].ToString() != null)
                        {
                            // Codes 1, 2 and 4 become IN, INOUT and OUT, 3 and 5 become a return
                            // value R, and any other code is treated as IN.
                            switch (columnsReader["direction"].ToString())
                            {
                                case "1":
                                    directionParameter.Value = "IN";
                                    paramCount++;
                                    ordinalParameter.Value = paramCount;
                                    break;

                                case "2":
                                    directionParameter.Value = "INOUT";
                                    paramCount++;
                                    ordinalParameter.Value = paramCount;
                                    break;

                                case "4":
                                    directionParameter.Value = "OUT";
                                    paramCount++;
                                    ordinalParameter.Value = paramCount;
                                    break;

                                case "3":
                                case "5":
                                    directionParameter.Value = "R";
                                    returnCount++;
                                    ordinalParameter.Value = returnCount;
                                    break;

                                default:
                                    directionParameter.Value = "IN";
                                    paramCount++;
                                    ordinalParameter.Value = paramCount;
                                    break;
                            }
                        }
                        string typeCode = columnsReader["type"].ToString();
                        string typeName;
                        // Non-return rows take the type text from the ifx_param_types list at
                        // paramCount - 1, so that list must follow the catalog row order; return
                        // rows map the numeric catalog type through GetTypeName.
                        if ((string)directionParameter.Value != "R")
                        {
                            typeName = typeNames[paramCount - 1];
                        }
                        else
                        {
                            typeName = GetTypeName(typeCode);
                        }
                        // Strips a leading mode word: 'out integer' becomes 'integer' and 'INOUT
                        // char(10)' becomes 'char(10)', since one of the two Replace calls matches
                        // its case.
                        if (typeName.ToLower().IndexOf("inout") == 0)
                        {
                            typeName = typeName.Replace("inout", "").Trim();
                            typeName = typeName.Replace("INOUT", "").Trim();
                        }
                        else if (typeName.ToLower().IndexOf("out") == 0)
                        {
                            typeName = typeName.Replace("out", "").Trim();
                            typeName = typeName.Replace("OUT", "").Trim();
                        }
                        // CLOB, BLOB, BYTE and the name in VSDataType.SQL_TYPE_TEXT get as_locator
                        // Y, all other types N; ToUpper makes the test case-insensitive.
                        if (typeName.ToUpper() == "CLOB" || typeName.ToUpper() == "BLOB" || typeName.ToUpper() == VSDataType.SQL_TYPE_TEXT || typeName.ToUpper() == "BYTE")
                        {
                            locatorParameter.Value = "Y";
                        }
                        else
                        {
                            locatorParameter.Value = "N";
                        }
                        typeParameter.Value = typeName;
                        // Precision and scale are read from the routine text: the "(...)" of the
                        // parameter's own declaration, its name as a whole word in any case followed
                        // by the type, is split on commas, so "amount decimal(10,2)" gives length 10
                        // and scale 2. If there is no comma inside those parentheses, or the row is
                        // a return value, the length from the catalog stays in place and the scale is 0.
                        if (typeName.ToUpper() == "DECIMAL" || typeName.ToUpper() == "NUMERIC" || typeName.ToUpper() == "MONEY")
                        {
                            // Scale is reset to 0 for each row before the search, so a value from
                            // an earlier row never carries over.
                            string text = procText;
                            scaleParameter.Value = 0;
                            // The parameter name is escaped so any regex characters in it match
                            // literally; with no match, Groups[1].Value is empty and the split
                            // yields one element.
                            Match nameMatch = Regex.Match(text, @"\b" + Regex.Escape(nameParameter.Value.ToString()) + @"\s+\w+\s*\(([^)]*)\)", RegexOptions.IgnoreCase);
                            text = (string)directionParameter.Value != "R" ? nameMatch.Groups[1].Value : "";
                            string[] precision = text.Split(new char[] { ',' });
                            if (precision != null && precision.Length > 1)
                            {
                                // int.Parse accepts surrounding blanks, so '10, 2' gives 10 and 2;
                                // a part that is not an integer throws and ends the method.
                                lengthParameter.Value = int.Parse(precision[0].ToString());
                                scaleParameter.Value = int.Parse(precision[1].ToString());
                            }
                        }
                        else
                        {
                            // Other types get scale 0 and keep the length read from the catalog.
                            scaleParameter.Value = 0;
                        }
                        // One insert per catalog column row, combining this row's values with the
                        // fixed owner and name values.
                        insertCommand.ExecuteNonQuery();
                    }
                }
                catch (Exception exception)
                {
                    throw exception;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Maps a catalog type code, given as a decimal string, to a type name for return-value
        /// rows; a code not listed, or null, falls through to VARCHAR.
        /// </summary>
        private static string GetTypeName(string typeCode)
        {
            switch (typeCode)
            {
                case "0":
                    return "CHAR";

                case "1":
                    return "SMALLINT";

                case "2":
                    return "INTEGER";

                case "3":
                    return "FLOAT";

                case "4":
                    return "SMALLFLOAT";

                case "5":
                    return "DECIMAL";

                case "6":
                    return "SERIAL";

                case "7":
                    return "DATE";

                case "8":
                    return "MONEY";

                case "9":
                    return "NULL";

                case "10":
                    return "DATETIME";

                case "11":
                    return "BYTE";

                case "12":
                    // Returns the same constant the locator test compares against, so a code of 12
                    // gives as_locator Y.
                    return VSDataType.SQL_TYPE_TEXT;

                case "13":
                    return "VARCHAR";

                case "14":
                    return "INTERVAL";

                case "15":
                    return "NCHAR";

                case "16":
                    return "NVARCHAR";

                case "17":
                    return "INT8";

                case "18":
                    return "SERIAL8";

                case "19":
                    return "SET";

                case "20":
                    return "MULTISET";

                case "21":
                    return "LIST";

                case "22":
                    return "Unnamed ROW";

                case "40":
                    return "LVARCHAR";

                case "41":
                    return "BLOB";
            }
            return "VARCHAR";
        }
    }
}
