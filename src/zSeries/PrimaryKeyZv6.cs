/*
 * Specializes the zSeries primary key for v6. The create clause becomes an unnamed PRIMARY KEY and
 * is produced only for a complete key. The inherited GetAlterDDL calls GetCreateDDL virtually, so
 * alter scripts from this class use the unnamed form too. The catalog query and argument checks
 * match PrimaryKeyZ apart from the trace identifier and join order.
 */
#pragma warning disable 1591

#region Imports

using System;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
//PMD OPEN
using IBM.Data.Tools.db2vcxml;
// PMD CLOSE
#endregion

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	public class PrimaryKeyZv6 : PrimaryKeyZ
	{

		#region Constructor
		public PrimaryKeyZv6(VSConnection vsConnection) : base(vsConnection)
		{}
		#endregion

        #region DDL - Create,Drop,Alter

        /// <summary>
        /// Overridden because the base GetPKCodeGen is private and cannot be replaced; this routes
        /// to the local generator. Non-PrimaryKey input yields "".
        /// </summary>
        public override string GetCreateDDL(IPrimaryKey dbObject)
        {
            string dbgetCreateDDLString = "";

            if (dbObject is PrimaryKey)
            {
                // Generate SQL for existing Primary Key
                dbgetCreateDDLString = GetPKCodeGen((PrimaryKey)dbObject);
            }

            return dbgetCreateDDLString;
        }

        /// <summary>
        /// Unlike the base generator it neither traces nor throws for validation. An incomplete
        /// key, a null ToString() or any exception gives null. Example: columns rendering as "ID,
        /// CODE" give "\r\n\tPRIMARY KEY (ID, CODE)".
        /// </summary>
        private string GetPKCodeGen(PrimaryKey CreatePK)
        {
            string CreatePKstring = null;
            string createDDL = null;

            try
            {
                if (CreatePK.IsComplete())
                {
                    CreatePKstring = CreatePK.ToString();

                    if (CreatePKstring != null)
                    {
                        createDDL = "\r\n\tPRIMARY KEY (" + CreatePKstring + ")";
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user instead of propagating, and the caller receives
                // null.
                System.Windows.Forms.MessageBox.Show("In VSPrimaryKeyZv6 - GetPKCodeGen: " + ex.Message);
            }

            return createDDL;
        }
		#endregion

        #region GetDbObjectDetails
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{			

			if ((schemaName == null) || (schemaName.Length == 0) ||
				(uniqueName == null) || (uniqueName.Length == 0))
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_DB2_P_PRIMARYKEYZ).TraceError,
					"ArgumentException: GetDbObjectDetails");

				VsaiDB2Trace.FncData (621, 1, 
					"ArgumentException: GetDbObjectDetails");

				throw new ArgumentException("GetDbObjectDetails");
			}

			string sFilter = " and a.TBCREATOR='" + schemaName.Replace("'", "''") + "'" + 
				"and a.TBNAME = '" + uniqueName.Replace("'", "''") + "'";
						
			return base.GetSQLCommand(
				PrimaryKey(sFilter));
		}
		#endregion

		#region SqlStatements
		/// <summary>
		/// Same joins as PrimaryKeyZ with reordered conditions; this private copy is the one the
		/// override above calls.
		/// </summary>
		private string PrimaryKey(string conditionalFilter) 
		{
			return(			
				"SELECT a.CONSTNAME, " +
				"a.TBCREATOR AS TABSCHEMA, " +
				"a.TBNAME AS TABNAME, " +
				"a.CREATOR AS DEFINER, " +
				"a.TYPE, " +
				"c.TYPENAME , " +
				"b.COLNAME, b.COLSEQ  " +
				"FROM SYSIBM.SYSTABCONST a, SYSIBM.SYSKEYCOLUSE b , SYSIBM.SYSCOLUMNS c " +
				"WHERE a.TBCREATOR = b.TBCREATOR AND  a.TBNAME = b.TBNAME  AND  a.CONSTNAME = " + 
				"b.CONSTNAME AND a.TYPE IN ('P')  AND b.TBNAME = c.TBNAME AND " +
				"b.COLNAME = c.NAME AND b.TBCREATOR = c.TBCREATOR " + 
				conditionalFilter + 
				" ORDER BY a.CONSTNAME, COLSEQ");
		}


		#endregion SqlStatements

	}
}
