/*
 * Builds the catalog queries that list Informix indexes, one row per key column, under aliases
 * such as INDSCHEMA, UNIQUERULE and COLSEQ. selectIndexColumns joins sysindexes, systables and
 * syscolumns through the IfxCatalogQuery pieces and fills fixed values for the columns Informix
 * lacks. GetDbObject appends the user's filter to it. The per-table query binds the owner and
 * table name as ? values.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Index provider for Informix servers: informix.sysindexes, one row per index column.
    /// UNIQUERULE is the idxtype (U unique, D duplicates allowed); INDEXTYPE is C for a
    /// clustered index.
    /// </summary>
    public class IndexIfx : VSIndexDB2
    {
        public IndexIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override VSCommand GetDbObject()
        {
            string filter = null;
            // The filter is appended straight after the join conditions, which already follow a
            // WHERE, so it must arrive as a further condition; a null filter adds nothing to the
            // text.
            if (Filter != null)
                filter = Filter.GetFilterString("TRIM(t.owner)", "t.tabname", true);
            // Columns 4, 2 and 14 are TABNAME, INDNAME and COLSEQ, so each index's columns come
            // out together and in key order.
            return GetSQLCommand(selectIndexColumns() + filter + " order by 4, 2, 14");
        }

        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            return GetDbObjectDetails(schemaName, uniqueName);
        }

        /// <summary>The indexes of one table, with their columns in key order.</summary>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Both names must be non-empty. The schema is trimmed before binding because the query
            // compares TRIM(t.owner), while the table name is bound as given.
            if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IDS).TraceError, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            return IfxCatalogQuery.WithValues(GetSQLCommand(selectIndexColumns() +
                " and TRIM(t.owner) = ? and t.tabname = ? order by 2, 14"), schemaName.Trim(), uniqueName);
        }

        private static string selectIndexColumns()
        {
            return "select TRIM(i.owner) as \"INDSCHEMA\", TRIM(i.idxname) as \"INDNAME\", TRIM(t.owner) as \"TABSCHEMA\", " +
                "t.tabname as \"TABNAME\", i.idxtype as \"UNIQUERULE\", i.clustered as \"INDEXTYPE\", '' as \"IENAME\", " +
                "' ' as \"REMARKS\", 10 as \"PCTFREE\", 0 as \"MINPCTUSED\", 'N' as \"REVERSE_SCANS\", 1 as \"USER_DEFINED\", " +
                "TRIM(c.colname) as \"COLNAME\", " + IfxCatalogQuery.IndexColumnSequence() + " as \"COLSEQ\", " +
                IfxCatalogQuery.IndexColumnOrder() + " as \"COLORDER\", " + IfxCatalogQuery.TypeName + " as \"TYPENAME\" " +
                "from informix.sysindexes i, informix.systables t, informix.syscolumns c " +
                "where i.tabid = t.tabid and " + IfxCatalogQuery.IndexColumnJoin();
        }
    }
}
