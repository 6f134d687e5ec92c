/*
 * Builds DB2 DDL text for foreign key constraints: a DROP clause, the CONSTRAINT ... FOREIGN KEY
 * ... REFERENCES clause used for creation, and ALTER fragments that combine the two. GetAlterDDL
 * hands the old and new definitions to GetAlterStatements, which branches on the new key's action
 * flag: deleted gives a drop, new gives ADD plus the create clause, and modified gives drop then
 * add, but only when IsModified finds a difference. The useOriginalNameForDrop field is shared
 * state that GetAlterStatements switches on just around its drop call. Missing inputs found by
 * GetFKCodeGen surface as a VSCreateDDLException, which GetAlterStatements lets through while it
 * swallows other errors.
 */
using System;
using System.Collections.Generic;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.DB2
{
  public class VSForeignKeyDB2: VSForeignKey
  {
    string statementSeparator = Core.StatementSeparator;
    /// <summary>
    /// Kept so GetFKCodeGen can ask whether the connection supports an ON UPDATE action.
    /// </summary>
    protected VSConnection vsConn;
    /// <summary>
    /// When true, GetDropDDL names the constraint by OriginalName instead of Name, so a key whose
    /// Name was edited is dropped under OriginalName; only GetAlterStatements sets it.
    /// </summary>
    protected bool useOriginalNameForDrop;
    
    public VSForeignKeyDB2(VSConnection vsConnection): base (vsConnection)
    {
      vsConn = vsConnection;
    }
    
    public override void CreateUIParamPropertyInst()
    {
      UIParamPropertiesInst = new ForeignKeyPropertiesDB2();
    }
    
    public override string GetDropDDL(IBM.Data.Tools.IBMObjects.IForeignKey dbObject)
     {
      string dropDDL = "";
      // Input that is not a ForeignKey yields an empty string rather than an exception.
      ForeignKey fk = dbObject as ForeignKey;
      if (fk == null)
        return dropDDL;
      if(useOriginalNameForDrop)
            dropDDL = "DROP FOREIGN KEY " + fk.OriginalName;
           else
      dropDDL = "DROP FOREIGN KEY " + fk.Name;
      return dropDDL;      
    }
    
    public override string GetDropSource(IBM.Data.Tools.IBMObjects.IForeignKey dbObject)
     {
       string addOptTxt;
       // Falls back to "@" when no statement terminator is configured; for key FK1 the result is
       // "-- DROP FOREIGN KEY FK1", a line break, then "@" and a line break.
       if (!ScriptSettings.TryGetStatementTerminator(out addOptTxt))
               addOptTxt = "@";
       String ddl = GetDropDDL(dbObject);
       return "-- "+ddl+"\r\n"+addOptTxt+"\r\n";
     }

    public override string GetCreateDDL(IBM.Data.Tools.IBMObjects.IForeignKey dbObject)
    {
      string ddl = "";
      ForeignKey fk = dbObject as ForeignKey;
      // Input that is not a ForeignKey yields an empty string.
      if (fk != null)
        ddl = GetFKCodeGen(fk);
      return ddl;
    }
    
    /// <summary>
    /// Collects every missing-input message in s2 instead of stopping at the first one, and still
    /// builds the clause with blanks, so the thrown exception carries both the messages and the
    /// text. With name FK1, schema S, table T and referenced column A, the text is "CONSTRAINT FK1
    /// FOREIGN KEY " plus GetColumnList's output, then "REFERENCES S.T (A)".
    /// </summary>
    public string GetFKCodeGen(ForeignKey fk)
    {
      string ddl = null;      
      string s1 = null;
      string s2 = "";
      try
      {
        VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceInfo);
        VsaiDB2Trace.FncEntry(41);
        if (fk == null)
          return null;

        /*
         * Verify that the minimal required parameters
         * have been entered
         */
        if (!StringUtil.HasValue(fk.Name))
        {
          s2 += CNLS.loadString("USER_ERROR_FKEY_NO_NAME") + "\r\n";
          // A blank name is set to empty so the clause can still be assembled.
          fk.Name = "";
        }
        if (fk.ListOfColumns == null || fk.ListOfColumns.Count <= 0)
        {
          s2 += CNLS.loadString("USER_ERROR_FKEY_NO_COLUMNS") + "\r\n";
        }
        s1 = fk.GetColumnList();
        // A null or empty column list is normalized to empty so the concatenation below still
        // runs.
        if (s1 == null || s1.Length == 0)
        {
          s1 = "";
        }
        if (fk.GetRefTableName() == null || fk.GetRefTableName().Length == 0)
        {
          s2 += CNLS.loadString("USER_ERROR_FKEY_NO_TABLENAME") + "\r\n";
          fk.SetRefTableName("");
        }

        string pk = fk.Name;
        ddl = "\r\n\tCONSTRAINT " + pk
        + " FOREIGN KEY " + s1
        + "\r\n\t\tREFERENCES " + fk.GetRefSchema() + "." + fk.GetRefTableName() + " " + ListPKCols(fk);
        
        if (fk.GetDeleteAction() != null && fk.GetDeleteAction().Length != 0)
        {
          ddl += "\r\n\t\tON DELETE " + fk.GetDeleteAction();
        }
        // ON DELETE is added whenever it is set, but ON UPDATE also needs the connection to report
        // the feature.
        if (vsConn.ListOfFeatures.IsFeatureSupported(ProviderFeature.ForeignKeyOnUpdateAction))
        {
          if (fk.GetUpdateAction() != null && fk.GetUpdateAction().Length != 0)
          {
            ddl += "\r\n\t\tON UPDATE " + fk.GetUpdateAction();
          }
        }
      }
      catch (Exception e)
      {
        // Other errors are only traced here; ddl may then be null or partly built, and collected
        // validation messages still raise below.
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceError, e.Message);
        VsaiDB2Trace.FncData(41, 1, e.Message);
      }
      VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceError, ddl);
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceInfo);
      VsaiDB2Trace.FncData(41, 2, ddl);
      VsaiDB2Trace.FncRetcode(41, 0);
      // The exception is raised only after tracing, carrying the messages and whatever text was
      // built.
      if (s2 != null && s2.Length != 0)
        throw new VSCreateDDLException(s2, ddl);
      return ddl;
    }

    /// <summary>
    /// Joins the values of GetRefColumns, not its keys, with ", " inside parentheses; the Substring
    /// removes the final ", ". Values A and B give "(A, B)", and no referenced columns give "()".
    /// </summary>
    public string ListPKCols(ForeignKey fk)
    {
      string s = "(";
      if (fk.GetRefColumns().Count > 0)
      {
        System.Collections.IEnumerator enumerator = fk.GetRefColumns().Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
          string val = (string)fk.GetRefColumns()[enumerator.Current];
          s += val + ", ";
        }
        s = s.Substring(0, (s.Length-2));
      }
      s += ")";
      return s;
    }
    
    public override string GetAlterDDL(IBM.Data.Tools.IBMObjects.IForeignKey oldObj, IBM.Data.Tools.IBMObjects.IForeignKey newObj)
    {
      string ddl = "";
      ForeignKey vsoldfk = oldObj as ForeignKey;
      ForeignKey vsnewfk = newObj as ForeignKey;
      string s1 = "";
      s1 = this.GetAlterStatements(vsoldfk, vsnewfk);
      // A non-empty result gets a trailing line break; a null or empty one leaves ddl as "".
      if (s1 != null && s1.Length > 0)
      {
        ddl = s1 + "\r\n";
      }
      return ddl;
    }
    private String GetAlterStatements(ForeignKey oldFk, ForeignKey newFk)
    {
      // Starts as null; C# concatenation treats null as empty, so the first += yields only the
      // appended text.
      String r = null;
      try
      {
        // The action flag is stored as the enum member's name, so it is compared against
        // ToString().
        if (newFk.ActionFlag == ForeignKey.ACTION_FLAG.DELETED.ToString())
        {
          r += GetDropDDL(newFk);
          r += "\r\n";
        }
        else if (newFk.ActionFlag == ForeignKey.ACTION_FLAG.NEW.ToString())
        {
          r = r + " ADD " + GetCreateDDL(newFk);
          r += "\r\n";
        }
        else if (newFk.ActionFlag == ForeignKey.ACTION_FLAG.MODIFIED.ToString())
        {
          // A MODIFIED key with no detected difference leaves r null, so GetAlterDDL returns "".
          if (IsModified(oldFk, newFk))
          {
            // Switched on only for this call, so later drops fall back to Name.
            useOriginalNameForDrop = true;
            r+= GetDropDDL(newFk);
            useOriginalNameForDrop = false;
            r += "\r\n";
            r = r + " ADD " + GetCreateDDL(newFk);
            r += "\r\n";
          }
        }
      }
      catch (Exception e)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceError, e.Message);
        VsaiDB2Trace.FncData(42, 1, e.Message);
        // Only VSCreateDDLException propagates; any other error is traced and r is returned as far
        // as it was built.
        if (e is VSCreateDDLException)
          throw;
      }
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceInfo);
      VsaiDB2Trace.FncRetcode(42, 0);
      return r;
    }
    /// <summary>
    /// Returns true at the first difference, checked in order: name, referenced table, schema,
    /// delete action, update action, column counts, then per-key column and referenced-column
    /// values. Comparisons are case-sensitive. Both null gives false, only old null gives true, and
    /// an exception ends with false.
    /// </summary>
    private bool IsModified(ForeignKey oldFk, ForeignKey newFk)
    {
      System.Collections.IEnumerator enumerator1 = null;
      System.Collections.IEnumerator enumerator2 = null;

      string k1 = "", k2 = "";
      string c1 = "", c2 = "";
      bool modified = false;
      try
      {
        if (oldFk == null)
        {
          return newFk != null;
        }
        if (newFk == null)
        {
          return true;
        }

        //check foreign key name
        if (String.Compare(oldFk.Name, newFk.Name, false) != 0)
        {
          return true;
        }

        //check table name
        if (String.Compare(oldFk.GetRefTableName(), newFk.GetRefTableName(), false) != 0)
        {
          return true;
        }

        //check table schema
        if (String.Compare(oldFk.GetRefSchema(), newFk.GetRefSchema(), false) != 0)
        {
          return true;
        }

        //check on-delete action
        if (String.Compare(oldFk.GetDeleteAction(), newFk.GetDeleteAction(), false) != 0)
        {
          return true;
        }

        //check on-update action
        if (String.Compare(oldFk.GetUpdateAction(), newFk.GetUpdateAction(), false) != 0)
        {
          return true;
        }

        //check number of columns
        if (oldFk.ListOfColumns.Count != newFk.ListOfColumns.Count)
        {
          return true;
        }

        //check number of referenced columns
        if (oldFk.GetRefColumns().Count != newFk.GetRefColumns().Count)
        {
          return true;
        }

        //check list of columns
        enumerator1 = newFk.ListOfColumns.Keys.GetEnumerator();
        while (enumerator1.MoveNext())
        {
          c1 = null;
          c2 = null;
          c2 = newFk.ListOfColumns[enumerator1.Current] as string;
          // A null old entry leaves c1 null, so any non-null new value counts as a change.
          if (oldFk.ListOfColumns[enumerator1.Current] != null)
          {
            c1 = oldFk.ListOfColumns[enumerator1.Current] as string;
          }
          if (String.Compare(c2, c1, false) != 0)
          {
            return true;
          }
        }

        //check list of referenced columns
        enumerator2 = newFk.GetRefColumns().Keys.GetEnumerator();
        while (enumerator2.MoveNext())
        {
          k2 = (string)newFk.GetRefColumns()[enumerator2.Current];
          // Defaults to empty, so a null old entry differs from any non-empty new value.
          k1 = "";
          if (oldFk.GetRefColumns()[enumerator2.Current] != null)
          {
            k1 = (string)oldFk.GetRefColumns()[enumerator2.Current];
          }
          if (String.Compare(k2, k1, false) != 0)
          {
            return true;
          }
        }
      }
      catch (Exception e)
      {
        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceError, e.Message);
        VsaiDB2Trace.FncData(43, 1, e.Message);
      }
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.VC).TraceInfo);
      VsaiDB2Trace.FncRetcode(43, 0);
      return modified;
    }
  }
}
