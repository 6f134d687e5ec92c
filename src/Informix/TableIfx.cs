/*
 * Builds the Informix catalog queries for tables and their columns, under the column names the
 * shared table provider reads. Table lists come from systables alone and keep only tabtype T with
 * tabid 100 or more. Column queries join syscolumns and derive length, scale, nullability,
 * primary-key membership and serial identity from coltype and collength. Each per-table variant
 * first checks both names with checkNames, then binds the trimmed owner and the table name through
 * IfxCatalogQuery.WithValues.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Table provider for Informix servers: the tables of informix.systables (tabtype 'T',
    /// user tables from tabid 100 on) and their columns from informix.syscolumns.
    /// </summary>
    public class TableIfx : VSTableDB2
    {
        public TableIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override void CreateUIParamPropertyInst()
        {
            UIParamPropertiesInst = new TableColumnPropertiesIfx(VsConnectionInst);
        }

        public override VSCommand GetDbObject()
        {
            string whereClause = null;
            if (Filter != null)
                whereClause = Filter.GetFilterString("TRIM(owner)", "tabname");

            // The filter may come back null or empty. Either way the tabtype and tabid conditions
            // are still added, as a new WHERE when there is no filter text.
            if (whereClause != null && whereClause.Length != 0)
                whereClause += " and tabtype = 'T' and tabid >= 100 ";
            else
                whereClause = " where tabtype = 'T' and tabid >= 100 ";

            return GetSQLCommand(selectTables() + whereClause + " order by tabname, owner");
        }

        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            checkNames(schemaName, uniqueName, "GetDbObject");
            // selectTables ends without a WHERE, so the name conditions open one here.
            return IfxCatalogQuery.WithValues(GetSQLCommand(selectTables() +
                " where TRIM(owner) = ? and tabname = ?"), schemaName.Trim(), uniqueName);
        }

        /// <summary>The columns of one table, in column order.</summary>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            checkNames(schemaName, uniqueName, "GetDbObjectDetails");
            // selectColumns already ends in a WHERE that joins the two tables, so the name checks
            // follow with and.
            return IfxCatalogQuery.WithValues(GetSQLCommand(selectColumns() +
                " and TRIM(t.owner) = ? and t.tabname = ? order by c.colno"), schemaName.Trim(), uniqueName);
        }

        public override VSCommand GetDbObjectDetails()
        {
            string whereClause = null;
            if (Filter != null)
                whereClause = Filter.GetFilterString("TRIM(t.owner)", "t.tabname");
            // The filter starts its own WHERE, so it is turned into a further condition.
            if (whereClause != null && whereClause.Trim().StartsWith("where", StringComparison.InvariantCultureIgnoreCase))
                whereClause = " and " + whereClause.Trim().Substring(5);
            // With no filter, every table's columns are listed, system tables included, because,
            // unlike GetDbObject, no tabtype or tabid restriction applies here.
            return GetSQLCommand(selectColumns() + whereClause + " order by t.owner, t.tabname, c.colno");
        }

        private static string selectTables()
        {
            return "select TRIM(owner) as \"TABSCHEMA\", tabname as \"TABNAME\", tabtype as \"TYPE\", " +
                "'' as \"TBSPACE\", ncols as \"COLCOUNT\", ' ' as \"REMARKS\" from informix.systables ";
        }

        /// <summary>
        /// DECIMAL and MONEY keep precision and scale in collength (precision * 256 + scale);
        /// KEYSEQ is 1 for a column of the primary key.
        /// </summary>
        private static string selectColumns()
        {
            // For a DECIMAL(8,2) column, collength is 8*256+2=2050, so LENGTH is 2050/256=8 and
            // SCALE is MOD(2050,256)=2. A coltype of 258 is 256+2, an INTEGER declared NOT NULL,
            // so NULLS is N. KEYSEQ only flags primary-key membership with 1, not the column's
            // position in the key.
            return "select TRIM(t.owner) as \"TABSCHEMA\", t.tabname as \"TABNAME\", TRIM(c.colname) as \"COLNAME\", " +
                "c.colno as \"COLNO\", " + IfxCatalogQuery.TypeName + " as \"TYPENAME\", " +
                "(CASE WHEN MOD(c.coltype, 256) IN (5, 8) THEN CAST(c.collength / 256 AS INT) ELSE c.collength END) as \"LENGTH\", " +
                "(CASE WHEN MOD(c.coltype, 256) IN (5, 8) THEN MOD(c.collength, 256) ELSE 0 END) as \"SCALE\", " +
                "(CASE WHEN c.coltype > 255 THEN 'N' ELSE 'Y' END) as \"NULLS\", " +
                "(CASE WHEN EXISTS (select k.constrid from informix.sysconstraints k, informix.sysindexes i " +
                "where k.constrtype = 'P' and k.tabid = t.tabid and i.idxname = k.idxname and " +
                IfxCatalogQuery.IndexColumnJoin() + ") THEN 1 ELSE 0 END) as \"KEYSEQ\", " +
                "(CASE WHEN MOD(c.coltype, 256) IN (6, 18, 53) THEN 'Y' ELSE 'N' END) as \"IDENTITY\", " +
                "' ' as \"REMARKS\" " +
                "from informix.systables t, informix.syscolumns c where c.tabid = t.tabid ";
        }

        private static void checkNames(string schemaName, string uniqueName, string method)
        {
            // A null or empty name is traced under the IDS switch and raised as an
            // ArgumentException carrying the caller's method name.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IDS).TraceError, "ArgumentException: " + method);
                throw new ArgumentException(method);
            }
        }

        /// <summary>SERIAL, SERIAL8 and BIGSERIAL columns take their values from the server.</summary>
        public override bool GetIdentityValue(string str)
        {
            // Matches the IDENTITY column of selectColumns, which is Y only for coltype 6, 18 or
            // 53. Surrounding blanks are ignored, and null gives false.
            return str != null && str.Trim() == "Y";
        }
    }
}
