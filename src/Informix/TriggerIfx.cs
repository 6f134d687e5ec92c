/*
 * Builds Informix trigger DDL text (CREATE, DROP, and change scripts made of drops and creates)
 * from Trigger objects, and builds the catalog query that reads trigger definitions back.
 * GenerateCreateStatement and GenerateAlterStatement walk a list of triggers, call GetCreateDDL,
 * GetAlterDDL or GetDropDDL for each, join the pieces with Core.StatementSeparator, and store each
 * generated fragment on its trigger through SetDDL. Both check for triggers without a name or text
 * while looping, and only after the whole loop throw VSCreateDDLException carrying the script
 * built so far. Most methods catch their own exceptions, trace the stack, and return whatever text
 * they had built, often null.
 */
namespace IBM.Data.Tools.Provider.DB2.Informix
{
    using System;
    using Microsoft.VisualStudio.Data;
    using IBM.Data.Tools.IBMObjects;
    using System.Collections;
    using System.Collections.Generic;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.db2vcmui;
    using IBM.Data.Tools.Utilities.Common;
    using IBM.Data.Tools.db2vcxml;

    /// <summary>
    /// Informix-specific trigger script generator that plugs into the VSTrigger base through its
    /// overrides.
    /// </summary>
    public class TriggerIfx : VSTrigger
    {
        /// <summary>
        /// Appended after SetCurrentSchemaSQL when GenerateAlterStatement emits its schema reset
        /// statement.
        /// </summary>
        private const string CURRENT_SCHEMA_DEFAULT = "USER";
        /// <summary>
        /// Kept here so GenerateAlterStatement can read SetCurrentSchemaSQL from the connection
        /// passed to the constructor.
        /// </summary>
        private VSConnection _vsConnection;
        /// <summary>
        /// Read and cleared only by GenerateAlterStatement; while true, the next alter script ends
        /// with a statement that sets the current schema back to CURRENT_SCHEMA_DEFAULT.
        /// </summary>
        private bool _ToReset=false;

        public TriggerIfx(VSConnection vsConnection)
            : base(vsConnection)
        {
            _vsConnection = vsConnection;
        }

        #region Create/Alter Reset Support
        public override void CreateUIParamPropertyInst()
        {
            // Supplies the Informix property set for the designer, built from the connection's
            // data connection.
            this.UIParamPropertiesInst = new TriggerPropertiesIfx(this.VsConnectionInst.DataConn);
        }
        #endregion Create/Alter Reset Support


        /// <summary>
        /// Always returns null, so when GenerateAlterStatement appends this for a changed comment,
        /// string concatenation adds nothing to the script.
        /// </summary>
        public override string GetComments(ITrigger iTrig)
        {
            return null;
        }

