/*
 * Overrides the schema query for a subclass of SchemaI; its text is identical, so the same command
 * is returned.
 */
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    public class SchemaI61 : SchemaI
	{
        public SchemaI61(VSConnection vsConnection) : base(vsConnection)
        {
        }

        public override VSCommand GetDbObject()
        {
            // DISTINCT removes repeated schema rows, and the result is sorted by SCHEMA_NAME.
            string CmdText = "SELECT DISTINCT SCHEMA_NAME AS SCHEMANAME, SCHEMA_OWNER AS OWNER, '' AS DEFINER, '' AS REMARKS from sysibm.schemata ORDER BY SCHEMA_NAME FOR FETCH ONLY WITH UR ";
            return GetSQLCommand(CmdText);
        }
	}
}
