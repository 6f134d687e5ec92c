/*
 * Builds DB2 SQL text for triggers: a CREATE TRIGGER statement assembled from a trigger object's
 * timing, event, table, REFERENCING aliases, frequency, mode and body, plus DROP and COMMENT ON
 * TRIGGER statements and multi-trigger create and alter scripts whose statements are joined by a
 * separator line. For triggers whose stored text is reused verbatim, the scripts first emit a
 * schema-switch statement built from the connection's SetCurrentSchemaSQL and the trigger's
 * qualifier. The backToDefaultSchema field records that such a switch is pending, and a later step
 * appends a reset to USER. That field lives on the instance, so it carries over from GetAlterDDL
 * into GenerateAlterStatement and between calls. Most methods catch and trace exceptions and
 * return whatever text was built, or null. The two Generate script methods throw
 * VSCreateDDLException, carrying the partial script, when any trigger lacks a name or body.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using IBM.Data.DB2;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2
{
  /// <summary>
  /// DB2 trigger DDL builder; instance state (backToDefaultSchema) makes results depend on earlier
  /// calls on the same object.
  /// </summary>
  public class VSTriggerDB2 : VSTrigger
  {
    /// <summary>
    /// USER is the current schema name
    /// </summary>
    private const string CurrentSchema = "USER";

    /// <summary>
    /// Trace ids passed to VsaiDB2Trace so each record names the method that wrote it; each
    /// constant is used by exactly one method.
    /// </summary>
    private const int TraceGetComments = 70;
    private const int TraceAlterDDL = 71;
    private const int TraceCreateDDL = 72;
    private const int TraceDropDDL = 73;
    private const int TraceDropSource = 74;
    private const int TraceGenerateDropStmt = 75;
    private const int TraceGenerateCreateStmt = 76;
    private const int TraceGenerateAlterStmt = 77;
    private const int TraceGetDbObjectDrop = 78;

    /// <summary>
    /// Connection kept to read SetCurrentSchemaSQL, the prefix of every schema-switch and
    /// schema-reset statement.
    /// </summary>
    private VSConnection vsconn = null;
    /// <summary>
    /// Set true after a schema switch is emitted ahead of a trigger's raw text; whichever step next
    /// sees it true appends a reset to USER and clears it.
    /// </summary>
    private bool backToDefaultSchema = false;

    /// <summary>
    /// Construct a DB2 specific Trigger Object.
    /// </summary>
    public VSTriggerDB2(VSConnection vsConnection) : base(vsConnection) { vsconn = vsConnection; }

    /// <summary>
    /// This method returns the create  statement for the trigger.
    /// </summary>
    public override String GetCreateDDL(ITrigger iTrig)
    {
      // Stays null if the argument is not a concrete Trigger; on an exception the partly built
      // text is returned.
      String strCreateTriggerStatement = null;
      try
      {
        String triggerSchemaName;
        SortedList triggerEventList;
        IBM.Data.Tools.IBMObjects.Trigger iTrigger = iTrig as IBM.Data.Tools.IBMObjects.Trigger;
        if (iTrigger == null)
        {
          return strCreateTriggerStatement;
        }

        strCreateTriggerStatement = "CREATE TRIGGER ";
        strCreateTriggerStatement += IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(iTrigger.SchemaName, iTrigger.Name, null) + "\r\n";
        // Timing is compared, both sides trimmed, with localized display labels from CNLS rather
        // than SQL keywords; any non-null value matching neither BEFORE nor AFTER falls through to
        // INSTEAD OF, and a null value omits the timing clause entirely.
        if (iTrigger.GetTriggerTime() != null)
        {
          //trigger time BEFORE
          if ((iTrigger.GetTriggerTime().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_BEFORE").Trim())))
          {
            strCreateTriggerStatement += "NO CASCADE BEFORE";
          }
          //trigger time AFTER
          else if ((iTrigger.GetTriggerTime().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_AFTER").Trim())))
          {
            strCreateTriggerStatement += "AFTER";
          }
          //trigger time INSTEAD OF
          else
          {
            strCreateTriggerStatement += "INSTEAD OF";
          }

          strCreateTriggerStatement += " ";
        }

        #region EVENT STATEMENT

        // INSERT and UPDATE are matched against localized labels and written as the enum member
        // names; any other non-null event becomes DELETE.
        if (iTrigger.GetEvent() != null)
        {
          if (iTrigger.GetEvent().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim()))
          {
            strCreateTriggerStatement += IBM.Data.Tools.IBMObjects.Trigger.TRIGGER_EVENTLIST.INSERT.ToString();
          }
          else if (iTrigger.GetEvent().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
          {
            strCreateTriggerStatement += IBM.Data.Tools.IBMObjects.Trigger.TRIGGER_EVENTLIST.UPDATE.ToString();

            // A column list (UPDATE OF ...) is added only when the timing is not the INSTEAD OF
            // label.
            if (!iTrigger.GetTriggerTime().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_INSTEADOF").Trim()))
            {
              triggerEventList = iTrigger.GetEventColumns();
              if (triggerEventList != null && triggerEventList.Count > 0)
              {
                //columns whose update invokes this trigger.
                strCreateTriggerStatement += " OF ";

                // SortedList enumerates in key order, so columns appear sorted by key; for keys
                // holding columns A and B the text becomes " OF A, B, " before trimming.
                foreach (object key in triggerEventList.Keys)
                {
                  IBM.Data.Tools.IBMObjects.Core column = triggerEventList[key] as IBM.Data.Tools.IBMObjects.Core;
                  strCreateTriggerStatement += column.Name + ", ";
                }
                //remove the extra comma
                strCreateTriggerStatement = strCreateTriggerStatement.Substring(0, strCreateTriggerStatement.Length - 2);
              }
            }
          }
          else
          {
            strCreateTriggerStatement += IBM.Data.Tools.IBMObjects.Trigger.TRIGGER_EVENTLIST.DELETE.ToString();
          }
        }
        #endregion
        //Trigger applies to table
        strCreateTriggerStatement += " ON ";
        // Despite the variable name, this holds the qualified name of the table the trigger is
        // defined on.
        triggerSchemaName = IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(iTrigger.GetTableSchema(), iTrigger.GetTableName(), null);
        strCreateTriggerStatement += triggerSchemaName;

        // REFERENCING is written only if at least one of the four aliases is non-blank; blank or
        // null aliases are skipped, and each written one ends with a space, e.g. old row O and new
        // table NT give "REFERENCING OLD AS O NEW_TABLE AS NT ".
        if ((iTrigger.GetOldRow() != null && iTrigger.GetOldRow().Trim() != "") ||
            (iTrigger.GetNewRow() != null && iTrigger.GetNewRow().Trim() != "") ||
            (iTrigger.GetOldTable() != null && iTrigger.GetOldTable().Trim() != "") ||
            (iTrigger.GetNewTable() != null && iTrigger.GetNewTable().Trim() != ""))
        {
          strCreateTriggerStatement += "\r\nREFERENCING ";
          if (iTrigger.GetOldRow() != null)
          {
            if (iTrigger.GetOldRow().Trim() != "")
            {
              strCreateTriggerStatement += "OLD AS " + iTrigger.GetOldRow() + " ";
            }
          }
          if (iTrigger.GetNewRow() != null)
          {
            if (iTrigger.GetNewRow().Trim() != "")
            {
              strCreateTriggerStatement += "NEW AS " + iTrigger.GetNewRow() + " ";
            }
          }
          if (iTrigger.GetOldTable() != null)
          {
            if (iTrigger.GetOldTable().Trim() != "")
            {
              strCreateTriggerStatement += "OLD_TABLE AS " + iTrigger.GetOldTable() + " ";
            }
          }
          if (iTrigger.GetNewTable() != null)
          {
            if (iTrigger.GetNewTable().Trim() != "")
            {
              strCreateTriggerStatement += "NEW_TABLE AS " + iTrigger.GetNewTable() + " ";
            }
          }
        }

        // Only the each-row label yields FOR EACH ROW; any other non-null frequency yields FOR
        // EACH STATEMENT, and the two trailing spaces separate it from MODE.
        if (iTrigger.GetTriggerFrequency() != null)
        {
          //if the trigger is row level trigger
          if (iTrigger.GetTriggerFrequency().Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW").Trim()))
          {
            strCreateTriggerStatement += "\r\nFOR EACH ROW  ";
          }
          //if the trigger is statement level
          else
          {
            strCreateTriggerStatement += "\r\nFOR EACH STATEMENT  ";
          }
        }

        if (iTrigger.GetTriggerMode() != null)
        {
          // Mode value is inserted verbatim, followed by a line break so the body starts on its
          // own line.
          strCreateTriggerStatement += "MODE " + iTrigger.GetTriggerMode() + "\r\n";
        }

        if (iTrigger.GetTriggerText() != null)
        {
          // Body text is appended unchanged, so it must already hold the trigger action.
          strCreateTriggerStatement += iTrigger.GetTriggerText();
        }
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceCreateDDL, 1, ex.StackTrace);
      }
      return strCreateTriggerStatement;
    }
    /// <summary>
    /// This method returns the drop statement for the trigger.
    /// </summary>
    public override String GetDropDDL(ITrigger iTrig)
    {
      // A non-Trigger argument casts to null below, the resulting exception is caught, and null is
      // returned.
      if (iTrig == null)
      {
        return null;
      }

      String dropTrigger = null;
      try
      {
        IBM.Data.Tools.IBMObjects.Trigger iTrigger = iTrig as IBM.Data.Tools.IBMObjects.Trigger;
        dropTrigger = "DROP TRIGGER " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(iTrigger.SchemaName, iTrigger.Name, null);
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceDropDDL, 1, ex.StackTrace);
      }
      return dropTrigger;
    }

    /// <summary>
    /// This method returns a string which is set current schema sql,schemaName
    /// </summary>
    public virtual String setCurrentSchemaSQL(String schemaName)
    {
      // Joins the connection's prefix and the schema with one space and no quoting; a prefix P and
      // schema APP give "P APP".
      return vsconn.SetCurrentSchemaSQL + " " + schemaName;
    }
    /// <summary>
    /// This method returns the commented drop statement of the trigger followed by the statement separator
    /// </summary>
    public override String GetDropSource(ITrigger dbObject)
    {
      String DropSourceString = null;
      if (dbObject == null)
      {
        return null;
      }

      string statementSeparator;
      try
      {
        // Uses the configured script terminator, falling back to "@"; the result looks like "--
        // DROP TRIGGER S.T\r\n@\r\n", with the drop itself commented out.
        if (!IBM.Data.Tools.db2vcxml.ScriptSettings.TryGetStatementTerminator(out statementSeparator))
        {
          statementSeparator = "@";
        }
        DropSourceString = "-- " + GetDropDDL(dbObject) + "\r\n" + statementSeparator + "\r\n";
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceDropSource, 1, ex.StackTrace);
      }
      return DropSourceString;
    }
    /// <summary>
    /// This method returns the drop statement of all trigger objects
    /// </summary>
    public override String GenerateDropStatement(List<ITrigger> listOfTrigObjects)
    {
      #region Entry Trace
      VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
      VsaiDB2Trace.FncEntry(TraceGenerateDropStmt);
      #endregion

      // Starts null and relies on null + string giving the string; an empty list therefore returns
      // null.
      String dropSchemaStatement = null;
      try
      {
        // Each drop is followed by a separator line; a null list throws inside the try and null is
        // returned.
        foreach (ITrigger iTrigObj in listOfTrigObjects)
        {
          dropSchemaStatement += GetDropDDL(iTrigObj);
          dropSchemaStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
        }
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceGenerateDropStmt, 1, ex.StackTrace);
      }
      #region Exit Trace
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "TriggersAlterStatement");
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, dropSchemaStatement);
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
      VsaiDB2Trace.FncData(TraceGenerateDropStmt, 2, "TriggersAlterStatement: " + dropSchemaStatement);
      VsaiDB2Trace.FncRetcode(TraceGenerateDropStmt, 0);
      #endregion
      return dropSchemaStatement;

    }
    /// <summary>
    /// This method returns the create statement of all trigger objects
    /// </summary>
    public override String GenerateCreateStatement(List<ITrigger> listOfTrigObjects)
    {
      #region Entry Trace
      VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
      VsaiDB2Trace.FncEntry(TraceGenerateCreateStmt);
      #endregion

      // Each trigger is preceded by a separator line, so a non-empty script starts with a
      // separator.
      String createSchemaStatement = null;
      bool anyCreateStmtFailure = false;
      try
      {
        // The loop casts every element to the concrete Trigger; an element of another type throws,
        // is traced, and the partial script is returned.
        foreach (IBM.Data.Tools.IBMObjects.Trigger trigObj in listOfTrigObjects)
        {
          createSchemaStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          string str = "";
          // A trigger without name or body is skipped, though its separator was already appended,
          // and is reported by the exception thrown after the loop.
          if (trigObj.Name == null || trigObj.Name.Length == 0 || trigObj.GetTriggerText() == null || trigObj.GetTriggerText().Length == 0)
          {
            anyCreateStmtFailure = true;
            continue;
          }

          // Unchanged triggers reuse their stored text, preceded by a switch to their qualifier
          // when the connection and trigger supply one; other triggers get generated DDL after any
          // pending reset. Example: unchanged T1 (qualifier Q) then new T2 give separator, switch
          // to Q, separator, T1 text, separator, reset to USER, separator, CREATE for T2.
          if (trigObj.ActionFlag.Equals(IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.UNCHANGED.ToString()))
          {
            if (vsconn != null && vsconn.SetCurrentSchemaSQL != null && trigObj.GetTriggerQualifier() != null)
            {
              str += setCurrentSchemaSQL(trigObj.GetTriggerQualifier());
              str += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
              backToDefaultSchema = true;
            }
            str += trigObj.GetTriggerText();
          }
          else
          {
            if (backToDefaultSchema)
            {
              str += vsconn.SetCurrentSchemaSQL + " " + VSTriggerDB2.CurrentSchema;
              str += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
              backToDefaultSchema = false;
            }
            str += GetCreateDDL(trigObj);
          }

          // str starts as "" so this is always true here.
          if (str != null)
          {
            createSchemaStatement += str;
            // The stored DDL includes any schema-switch or reset prefix built for this trigger.
            trigObj.SetDDL(str);
            string comments = GetComments(trigObj);
            if (comments != null)
            {
              createSchemaStatement += comments;
            }
          }
        }
        //Setting the currentschema statement at the end of DDL. This is to ensure,Generate Object Script dosent disturb the designer's currentschema setting
        if (backToDefaultSchema)
        {
          // Placed after all triggers and their comments so the whole script ends back on USER.
          createSchemaStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          createSchemaStatement += vsconn.SetCurrentSchemaSQL + " " + VSTriggerDB2.CurrentSchema;
          backToDefaultSchema = false;
        }
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceGenerateCreateStmt, 1, ex.StackTrace);
      }
      #region Exit Trace
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "TriggersAlterStatement");
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, createSchemaStatement);
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
      VsaiDB2Trace.FncData(TraceGenerateCreateStmt, 2, createSchemaStatement);
      VsaiDB2Trace.FncRetcode(TraceGenerateCreateStmt, 0);
      #endregion
      // Raised after the exit trace, so callers receive the partial script inside the exception
      // instead of a return value.
      if (anyCreateStmtFailure)
      {
        String statusMsgStr = CNLS.loadString("USER_ERROR_TRIGGER_DEF") + "\r\n";
        statusMsgStr += CNLS.loadString("TRIG_VIEW_USER_ERRORS") + "\r\n";
        throw new VSCreateDDLException(statusMsgStr, createSchemaStatement);
      }
      return createSchemaStatement;
    }
    /// <summary>
    /// This method returns the alter  statement of all trigger objects
    /// </summary>
    public override String GenerateAlterStatement(List<ITrigger> listOfOldTrigObjects, List<ITrigger> listOfNewTrigObjects)
    {
      #region Entry Trace
      VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
      VsaiDB2Trace.FncEntry(TraceGenerateAlterStmt);
      #endregion

      String alterSchemaStatement = null;
      bool anyAlterStmtFailure = false;

      // Null or empty new list returns null before the try, without the exit trace.
      if (listOfNewTrigObjects == null || listOfNewTrigObjects.Count == 0)
      {
        return null;
      }

      try
      {
        foreach (ITrigger trigger in listOfNewTrigObjects)
        {
          IBM.Data.Tools.IBMObjects.Trigger newTrigger = trigger as IBM.Data.Tools.IBMObjects.Trigger;
          // Unlike the create script, a trigger flagged here is still processed; the exception
          // comes after the loop.
          if (newTrigger.Name == null || newTrigger.Name.Length == 0 || newTrigger.GetTriggerText() == null || newTrigger.GetTriggerText().Length == 0)
          {
            anyAlterStmtFailure = true;
          }

          // Unchanged triggers yield only a COMMENT ON, and only if their comment differs from the
          // old trigger with the same schema and trimmed name; the first match ends the search.
          // Every other flag is handled by GetAlterDDL.
          if (newTrigger.ActionFlag.Equals(IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.UNCHANGED.ToString()))
          {
            foreach (ITrigger trigger1 in listOfOldTrigObjects)
            {
              IBM.Data.Tools.IBMObjects.Trigger oldTrigger = trigger1 as IBM.Data.Tools.IBMObjects.Trigger;

              if (newTrigger.SchemaName == oldTrigger.SchemaName && newTrigger.Name.Trim().Equals(oldTrigger.Name.Trim()))
              {
                if (IBM.Data.Tools.Utilities.Common.UIUtilities.IsPropertyChanged(oldTrigger.Comment, newTrigger.Comment))
                {
                  // For an unchanged trigger GetComments emits text even for a blank comment, so
                  // clearing a comment produces IS ''.
                  alterSchemaStatement += GetComments(trigger);
                }
                break;
              }
            }
          }
          else
          {
            alterSchemaStatement += GetAlterDDL(trigger);
          }
        }

        // Resets a schema left switched by a MODIFIED trigger handled in GetAlterDDL.
        if (backToDefaultSchema)
        {
          alterSchemaStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          alterSchemaStatement += vsconn.SetCurrentSchemaSQL + " " + VSTriggerDB2.CurrentSchema;
          backToDefaultSchema = false;
        }
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceGenerateAlterStmt, 1, ex.StackTrace);
        // Unlike the create script, an exception here discards the partial text, and a pending
        // missing-name failure is then not reported.
        return null;
      }
      #region Exit Trace
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, "TriggersAlterStatement");
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, alterSchemaStatement);
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceInfo);
      VsaiDB2Trace.FncData(TraceGenerateAlterStmt, 2, alterSchemaStatement);
      VsaiDB2Trace.FncRetcode(TraceGenerateAlterStmt, 0);
      #endregion

      if (anyAlterStmtFailure)
      {
        string statusMsgStr = CNLS.loadString("USER_ERROR_TRIGGER_DEF") + "\r\n";
        statusMsgStr = statusMsgStr + CNLS.loadString("TRIG_VIEW_USER_ERRORS") + "\r\n";
        throw new VSCreateDDLException(statusMsgStr, alterSchemaStatement);

      }

      return alterSchemaStatement;

    }


    /// <summary>
    /// This method returns the alter statement for the trigger.
    /// </summary>
    public override String GetAlterDDL(ITrigger iTrig)
    {
      // The result stays null for flags other than DELETED, NEW or MODIFIED, e.g. UNCHANGED.
      String alterTriggerStatement = null, triggerCreateString, triggerCommentString;
      try
      {
        IBM.Data.Tools.IBMObjects.Trigger iTrigger = iTrig as IBM.Data.Tools.IBMObjects.Trigger;
        #region Delete
        // Flags are compared as strings against the enum member names: DELETED gives a drop, NEW a
        // generated CREATE, and MODIFIED a drop followed by the stored text.
        if (iTrigger.ActionFlag == IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.DELETED.ToString())
        {
          alterTriggerStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          alterTriggerStatement += GetDropDDL(iTrigger);
        }
        #endregion
        #region Create
        else if (iTrigger.ActionFlag == IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.NEW.ToString())
        {
          // Resets a switch left by an earlier MODIFIED trigger before emitting generated DDL.
          if (backToDefaultSchema)
          {
            alterTriggerStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
            alterTriggerStatement += vsconn.SetCurrentSchemaSQL + " " + VSTriggerDB2.CurrentSchema;
            backToDefaultSchema = false;
          }
          alterTriggerStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          triggerCreateString = this.GetCreateDDL(iTrigger);
          if (triggerCreateString != null)
          {
            alterTriggerStatement += triggerCreateString;
            // Only the NEW branch records the generated DDL on the trigger object.
            iTrigger.SetDDL(triggerCreateString);
            triggerCommentString = this.GetComments(iTrigger);
            if (triggerCommentString != null)
            {
              alterTriggerStatement += triggerCommentString;
            }
          }
        }
        #endregion
        #region Drop_Recreate
        else if (iTrigger.ActionFlag == IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.MODIFIED.ToString())
        {
          alterTriggerStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          alterTriggerStatement += GetDropDDL(iTrigger);
          alterTriggerStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          // The stored text runs under the trigger's qualifier; the flag stays set so a later NEW
          // trigger or GenerateAlterStatement appends the reset.
          if (vsconn != null && vsconn.SetCurrentSchemaSQL != null && iTrigger.GetTriggerQualifier() != null)
          {
            alterTriggerStatement += setCurrentSchemaSQL(iTrigger.GetTriggerQualifier());
            alterTriggerStatement += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
            backToDefaultSchema = true;
          }
          alterTriggerStatement += iTrigger.GetTriggerText();
          triggerCommentString = this.GetComments(iTrigger);
          if (triggerCommentString != null)
          {
            alterTriggerStatement += triggerCommentString;
          }
        }
        #endregion
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceAlterDDL, 1, ex.StackTrace);
      }

      return alterTriggerStatement;
    }

    /// <summary>
    /// This method returns the comments for the trigger.
    /// </summary>
    public override String GetComments(ITrigger iTrig)
    {
      // Null comment gives null; unchanged triggers always emit the statement, and other triggers
      // only when the comment is non-blank.
      Boolean isCommentSet = false;
      String triggerComment = null;
      string triggerSchemaName;
      try
      {
        IBM.Data.Tools.IBMObjects.Trigger iTrigger = iTrig as IBM.Data.Tools.IBMObjects.Trigger;


        if (iTrigger.Comment == null)
        {
          return null;
        }
        if (iTrigger.ActionFlag.Equals(IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.UNCHANGED.ToString()))
        {
          isCommentSet = true;
        }
        else
        {
          isCommentSet = iTrigger.Comment.Trim() != "";
        }
        if (isCommentSet)
        {
          // Starts null and relies on null + string; the result is a separator line, then COMMENT
          // ON TRIGGER S.T IS '...', with the comment passed through FormatUserComment.
          triggerComment += "\r\n" + IBM.Data.Tools.IBMObjects.Core.StatementSeparator + "\r\n";
          triggerSchemaName = IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(iTrigger.SchemaName, iTrigger.Name, null);
          triggerComment += "COMMENT ON TRIGGER ";
          triggerComment += triggerSchemaName;
          triggerComment += " IS " + "'" + IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserComment(iTrigger.Comment) + "'";
        }
      }
      catch (Exception ex)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
        VsaiDB2Trace.FncData(TraceGetComments, 1, ex.StackTrace);
      }

      return triggerComment;
    }

    /// <summary>
    /// Get Drop command based on schema name and unique name.
    /// </summary>
    public override VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
    {
      VSCommand retVal = null;

      try
      {
        // Null or empty names throw, but the throw is caught just below, so callers see only a
        // null return.
        if (schemaName == null || uniqueName == null || schemaName.Length == 0 || uniqueName.Length == 0)
        {
          VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataSourceExplorer).TraceError, "ArgumentException: GetDbObjectDrop");
          throw new ArgumentException("GetDbObjectDrop");
        }

        // Names are joined with "." without FormatQualifiedName, so "S" and "T" give "drop trigger
        // S.T" exactly as passed.
        retVal = GetSQLCommand("drop trigger " + schemaName + "." + uniqueName);
      }
      catch (System.Exception caught)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, caught.StackTrace);
        VsaiDB2Trace.FncData(TraceGetDbObjectDrop, 1, caught.StackTrace);
        return null;
      }
      return retVal;
    }

    /// <summary>
    /// Create UIParamPropertyInst
    /// </summary>
    public override void CreateUIParamPropertyInst()
    {
      // Builds the property instance from the connection's DataConn and stores it in the inherited
      // UIParamPropertiesInst.
      UIParamPropertiesInst = new TriggerPropertiesDB2(VsConnectionInst.DataConn);
    }
  }
}