        /// <summary>
        /// Handles only the DELETED and NEW action flags; any other flag leaves stmtTxt null. If
        /// iTrig is not a Trigger, the flag read throws, the catch traces it, and null is returned.
        /// </summary>
        public override string GetAlterDDL(ITrigger iTrig)
        {
            string sqlTxt;
            string stmtTxt = null;

            try
            {
                Trigger trigger = iTrig as Trigger;

                if (trigger.ActionFlag == ServerCore.ACTION_FLAG.DELETED.ToString())
                {
                    // Concatenating onto a null string treats it as empty, so the result starts
                    // with "\r\n", the separator, then "\r\n", and the drop statement follows.
                    stmtTxt = stmtTxt + "\r\n" + Core.StatementSeparator + "\r\n";

                    stmtTxt += GetDropDDL(trigger);
                    return stmtTxt;
                }

                if (trigger.ActionFlag == ServerCore.ACTION_FLAG.NEW.ToString())
                {
                    stmtTxt = stmtTxt + "\r\n" + Core.StatementSeparator + "\r\n";

                    sqlTxt = GetCreateDDL(trigger);

                    // When GetCreateDDL fails or gets a non-Trigger it returns null, and only the
                    // separator text goes back to the caller.
                    if (sqlTxt == null)
                    {
                        return stmtTxt;
                    }
                    else
                    {
                        stmtTxt += sqlTxt;
                        // The trigger keeps just the CREATE text, without the leading separator.
                        trigger.SetDDL(sqlTxt);
                    }
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(479, 1, e.StackTrace);
            }

            return stmtTxt;
        }

        /// <summary>
        /// Assembles the statement in a fixed order: CREATE TRIGGER name, optional INSTEAD OF,
        /// event, ON table, optional REFERENCING clause, newline, trigger text, newline, then
        /// CatalogText. For example, an update event on columns a and b of table s.t gives "...
        /// UPDATE OF a, b ON s.t". On an exception the partial text built so far is returned.
        /// </summary>
        public override string GetCreateDDL(ITrigger iTrig)
        {
            SortedList updateColList;
            IEnumerator enumCols;
            string retVal = null;
            Trigger t = iTrig as Trigger;

            if (t == null)
            {
                return retVal;
            }

            try
            {
                // Create trigger - header
                retVal = "CREATE TRIGGER ";

                retVal = retVal + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(t.SchemaName, t.Name, null) + "\r\n"; 

                // typeOfDesigner is read from TriggerPropertiesIfx as a static member, so the
                // INSTEAD OF choice follows that shared value rather than anything on this
                // trigger.
                if (TriggerPropertiesIfx.typeOfDesigner.Equals("VIEW"))
                {
                    retVal += " INSTEAD OF ";
                }

                // GetEvent returns the localized display text, so it is matched against CNLS
                // strings. A null event adds no event keyword, and any text that is not insert,
                // update or select falls through to DELETE.
                if (t.GetEvent() != null)
                {
                    // Insert
                    if (t.GetEvent().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim()))
                    {
                        retVal += Trigger.TRIGGER_EVENTLIST.INSERT.ToString();
                    }
                    // Update or Select
                    else if (t.GetEvent().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim())
                        || t.GetEvent().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_SELECT").Trim()))
                    {
                        if (t.GetEvent().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                        {
                            retVal += Trigger.TRIGGER_EVENTLIST.UPDATE.ToString();
                        }
                        else
                        {
                            retVal += Trigger.TRIGGER_EVENTLIST.SELECT.ToString();
                        }

                        // The OF column list is emitted for both UPDATE and SELECT events; an
                        // empty or null list leaves the event without columns.
                        updateColList = t.GetEventColumns();

                        if(updateColList != null && updateColList.Count > 0)
                        {
                            retVal += " OF ";

                            // A SortedList enumerates its keys in sorted key order, so columns
                            // appear in that order rather than in the order they were added.
                            for(enumCols = updateColList.Keys.GetEnumerator(); enumCols.MoveNext();)
                            {
                                Core c = updateColList[enumCols.Current] as Core;         
                                retVal += c.Name + ", ";
                            }

                            // Strips the trailing ", " left by the loop: "UPDATE OF a, b, "
                            // becomes "UPDATE OF a, b".
                            retVal = retVal.Substring(0, retVal.Length - 2);
                        }
                    }
                    // Delete
                    else
                    {
                        retVal += Trigger.TRIGGER_EVENTLIST.DELETE.ToString();
                    }
                }

                retVal += " ON ";
                retVal += IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(t.GetTableSchema(), t.GetTableName(), null);

                // Trigger Referencing old/new as..
                if ((t.GetOldRow() != null && t.GetOldRow().Trim() != "")
                    || (t.GetNewRow() != null && t.GetNewRow().Trim() != ""))
                {
                    retVal += " REFERENCING ";

                    if (t.GetOldRow() != null && t.GetOldRow().Trim() != "")
                    {
                        retVal = retVal + "OLD AS " + t.GetOldRow() + " ";    
                    }

                    if (t.GetNewRow() != null && t.GetNewRow().Trim() != "")
                    {
                        retVal += "NEW AS " + t.GetNewRow() + " ";
                    }
                }

                retVal += "\r\n";

                if (t.GetTriggerText() != null)
                {
                    retVal += t.GetTriggerText();
                }

                retVal += "\r\n";

                // Trigger text
                if (t.CatalogText != null)
                {
                    retVal = retVal + t.CatalogText + "\r\n";
                }
            }

            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(478, 1, e.StackTrace);
                return retVal;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the statement without any terminator or separator; callers add those. A null
        /// argument gives null, and a non-Trigger object throws inside the try, so null is also
        /// returned.
        /// </summary>
        public override string GetDropDDL(ITrigger iTrig)
        {
            string retVal = null;

            if (iTrig != null)
            {
                try
                {
                    Trigger t = iTrig as Trigger;

                    retVal = "DROP TRIGGER " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(t.SchemaName, t.Name, null);
                }

                catch (Exception e)
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                    VsaiDB2Trace.FncData(477, 1, e.StackTrace);
                }

                return retVal;
            }

            return null;
        }

                

        /// <summary>
        /// Produces the drop as a commented-out line followed by the terminator on its own line,
        /// e.g. "-- DROP TRIGGER s.t\r\n@\r\n" when no terminator is configured. string.Concat
        /// treats a null drop text as empty, giving "-- \r\n@\r\n".
        /// </summary>
        public override string GetDropSource(ITrigger dbObject)
        {
            string retVal = null;
            string delim;
            string[] strarray;

            if (dbObject == null)
            {
                return null;
            }

            try
            {
                // Falls back to "@" when the script settings provide no statement terminator.
                if (!ScriptSettings.TryGetStatementTerminator(out delim))
                    delim = "@";

                strarray = new string[5];
                strarray[0] = "-- ";
                strarray[1] = this.GetDropDDL(dbObject);
                strarray[2] = "\r\n";
                strarray[3] = delim;
                strarray[4] = "\r\n";

                retVal = string.Concat(strarray);
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(476, 1, e.StackTrace);
            }

            return retVal;
        }

        /// <summary>
        /// Places the separator after each drop, unlike the create and alter paths, which put it
        /// before each statement. An empty list returns null, and a null list throws in the
        /// foreach, which is caught and also yields null.
        /// </summary>
        public override string GenerateDropStatement(List<ITrigger> listOfTrigObjects)
        {
            string retVal;
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceInfo);

            VsaiDB2Trace.FncEntry(475);
            retVal = null;

            try
            {
                foreach (ITrigger d in listOfTrigObjects)
                {
                    // Create the actual ddl to drop this object.
                    retVal += GetDropDDL(d);
                    retVal = retVal + "\r\n" + Core.StatementSeparator + "\r\n";
                }
            }

            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(475, 1, e.StackTrace);
            }

