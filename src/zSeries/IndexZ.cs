/*
 * Builds DB2 for z/OS catalog queries that describe indexes and their key columns, then adjusts
 * the detail table the queries return. Both public methods check that schema and name are
 * non-empty, escape them into a where clause on the index's table creator and table name, and hand
 * the SQL to GetSQLCommand. The details variant gets its SQL from getSysSql. After the base class
 * customizes the detail table, the override here makes COLSEQ zero-based, defaults UNIQUERULE and
 * adds INDEXTYPE.
 */
using System;
using System.Data;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class IndexZ : VSIndexDB2 {
		public IndexZ (VSConnection vsConnection) : base(vsConnection) {}

		#region Public Methods

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName) 
		{
			if ((null == schemaName) || (schemaName.Length == 0) || (null == uniqueName) || (uniqueName.Length == 0))
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(618, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			// The clause matches A.TBCREATOR and A.TBNAME, so it selects every index on the named
			// table, not one index by name.
			string wherecl = " where A.TBCREATOR='"+escapeLiteral(schemaName)+"'"+"and A.TBNAME = '"+escapeLiteral(uniqueName)+"'";
			return GetSQLCommand(getSysSql(wherecl));			
		}

		public override VSCommand GetDbObject(string schemaName, string uniqueName) 
		{
			if ((null == schemaName) || (schemaName.Length == 0) || (null == uniqueName) || (uniqueName.Length == 0))
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(514, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			string wherecl = " where a.TBCREATOR='"+escapeLiteral(schemaName)+"'"+"and a.TBNAME = '"+escapeLiteral(uniqueName)+"'";
			string sql = "";
			// Same join as getSysSql plus a COLNAMES copy of COLNAME. It yields one row per key
			// column, with SYSCOLUMNS supplying its type and SYSINDEXPART supplying PCTFREE.
			sql = "SELECT A.CREATOR as INDSCHEMA, A.NAME as INDNAME, " +
				" A.TBCREATOR  as TABSCHEMA, A.TBNAME as TABNAME, A.UNIQUERULE, " +
				" A.CLUSTERING,A.REMARKS,D.PCTFREE, B.COLNAME, B.COLNAME as COLNAMES,B.COLSEQ, " +
				" B.ORDERING as COLORDER,C.TYPENAME FROM SYSIBM.SYSINDEXES A, " +
				" SYSIBM.SYSKEYS B, SYSIBM.SYSCOLUMNS C, sysibm.sysindexpart D  "+wherecl+
				" and  A.Creator = B.IXCREATOR and A.NAME=B.IXNAME and " +
				" A.TBCREATOR = C.TBCREATOR and A.TBNAME=C.TBNAME and B.COLNAME=C.NAME " +
				" and A.Creator = D.IXCREATOR and A.NAME=D.IXNAME";
			return GetSQLCommand(sql);
		}

		#endregion Public Methods

		#region Local Methods

		/// <summary>
		/// wc must be a where clause, because the join conditions appended after it begin with
		/// "and".
		/// </summary>
		private string getSysSql(string wc) {
			string sql = "";
                        sql = "SELECT A.CREATOR as INDSCHEMA, A.NAME as INDNAME," +
                                " A.TBCREATOR  as TABSCHEMA, A.TBNAME as TABNAME, A.UNIQUERULE," +
                                "A.CLUSTERING,A.REMARKS," +
                                "D.PCTFREE, B.COLNAME,B.COLSEQ,B.ORDERING as COLORDER,C.TYPENAME" +
				" FROM SYSIBM.SYSINDEXES A, SYSIBM.SYSKEYS B, SYSIBM.SYSCOLUMNS C, sysibm.sysindexpart D "+wc+
				" and  A.Creator = B.IXCREATOR and A.NAME=B.IXNAME and A.TBCREATOR = C.TBCREATOR and A.TBNAME=C.TBNAME and B.COLNAME=C.NAME and A.Creator = D.IXCREATOR and A.NAME=D.IXNAME";
			return sql;
		}

		private static string escapeLiteral(string value) {
			// Doubling single quotes keeps the value inside its SQL literal, so A'B becomes A''B.
			return value.Replace("'", "''");
		}
		#endregion Local Methods
	

        #region Protected Methods
		#region 390 specific methods
		protected	override void customizeVSDataTableDetails(ref DataTable dt) {
			if (null == dt)
				throw new ArgumentException("customizeVSDataTable");
			base.customizeVSDataTableDetails(ref dt);
			// Adding the column when absent guarantees the loop below always runs.
			if (dt.Columns["COLSEQ"] == null)
				dt.Columns.Add("COLSEQ");
			if (dt.Columns["COLSEQ"] != null) {
				foreach (DataRow drow in dt.Rows) {
					if (drow["COLSEQ"] == null) {
						drow["COLSEQ"] = -1;
						continue;
					}
					try {
						int newcolseq = Convert.ToInt32(drow["COLSEQ"]);
						// Catalog COLSEQ values are one-based, so 3 becomes 2, while 0 or negative
						// values stay as they are. A value that fails to convert is traced and
						// left unchanged.
						if (newcolseq > 0) {
							newcolseq--;
							drow["COLSEQ"] = newcolseq;
						}
					}
					catch (Exception ex) {
						VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "Decrementing 390 colseq failed: " + ex.Message);
						VsaiDB2Trace.FncData(617, 1, "Decrementing 390 colseq failed: " + ex.Message);
					}
				}				
			}
			if (dt.Columns["UNIQUERULE"] == null)
				dt.Columns.Add("UNIQUERULE");
			if (dt.Columns["UNIQUERULE"] != null) {
				foreach (DataRow drow in dt.Rows) {
					// Rows with no unique rule get "P".
					if (drow["UNIQUERULE"] == DBNull.Value)
						drow["UNIQUERULE"] = "P";
				}				
			}
			// Only a newly added INDEXTYPE column is filled with empty strings; existing values
			// are left alone.
			if(dt.Columns["INDEXTYPE"] == null) {
				dt.Columns.Add("INDEXTYPE");
				foreach (DataRow drow in dt.Rows) {
					drow["INDEXTYPE"] = "";
				}				
			}
		}
		#endregion
        #endregion Protected Methods
	}
}
