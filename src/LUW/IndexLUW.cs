/*
 * Builds DB2 LUW catalog queries that describe indexes and wraps each one as a command through the
 * base class's GetSQLCommand. The detail and listing methods share one query builder. That builder
 * picks one of two statement shapes depending on whether the connection supports
 * IndexDetailsWithPattern, so each caller must pass a filter shaped for the query that will run.
 * The schema-and-name lookup reads SYSCAT.INDEXES on its own instead.
 */
using System;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class IndexLUW : VSIndexDB2
    {
        public IndexLUW(VSConnection vsConnection) : base(vsConnection) { }

        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            if(schemaName==null || uniqueName==null || schemaName.Length==0 || uniqueName.Length==0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2ProviderConstants.TraceLevelProvider).TraceError,"ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(560,VsaiDB2Trace.exception,"ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }
   		// The filter differs by branch. The join query puts its own " where " in front of the
   		// filter, while the older query appends the filter after its join conditions, so there it
   		// must open with " and ". Doubling quotes keeps a name like A'B inside the literal as
   		// 'A''B'.
   		if (this.VsConnectionInst.IsFeatureSupported(ProviderFeature.IndexDetailsWithPattern))
				return base.GetSQLCommand(GetLUWCatalogQuery("  t1.tabschema='" + schemaName.Replace("'", "''") + "' and t1.tabname = '" + uniqueName.Replace("'", "''") + "'"));
   		else
				return base.GetSQLCommand(GetLUWCatalogQuery(" and t1.tabschema='" + schemaName.Replace("'", "''") + "' and t1.tabname = '" + uniqueName.Replace("'", "''") + "'"));
        }

		private String GetLUWCatalogQuery(String filter)
		{
			String indexStmt="";			
			            if (VsConnectionInst.IsFeatureSupported(ProviderFeature.IndexDetailsWithPattern))
            {
					// The explicit joins give one row per key column of each index. The left outer
					// join to SYSIBM.SYSINDEXXMLPATTERNS keeps indexes that have no XML pattern,
					// leaving PATTERN and DATATYPE null for them. A where clause is added only
					// when the filter is not empty.
					indexStmt = "SELECT "
					+ " RTRIM(t1.INDSCHEMA) as INDSCHEMA, t1.INDNAME,"
					+ "RTRIM(t1.TABSCHEMA) as TABSCHEMA, t1.TABNAME,"
					+ "t1.UNIQUERULE, t1.INDEXTYPE, t1.IENAME, t1.REMARKS, "
					+ "t1.PCTFREE,t1.MINPCTUSED,t1.REVERSE_SCANS, "
					+ "t1.USER_DEFINED, "
					+ "t2.COLNAME,t2.COLSEQ,t2.COLORDER,"
					+ "t3.TYPENAME"
					+ ",t4.PATTERN,t4.DATATYPE"
					+ " from SYSCAT.INDEXES t1"
					+ " inner join SYSCAT.INDEXCOLUSE t2"
					+ " on "
					+ "t1.INDSCHEMA = t2.INDSCHEMA "
					+ " and t1.INDNAME=t2.INDNAME"
					+ " inner join "
					+ " SYSCAT.COLUMNS t3"
					+ " on "
					+ " t1.TABSCHEMA= t3.TABSCHEMA"
					+ " and t1.TABNAME=T3.TABNAME"
					+ " and t2.colName=t3.ColName"					
					+ " left outer join "
					+ " SYSIBM.SYSINDEXXMLPATTERNS "
					+ " t4 "
					+ " on "
					+ "t1.INDSCHEMA =t4.INDSCHEMA "
					+ " and "
					+ " t1.INDNAME=t4.INDNAME "
					+ (String.IsNullOrEmpty(filter) ? "" : " where " + filter);
				}	
				else
				{
					// The join conditions already sit in the where clause, so the filter is
					// appended as it is and must be empty or begin with " and ".
					indexStmt = "SELECT "
					+ " RTRIM(t1.INDSCHEMA) as INDSCHEMA, t1.INDNAME,"
					+ "RTRIM(t1.TABSCHEMA) as TABSCHEMA, t1.TABNAME,"
					+ "t1.UNIQUERULE, t1.INDEXTYPE, t1.IENAME, t1.REMARKS, "
					+ "t1.PCTFREE,t1.MINPCTUSED,t1.REVERSE_SCANS, "
					+ "t1.USER_DEFINED, "
					+ "t2.COLNAME,t2.COLSEQ,t2.COLORDER,"
					+ "t3.TYPENAME"
					+ "  FROM SYSCAT.INDEXES t1, "
					+ "SYSCAT.INDEXCOLUSE t2, "
					+ "SYSCAT.COLUMNS  t3 "
					+ " where "
					+ " t1.TABSCHEMA= t3.TABSCHEMA"
					+ " and t1.TABNAME=T3.TABNAME"
					+ " and t2.colName=t3.ColName"
					+ " and t1.INDSCHEMA = t2.INDSCHEMA " 
					+ " and " 
					+ " t1.INDNAME=t2.INDNAME "					
					+ filter;
				}  
				return indexStmt;					
		}

        public override VSCommand GetDbObject()
        {
			String filter = null;
			if(Filter != null)
			{
				// The third argument is true exactly when the older comma-join query will run,
				// which is the form whose filter follows existing where conditions.
				filter = Filter.GetFilterString("t1.tabschema", "t1.tabname", !VsConnectionInst.IsFeatureSupported(ProviderFeature.IndexDetailsWithPattern));
				return base.GetSQLCommand(GetLUWCatalogQuery(filter));
			}
			else
			{
				// With an empty filter, either query form returns every index in the catalog.
				return base.GetSQLCommand(GetLUWCatalogQuery(""));			
			}
        }

        public override VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            if(schemaName==null || uniqueName==null || schemaName.Length==0 || uniqueName.Length==0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2ProviderConstants.TraceLevelProvider).TraceError,"ArgumentException: GetDbObject");
                VsaiDB2Trace.FncData(559,VsaiDB2Trace.exception,"ArgumentException: GetDbObject");
                throw new ArgumentException("GetDbObject");
            }

            string sqlFilter=" where "+
                "tabschema='"+schemaName.Replace("'", "''")+"'" +
                " and tabname = '"+uniqueName.Replace("'", "''")+"'";
  			
            // This reads only SYSCAT.INDEXES, so each index comes back as one row with its key
            // columns in COLNAMES. Because only one table is queried, the filter uses unqualified
            // column names.
            return base.GetSQLCommand("SELECT "+
				"RTRIM(INDSCHEMA) as INDSCHEMA, INDNAME,"+
                "RTRIM(TABSCHEMA) as TABSCHEMA, TABNAME,COLNAMES, " +
				"UNIQUERULE, INDEXTYPE, IENAME, REMARKS "+
                "FROM SYSCAT.INDEXES "+
                sqlFilter
				);
        }
    }
}
