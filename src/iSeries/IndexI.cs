/*
 * Builds catalog queries and DDL for indexes on DB2 for i. Two query methods return one row per
 * key column of each index on a given table by joining QSYS2.SYSINDEXES, SYSKEYS and SYSCOLUMNS.
 * Two others return that table's primary-key columns in the same column names.
 * customizeVSDataTableDetails aligns a result table's UNIQUERULE and INDEXTYPE columns.
 * GetAlterDDL turns a detected difference into a drop of the old index followed by a create of the
 * new one.
 */
using System;
using System.Data;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
	public class IndexI : VSIndexDB2
	{
        
        /// <summary>
        /// Appended after each generated statement, so the drop and create DDL each end on their
        /// own line with the separator taken from Core.
        /// </summary>
        string separatorLine = "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator;
        
		public IndexI(VSConnection vsConnection) : base(vsConnection) { UIMaxLength = 128; }

        override public VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            // Null or empty arguments are traced and then rejected. Trace code 511 tells this path
            // apart from GetDbObject, which uses 510, though both messages name
            // GetDbObjectDetails.
            if(uniqueName == null || schemaName == null || schemaName.Length == 0 || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Common).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(511, 1, "ArgumentException: GetDbObjectDetails");
                throw new System.ArgumentException("GetDbObjectDetails");
            }
            // The filter uses the index schema but the table name, so uniqueName is a table and
            // every index in that schema on that table is returned. For example, schema O'B
            // becomes 'O''B' inside the literal.
            string sqlextension = " and  t1.INDEX_SCHEMA='" + EscapeLiteral(schemaName) + "' and t1.TABLE_NAME = '" + EscapeLiteral(uniqueName) + "'";
            return GetSQLCommand(GetCommandText(sqlextension));
        }

        /// <summary>
        /// Doubling single quotes keeps a value from ending the SQL literal early. A null passes
        /// through, and string concatenation then turns it into an empty literal ''.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// sqlextension is appended straight after the join conditions, so it must begin with "
        /// and". Ordering by index schema and name keeps each index's key-column rows together.
        /// </summary>
        private string GetCommandText(string sqlextension)
        {
            return "SELECT  RTRIM(t1.INDEX_SCHEMA) as INDSCHEMA, t1.INDEX_NAME as INDNAME,RTRIM(t1.TABLE_SCHEMA) as TABSCHEMA, t1.TABLE_NAME as TABNAME,t1.IS_UNIQUE as UNIQUERULE, t1.LONG_COMMENT as REMARKS,t2.COlumn_name as COLNAME,t2.ordinal_position as COLSEQ,t2.ordering as COLORDER,t3.Data_Type as TYPENAME"
                + "    FROM QSYS2.SYSINDEXES t1, QSYS2.SYSKEYS t2, QSYS2.SYSCOLUMNS t3" + "   where t1.Table_Name = t3.Table_Name and T1.Table_Schema = t3.Table_Schema and t2.Column_Name = t3.Column_Name and " + ""
                + "  t1.INDEX_SCHEMA= t2.INDEX_SCHEMA  and  t1.INDEX_NAME=t2.INDEX_NAME " + sqlextension
                + " Order By t1.INDEX_SCHEMA,t1.INDEX_NAME";
        }
		/// <summary>
		/// Returns "" when Equals reports no change. It also returns "" when Equals differs but
		/// none of the five checks below finds a difference, because both DDL strings then stay
		/// empty.
		/// </summary>
		public override string GetAlterDDL(IBM.Data.Tools.IBMObjects.IIndex oldDbObject, IBM.Data.Tools.IBMObjects.IIndex newDbObject)
		{
            if(!oldDbObject.Equals(newDbObject))
            {
                bool isDeferAlter = false;
                string dropDDL= "", createDDL = "";

                if(((Core)oldDbObject).Comment != ((Core)newDbObject).Comment)
                {
                    isDeferAlter = true; 
                }
                if(oldDbObject.IsUnique().Equals(newDbObject.IsUnique()) == false)
                {
                    isDeferAlter = true; 
                }

                if(oldDbObject.GetColumns().Equals(newDbObject.GetColumns()) == false)
                {
                    isDeferAlter = true; 
                }

                // The schema comparison is skipped when the old schema is null. The name
                // comparison below calls Equals on the old name, so a null old name throws there.
                if(oldDbObject.SchemaName != null)
                {
                    if(oldDbObject.SchemaName.Equals(newDbObject.SchemaName) == false)
                    {
                        isDeferAlter = true; 
                    }
                }

                if(oldDbObject.Name.Equals(newDbObject.Name) == false)
                {
                    isDeferAlter = true; 
                }

                // Any change is applied by rebuilding the index. The drop is placed before the
                // create so the new index can reuse the old name.
                if(isDeferAlter)
                {
                    dropDDL = base.GetDropDDL(oldDbObject) + separatorLine;
                    createDDL = base.GetCreateDDL(newDbObject) + separatorLine;
                }
                return (dropDDL + createDDL);
            }
            return "";
		}

		public override VSCommand GetDbObject(string schemaName, string uniqueName)
		{
            if(uniqueName == null || schemaName == null || schemaName.Length == 0 || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Common).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(510, 1, "ArgumentException: GetDbObjectDetails");
                throw new System.ArgumentException("GetDbObjectDetails");
            }
            string sqlextension = " and  t1.INDEX_SCHEMA='" + EscapeLiteral(schemaName) + "' and t1.TABLE_NAME = '" + EscapeLiteral(uniqueName) + "'";
            // Same query as GetCommandText, plus the key column repeated as COLNAMES.
            string stmt = "SELECT  RTRIM(t1.INDEX_SCHEMA) as INDSCHEMA, t1.INDEX_NAME as INDNAME,RTRIM(t1.TABLE_SCHEMA) as TABSCHEMA, t1.TABLE_NAME as TABNAME,t1.IS_UNIQUE as UNIQUERULE, t1.LONG_COMMENT as REMARKS" +  ",t2.COlumn_name as COLNAME, t2.COlumn_name as COLNAMES, t2.ordinal_position as COLSEQ,t2.ordering as COLORDER,t3.Data_Type as TYPENAME"
                             + "    FROM QSYS2.SYSINDEXES t1, QSYS2.SYSKEYS t2, QSYS2.SYSCOLUMNS t3" + "   where t1.Table_Name = t3.Table_Name and T1.Table_Schema = t3.Table_Schema and t2.Column_Name = t3.Column_Name and " + ""
                             + "  t1.INDEX_SCHEMA = t2.INDEX_SCHEMA and t1.INDEX_NAME=t2.INDEX_NAME " + sqlextension
                             + " Order By t1.INDEX_SCHEMA,t1.INDEX_NAME";
            return GetSQLCommand(stmt);
		}

        /// <summary>
        /// The result has the same column names as the index queries. UNIQUERULE is fixed to 'P'
        /// and COLORDER to 'A', so each primary-key column reads as an ascending key column. syscst
        /// and syscstcol are unqualified, unlike the QSYS2 tables. There is no argument check here.
        /// </summary>
        public override VSCommand GetAsConstrainDataTable(string schemaName, string uniqueName)
        {
            string commandText = null;
            commandText = "select a.CONSTRAINT_SCHEMA AS INDSCHEMA, a.CONSTRAINT_NAME AS INDNAME, a.TABLE_SCHEMA AS TABSCHEMA, a.TABLE_NAME AS TABNAME, a.COLUMN_NAME AS COLNAME, a.COLUMN_NAME AS COLNAMES, c.ordinal_position as COLSEQ, 'P' as UNIQUERULE, 'A' as COLORDER, c.Data_Type as TYPENAME from syscstcol a, syscst b, QSYS2.SYSCOLUMNS c where b.constraint_name = a.constraint_name and c.column_name = a.column_name and c.table_name = a.table_name and c.table_schema = a.table_schema and b.table_name = a.table_name and b.table_schema = a.table_schema and a.constraint_name =  b.constraint_name and b.constraint_type = 'PRIMARY KEY' "
                + "and a.TABLE_SCHEMA='" + EscapeLiteral(schemaName) + "' and a.table_name='" + EscapeLiteral(uniqueName) + "'";
            return GetSQLCommand(commandText);
        }

        public override VSCommand GetAsConstrainIndexDataTable(string schemaName, string uniqueName)
        {
            string commandText = null;
            // Same as GetAsConstrainDataTable, but without COLNAMES and with INDEXTYPE fixed to
            // 'REG'.
            commandText = "select a.CONSTRAINT_SCHEMA AS INDSCHEMA, a.CONSTRAINT_NAME AS INDNAME, a.TABLE_SCHEMA AS TABSCHEMA, a.TABLE_NAME AS TABNAME, a.COLUMN_NAME AS COLNAME, 'P' as UNIQUERULE, 'REG' as INDEXTYPE, c.ordinal_position as COLSEQ, 'A' as COLORDER, c.Data_Type as TYPENAME from syscstcol a, syscst b, QSYS2.SYSCOLUMNS c where b.constraint_name = a.constraint_name and b.table_name = a.table_name and b.table_schema = a.table_schema and a.constraint_name =  b.constraint_name and b.constraint_type = 'PRIMARY KEY' and c.table_name = a.table_name and c.table_schema = a.table_schema and c.column_name = a.column_name "
                + "and a.TABLE_SCHEMA='" + EscapeLiteral(schemaName) + "' and a.table_name='" + EscapeLiteral(uniqueName) + "'";
            return GetSQLCommand(commandText);
        }

        override protected void customizeVSDataTableDetails(ref System.Data.DataTable dt)
        {
            // A newly added UNIQUERULE column holds DBNull in every row, which converts to "" and
            // is left unchanged by the loop.
            if (dt.Columns["UNIQUERULE"] == null)
                dt.Columns.Add("UNIQUERULE");
            foreach (DataRow row in dt.Rows)  
            {                           
                // Maps unique indexes ('U') to 'P', the same value the constraint queries produce.
                // Any other value, such as 'D', is kept.
                if (String.Compare(row["UNIQUERULE"].ToString(), "U") == 0)                                         
                    row["UNIQUERULE"] = "P";           
            }
            // INDEXTYPE is added and filled with "" only when the table lacks it. The
            // constraint-index query already supplies 'REG'.
            if (dt.Columns["INDEXTYPE"] == null)
            {
                dt.Columns.Add("INDEXTYPE");
                foreach (DataRow row in dt.Rows)
                    row["INDEXTYPE"] = "";
            }
        }
	}
}
