/*
 * Reads the check constraints of one Informix table, one row per piece of check text, by joining
 * sysconstraints, systables and syschecks and binding the trimmed owner and table name as
 * parameters. CreateUIParamPropertyInst supplies the Informix property set for the designer.
 */
using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Check constraint provider for Informix servers: the 'C' rows of informix.sysconstraints
    /// with their text from informix.syschecks (type 'T' rows, in seqno order).
    /// </summary>
    public class VSConstraintIfx : VSConstraintDB2
    {
        public VSConstraintIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override void CreateUIParamPropertyInst()
        {
            this.UIParamPropertiesInst = new CheckConstraintPropertiesIfx();
        }

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Null or empty names are traced under the IDS switch and rejected before any query is
            // built.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IDS).TraceError, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
            // One constraint can give several rows, one per syschecks seqno. Ordering by name and
            // then seqno keeps each constraint's pieces together and in order.
            return IfxCatalogQuery.WithValues(GetSQLCommand(
                "select TRIM(k.constrname) as \"CONSTNAME\", TRIM(t.owner) as \"TABSCHEMA\", t.tabname as \"TABNAME\", " +
                "' ' as \"REMARKS\", TRIM(h.checktext) as \"TEXT\" " +
                "from informix.sysconstraints k, informix.systables t, informix.syschecks h " +
                "where k.tabid = t.tabid and k.constrtype = 'C' and h.constrid = k.constrid and h.type = 'T' " +
                "and TRIM(t.owner) = ? and t.tabname = ? order by 1, h.seqno"), schemaName.Trim(), uniqueName);
        }
    }
}
