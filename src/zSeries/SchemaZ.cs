/*
 * Lists each distinct non-empty table creator in SYSIBM.SYSTABLES as a schema, reporting the
 * creator as both name and owner.
 */
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries {
    public class SchemaZ : VSSchema {
        public SchemaZ(VSConnection vsConnection) : base(vsConnection) { }
        public override VSCommand GetDbObject() {
            return GetSQLCommand("SELECT DISTINCT CREATOR AS SCHEMANAME, CREATOR AS OWNER FROM SYSIBM.SYSTABLES WHERE CREATOR != ''");
        }
    }
}
