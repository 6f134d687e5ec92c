/*
 * Sets the Db2 for LUW defaults and alter-mode behaviour of the trigger property page.
 * SetProviderDefaults stores a template action body, built by getDefaultActionText, on the trigger
 * object. EnableDisableProperties_Alter locks the editor and registers property commands for the
 * alter case.
 */
using System;
using System.Diagnostics;
using IBM.Data.Tools.Utilities;
using System.Drawing.Design;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class TriggerPropertiesLUW : TriggerPropertiesDB2
    {
        public TriggerPropertiesLUW() : base()
        {
        }

        public TriggerPropertiesLUW(DataConn dataConn) : base(dataConn)
        {
        }

        public override void SetProviderDefaults(string designer)
        {
            // The designer argument is not read here; getDefaultActionText uses the class's own
            // designer member instead.
            this.m_trigger.SetProviderDefaultActionText(getDefaultActionText());
        }

        private string getDefaultActionText()
        {
            string defaultTriggerActionText = "";
            try
            {
                // For TABLE the body gets a WHEN( ... ) line first, giving for example WHEN( text0
                // )\nBEGIN ATOMIC\ntext1;\nEND, where text0 and text1 are the two localized
                // resource strings. Otherwise the body starts at BEGIN ATOMIC. A null designer
                // throws on this line, so the method returns an empty string.
                if (designer.Equals("TABLE"))
                {
                    defaultTriggerActionText = "WHEN( ";
                    defaultTriggerActionText += CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT0") + " )\n";
                }
                defaultTriggerActionText += "BEGIN ATOMIC";
                defaultTriggerActionText = defaultTriggerActionText + "\n" + CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT1") + ";";
                defaultTriggerActionText += "\nEND";
            }
            catch (Exception ex)
            {
                // Any exception is traced, and the text assembled up to that point is returned.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.TriggerProperties).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(597, 1, ex.StackTrace);
            }
            
            return defaultTriggerActionText;            
        }


        /// <summary>
        /// Makes the SQL editor and the grid name read-only and hides the columns section. It then
        /// adds a command for each of thirteen trigger properties; the four old/new row and table
        /// references get false as the second argument, the rest get true.
        /// </summary>
        public override void EnableDisableProperties_Alter()
        {
            try
            {
                // any DB2 version - enable disable properties 
                this.SQLEditorReadOnly = true;                                      
                ColumnsSectionVisible = false;
                NameInGridReadOnly = true;
                this.PropertyCommands.Add(new PropertyCommand("Name", true, true));
                this.PropertyCommands.Add(new PropertyCommand("SchemaName", true, true));
                this.PropertyCommands.Add(new PropertyCommand("TriggerTime", true, true));
                this.PropertyCommands.Add(new PropertyCommand("TriggerEvent", true, true));
                this.PropertyCommands.Add(new PropertyCommand("TriggerFrequency", true, true));
                this.PropertyCommands.Add(new PropertyCommand("TriggerMode", true, true));
                this.PropertyCommands.Add(new PropertyCommand("CreationTime", true, true));               
                this.PropertyCommands.Add(new PropertyCommand("Definer", true, true));
                this.PropertyCommands.Add(new PropertyCommand("Qualifier", true, true));
                this.PropertyCommands.Add(new PropertyCommand("OldRowRef",false,true));
                this.PropertyCommands.Add(new PropertyCommand("NewRowRef", false, true));
                this.PropertyCommands.Add(new PropertyCommand("OldTableRef", false, true));
                this.PropertyCommands.Add(new PropertyCommand("NewTableRef", false, true));
                     
            }

            catch (Exception ex)
            {
                // If an exception is thrown, the commands added before it stay in
                // PropertyCommands.
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.TriggerProperties).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(596, 1, ex.StackTrace);
            }
           return;
        }
    }
}
