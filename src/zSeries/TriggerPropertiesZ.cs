/*
 * Supplies DB2 for z/OS trigger behaviour on top of the general DB2 trigger properties. When a new
 * trigger is created, the editor is seeded with a default WHEN condition and a BEGIN ATOMIC ...
 * END body built from localized strings. For an alter, the SQL editor and name become read-only,
 * the columns section is hidden, and a fixed set of grid property commands is registered.
 */
using System;
using System.Data.SqlTypes;
using System.ComponentModel;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Utilities.Common;


namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>TriggerPropertiesZ has special code for DB2 for z/OS specific trigger properties</summary>
  public class TriggerPropertiesZ : TriggerPropertiesDB2
  {
    public TriggerPropertiesZ() : base() {}
    public TriggerPropertiesZ(DataConn dataConn) : base(dataConn) {}

    /// <summary> Set provider-specific defaults for the code. </summary>
    ///   This is the SQL that will, by default, appear in the DB2 UDB for OS/390 Trigger create window.
    public override void SetProviderDefaults(string designer)
    {
      // The designer argument is not consulted; every new trigger gets the same text from
      // defaultStmt.
      m_trigger.SetTriggerText(defaultStmt());
    }

    String defaultStmt()
    {
      // Starting from an empty string means a failure in the first loadString still returns a
      // usable, if empty, value.
      string sqlDefaultStmt = "";

      try
      {
        sqlDefaultStmt = "WHEN( ";
        // Built text has the form "WHEN( <default0> )\nBEGIN ATOMIC\n<default1>;\nEND", with each
        // placeholder filled from a localized resource.
        sqlDefaultStmt += CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT0") + " )";
        sqlDefaultStmt += "\nBEGIN ATOMIC";
        sqlDefaultStmt += "\n" + CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT1") + ";";
        sqlDefaultStmt += "\nEND";
      }
      catch (Exception exc)
      {
          // The error is only traced, so the caller receives whatever prefix of the statement was
          // built before the failure.
          VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, exc.StackTrace);
          VsaiDB2Trace.FncData(648, 1, exc.StackTrace);
      }

      VsaiDB2Trace.FncData(648, 2, sqlDefaultStmt);
      return sqlDefaultStmt;
    }

    /// <summary> Allows customization of enabling and disabling properties. </summary>
    public override void EnableDisableProperties_Alter()
    {
      try
      {
        // These flags are set before the commands are added, so they hold even if adding a command
        // throws.
        SQLEditorReadOnly     = true;
        ColumnsSectionVisible = false;
        NameInGridReadOnly    = true;

        // DB2 UDB for OS/390 IBM TRIGGER_PROPERTIES Grid Column - Property Name below
        PropertyCommands.Add(new PropertyCommand("Name",                  true, true));
        PropertyCommands.Add(new PropertyCommand("SchemaName",            true, true));
        PropertyCommands.Add(new PropertyCommand("TriggerTime",           true, true));
        PropertyCommands.Add(new PropertyCommand("TriggerEvent",          true, true));
        PropertyCommands.Add(new PropertyCommand("TriggerFrequency",      true, true));
        PropertyCommands.Add(new PropertyCommand("TriggerMode",           true, true));
        PropertyCommands.Add(new PropertyCommand("CreationTime",          true, true));
        PropertyCommands.Add(new PropertyCommand("Definer",               true, true));
        PropertyCommands.Add(new PropertyCommand("Qualifier",             true, true));
        // The four row and table reference entries differ from those above only in the second
        // argument, passed as false.
        PropertyCommands.Add(new PropertyCommand("OldRowRef",             false, true));
        PropertyCommands.Add(new PropertyCommand("NewRowRef",             false, true));
        PropertyCommands.Add(new PropertyCommand("OldTableRef",           false, true));
        PropertyCommands.Add(new PropertyCommand("NewTableRef",           false, true));

      }
      catch(Exception ex)
      {
          // The error is swallowed, and commands added before it stay registered.
          VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
          VsaiDB2Trace.FncData(647, 1, ex.StackTrace);
      }
    }    // EnableDisableProperties_Alter()

  }
}
