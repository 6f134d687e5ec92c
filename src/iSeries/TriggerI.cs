/*
 * Builds DDL scripts and catalog queries for triggers on DB2 for iSeries, on top of VSTriggerDB2.
 * GenerateCreateStatement and GetAlterDDL join the base class's per-trigger create, drop and
 * comment DDL into one script, with a statement separator before each statement.
 * GetDbObjectDetails checks a schema and table name, builds a WHERE clause, and
 * IseriesCatalogQuery wraps it in a SELECT over QSYS2.SYSTRIGGERS. GetSQLCommand then turns that
 * text into a command.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IBM.Data.Tools.IBMObjects;
using ITrigger = IBM.Data.Tools.IBMObjects.ITrigger;
using ProviderCommon = IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    using Common = IBM.Data.Tools.Utilities.Common;
    public class TriggerI : VSTriggerDB2
    {
        public TriggerI(ProviderCommon.VSConnection vsConnection)
            : base(vsConnection)
        {
            // Sets the UI length limit for this provider to 128.
            UIMaxLength = 128;

        }
        public override void CreateUIParamPropertyInst()
        {
            UIParamPropertiesInst = new TriggerPropertiesI(base.VsConnectionInst.DataConn);
        }

        /// <summary>
        /// Returns the create script for every trigger in the list, or throws VSCreateDDLException
        /// when any trigger has no name or no text.
        /// </summary>
        public override string GenerateCreateStatement(List<ITrigger> listOfTrigObjects)
        {
            Common.VSTrace.EnterIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceInfo);
            Common.VsaiDB2Trace.FncEntry(535);

            string sbuf = null;
            string tmpBuf = null;
            bool blankSQLPL = false;

            try
            {
                // The foreach casts each ITrigger to Trigger, so an element of another type throws
                // InvalidCastException, which the catch below traces.
                foreach (IBMObjects.Trigger trig in listOfTrigObjects)
                {
                    // A missing name or trigger text only sets the flag. DDL is still generated,
                    // so the exception can carry the full script.
                    if (null == trig.Name)
                    {
                        blankSQLPL = true;
                    }
                    else if (0 == trig.Name.Length)
                    {
                        blankSQLPL = true;
                    }
                    else if (null == trig.GetTriggerText())
                    {
                        blankSQLPL = true;
                    }
                    else if (0 == trig.GetTriggerText().Length)
                    {
                        blankSQLPL = true;
                    }

                    // sbuf starts as null, and C# treats null as empty in concatenation, so the
                    // first pass gives "\r\n" + separator + "\r\n".
                    sbuf = sbuf + "\r\n" + Core.StatementSeparator + "\r\n";

                    tmpBuf = null;
                    tmpBuf = GetCreateDDL(trig);

                    if (null != tmpBuf)
                        sbuf += tmpBuf;
                }
            }
            catch (Exception e)
            {
                Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceError, e.StackTrace);
                Common.VsaiDB2Trace.FncData(535, 1, e.StackTrace);
            }

            Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceError, "TriggersAlterStatement");
            Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceError, sbuf);
            Common.VSTrace.ExitIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceInfo);
            Common.VsaiDB2Trace.FncData(535, 1, sbuf);

            // The error check runs after tracing, so the partial script is logged before the
            // exception is thrown.
            if (blankSQLPL)
            {
                String msg = Common.CNLS.loadString("USER_ERROR_TRIGGER_DEF") + "\r\n";
                msg += Common.CNLS.loadString("TRIG_VIEW_USER_ERRORS") + "\r\n";
                Common.VsaiDB2Trace.FncData(535, 1, msg);
                // The exception carries both the user message and the generated script.
                throw new ProviderCommon.VSCreateDDLException(msg, sbuf);
            }
            return sbuf;
        }

        /// <summary>
        /// Picks statements from the trigger's ActionFlag, compared with the enum names. Any other
        /// flag returns null.
        /// </summary>
        public override string GetAlterDDL(ITrigger iTrig)
        {
            string rtnSB = null;
            try
            {
                // Get the trigger object from the interface
                IBMObjects.Trigger Trig = iTrig as IBMObjects.Trigger;

                if (Trig.ActionFlag == ServerCore.ACTION_FLAG.NEW.ToString())
                {// if trigger is a created one, only create statement required.
                    rtnSB = rtnSB + "\r\n" + Core.StatementSeparator + "\r\n";
                    rtnSB += GetCreateDDL(Trig);
                }
                else
                    if (Trig.ActionFlag == ServerCore.ACTION_FLAG.DELETED.ToString())
                    {// if trigger is a deleted one, only drop statement required.
                        rtnSB = rtnSB + "\r\n" + Core.StatementSeparator + "\r\n";
                        rtnSB += GetDropDDL(Trig);
                    }
                    else
                        if (Trig.ActionFlag == ServerCore.ACTION_FLAG.MODIFIED.ToString())
                        {// if trigger is an altered one, then drop, create and comment statements required.
                            rtnSB += "\r\n" + Core.StatementSeparator + "\r\n";
                            rtnSB += GetDropDDL(Trig);
                            rtnSB = rtnSB + "\r\n" + Core.StatementSeparator + "\r\n";
                            rtnSB += GetCreateDDL(Trig);
                            string bufSTr = GetComments(Trig);
                            if (null != bufSTr)
                                rtnSB += GetComments(Trig);
                        }
            }
            catch (Exception e)
            {
                Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceError, e.StackTrace);

            }
            return rtnSB;
        }

        /// <summary>
        /// Filters on the event table, not a trigger name, so the command lists every trigger
        /// defined on that table.
        /// </summary>
        public override ProviderCommon.VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            StringBuilder buf = new StringBuilder();


            // A null or empty schema or table name is refused before any SQL is built.
            if (null == schemaName || schemaName.Length == 0 ||
                null == uniqueName || uniqueName.Length == 0)
            {
                Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.ISeries).TraceError, "ArgumentException: GetDbObjectDetails");
                Common.VsaiDB2Trace.FncData(534, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            // Single quotes are doubled for the SQL literal. For example, schema O'X becomes where
            // EVENT_OBJECT_SCHEMA='O''X'.
            buf.Append(" where EVENT_OBJECT_SCHEMA='").Append(schemaName.Replace("'", "''")).Append(
                "' and EVENT_OBJECT_TABLE = '").Append(uniqueName.Replace("'", "''")).Append("'");

            return GetSQLCommand(IseriesCatalogQuery(buf.ToString()));
        }

        /// <summary>
        /// Returns the full SELECT text, or null if building it throws. whereClause is placed right
        /// after the table name, so it must start with a space.
        /// </summary>
        string IseriesCatalogQuery(string whereClause)
        {
            StringBuilder buf = new StringBuilder();

            string bufStr = null;
            try
            {

                // Each catalog column gets an alias, so callers read results by alias such as
                // TRIGNAME or TEXT.
                buf.Append(
                    "SELECT " +
                    "TRIGGER_SCHEMA AS TRIGSCHEMA, " +
                    "TRIGGER_NAME AS TRIGNAME, " +
                    "EVENT_OBJECT_SCHEMA AS TABSCHEMA, " +
                    "EVENT_OBJECT_TABLE AS TABNAME, " +
                    "ACTION_TIMING AS TRIGTIME, " +
                    "EVENT_MANIPULATION AS TRIGEVENT, " +
                    "ACTION_ORIENTATION AS GRANULARITY, " +
                    "ACTION_CONDITION AS CONDITION, " +
                    "ACTION_STATEMENT AS TEXT, " +
                    "LONG_COMMENT AS REMARKS, " +
                    "CREATED AS CREATE_TIME, " +
                    "TRIGGER_MODE AS TRIGMODE," +
                    "ACTION_REFERENCE_OLD_ROW AS OLDROW," +
                    "ACTION_REFERENCE_NEW_ROW AS NEWROW," +
                    "ACTION_REFERENCE_OLD_TABLE AS OLDTABLE," +
                    "ACTION_REFERENCE_NEW_TABLE AS NEWTABLE ");

                buf.Append("FROM QSYS2.SYSTRIGGERS " + whereClause);

                // ORDER BY without a direction sorts ascending, so triggers come out in creation
                // order, oldest first.
                buf.Append(" ORDER BY " + "CREATED");

                bufStr = buf.ToString();
            }
            catch (Exception e)
            {
                Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceError, e.StackTrace);
                Common.VsaiDB2Trace.FncData(533, 2, e.StackTrace);

            }
            Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceError, "IseriesCatalogQuery");
            Common.VSTrace.WriteLineIf(Common.VSTrace.GetTraceSwitch(Common.VSComponent.DS2).TraceError, bufStr);
            Common.VsaiDB2Trace.FncData(533, 1, bufStr);

            return bufStr;
        }

    }

}
