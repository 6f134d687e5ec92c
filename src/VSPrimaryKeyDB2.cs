/*
 * Generates DB2 primary-key DDL fragments for the VSPrimaryKey provider model. GetCreateDDL checks
 * a PrimaryKey and renders a named CONSTRAINT clause. GetDropDDL yields a fixed DROP PRIMARY KEY
 * clause, and GetAlterDDL chains the two so that an edit becomes a drop followed by an ADD.
 * GetAlterDDL reaches GetCreateDDL through a virtual call, so a subclass that overrides
 * GetCreateDDL changes the alter output too.
 */
#pragma warning disable 1591

#region Imports

using System;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
//PMD OPEN
using IBM.Data.Tools.db2vcxml;
// PMD CLOSE

#endregion

namespace IBM.Data.Tools.Provider.DB2
{
	public class VSPrimaryKeyDB2 : VSPrimaryKey
	{
		#region class members
		private string m_StatementSeparator; 
		#endregion
		#region Constructor
		public VSPrimaryKeyDB2(VSConnection vsConnection) : base(vsConnection)
		{
			m_StatementSeparator = Core.StatementSeparator;
		}
		#endregion Constructor
		
		#region PrimaryKeyProperties
		public override void CreateUIParamPropertyInst()
		{
			this.UIParamPropertiesInst = new PrimaryKeyPropertiesDB2();
		}
		#endregion
		
		#region DDL - Create,Drop,Alter
		/// <summary>
		/// The clause names no constraint, so obj is ignored and every call returns the same text.
		/// </summary>
		public override string GetDropDDL(IPrimaryKey obj)
		{
			string retString = "";

			retString = "DROP PRIMARY KEY";

			return retString;
		}

		public override string GetDropSource(IPrimaryKey dbObject)
		{
			string newLine;

			// With no configured terminator, "@" is used, giving "-- DROP PRIMARY KEY\r\n@\r\n":
			// the clause is written as an SQL comment line, followed by a terminator line.
			if (!ScriptSettings.TryGetStatementTerminator(out newLine))
			{
				newLine = "@"; 
			}		
				
			return  ("-- " + GetDropDDL(dbObject) + "\r\n" +
				newLine + "\r\n");
		}

		public override string GetCreateDDL(IPrimaryKey dbObject)
		{
			string dbgetCreateDDLString = "";
			
			// Only concrete PrimaryKey instances are rendered; any other IPrimaryKey produces an
			// empty string.
			if (dbObject is PrimaryKey)
			{
				dbgetCreateDDLString = GetPKCodeGen((PrimaryKey) dbObject);
			}				
			
			return dbgetCreateDDLString;
		}

        private string GetPKCodeGen(PrimaryKey CreatePK)
        {
            string BodyDDL = "";
            string columnName;

			// Collects localized validation messages, one per line; a non-empty value triggers the
			// exception at the end.
			columnName = "";

            try
            {
				VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_DB2_P_PRIMARYKEYDB2).TraceInfo);
				VsaiDB2Trace.FncEntry (59);	

				if (CreatePK == null)
				{
                    // Returning here skips the exit trace calls below.
                    return null;
				}

                if (!StringUtil.HasValue(CreatePK.Name))
                {
					columnName = columnName + CNLS.loadString("USER_ERROR_PKEY_NO_NAME") + "\r\n";
                    // Blanking the name lets the clause still be built, so the exception can carry
                    // it.
                    CreatePK.Name = "";
                }
                if ((CreatePK.ListOfColumns == null) || (CreatePK.ListOfColumns.Count <= 0))
                {
					columnName = columnName + CNLS.loadString("USER_ERROR_PKEY_NO_COLUMNS") + "\r\n";
                }

                string CreatePKstring = CreatePK.ToString();
				string name = CreatePK.Name;

                // Example: Name "PK1" with ToString() giving "ID" yields "\r\n\tCONSTRAINT PK1
                // PRIMARY KEY (ID)".
                BodyDDL = "\r\n\tCONSTRAINT " + name + " PRIMARY KEY (" + CreatePKstring + ")";
            }
			catch(Exception ex)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_DB2_P_PRIMARYKEYDB2).TraceError, ex.Message);
				VsaiDB2Trace.FncData (59, 1, ex.Message);
			}

			VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_DB2_P_PRIMARYKEYDB2).TraceError, BodyDDL);
			VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_DB2_P_PRIMARYKEYDB2).TraceInfo);
			VsaiDB2Trace.FncData (59, 2, BodyDDL);
			VsaiDB2Trace.FncRetcode (59, 0);

            // Validation failures are thrown only after tracing, with the messages and the DDL
            // built. A caught exception alone just returns whatever was built, possibly "".
            if (0 != columnName.Length)
            {
                throw new VSCreateDDLException(columnName, BodyDDL);
            }                
		
            return BodyDDL;
        }
			
		public override string  GetAlterDDL(IPrimaryKey oldObj, IPrimaryKey newObj)
		{
			string pKeyDDL = "";
			PrimaryKey oldPK = oldObj as PrimaryKey;
			PrimaryKey newPK = newObj as PrimaryKey;

			// The as-casts turn non-PrimaryKey arguments into null, so nothing is emitted only
			// when both are unusable.
			if(oldPK != null || newPK != null)
			{
				string alterDDL = GetPKAlterDDL(oldPK, newPK);

				if (alterDDL != null && alterDDL.Length != 0)
				{
					pKeyDDL = alterDDL + "\r\n";
				}
			}
			
			return pKeyDDL;
		}

        private string GetPKAlterDDL(IPrimaryKey PKDrop , IPrimaryKey PKAlter)
        {
            string alterDDL = null;

			VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.PROVIDER_DB2_P_PRIMARYKEYDB2).TraceInfo);
			VsaiDB2Trace.FncEntry (60);	

            // The drop is written before the ADD. With both keys the result is "DROP PRIMARY
            // KEY\r\n ADD \r\n\tCONSTRAINT PK1 PRIMARY KEY (ID)\r\n"; with both null it is null.
            if(PKDrop != null)
            {
                alterDDL = alterDDL + GetDropDDL(PKDrop);
                alterDDL = alterDDL + "\r\n";
            }

            if(PKAlter != null)
            {
                alterDDL = alterDDL + " ADD " + GetCreateDDL(PKAlter);
                alterDDL = alterDDL + "\r\n";
            }
            
			VsaiDB2Trace.FncData (60, 1, alterDDL);
			VsaiDB2Trace.FncRetcode (60, 0);

            return alterDDL;
        }
	
		#endregion
		
	}
}