            // These trace lines are written at error level on every call, not only on failure.
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, "TriggersAlterStatement");
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, retVal);
            VsaiDB2Trace.FncData(475, 2, retVal);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceInfo);
            return retVal;
        }

        /// <summary>
        /// Skips triggers flagged DELETED, writes a separator before each remaining trigger, reuses
        /// the stored trigger text unchanged for UNCHANGED triggers and regenerates DDL for every
        /// other flag.
        /// </summary>
        public override string GenerateCreateStatement (List<ITrigger> listOfTrigObjects)
        {
            Trigger trig;
            string createStmt = null;
            string createStmtFragment = "";
            string errorMessage;
            bool fAllCatalogsDescribed=false;

            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceInfo);

            VsaiDB2Trace.FncEntry(474);
            createStmt = null;
            fAllCatalogsDescribed = false;

            try
            {
                foreach (ITrigger d in listOfTrigObjects)
                {

                    trig = d as Trigger;

                    if (trig.ActionFlag.Equals(ServerCore.ACTION_FLAG.DELETED.ToString()))
                    {
                        continue;
                    }

                    createStmt = createStmt + "\r\n" + Core.StatementSeparator + "\r\n";
                    createStmtFragment = "";

                    // A trigger missing its name or text only sets the flag; its fragment is still
                    // built and added, and the exception comes after the loop.
                    if (trig.Name == null || trig.Name.Length == 0
                        || trig.GetTriggerText() == null || trig.GetTriggerText().Length == 0)
                    {
                        fAllCatalogsDescribed = true;
                    }

                    if (trig.ActionFlag.Equals(ServerCore.ACTION_FLAG.UNCHANGED.ToString()))
                    {
                        createStmtFragment += trig.GetTriggerText();
                    }
                    else
                    {
                        createStmtFragment = GetCreateDDL(trig);
                    }

                    // A null fragment from GetCreateDDL is skipped, so neither the script nor the
                    // trigger's stored DDL changes, though the separator added earlier stays.
                    if (createStmtFragment != null)
                    {
                        createStmt += createStmtFragment;

                        trig.SetDDL(createStmtFragment);
                    }
                }
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(474, 1, e.StackTrace);
            }

            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, "TriggersAlterStatement");
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, createStmt);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceInfo);

            // The thrown exception carries both the localized message and the partial script, so
            // callers can still show what was generated.
            if (fAllCatalogsDescribed == true)
            {
                errorMessage = CNLS.loadString("USER_ERROR_TRIGGER_DEF") + "\r\n";

                errorMessage = errorMessage + CNLS.loadString("TRIG_VIEW_USER_ERRORS") + "\r\n";

                VsaiDB2Trace.FncData(474, 2, errorMessage);

                VsaiDB2Trace.FncData(474, 3, createStmt);

                throw new VSCreateDDLException(errorMessage, createStmt);
            }
           
            return createStmt;
        }

       

        /// <summary>
        /// Returns null for a null or empty new list and for any exception caught in the loop,
        /// which also skips the missing-definition check. Triggers whose flag is not UNCHANGED are
        /// passed to GetAlterDDL; unchanged ones are matched against the old list only to detect a
        /// comment change.
        /// </summary>
        public override string GenerateAlterStatement(List<ITrigger> listOfOldTrigObjects, List<ITrigger> listOfNewTrigObjects)
        {

            string alterStmt = null;
            bool fAllCatalogsDescribed = false;
            string errorMessage = null;
            IBM.Data.Tools.IBMObjects.Trigger newTrig;
            IBM.Data.Tools.IBMObjects.Trigger oldTrig;

            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceInfo);

            VsaiDB2Trace.FncEntry(473);
            alterStmt = null;
            fAllCatalogsDescribed = false;

            if (listOfNewTrigObjects == null)
            {
                return null;
            }


            if (listOfNewTrigObjects.Count == 0)
            {
                return null;
            }

            try
            {

                foreach (ITrigger iTrig in listOfNewTrigObjects)
                {

                    newTrig = iTrig as IBM.Data.Tools.IBMObjects.Trigger;

                    // Same missing name or text check as the create path; the script keeps growing
                    // and the exception is thrown only after the loop.
                    if (newTrig.Name == null || newTrig.Name.Length == 0
                        || newTrig.GetTriggerText() == null || newTrig.GetTriggerText().Length == 0)
                    {
                        fAllCatalogsDescribed = true;
                    }

                    if (!newTrig.ActionFlag.Equals(ServerCore.ACTION_FLAG.UNCHANGED.ToString()))
                    {
                        alterStmt += GetAlterDDL(iTrig);
                        continue;
                    }


                    // Compare the new trigger with the known old triggers.
                    foreach (ITrigger oldITrig in listOfOldTrigObjects)
                    {
                        oldTrig = oldITrig as IBM.Data.Tools.IBMObjects.Trigger;

                        // Schema names must match exactly, while trigger names are compared after
                        // trimming; the search stops at the first match.
                        if (newTrig.SchemaName == oldTrig.SchemaName
                            && newTrig.Name.Trim().Equals(oldTrig.Name.Trim()))
                        {
                            if (UIUtilities.IsPropertyChanged(oldTrig.Comment, newTrig.Comment))
                            {
                                alterStmt += GetComments(iTrig);
                            }

                            break;
                        }
                    } /* foreach */
   
                } /* foreach */

                // The reset statement is placed after the last trigger statement and the flag is
                // cleared so it is emitted once.
                if (_ToReset == true)
                {
                    alterStmt = alterStmt + "\r\n" + Core.StatementSeparator + "\r\n";

                    alterStmt = alterStmt + _vsConnection.SetCurrentSchemaSQL + " " + CURRENT_SCHEMA_DEFAULT;

                    _ToReset = false;
                }
            } /* try */

            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(473, 1, e.StackTrace);
                return null;
            }
           
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, "TriggersAlterStatement");
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, alterStmt);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceInfo);

            if (fAllCatalogsDescribed == true)
            {

                errorMessage = CNLS.loadString("USER_ERROR_TRIGGER_DEF") + "\r\n";

                errorMessage = errorMessage + CNLS.loadString("TRIG_VIEW_USER_ERRORS") + "\r\n";

                VsaiDB2Trace.FncData(473, 2, errorMessage);

                VsaiDB2Trace.FncData(473, 3, alterStmt);

                throw new VSCreateDDLException(errorMessage, alterStmt);
            }

            return alterStmt;
        }

        #region Parse/Identify Database Object
        /// <summary>
        /// The argument check throws inside the try, so its own catch turns it into a null return
        /// rather than an exception for the caller. Schema and name are joined with a dot as given,
        /// without quoting.
        /// </summary>
        public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
        {
            VSCommand retVal = null;

            try
            {
                string cmdText;

                if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UIUnSpec).TraceError, "ArgumentException: GetDbObjectDrop");
                    VsaiDB2Trace.FncData(472, 1, "ArgumentException: GetDbObjectDrop");
                    throw new ArgumentException("GetDbObjectDrop");
                }

                cmdText = "drop trigger " + schemaName + "." + uniqueName;
                retVal = base.GetSQLCommand(cmdText);
            }

            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(472, 2, e.StackTrace);
                retVal = null;
            }

            return retVal;
        }

        /// <summary>
        /// Unlike GetDbObjectDrop, invalid arguments throw ArgumentException to the caller here.
        /// </summary>
        public override VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            string strSql;

            if (schemaName == null || schemaName.Length == 0 || uniqueName == null || uniqueName.Length == 0)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.UIUnSpec).TraceError, "ArgumentException: GetDbObjectDetails");
                VsaiDB2Trace.FncData(471, 1, "ArgumentException: GetDbObjectDetails");
                throw new ArgumentException("GetDbObjectDetails");
            }

            // Doubling single quotes keeps the values inside their SQL literals, e.g. a'b becomes
            // 'a''b'. The filter matches uniqueName against the table name, so the query returns
            // the triggers on that table.
            strSql = " and tab.owner =  '" + schemaName.Replace("'", "''") + "' and tab.tabname = '" + uniqueName.Replace("'", "''") + "'";
            return base.GetSQLCommand(GetDbObjectDetails(strSql));
        }

        /// <summary>
        /// The query joins systriggers to systables and to the systrigbody rows with datakey 'D',
        /// and to a derived table of rows with datakey 'A'; TEXT is the two trimmed data values
        /// joined by a space. whereClause is appended as is, so it must begin with " and".
        /// </summary>
        private string GetDbObjectDetails(string whereClause) 
        {
            string strSql = null;
            try
            {
                 strSql = "Select trig.owner as \"TRIGSCHEMA\", trig.trigname as \"TRIGNAME\", tab.owner as  \"TABSCHEMA\","+
                          "Tab.tabname as \"TABNAME\", trig.event as \"TRIGEVENT\", TRIM(TRIM(trigbody.data) || ' ' ||"+
                          " TRIM(trigbody1.data)) as \"TEXT\" from informix.systriggers trig, informix.systables tab,"+
                          " informix.systrigbody trigbody, (select data, b.trigid as trigid from informix.systrigbody a ,"+
                          " informix.systriggers b where b.trigid = a.trigid and a.datakey  in ('A')) as trigbody1 "+ 
                          " where trig.tabid = tab.tabid and trig.trigid = trigbody.trigid "+
                          " and trigbody.datakey in('D') and trigbody1.trigid = trig.trigid " + whereClause;

            }

            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(470, 1, e.StackTrace);
            }
            
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.sqlObjects).TraceError, strSql);
            return strSql;
        }
        #endregion Parse/Identify Database Object

    } /* class  */

} /* namespace  */
