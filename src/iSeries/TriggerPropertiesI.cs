/*
 * Supplies the iSeries trigger designer defaults: the two trigger modes offered, the starter
 * trigger body placed in the SQL editor, and the property layout used when an existing trigger is
 * altered. SetProviderDefaults fills triggerModeList and then hands the text built by
 * GenerateDefaultTriggerText to m_trigger, so that helper must keep returning a string even when
 * localization fails. EnableDisableProperties_Alter only sets flags and appends property commands;
 * it does not read anything SetProviderDefaults prepares. Every method traces and swallows its
 * exceptions, so a failure leaves the designer with whatever state was set before the error.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries 
{
    /// <summary>
    /// DB2 Trigger properties for iSeries  Provider
    /// </summary>
    public class TriggerPropertiesI : TriggerPropertiesDB2
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public TriggerPropertiesI() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataConn"></param>
        public TriggerPropertiesI(DataConn dataConn) : base(dataConn) { }

        /// <summary>
        /// Sets Provider default values for all the fields except Property Grid values
        /// </summary>
        public override void SetProviderDefaults(string designer)
        {
            // Both steps share one try block, so if building the mode list throws, the default
            // action text is never set on m_trigger.
            try
            {
                // The list holds exactly two modes in this order, STMT first and ROW second, and
                // it replaces any list set earlier.
                triggerModeList = new string[2] { Trigger.TRIGGER_MODE.STMT.ToString(), Trigger.TRIGGER_MODE.ROW.ToString() };
                // GenerateDefaultTriggerText never throws, so this call receives at least an empty
                // string.
                m_trigger.SetProviderDefaultActionText(GenerateDefaultTriggerText());
            }
            catch (Exception e)
            {
                // The error is written to both trace channels and then dropped, so callers cannot
                // tell that the defaults were only partly applied.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2Designer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(VsaiDB2Trace.vsaiDB2FC.frmTriggerPropertiesI_SetProviderDefaults, VsaiDB2Trace.vsaiDB2Rs.Error_2, e.StackTrace);
            }
        }

        /// <summary>
        /// Returns the default Trigger Text to be displayed in the SQL Editor pane
        /// </summary>
        /// <returns>The default trigger text, in the form...
        /// WHEN( BOOLEAN-Expression )  
        /// BEGIN ATOMIC 
        /// SQL statement; 
        /// END
        /// </returns>
        private string GenerateDefaultTriggerText()
        {
            // Starts empty so that a failure before the first assignment still returns "" and not
            // null.
            string str = "";

            try
            {
                // With localized texts "cond" and "stmt" the result is "WHEN( cond )\nBEGIN
                // ATOMIC\nstmt;\nEND". Lines are joined with "\n" only, and the trailing semicolon
                // is added here, not taken from the resource.
                str = "WHEN( ";
                str += CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT0") + " )";
                str += "\nBEGIN ATOMIC";
                str += "\n" + CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT1") + ";";
                str += "\nEND";
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2Designer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(VsaiDB2Trace.vsaiDB2FC.TriggerPropertiesI_GenerateDefaultTriggerText, VsaiDB2Trace.vsaiDB2Rs.Error_2, e.StackTrace);
            }
            // If loading a localized string throws, the text built up to that step is returned,
            // for example just "WHEN( ".
            return str;
        }
        
        /// <summary>
        /// Enables and disables the PropertyCommands
        /// </summary>
        public override void EnableDisableProperties_Alter()
        {
            try
            {
                //                                            ENABLED   VISIBLE
                SQLEditorReadOnly = true;
                // In alter mode the SQL body and the trigger name cannot be edited, and the
                // columns section is hidden.
                ColumnsSectionVisible = false;
                NameInGridReadOnly = true;

                // Thirteen commands are appended, each marked enabled and visible. They are added
                // to the existing PropertyCommands, which is not cleared first.
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "Name", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "SchemaName", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "TriggerTime", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "TriggerEvent", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "TriggerFrequency", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "TriggerMode", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "CreationTime", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "Definer", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "Qualifier", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "OldRowRef", true, true ) );
                PropertyCommands.Add( new IBM.Data.Tools.Property.PropertyCommand( "NewRowRef", true, true ) );
                PropertyCommands.Add(new IBM.Data.Tools.Property.PropertyCommand("OldTableRef", true, true));
                PropertyCommands.Add(new IBM.Data.Tools.Property.PropertyCommand("NewTableRef", true, true));
            }
            catch (Exception e)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.IBMDB2Designer).TraceError, e.StackTrace);
                VsaiDB2Trace.FncData(VsaiDB2Trace.vsaiDB2FC.TriggerPropertiesI_EnableDisableProperties_Alter, VsaiDB2Trace.vsaiDB2Rs.Error_2, e.StackTrace);
            }
        }
    }
}
