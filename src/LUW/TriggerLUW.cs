/*
 * Supplies DB2 LUW trigger metadata, both a property object for the UI and a catalog query over
 * SYSCAT.TRIGGERS for one table. GetDbObjectDetails checks the schema and table name, builds a
 * where clause and passes it to getLUWCatalogQuery. That method appends the clause, orders the
 * rows by creation time and traces the finished statement before the base class wraps it in a
 * command.
 */
using System;
using Microsoft.VisualStudio.CommandBars;
using System.Windows.Forms;
using Microsoft.VisualStudio.Data;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
	public class TriggerLUW : VSTriggerDB2
	{

		public  TriggerLUW(VSConnection vsConnection) : base(vsConnection) {}

        #region Create UI Param properties implimentation

		public override void CreateUIParamPropertyInst()
		{
			// The properties object is built on the connection's underlying DataConn and replaces
			// any earlier instance.
			this.UIParamPropertiesInst = new TriggerPropertiesLUW(VsConnectionInst.DataConn);
		}//Createe UI

		public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
		{
			if(schemaName==null || uniqueName==null || schemaName.Length==0 || uniqueName.Length==0)
			{
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2ProviderConstants.TraceLevelProvider).TraceError,"ArgumentException: GetDbObjectDetails");
				VsaiDB2Trace.FncData(595,VsaiDB2Trace.exception,"ArgumentException: GetDbObjectDetails");
				throw new ArgumentException("GetDbObjectDetails");
			}

			// The filter carries its own " where " because the trigger query has none. Doubled
			// quotes keep names that contain an apostrophe inside the literal.
			return base.GetSQLCommand(getLUWCatalogQuery (" where tabschema='"+schemaName.Replace("'", "''")+"' and tabname = '"+uniqueName.Replace("'", "''")+"'"));
				
		}//getDbObjectDetails


		private String getLUWCatalogQuery(String filter)
		{
			String stmt = null;
			try
			{
				// Ordering by CREATE_TIME returns a table's triggers oldest first. A null or empty
				// filter concatenates as nothing, so triggers on every table are listed.
				stmt = "SELECT "
					+ "TRIGSCHEMA, " 
					+ "TRIGNAME, " 
					+ "DEFINER, " 
					+ "QUALIFIER, " 
					+ "TABSCHEMA, " 
					+ "TABNAME, " 
					+ "TRIGTIME, " 
					+ "TRIGEVENT, " 
					+ "GRANULARITY, "
					+ "TEXT, "
					+ "REMARKS, "
					+ "CREATE_TIME "						
					+"FROM SYSCAT.TRIGGERS "
					+ filter
					+" ORDER BY CREATE_TIME";

			}
				catch(Exception ex)
				{
					VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2ProviderConstants.TraceLevelDbObj).TraceError,ex.StackTrace);
					VsaiDB2Trace.FncData(594,VsaiDB2Trace.exception,ex.StackTrace);
				}
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2ProviderConstants.TraceLevelDbObj).TraceError,"LUWCatalogQuery");
				VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2ProviderConstants.TraceLevelDbObj).TraceError,stmt);
				VsaiDB2Trace.FncData(594,VsaiDB2Trace.step,stmt);
			return stmt;
		}//getLUWCatalogQuery


        #endregion

	}//class TriggerLUW


}//namespace
