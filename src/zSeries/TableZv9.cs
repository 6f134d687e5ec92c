/*
 * Builds a catalog query over SYSIBM.SYSCOLUMNS that lists table columns, either for every table
 * the current Filter admits or for one named table. Both GetDbObjectDetails overloads build a
 * WHERE clause over the derived table's column names and add HIDDEN <> 'P'. They pass that clause
 * to getSQL, and GetSQLCommand wraps the resulting text in a VSCommand.
 */
using System;

using System.Windows.Forms;

using IBM.Data.Tools.Provider.Common;
using IBM.Data.DB2;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class TableZv9: TableZ
	{	
		VSConnection vsConnection;
		string SQLSTatementSeperator;
		public string validationErrors = "";
		public TableZv9(VSConnection vsConnection) : base(vsConnection)
		{
			this.vsConnection = vsConnection;
			SQLSTatementSeperator = IBM.Data.Tools.IBMObjects.Core.StatementSeparator;
		}

		public override VSCommand GetDbObjectDetails()
		{
			string cmdText = null;
			if ( Filter != null)
				cmdText = Filter.GetFilterString("tabschema", "tabname");

			// With no filter, cmdText is null or empty here, so the condition needs its own
			// WHERE after the derived table alias.
			if (cmdText == null || cmdText.Trim().Length == 0)
				cmdText = " where HIDDEN <> 'P' ";
			else
				cmdText += " and HIDDEN <> 'P' ";
			VsaiDB2Trace.FncData(646, 3, getSQL(cmdText));
			return GetSQLCommand(getSQL(cmdText));
		}

		/// <summary>
		///  Get the query details from the properties (columns) tab 
		/// </summary>
		/// <returns>SQL cmd to get table detail</returns>
		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			// Both names are required; null or empty input is traced and rejected with
			// ArgumentException before any SQL is built.
			if(schemaName == null || schemaName.Length ==0 || uniqueName == null || uniqueName.Length ==0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROP).TraceError,"ArgumentException: GetDbObjectDetails");
			    VsaiDB2Trace.FncData(646, 1, "ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}
			// Quotes are doubled inside the literals, so schema A'B becomes 'A''B'.
			string cmdText = " where tabschema='"+schemaName.Replace("'", "''")+"' and tabname = '" + uniqueName.Replace("'", "''")+"'";

			cmdText += " and HIDDEN <> 'P' ";
			VsaiDB2Trace.FncData(646, 2, getSQL(cmdText));
			return GetSQLCommand(getSQL(cmdText));
		}

        /// <summary>
        /// The filter is appended after the TEMP alias, so it must refer to the derived column
        /// names such as TABSCHEMA, TABNAME and HIDDEN. A null filter returns the columns of every
        /// table of the chosen types.
        /// </summary>
        private string getSQL(string filter)
		{
			if (filter == null) filter = "";
		
			// This text is inserted verbatim inside the T.TYPE IN (...) list.
			string tableTypeFilter = getTableTypeFilter();

			// COLNO-1 shifts each column number down by one, so catalog column 1 comes back as 0.
			// The left outer join keeps columns that have no sequence dependency, with null
			// INCREMENT, START and CACHE. The inner join with SYSTABLES drops columns of other
			// table types.
			string selectSQL = "SELECT TABSCHEMA, TABNAME, COLNO, " +
				"COLNAME, TYPESCHEMA, TYPENAME, UDSCHEMA, " +
				"LENGTH, LENGTH2,  " + 
				"SCALE, SOURCETYPEID,  "+"DATATYPEID, NULLS, REMARKS , GENERATED, DEFAULT, TEXT  , INCREMENT, START, CACHE, IDENTITY, ISBINARYDATA, HIDDEN " +
				" FROM " +
				"(" +
				"SELECT C.TBCREATOR" +
				" AS TABSCHEMA, C.TBNAME AS  TABNAME, COLNO-1 as COLNO, C.NAME AS COLNAME, TYPESCHEMA, TYPENAME, TYPESCHEMA AS UDSCHEMA, C.LENGTH AS " +
				" LENGTH, C.LENGTH2 AS LENGTH2, C.SCALE AS SCALE, SOURCETYPEID, " + 
			    "DATATYPEID, C.NULLS AS NULLS, C.KEYSEQ, C.REMARKS AS REMARKS ,  C.DEFAULTVALUE AS DEFAULT, C.DEFAULT AS GENERATED, " +
				"C.DEFAULT AS IDENTITY, C.DEFAULTVALUE AS TEXT  , C.FOREIGNKEY AS ISBINARYDATA, SEQ.INCREMENT, SEQ.START, SEQ.CACHE, C.HIDDEN " +

				" FROM SYSIBM.SYSCOLUMNS C LEFT " +
				" OUTER JOIN TABLE ( SELECT SQD.DCREATOR, SQD.DNAME, SQD.DCOLNAME, SQ.INCREMENT, SQ.START, SQ.CACHE " +
				" FROM   SYSIBM.SYSSEQUENCESDEP SQD, SYSIBM.SYSSEQUENCES SQ" +
				" WHERE  SQ.SEQUENCEID =  SQD.BSEQUENCEID ) SEQ ON (C.TBCREATOR=SEQ.DCREATOR AND C.TBNAME=SEQ.DNAME AND C.NAME=SEQ.DCOLNAME) " +
				" JOIN SYSIBM.SYSTABLES T ON (C.TBCREATOR = T.CREATOR AND C.TBNAME = T.NAME AND T.TYPE IN (" + tableTypeFilter + "))" +
				" " +
				" ) AS TEMP " +
				filter +
				" ORDER BY TABSCHEMA, TABNAME, COLNO" +
				" FOR FETCH ONLY ";

			return selectSQL;
		}
	}
}
