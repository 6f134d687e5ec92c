/*
 * Builds the catalog query listing details of each index on one table, named by table schema and
 * table name, and returns it wrapped by the inherited GetSQLCommand. GetDbObjectDetails validates
 * and quotes the names into a where clause, which SQLString splices into a fixed join over SYSIBM
 * catalog tables.
 */
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    public class IndexZv9 : IndexZ
    {
        public IndexZv9(VSConnection vsConnection)
            : base(vsConnection) {
        }

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Null or empty names are traced and rejected before any SQL is built.
            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(620, 1, "ArgumentException: GetDbObjectDetails");
                throw new System.ArgumentException("GetDbObjectDetails");
            }

            // Quotes are doubled, so O'B becomes 'O''B'.
            string conditionString = " where A.TBCREATOR='" + schemaName.Replace("'", "''") + "'and A.TBNAME = '" + uniqueName.Replace("'", "''") + "'";
            
            return GetSQLCommand(SQLString(conditionString));
        }

        private string SQLString(string conditionString)
        {
            string thisQuery = "";

            // The clause must start with where, since the predicates appended after it start with
            // and; the outer join on key sequence 1 keeps indexes lacking a key-target row, with
            // null PATTERN and DATATYPE.
            thisQuery = "SELECT A.CREATOR as INDSCHEMA, A.NAME as INDNAME, A.TBCREATOR  as TABSCHEMA, A.TBNAME as TABNAME, A.UNIQUERULE,"
                + "A.CLUSTERING,A.REMARKS,D.PCTFREE, B.COLNAME,B.COLSEQ,B.ORDERING as COLORDER,C.TYPENAME, E.DERIVED_FROM AS PATTERN, E.TYPENAME AS DATATYPE"
                + " FROM SYSIBM.SYSINDEXES A left outer join SYSIBM.SYSKEYTARGETS E ON A.NAME = E.IXNAME AND A.CREATOR = E.IXSCHEMA AND E.KEYSEQ = 1, "
                + "SYSIBM.SYSKEYS B, SYSIBM.SYSCOLUMNS C, sysibm.sysindexpart D "
                + conditionString 
                + " and  A.Creator = B.IXCREATOR and A.NAME=B.IXNAME and A.TBCREATOR = C.TBCREATOR and A.TBNAME=C.TBNAME and B.COLNAME=C.NAME and A.Creator = D.IXCREATOR and A.NAME=D.IXNAME";

            return thisQuery;
        }
    }
}
