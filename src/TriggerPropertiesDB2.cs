/*
 * Adapts a trigger object to the property grid and trigger editor, exposing each trigger attribute
 * as a property that reads and writes straight through to the wrapped Trigger held in m_trigger.
 * SetDefaults runs first: it stores the designer kind, loads the schema choices and fills the
 * localized option arrays that QueryListBox later hands to the drop-down editors.
 * EnableDisableProperties_Create registers the initial PropertyCommands entries.
 * EnableDisableProperties then reads the current time, event, frequency and mode and, through
 * three helper methods, decides which reference properties stay editable. Any exception in these
 * methods is caught and traced, never rethrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using IBM.Data.Tools.Property;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2 {
    /// <summary>
    /// This class extends the base <code>TriggerProperties</code> to from trigger interaction in the trigger editor
    /// and trigger properties view.
    /// </summary>
    public class TriggerPropertiesDB2 : IBM.Data.Tools.Property.TriggerProperties {
        /// <summary>
        /// Every property getter and setter below delegates to this object, so replacing it through
        /// ContainedObject swaps the data shown by the whole grid.
        /// </summary>
        public IBM.Data.Tools.IBMObjects.Trigger m_trigger;
        /// <summary>
        /// Backing store for TriggerSeq; nothing in this class reads or changes it except that
        /// property.
        /// </summary>
        int oldTriggerSequence;
        /// <summary>
        /// Rebuilt by PopulateSchemaList on every SetDefaults call, replacing any list assigned
        /// earlier through SchemaList.
        /// </summary>
        ListBox schemaListBox;
        /// <summary>
        /// Set only by the one-argument constructor; with the parameterless constructor it stays
        /// null and is passed to PopulateSchemaList as null.
        /// </summary>
        IBM.Data.Tools.IBMObjects.DataConn dataConn;
        bool columnsSectionVisible;
        bool isSQLEditorReadOnly;
        bool isNameInGridReadOnly;

        /// <summary>
        /// Designer kind passed to SetDefaults. The value "TABLE" selects the table option sets,
        /// and any other value selects the single INSTEAD OF option set. Later methods call Equals
        /// on it, so a null value throws inside their try blocks and the rest of that method is
        /// skipped.
        /// </summary>
        public string designer = null;

        public TriggerPropertiesDB2() {
            m_trigger = new IBM.Data.Tools.IBMObjects.Trigger();
        }
        public TriggerPropertiesDB2(IBM.Data.Tools.IBMObjects.DataConn dataConn) {
            m_trigger = new IBM.Data.Tools.IBMObjects.Trigger();
            this.dataConn = dataConn;
        }

        /// <summary>
        /// These option arrays are filled by SetDefaults and returned by QueryListBox. Their
        /// lengths also decide read-only state: a null or one-entry array makes the matching
        /// property fixed in EnableDisableProperties_Create and EnableDisableProperties.
        /// </summary>
        public string[] triggerEventList = null;
        public string[] triggerTimeList = null;
        public string[] triggerModeList = null;
        public string[] triggerFrequencyList = null;
        /// <summary>
        /// The helper's out parameter overwrites the empty ArrayList created here. If it comes back
        /// null, the new ListBox stays empty instead of failing.
        /// </summary>
        private void PopulateSchemaList(IBM.Data.Tools.IBMObjects.DataConn dataConn){
            try{
                ArrayList schemaList = new ArrayList();
                UIUtilities.GetListOfSchemas(dataConn, out schemaList);
                schemaListBox = new System.Windows.Forms.ListBox();
                if (schemaList != null)
                {
                    for (int i =0; i<schemaList.Count; i++) {
                        schemaListBox.Items.Add(schemaList[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Each catch block in this class writes the stack trace to the data-tools trace
                // switch when error tracing is on, and to the provider trace with a code that
                // differs per method (25 through 34).
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(25, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Must run before EnableDisableProperties_Create and EnableDisableProperties, because both
        /// read the designer field and the option arrays set here.
        /// </summary>
        public override void SetDefaults(string m_designer)
        {
            try
            {
                // Stored first so the virtual SetProviderDefaults, and the branch below, see the
                // new designer value.
                designer = m_designer;
                PopulateSchemaList(dataConn);
                SetProviderDefaults(designer);
                // Table designer: two frequencies (each row, per statement) and two times (before,
                // after), with BEFORE as the starting time. Any other designer gets a single
                // each-row frequency and a single INSTEAD OF time, so those properties have only
                // one choice.
                if (designer.Equals("TABLE"))
                {
                    triggerFrequencyList = new string[2];
                    triggerFrequencyList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW");
                    triggerFrequencyList[1] = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_STMT");

                    triggerEventList = new string[3];
                    triggerEventList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT");
                    triggerEventList[1] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE");
                    triggerEventList[2] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE");

                    triggerTimeList = new string[2];
                    triggerTimeList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_BEFORE");
                    triggerTimeList[1] = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_AFTER");
                    TriggerTime = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_BEFORE");
                }
                else
                {
                    triggerFrequencyList = new string[1];
                    triggerFrequencyList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW");

                    triggerEventList = new string[3];
                    triggerEventList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT");
                    triggerEventList[1] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE");
                    triggerEventList[2] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE");

                    triggerTimeList = new string[1];
                    triggerTimeList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_INSTEADOF");
                    TriggerTime = CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_INSTEADOF");
                }
                // The same starting mode, event and frequency apply to both branches.
                // EnableDisableProperties later compares these values to pick which reference
                // fields to unlock.
                TriggerMode = IBM.Data.Tools.IBMObjects.Trigger.TRIGGER_MODE.ROW.ToString();
                TriggerEvent = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT");
                TriggerFrequency = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW");
                // Assigned last; the name comes from the shared counter in GetDefaultName.
                Name = GetDefaultName();
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(26, 1, ex.StackTrace);
            }
        }
        /// <summary>
        /// Virtual hook called from SetDefaults after the schema list loads; this version only
        /// copies GetDefaultLanguage into the trigger's language field.
        /// </summary>
        public virtual void SetProviderDefaults(string designer){
            m_trigger.IBM_db2_Language = GetDefaultLanguage();
        }

        private string GetDefaultLanguage(){
            return null;
        }

        /// <summary>
        /// Static, so the counter is shared by all instances for the life of the process and never
        /// resets between editors.
        /// </summary>
        static int nextDefIndex = 0;

        /// <summary>
        /// Pre-increments the counter before appending it: the first call yields the localized
        /// default prefix plus "1", the next call the prefix plus "2", and so on. The joined text
        /// is then passed through the identifier formatter.
        /// </summary>
        private string GetDefaultName(){
            return SQLIdentifierFormatter.FormatUserIdentifier(CNLS.loadString("TRIG_VIEW_TRIGGER_DEFAULT_NAME") + (++nextDefIndex));
        }
        /// <summary>
        /// Hidden from the grid. The setter casts to the concrete Trigger type, so an ITrigger of
        /// any other class throws InvalidCastException here.
        /// </summary>
        [Browsable(false)]
        public override IBM.Data.Tools.IBMObjects.ITrigger ContainedObject{
            get{
                return m_trigger;
            }
            set{
                m_trigger = (IBM.Data.Tools.IBMObjects.Trigger)value;
            }
        }

        [Editor(typeof(string), typeof(string)), Category("TRIG_VIEW_GENERAL"), DisplayName("TRIG_VIEW_TRIGGER_NAME"), Description("TRIG_VIEW_TRIGGER_NAME_DESC")]
        public override string Name{
            get{
                return SQLIdentifierFormatter.FormatUserIdentifier(m_trigger.Name);
            }
            set{
                m_trigger.Name = value;
            }
        }

        /// <summary>
        /// PropertyCombo editor; the choices come from schemaListBox, which QueryListBox returns
        /// for the schema display name.
        /// </summary>
        [Category("TRIG_VIEW_GENERAL"), Editor(typeof(IBM.Data.Tools.Property.PropertyCombo), typeof(System.Drawing.Design.UITypeEditor)), DisplayName("TRIG_VIEW_SCHEMA_NAME"), Description("TRIG_VIEW_SCHEMA_NAME_DESC")]
        public override string SchemaName{
            get{
                return m_trigger.CreatorName; 
            }
            set{
                m_trigger.CreatorName = value;
            }
        }

        /// <summary>
        /// PropertyList converter; the choices come from QueryListBox, which matches on this
        /// property's localized display name.
        /// </summary>
        [TypeConverter(typeof(IBM.Data.Tools.Property.PropertyList)), DisplayName("TRIG_VIEW_TRIGGER_TIME"), Description("TRIG_VIEW_TRIGGER_TIME_DESC"), Category("TRIG_VIEW_GENERAL")]
        public override string TriggerTime{
            get{
                return m_trigger.GetTriggerTime();
            }
            set{
                m_trigger.SetTriggerTime(value);
            }
        }

        [TypeConverter(typeof(IBM.Data.Tools.Property.PropertyList)), DisplayName("TRIG_VIEW_TRIGGER_EVENT"), Description("TRIG_VIEW_TRIGGER_EVENT_DESC"), Category("TRIG_VIEW_GENERAL")]
        public override string TriggerEvent{
            get{
                return m_trigger.GetEvent();
            }
            set{
                m_trigger.SetEvent(value);
            }
        }

        [TypeConverter(typeof(IBM.Data.Tools.Property.PropertyList)), DisplayName("TRIG_VIEW_TRIGGER_FREQUENCY"), Description("TRIG_VIEW_TRIGGER_FREQUENCY_DESC"), Category("TRIG_VIEW_GENERAL")]
        public override string TriggerFrequency{
            get{
                return m_trigger.GetTriggerFrequency();
            }
            set{
                m_trigger.SetTriggerFrequency(value);
            }
        }

        [TypeConverter(typeof(IBM.Data.Tools.Property.PropertyList)), DisplayName("TRIG_VIEW_TRIGGER_MODE"), Description("TRIG_VIEW_TRIGGER_MODE_DESC"), Category("TRIG_VIEW_GENERAL")]
        public override string TriggerMode{
            get{
                return m_trigger.GetTriggerMode();
            }
            set{
                m_trigger.SetTriggerMode(value);
            }
        }

        [Editor(typeof(string), typeof(string)), Category("TRIG_VIEW_GENERAL"), DisplayName("TRIG_VIEW_TRIGGER_COMMENT"), Description("TRIG_VIEW_TRIGGER_COMMENT_DESC")]
        public override string Comment{
            get{
                return m_trigger.Comment;
            }
            set{
                m_trigger.Comment = value;
            }
        }

        /// <summary>
        /// The four reference properties below are unlocked or cleared by EnableDisableProperties,
        /// depending on the time, event, frequency and mode.
        /// </summary>
        [Editor(typeof(string), typeof(string)), Category("TRIG_VIEW_REFERENCE"), DisplayName("TRIG_VIEW_TRIGGER_OLD_ROW"), Description("TRIG_VIEW_TRIGGER_OLD_ROW_DESC")]
        public override string OldRowRef{
            get{
                return m_trigger.GetOldRow();
            }
            set{
                m_trigger.SetOldRow(value);
            }
        }

        [Editor(typeof(string), typeof(string)), Category("TRIG_VIEW_REFERENCE"), DisplayName("TRIG_VIEW_TRIGGER_NEW_ROW"), Description("TRIG_VIEW_TRIGGER_NEW_ROW_DESC")]
        public override string NewRowRef{
            get{
                return m_trigger.GetNewRow();
            }
            set{
                m_trigger.SetNewRow(value);
            }
        }

        [Editor(typeof(string), typeof(string)), Category("TRIG_VIEW_REFERENCE"), DisplayName("TRIG_VIEW_TRIGGER_OLD_TABLE"), Description("TRIG_VIEW_TRIGGER_OLD_TABLE_DESC")]
        public override string OldTableRef{
            get{
                return m_trigger.GetOldTable();
            }
            set{
                m_trigger.SetOldTable(value);
            }
        }

        [Editor(typeof(string), typeof(string)), Category("TRIG_VIEW_REFERENCE"), DisplayName("TRIG_VIEW_TRIGGER_NEW_TABLE"), Description("TRIG_VIEW_TRIGGER_NEW_TABLE_DESC")]
        public override string NewTableRef{
            get{
                return m_trigger.GetNewTable();
            }
            set{
                m_trigger.SetNewTable(value);
            }
        }

        /// <summary>
        /// Marked ReadOnly for the grid, but the setter still writes through to the trigger's
        /// creation timestamp.
        /// </summary>
        [Editor(typeof(System.DateTime), typeof(System.DateTime)), ReadOnly(true), Category("TRIG_VIEW_GENERAL"), DisplayName("TRIG_VIEW_TRIGGER_CREATE_TIME"), Description("TRIG_VIEW_TRIGGER_CREATE_TIME_DESC")]
        public override DateTime CreationTime{
            get{
                return m_trigger.CreationTimestamp;
            }
            set{
                m_trigger.CreationTimestamp = value;
            }
        }

        [Editor(typeof(string), typeof(string)), ReadOnly(true), Category("TRIG_VIEW_GENERAL"), DisplayName("TRIG_VIEW_TRIGGER_DEFINER"), Description("TRIG_VIEW_TRIGGER_DEFINER_DESC")]
        public override string Definer{
            get{
                return m_trigger.GetTriggerDefiner();
            }
            set{
                m_trigger.SetTriggerDefiner(value);
            }
        }

        [Editor(typeof(string), typeof(string)), ReadOnly(true), Category("TRIG_VIEW_GENERAL"), DisplayName("TRIG_VIEW_TRIGGER_QUALIFIER"), Description("TRIG_VIEW_TRIGGER_QUALIFIER_DESC")]
        public override string Qualifier{
            get{ 
                return m_trigger.GetTriggerQualifier();
            }
            set{
                m_trigger.SetTriggerQualifier(value);
            }
        }
        /// <summary>
        /// Set by EnableDisableProperties_Create and EnableDisableProperties. It is true only for
        /// an UPDATE trigger on the table designer.
        /// </summary>
        [Browsable(false)]
        public override bool ColumnsSectionVisible{
            get{
                return columnsSectionVisible;
            }
            set{
                columnsSectionVisible =  value;
            }
        }
        [Browsable(false)]
        public override bool SQLEditorReadOnly{
            get{
                return isSQLEditorReadOnly;
            }
            set{
                isSQLEditorReadOnly = value;
            }
        }
        /// <summary>
        /// Hidden from the grid; the schema choices are reached through QueryListBox instead.
        /// </summary>
        [Browsable(false)]
        public override System.Windows.Forms.ListBox SchemaList{
            get{
                return schemaListBox;
            }
            set{
                schemaListBox = value;
            }
        }

        [Browsable(false)]
        public override int TriggerSeq{
            get{
                return oldTriggerSequence;
            }
            set{
                oldTriggerSequence = value;
            }
        }
        [Browsable(false)]
        public override bool NameInGridReadOnly{
            get{
                return isNameInGridReadOnly;
            }
            set{
                isNameInGridReadOnly = value;
            }
        }

        /// <summary>
        /// Returns a two-cell row: the formatted name, then the time and event joined by "/". With
        /// time T and event E the second cell is "T/E"; a null time gives "/E"; a null event gives
        /// "T"; both null give "". On an exception the cells not yet filled stay null.
        /// </summary>
        public override object[] GetDataForGridRow() {
            object[] objArray = new object[2];

            try
            {
                objArray[0] = Name;
                string s = "";
                if (TriggerTime != null)
                    s = TriggerTime;
                if (TriggerEvent != null)
                    s = s + "/" + TriggerEvent;
                objArray[1] = s;
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(27, 1, ex.StackTrace);
            }
            
            return objArray;
        }

        /// <summary>
        /// Maps a localized property display name to its choice source: a string array for mode,
        /// time, event and frequency, or the ListBox for schema. Returns null when no name matches,
        /// when the matching array is unset, or when an exception is caught, for example a null
        /// argument.
        /// </summary>
        public override object QueryListBox(string whichProp){
            try
            {
                if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_MODE")))
                    return triggerModeList;
                else if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_SCHEMA_NAME")))
                    return schemaListBox;
                else if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_TIME")))
                    return triggerTimeList;
                else if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT")))
                    return triggerEventList;
                else if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY")))
                    return triggerFrequencyList;
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(28, 1, ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Compares the trigger's action flag text with the NEW and MODIFIED enum names and
        /// dispatches to the create or alter setup; any other flag leaves the commands unchanged.
        /// </summary>
        public override void EnableDisableProperties_Initialize(){
            try
            {
                if (m_trigger.ActionFlag.Equals(IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.NEW.ToString()))
                    EnableDisableProperties_Create();
                else if (m_trigger.ActionFlag.Equals(IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.MODIFIED.ToString()))
                    EnableDisableProperties_Alter();
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(29, 1, ex.StackTrace);
            }
        }



        //this method does most of the managment for making the sure the right fields are
        //enabled and the correct edditors are used for the given properties
        public override void EnableDisableProperties(){
            try
            {
                if (!m_trigger.ActionFlag.Equals(IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.MODIFIED.ToString()))
                {
                    PropertyCommands["OldRowRef"].ReadOnly = true;
                    PropertyCommands["NewRowRef"].ReadOnly = true;
                    PropertyCommands["OldTableRef"].ReadOnly = true;
                    PropertyCommands["NewTableRef"].ReadOnly = true;
                    // Frequency is made editable here; the BEFORE path through
                    // SetEventSpecificEdittors_Stmt locks it again at each row.
                    PropertyCommands["TriggerFrequency"].ReadOnly = false;

                    // Strings are trimmed on both sides before comparing, so padding in resource
                    // text or stored values does not break the match.
                    if (TriggerEvent != null && TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()) && designer.Equals("TABLE"))
                        ColumnsSectionVisible = true;
                    else
                        ColumnsSectionVisible = false;

                    // BEFORE always goes through the statement helper, which forces each-row
                    // frequency and unlocks only row references.
                    if (TriggerTime != null && TriggerTime.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_BEFORE").Trim()))
                        SetEventSpecificEdittors_Stmt();

                    // AFTER and INSTEAD OF branch on frequency: each row splits further on mode,
                    // while per statement uses the table helper, which unlocks only table
                    // references.
                    if (TriggerTime != null && (TriggerTime.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_AFTER").Trim())
                        || TriggerTime.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_TIME_INSTEADOF").Trim())))
                    {
                        if (TriggerFrequency != null && TriggerFrequency.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW").Trim()))
                        {
                            if (TriggerMode != null && TriggerMode.Equals(IBM.Data.Tools.IBMObjects.Trigger.TRIGGER_MODE.ROW.ToString()))
                                SetEventSpecificEdittors_Row();
                            if (TriggerMode != null && TriggerMode.Equals(IBM.Data.Tools.IBMObjects.Trigger.TRIGGER_MODE.STMT.ToString()))
                                SetEventSpecificEdittors_Stmt();
                        }
                        else if (TriggerFrequency != null && TriggerFrequency.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_STMT").Trim()))
                        {
                            SetEventSpecificEdittors_Table();
                        }
                    }

                    // Any reference left read-only after the helpers run is blanked, so values
                    // entered under an earlier combination do not linger.
                    if (PropertyCommands["NewRowRef"].ReadOnly)
                        NewRowRef = "";
                    if (PropertyCommands["OldRowRef"].ReadOnly)
                        OldRowRef = "";
                    if (PropertyCommands["NewTableRef"].ReadOnly)
                        NewTableRef = "";
                    if (PropertyCommands["OldTableRef"].ReadOnly)
                        OldTableRef = "";

                    // When there is no choice of frequency, a read-only flagged command is added
                    // for it, as in the non-table designer, where SetDefaults builds a one-entry
                    // frequency list.
                    if (triggerFrequencyList == null || triggerFrequencyList.Length == 1)
                        PropertyCommands.Add(new PropertyCommand("TriggerFrequency", true, true));
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(30, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Used for BEFORE triggers and for AFTER or INSTEAD OF with each-row frequency in STMT
        /// mode. It pins frequency to each row and locks it, then unlocks row references by event:
        /// UPDATE both old and new, INSERT new only, DELETE old only.
        /// </summary>
        private void SetEventSpecificEdittors_Stmt() {
            try
            {
                // Assigning through the property writes into m_trigger, so the trigger's stored
                // frequency changes as well as the grid's state.
                TriggerFrequency = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW").Trim();
                PropertyCommands["TriggerFrequency"].ReadOnly = true;

                if (TriggerEvent != null)
                {
                    if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                    {
                        PropertyCommands["OldRowRef"].ReadOnly = false;
                        PropertyCommands["NewRowRef"].ReadOnly = false;
                    }
                    else if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim()))
                    {
                        PropertyCommands["NewRowRef"].ReadOnly = false;
                    }
                    else if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE").Trim()))
                    {
                        PropertyCommands["OldRowRef"].ReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(31, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Each-row frequency with ROW mode: unlocks both the row and the table reference on the
        /// side the event touches. UPDATE unlocks all four, INSERT the two new ones, DELETE the two
        /// old ones.
        /// </summary>
        private void SetEventSpecificEdittors_Row() {
            try
            {
                if (TriggerEvent != null)
                {
                    if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                    {

                        PropertyCommands["NewRowRef"].ReadOnly = false;
                        PropertyCommands["NewTableRef"].ReadOnly=false;
                        PropertyCommands["OldRowRef"].ReadOnly = false;
                        PropertyCommands["OldTableRef"].ReadOnly = false;
                    }
                    else if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim()))
                    {
                        PropertyCommands["NewRowRef"].ReadOnly = false;
                        PropertyCommands["NewTableRef"].ReadOnly = false;
                    }
                    else if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE").Trim()))
                    {
                        PropertyCommands["OldRowRef"].ReadOnly = false;
                        PropertyCommands["OldTableRef"].ReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace); VsaiDB2Trace.FncData(32, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Per-statement frequency: only table references are unlocked. UPDATE unlocks both, INSERT
        /// NewTableRef, DELETE OldTableRef; row references stay read-only and are cleared by the
        /// caller.
        /// </summary>
        private void SetEventSpecificEdittors_Table() {
            try
            {
                if (TriggerEvent != null)
                {
                    if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                    {
                        PropertyCommands["OldTableRef"].ReadOnly = false;
                        PropertyCommands["NewTableRef"].ReadOnly = false;
                    }
                    else if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim()))
                    {
                        PropertyCommands["NewTableRef"].ReadOnly = false;
                    }
                    else if (TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE").Trim()))
                    {
                        PropertyCommands["OldTableRef"].ReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace);  VsaiDB2Trace.FncData(33, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Registers the first set of commands for a new trigger and resets the editor flags; it
        /// reads designer and the option arrays, so SetDefaults must already have run. The third
        /// constructor argument is true for properties with a single choice, for the references
        /// that start locked, and for the three catalog values.
        /// </summary>
        public override void EnableDisableProperties_Create()
        {
            try
            {
                SQLEditorReadOnly = false;
                ColumnsSectionVisible = false;
                NameInGridReadOnly = false;

                PropertyCommands.Add(new PropertyCommand("Name", true, false));
                PropertyCommands.Add(new PropertyCommand("SchemaName", true, false));

                // A time list that is null or has one entry (the non-table designer) gets true,
                // the same as the catalog-only properties; the table designer's two-entry list
                // gets false.
                if (triggerTimeList != null && triggerTimeList.Length != 1)
                {
                    PropertyCommands.Add(new PropertyCommand("TriggerTime", true, false));
                }
                else
                {
                    PropertyCommands.Add(new PropertyCommand("TriggerTime", true, true));
                }

                PropertyCommands.Add(new PropertyCommand("TriggerEvent", true, false));
                // Frequency starts with true here; EnableDisableProperties later sets this
                // command's ReadOnly flag to false for triggers not flagged MODIFIED.
                PropertyCommands.Add(new PropertyCommand("TriggerFrequency", true, true));

                // Same length rule as the time list: only a mode list with more than one entry
                // gets false.
                if (triggerModeList != null && triggerModeList.Length != 1)
                {
                    PropertyCommands.Add(new PropertyCommand("TriggerMode", true, false));
                }
                else
                {
                    PropertyCommands.Add(new PropertyCommand("TriggerMode", true, true));
                }

                // With the defaults from SetDefaults (INSERT event), only NewRowRef starts with
                // false, which matches what the event-specific helpers unlock for INSERT.
                PropertyCommands.Add(new PropertyCommand("OldRowRef", true, true));
                PropertyCommands.Add(new PropertyCommand("NewRowRef", true, false));
                PropertyCommands.Add(new PropertyCommand("OldTableRef", true, true));

                // NewTableRef gets true for the table designer, where the default BEFORE time
                // never unlocks it, and false for the other designer.
                if (designer.Equals("TABLE"))
                {
                    PropertyCommands.Add(new PropertyCommand("NewTableRef", true, true));
                }
                else
                {
                    PropertyCommands.Add(new PropertyCommand("NewTableRef", true, false));
                }

                // These three are marked ReadOnly on their properties and are registered with
                // false as the second argument, unlike every other command here.
                PropertyCommands.Add(new PropertyCommand("CreationTime", false, true));
                PropertyCommands.Add(new PropertyCommand("Definer", false, true));
                PropertyCommands.Add(new PropertyCommand("Qualifier", false, true));
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.DataTools).TraceError, ex.StackTrace);  VsaiDB2Trace.FncData(34, 1, ex.StackTrace);
            }
        }

    }
}
