/*
 * Lists schemas for an iSeries connection by passing a fixed catalog query to the inherited
 * GetSQLCommand helper.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    public class SchemaI: VSSchema
    {
        public SchemaI(VSConnection vsConnection)
            : base(vsConnection)
        {
        }

        public override VSCommand GetDbObject()
        {
            // DEFINER and REMARKS come back as empty strings; FOR FETCH ONLY makes the cursor
            // read-only, and WITH UR reads uncommitted data.
            string CmdText = "SELECT DISTINCT SCHEMA_NAME AS SCHEMANAME, SCHEMA_OWNER AS OWNER, '' AS DEFINER, '' AS REMARKS from sysibm.schemata ORDER BY SCHEMA_NAME FOR FETCH ONLY WITH UR ";
            return GetSQLCommand(CmdText);
        }
    }
}
