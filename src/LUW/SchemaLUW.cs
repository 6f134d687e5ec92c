/*
 * Lists every schema in SYSCAT.SCHEMATA with its owner, definer and remarks, sorted by name, using
 * a read-only uncommitted-read query that can return catalog changes not yet committed.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class SchemaLUW : VSSchema
    {
        public SchemaLUW(VSConnection vsConnection) : base(vsConnection) { }

        public override VSCommand GetDbObject()
        {
            return base.GetSQLCommand("SELECT "+
                "schemaName, "+
                "owner, definer, remarks " +
                "FROM SYSCAT.Schemata " +
				" ORDER BY schemaName "+
                " FOR FETCH ONLY WITH UR" // Uncommitted READ
                );
        }
    }
}
