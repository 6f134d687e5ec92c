/*
 * Lists Informix dbspaces from sysmaster.sysdbspaces as tablespaces, aliasing name, page size and
 * dbspace number to TBSPACE, PAGESIZE and TBSPACEID, with blank REMARKS, sorted by name.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>Tablespace provider for Informix servers: the dbspaces of sysmaster.</summary>
    public class TablespaceIfx : VSTablespace
    {
        public TablespaceIfx(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override VSCommand GetDbObject()
        {
            return GetSQLCommand("select TRIM(name) as \"TBSPACE\", pagesize as \"PAGESIZE\", dbsnum as \"TBSPACEID\", " +
                "' ' as \"REMARKS\" from sysmaster.sysdbspaces order by 1");
        }
    }
}
