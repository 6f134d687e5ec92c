using System;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2
{
	/// <summary>
	/// Provides DB2 specific implementation of VSUniqueKey - see base class comments
	/// </summary>
	public class VSUniqueKeyDB2 : VSUniqueKey
	{
#region fields
		/// <summary>
		/// When set, GetDropDDL names the key by OriginalName instead of its current Name. The
		/// Change branch sets it only around its own drop and clears it before adding.
		/// </summary>
		protected bool useOriginalNameForDrop = false;
        private string statementSeparator;
#endregion

#region implement VSUniqueKey

		public VSUniqueKeyDB2(VSConnection vsConnection)
			: base(vsConnection)
		{
            statementSeparator = IBMObjects.Core.StatementSeparator;
		}
		public override void CreateUIParamPropertyInst()
		{
			UIParamPropertiesInst = new UniqueKeyPropertiesDB2();
		}

		/// <summary>
		/// Get a drop statement for the specified unique object.
		/// </summary>
		/// <param name="dbObject"> a DB object to be dropped.</param>
		/// <returns> the drop statement for specified unique object.  </returns>
		public override string GetDropDDL(IUniqueKey dbObject)
		{
			// Stays empty when dbObject is not an IBMObjects.UniqueKey, so callers get an empty
			// string rather than null.
			string dropStr = "";
			// create drop statement
			IBMObjects.UniqueKey uk = dbObject as IBMObjects.UniqueKey;
			if (uk != null)
			{
				if (useOriginalNameForDrop)
				{
					// A renamed key still exists in the database under its earlier name, so the
					// drop has to use that name.
					dropStr = "DROP UNIQUE " + uk.OriginalName;
				}
				else
					dropStr = "DROP UNIQUE " + uk.Name;
			}			
			return dropStr;
		}

		public override string GetDropSource(IUniqueKey dbObject)
		{
			string terminatorChar;
			if (!ScriptSettings.TryGetStatementTerminator(out terminatorChar))
			{
				// Falls back to "@" when no terminator character is configured.
				terminatorChar = "@";
			}
			// The drop statement is written behind "-- ", so this source is a comment line
			// followed by the terminator line.
			return "-- " + GetDropDDL(dbObject) + "\r\n" + terminatorChar + "\r\n"; ;
		}
		/// <summary>
		/// Get the DDL for create specified unique object.
		/// </summary>
		/// <param name="dbObject"> the unique object</param>
		/// <returns> the create statement for specified unique object.  </returns>
		public override string GetCreateDDL(IUniqueKey dbObject)
		{
			string UKCode = "";
			IBMObjects.UniqueKey uk = dbObject as IBMObjects.UniqueKey;
			if (uk != null)
			{
                UKCode = this.GetUKCodeGen(uk);
			}
			return UKCode;
		}
        public string GetUKCodeGen(UniqueKey uk)
        {      
            string colDDL = null;
            string result = null;
            string err_str = "";
            try
            {
                VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Ukey).TraceInfo);
                VsaiDB2Trace.FncEntry(VsaiDB2pFnc.GetUKCodeGen);
                if (uk == null)
                {
                    return null;
                }
                // An invalid name is reported and then blanked, so the CONSTRAINT clause is still
                // built and travels with the exception.
                if (!StringUtil.HasValue(uk.Name))
                {
                    err_str += CNLS.loadString("USER_ERROR_UKEY_NO_NAME") + "\r\n";
                    uk.Name = "";
                }
                if (uk.ListOfColumns == null || uk.ListOfColumns.Count <= 0)
                {
                    err_str += CNLS.loadString("USER_ERROR_UKEY_NO_COLUMNS") + "\r\n";
                }

                // Returns null with no exception when ToString() yields null, even if errors were
                // collected above.
                colDDL = uk.ToString();
                string constraintName = uk.Name;
                if (colDDL == null)
                {
                    return null;
                }
                // Example: a key K1 with columns A and B gives "\r\n\tCONSTRAINT K1 UNIQUE (A,
                // B)", provided ToString() returns "A, B".
                result = System.String.Concat("\r\n\tCONSTRAINT ", constraintName, " UNIQUE (", colDDL, ")");
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Ukey).TraceError, ex.Message);
                VsaiDB2Trace.FncData(VsaiDB2pFnc.GetUKCodeGen, VsaiDB2pDta.xcpt_last, ex.Message);
            }   

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Ukey).TraceError, result);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Ukey).TraceInfo);
            // Every collected message is raised together, and the partial DDL is passed along in
            // the exception.
            if (err_str != null && err_str.Length != 0)
            {
                VsaiDB2Trace.FncData(VsaiDB2pFnc.GetUKCodeGen, VsaiDB2pDta.msgs_collector, err_str);
                VsaiDB2Trace.FncData(VsaiDB2pFnc.GetUKCodeGen, VsaiDB2pDta.excepn_obj, result);
                throw new VSCreateDDLException(err_str, result);
            }
                        
            VsaiDB2Trace.FncData(VsaiDB2pFnc.GetUKCodeGen, VsaiDB2pDta.rcs_doc, result);
            VsaiDB2Trace.FncRetcode(VsaiDB2pFnc.GetUKCodeGen, VsaiDB2pFnc.CODE_FCT_OK);
            return result;
        }

		public override string GetAlterDDL(IUniqueKey oldObj, IUniqueKey newObj)
		{
			string ddlstr = "";
			IBMObjects.UniqueKey oldUK = oldObj as IBMObjects.UniqueKey;
			IBMObjects.UniqueKey newUK = newObj as IBMObjects.UniqueKey;

			if (newUK != null)
			{
				// run through the flag and see how to alter DDL.
				string flagddl= GetAlterDDLBasedOnFlag(oldUK,newUK);
                if (flagddl != null && flagddl.Length != 0)
                {
                    ddlstr = flagddl;
                }

                // The extra newline is added only when some DDL was produced, so no change still
                // gives "".
                if (ddlstr != null && ddlstr.Length != 0)
                {
                    ddlstr += "\r\n";
                }
			}
			return ddlstr;
		}

        /// <summary>
		/// Set up ALTER DDL based on change flag.
		/// </summary>
        /// <returns></returns>
		private string GetAlterDDLBasedOnFlag(UniqueKey oldUK, UniqueKey newUK)
		{
			string ddlstr = null;
			// ActionFlag is compared with the enum member's name string.
			if (Convert.ToString(UniqueKey.ACTION_FLAG.NEW) == newUK.ActionFlag)
			{
				// new key.
				ddlstr = ddlstr + " ADD " + this.GetCreateDDL(newUK);
				ddlstr += "\r\n";
			}
			else if (Convert.ToString(UniqueKey.ACTION_FLAG.DELETED) == newUK.ActionFlag)
			{
				ddlstr += GetDropDDL(newUK);
				ddlstr += "\r\n";
			}
			else if (Convert.ToString(UniqueKey.ACTION_FLAG.MODIFIED) == newUK.ActionFlag)
			{
				// CompareKeyStructure returns true when the keys DIFFER, despite the bsame name.
				// Only then is the key dropped and re-added. An unchanged Change key yields null.
				if (CompareKeyStructure(oldUK,newUK))
				{
					// different on attributes on relation table, etc.  redefine.
					useOriginalNameForDrop = true;
                    ddlstr += GetDropDDL(newUK);
					useOriginalNameForDrop = false;
                    ddlstr += "\r\n";
                    ddlstr = ddlstr + " ADD " + GetCreateDDL(newUK);
					ddlstr += "\r\n";
				}
			}
			return ddlstr;
		}
		/// <summary>
		/// Returns true when the two keys differ. On an exception it falls back to false, meaning
		/// no difference.
		/// </summary>
		private bool CompareKeyStructure(Core oldObj, Core newObj) 
		{
			bool bsame = false;
			try
			{
				UniqueKey oldUK = oldObj as UniqueKey;
				UniqueKey newUK = newObj as UniqueKey;

				if (oldUK == null || newUK == null)
				{
					// a missing side means the structure differs.
					return oldUK != null || newUK != null;
				}
				// different names mean a different key.
				if ( string.Compare(oldObj.Name, newObj.Name, false) != 0)
				{
					return true;
				}
				// check if number of columns are different.
				if (oldUK.ListOfColumns.Count != newUK.ListOfColumns.Count)
				{
					return true;
				}
				// Columns are matched by key, their position. A column is a Column or a name, and a
				// different name at the same position counts as a difference.
				foreach (object colname in newUK.ListOfColumns.Keys)
				{
					Core oldcol = oldUK.ListOfColumns[colname] as Core;
					Core newcol = newUK.ListOfColumns[colname] as Core;
					string oldname = oldcol != null ? oldcol.Name : oldUK.ListOfColumns[colname] as string;
					string newname = newcol != null ? newcol.Name : newUK.ListOfColumns[colname] as string;

					if (string.Compare(oldname, newname, false) != 0)
					{
						bsame = true;
						return bsame;
					}
				}
			}
			catch (Exception exception)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Ukey).TraceError, exception.Message);
				VsaiDB2Trace.FncData(VsaiDB2pFnc.CompareKeyStructure, VsaiDB2pDta.xcpt_last, exception.Message);
			}
			return bsame;
		}
#endregion // implement VSUniqueKey
	}
}
