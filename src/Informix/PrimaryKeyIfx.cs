using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Primary key provider for Informix servers: the 'P' row of informix.sysconstraints, whose
    /// columns are those of the index it names.
    /// </summary>
    public class PrimaryKeyIfx : VSPrimaryKeyDB2
    {
        public PrimaryKeyIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            return KeyColumns(this, schemaName, uniqueName, "P");
        }

        /// <summary>
        /// The key constraints of one type (P primary, U unique) on a table, one row per key
        /// column in key order.
        /// </summary>
        internal static VSCommand KeyColumns(VSDbProviderObjectBase provider, string schemaName, string uniqueName, string type)
        {
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IDS).TraceError, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            return IfxCatalogQuery.WithValues(provider.GetSQLCommand(
                "select TRIM(k.constrname) as \"CONSTNAME\", TRIM(t.owner) as \"TABSCHEMA\", t.tabname as \"TABNAME\", " +
                "TRIM(k.owner) as \"DEFINER\", k.constrtype as \"TYPE\", ' ' as \"REMARKS\", TRIM(c.colname) as \"COLNAME\", " +
                IfxCatalogQuery.IndexColumnSequence() + " as \"COLSEQ\", " + IfxCatalogQuery.TypeName + " as \"TYPENAME\" " +
                "from informix.sysconstraints k, informix.systables t, informix.sysindexes i, informix.syscolumns c " +
                "where k.tabid = t.tabid and i.idxname = k.idxname and i.tabid = k.tabid and " + IfxCatalogQuery.IndexColumnJoin() +
                " and k.constrtype = ? and TRIM(t.owner) = ? and t.tabname = ? order by 1, 8"), type, schemaName.Trim(), uniqueName);
        }
    }
}
