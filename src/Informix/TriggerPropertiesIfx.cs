/*
 * Presents one Trigger object as a set of property-grid properties, and every property reads and
 * writes straight through m_trigger. SetDefaults has to run first: it records the designer kind,
 * loads schema names into a ListBox, writes the default body text, fills the event and mode choice
 * lists, and assigns a default mode, event and numbered name. EnableDisableProperties_Initialize
 * then picks the Create or Alter variant to register PropertyCommands entries by property name.
 * EnableDisableProperties later indexes those entries to toggle read-only flags on the row and
 * table references according to the current event. QueryListBox hands the choice lists to the
 * grid, and GetDataForGridRow supplies the name and event shown in a grid row; most methods trace
 * exceptions and carry on instead of rethrowing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Diagnostics;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    public class TriggerPropertiesIfx: TriggerProperties 
    {
      /// <summary>
      /// The trigger that every grid property forwards to; the ContainedObject setter replaces it
      /// with another instance.
      /// </summary>
      public Trigger m_trigger;
        private int m_iTriggerSeq;
        /// <summary>
        /// Built by GetSchemaInfo and returned both by SchemaList and by QueryListBox for the
        /// schema entry; it stays null until SetDefaults has run.
        /// </summary>
        private System.Windows.Forms.ListBox m_lsbSchemaList;
        private DataConn m_dataConn;
        /// <summary>
        /// Backing flag for ColumnsSectionVisible, set to false by both the Create and Alter setups
        /// and switched by EnableDisableProperties from the current event.
        /// </summary>
        private bool m_bColundsSectionVisible;
        private bool m_bSQLEditorReadOnly;
        private bool m_bNameInGridReadOnly;
        /// <summary>
        /// Designer kind recorded by SetDefaults. The exact string "TABLE" selects the table
        /// behaviour and any other value takes the view path. DefaultBodyText and
        /// EnableDisableProperties call Equals on it, so both depend on SetDefaults having set it
        /// first.
        /// </summary>
        public string designer;
        /// <summary>
        /// Localized event names offered in the grid: four entries (insert, update, delete, select)
        /// for the table designer and three (no select) otherwise.
        /// </summary>
        public string[] triggerEventList;
        public string[] triggerTimeList;
        public string[] triggerModeList;
        public string[] triggerFrequencyList;
        /// <summary>
        /// Static counter shared by every instance in the process, so successive default names
        /// number 1, 2, 3 and so on and never restart per designer.
        /// </summary>
        private static int iCount = 0;

        /// <summary>
        /// Static, so the most recent SetDefaults call on any instance decides its value for all of
        /// them.
        /// </summary>
        public static string typeOfDesigner = "TABLE";

        #region Constructors..

        /// <summary>
        /// Starts with an empty Trigger and no connection; SetDefaults will then pass the null
        /// connection on to the schema lookup.
        /// </summary>
        public TriggerPropertiesIfx()
        {
            Trigger triggerIfx = new Trigger();
            m_trigger = triggerIfx;
        }
        /// <summary>
        /// Keeps the connection that SetDefaults later uses to list the available schemas.
        /// </summary>
        public TriggerPropertiesIfx(DataConn dataConn)
        {
            Trigger triggerIfx = new Trigger();
            m_trigger = triggerIfx;
            m_dataConn = dataConn;
        }

        #endregion

        #region Methods..

        /// <summary>
        /// Fills a new ListBox with the schema names returned for the connection. A fresh ListBox
        /// is created on every call, so calling SetDefaults again does not pile up duplicate items.
        /// A null result leaves the list empty. If the lookup throws, the ListBox is never created,
        /// and the previous one (or null) remains.
        /// </summary>
        private void GetSchemaInfo(DataConn dataConn)
        {
            try
            {
                ArrayList schemaInfo = new ArrayList();
                UIUtilities.GetListOfSchemas(dataConn, out schemaInfo);
                // Created after the lookup, so an exception from GetListOfSchemas skips this
                // assignment.
                m_lsbSchemaList = new ListBox();
                if (schemaInfo != null)
                {
                    for (int iSchemaInfo = 0; iSchemaInfo < schemaInfo.Count; iSchemaInfo++)
                    {
                        m_lsbSchemaList.Items.Add(schemaInfo[iSchemaInfo]);
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(491, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Initializes a new trigger for the designer. The parameter is copied into the designer
        /// field first because SetProviderDefaults and DefaultBodyText read the field and not their
        /// own argument. The comparison is exact and case-sensitive, so "table" takes the view
        /// branch. An exception at any step skips all the later defaults.
        /// </summary>
        public override void SetDefaults (string m_designer)
        {
            try
            {
                designer=m_designer;
                GetSchemaInfo(m_dataConn);
                SetProviderDefaults(designer);
                if(designer.Equals("TABLE"))
				{
                    typeOfDesigner = "TABLE";
                    triggerEventList = new string[4];
                    triggerEventList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT");
                    triggerEventList[1] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE");
                    triggerEventList[2] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE");
                    triggerEventList[3] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_SELECT");
				}
				else
				{   
                    typeOfDesigner = "VIEW";
                    triggerEventList = new string[3];
                    triggerEventList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT");
                    triggerEventList[1] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE");
                    triggerEventList[2] = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE");
				}
                triggerModeList = new string[2];
                triggerModeList[0] = CNLS.loadString("TRIG_VIEW_TRIGGER_MODE_ENABLED");
                triggerModeList[1] = CNLS.loadString("TRIG_VIEW_TRIGGER_MODE_DISABLED");
                // Defaults go through the properties and so land in m_trigger. The event default
                // is the localized insert text, which matches an entry of both event lists.
                this.TriggerMode = CNLS.loadString("TRIG_VIEW_TRIGGER_MODE_ENABLED");
                this.TriggerEvent = CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT");                
                // The name is taken last, and every call advances the shared counter even when the
                // name is later changed.
                this.Name = GetDefaultName();    
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(490, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// The designer argument is not used; the body text depends on the designer field set by
        /// SetDefaults.
        /// </summary>
        public void SetProviderDefaults (string designer)
        {
            m_trigger.SetTriggerText(DefaultBodyText());
        }

        /// <summary>
        /// Builds the starter body from localized text. The table designer gets a WHEN clause and
        /// the view designer does not. For a table the result is "WHEN( " + DEFAULT0 + " )\n" +
        /// DEFAULT1 + ";"; for a view it is just DEFAULT1 + ";". If designer is still null, Equals
        /// throws, the catch traces it, and the method returns the empty string.
        /// </summary>
        private string DefaultBodyText()
        {
            string defaultBody = "";
            try
            {
				if(designer.Equals("TABLE"))
				{
					defaultBody = "WHEN( ";
					defaultBody = defaultBody  + CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT0") + " )\n" ;
				}
				defaultBody = defaultBody + CNLS.loadString("TRIG_VIEW_TRIGGER_TEXT_DEFAULT1") + ";" ;
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(489, 1, ex.StackTrace);
            }
            return defaultBody;
        }

        /// <summary>
        /// Pre-increment means the first trigger gets suffix 1, the second 2, and so on. The
        /// localized base text plus the number is then passed through the identifier formatter.
        /// </summary>
        private string GetDefaultName()
        {
            return SQLIdentifierFormatter.FormatUserIdentifier(CNLS.loadString("TRIG_VIEW_TRIGGER_DEFAULT_NAME") + (++iCount));
        }
		
		#endregion

        #region Properties..
        
        /// <summary>
        /// Hidden from the grid; the setter casts, so assigning an ITrigger that is not a Trigger
        /// throws InvalidCastException.
        /// </summary>
        [Browsable(false)]
        public override ITrigger ContainedObject
        {
            get
            {
                return m_trigger;
            }
            set
            {
                m_trigger = (Trigger)value;
            }
        }

        
        /// <summary>
        /// The getter formats the stored name on every read, while the setter stores the value
        /// exactly as given.
        /// </summary>
        [DisplayName("TRIG_VIEW_TRIGGER_NAME")]
		[Description("TRIG_VIEW_TRIGGER_NAME_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[Editor(typeof(string), typeof(string))]
        public override string Name
        {
            get
            {
                return SQLIdentifierFormatter.FormatUserIdentifier(m_trigger.Name);
            }
            set
            {
                m_trigger.Name = value;
            }
        }

		/// <summary>
		/// The schema value is stored on the trigger as given; the ListBox built by GetSchemaInfo
		/// is what QueryListBox offers when asked for the schema name.
		/// </summary>
		[DisplayName("TRIG_VIEW_OWNER_NAME")]
		[Description("TRIG_VIEW_OWNER_NAME_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        public override string SchemaName
        {
            get
            {
                return m_trigger.SchemaName;
            }
            set
            {
                m_trigger.SchemaName = value;
            }
        }
		
		/// <summary>
		/// Hidden from the grid, and registered as a fixed entry by both Create and Alter.
		/// </summary>
		[Browsable(false)]
		[DisplayName("TRIG_VIEW_TRIGGER_TIME")]
		[Description("TRIG_VIEW_TRIGGER_TIME_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[TypeConverter(typeof(PropertyList))]
		public override string TriggerTime
        {
            get
            {
                return m_trigger.GetTriggerTime();
            }
            set
            {
                m_trigger.SetTriggerTime(value);
            }
        }
		
		/// <summary>
		/// Holds the localized event text. EnableDisableProperties and the reference helpers
		/// compare the trimmed value against the trimmed localized insert, update, delete and
		/// select strings, so any other text unlocks no reference field.
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_EVENT")]
		[Description("TRIG_VIEW_TRIGGER_EVENT_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[TypeConverter(typeof(PropertyList))]
		public override string TriggerEvent
        {
            get
            {
                return m_trigger.GetEvent();
            }
            set
            {
                m_trigger.SetEvent(value);
            }
        }

		/// <summary>
		/// Hidden; EnableDisableProperties makes its command editable, and
		/// EnableDisable_EachRowReferences forces it to the each-row text and locks it.
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_FREQUENCY")]
		[Description("TRIG_VIEW_TRIGGER_FREQUENCY_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[Browsable(false)]
		[TypeConverter(typeof(PropertyList))]
        public override string TriggerFrequency
        {
            get
            {
                return m_trigger.GetTriggerFrequency();
            }
            set
            {
                m_trigger.SetTriggerFrequency(value);
            }
        }

		/// <summary>
		/// The choices come from triggerModeList, which SetDefaults fills with the enabled and
		/// disabled texts, enabled being the default.
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_MODE")]
		[Description("TRIG_VIEW_TRIGGER_MODE_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[TypeConverter(typeof(PropertyList))]
        public override string TriggerMode
        {
            get
            {
                return m_trigger.GetTriggerMode();
            }
            set
            {
                m_trigger.SetTriggerMode(value);
            }
        }

		[DisplayName("TRIG_VIEW_TRIGGER_COMMENT")]
		[Description("TRIG_VIEW_TRIGGER_COMMENT_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[Browsable(false)]
		[Editor(typeof(string), typeof(string))]
		public override string Comment
        {
            get
            {
                return m_trigger.Comment;
            }
            set
            {
                m_trigger.Comment = value;
            }
        }

		/// <summary>
		/// Editable only for delete or update events when the trigger is not being altered;
		/// EnableDisableProperties resets it to "" whenever its command ends up read-only.
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_OLD_ROW")]
		[Description("TRIG_VIEW_TRIGGER_OLD_ROW_DESC")]
		[Category("TRIG_VIEW_REFERENCE")]
		[Editor(typeof(string), typeof(string))]
        public override string OldRowRef
        {
            get
            {
                return m_trigger.GetOldRow();
            }
            set
            {
                m_trigger.SetOldRow(value);
            }
        }

		/// <summary>
		/// Editable for insert, select and update events when the trigger is not being altered;
		/// otherwise EnableDisableProperties resets it to "".
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_NEW_ROW")]
		[Description("TRIG_VIEW_TRIGGER_NEW_ROW_DESC")]
		[Category("TRIG_VIEW_REFERENCE")]
		[Editor(typeof(string), typeof(string))]
        public override string NewRowRef
        {
            get
            {
                return m_trigger.GetNewRow();
            }
            set
            {
                m_trigger.SetNewRow(value);
            }
        }
		
		/// <summary>
		/// Hidden, and EnableDisableProperties always sets its command to read-only; only
		/// EnableDisable_RowAndTableReferences unlocks it, for delete and update.
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_OLD_TABLE")]
		[Description("TRIG_VIEW_TRIGGER_OLD_TABLE_DESC")]
		[Category("TRIG_VIEW_REFERENCE")]
		[Editor(typeof(string), typeof(string))]
		[Browsable(false)]
        public override string OldTableRef
        {
            get
            {
                return m_trigger.GetOldTable();
            }
            set
            {
                m_trigger.SetOldTable(value);
            }
        }
		
		/// <summary>
		/// Hidden, and kept read-only by EnableDisableProperties; only
		/// EnableDisable_RowAndTableReferences unlocks it, for insert and update.
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_NEW_TABLE")]
		[Description("TRIG_VIEW_TRIGGER_NEW_TABLE_DESC")]
		[Category("TRIG_VIEW_REFERENCE")]
		[Editor(typeof(string), typeof(string))]
		[Browsable(false)]
        public override string NewTableRef
        {
            get
            {
                return m_trigger.GetNewTable();
            }
            set
            {
                m_trigger.SetNewTable(value);
            }
        }

		/// <summary>
		/// Hidden and marked read-only in the grid, but the setter still writes the trigger's
		/// timestamp when code assigns it.
		/// </summary>
		[DisplayName("TRIG_VIEW_TRIGGER_CREATE_TIME")]
		[Description("TRIG_VIEW_TRIGGER_CREATE_TIME_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[Editor(typeof(DateTime), typeof(DateTime))]
		[Browsable(false)]
		[ReadOnly(true)]
        public override DateTime CreationTime
        {
            get
            {
                return m_trigger.CreationTimestamp;
            }
            set
            {
                m_trigger.CreationTimestamp = value;
            }
        }

		[DisplayName("TRIG_VIEW_TRIGGER_DEFINER")]
		[Description("TRIG_VIEW_TRIGGER_DEFINER_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[Editor(typeof(string), typeof(string))]
		[Browsable(false)]
		[ReadOnly(true)]
        public override string Definer
        {
            get
            {
                return m_trigger.GetTriggerDefiner();
            }
            set
            {
                m_trigger.SetTriggerDefiner(value);
            }
        }

		[DisplayName("TRIG_VIEW_TRIGGER_QUALIFIER")]
		[Description("TRIG_VIEW_TRIGGER_QUALIFIER_DESC")]
		[Category("TRIG_VIEW_GENERAL")]
		[Editor(typeof(string), typeof(string))]
		[Browsable(false)]
		[ReadOnly(true)]
        public override string Qualifier
        {
            get
            {
                return m_trigger.GetTriggerQualifier();
            }
            set
            {
                m_trigger.SetTriggerQualifier(value);
            }
        }

        /// <summary>
        /// Set to true only by EnableDisableProperties, for the table designer with an update or
        /// select event; both the Create and Alter setups reset it to false.
        /// </summary>
        [Browsable(false)]
        public override bool ColumnsSectionVisible
        {
            get
            {
                return m_bColundsSectionVisible;
            }
            set
            {
                m_bColundsSectionVisible = value;
            }
        }

        /// <summary>
        /// False after the Create setup and true after the Alter setup, so the body text is
        /// editable only for a new trigger.
        /// </summary>
        [Browsable(false)]
        public override bool SQLEditorReadOnly
        {
            get
            {
                return m_bSQLEditorReadOnly;
            }
            set
            {
                m_bSQLEditorReadOnly = value;
            }
        }

        /// <summary>
        /// The same ListBox instance that QueryListBox returns for the schema name; assigning here
        /// replaces the one GetSchemaInfo built.
        /// </summary>
        [Browsable(false)]
        public override System.Windows.Forms.ListBox SchemaList
        {
            get
            {
                return m_lsbSchemaList;
            }
            set
            {
                m_lsbSchemaList = value;
            }
        }

        [Browsable(false)]
        public override int TriggerSeq
        {
            get
            {
                return m_iTriggerSeq;
            }
            set
            {
                m_iTriggerSeq = value;
            }
        }

        /// <summary>
        /// False for a new trigger and true for one being altered, following the Create and Alter
        /// setups.
        /// </summary>
        [Browsable(false)]
        public override bool NameInGridReadOnly
        {
            get
            {
                return m_bNameInGridReadOnly;
            }
            set
            {
                m_bNameInGridReadOnly = value;
            }
        }

        #endregion

        #region Property Browser..

        /// <summary>
        /// Returns a two-slot row: the formatted name, then the event text. If reading either one
        /// throws, the remaining slots stay null, and the partly filled array is still returned.
        /// </summary>
        public override object[] GetDataForGridRow()
        {
            object[] dataRow = new object[2];
            
            try
            {
                dataRow[0] = this.Name;
                string eventName = "";
                eventName = this.TriggerEvent;
                dataRow[1] = eventName;
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(488, 1, ex.StackTrace);
            }
            return dataRow;
        }

        /// <summary>
        /// Matches the requested name against localized display texts: the schema name gets the
        /// ListBox, mode and event get their string arrays, and anything else gets null. A null
        /// whichProp throws inside the try and also ends in null. Before SetDefaults runs, the
        /// lists themselves are null.
        /// </summary>
        public override Object QueryListBox(string whichProp)
        {
            Object[] retValues = null;
            try
            {
                if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_SCHEMA_NAME")))
                    return this.m_lsbSchemaList;
                if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_MODE")))
                    return triggerModeList;
                if (whichProp.Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT")))
                    return triggerEventList;
                return null;
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(487, 1, ex.StackTrace);
            }
            return retValues;
        }

        #endregion

        #region Enable/Disable Methods..
        
        /// <summary>
        /// Must run before EnableDisableProperties, because that method indexes PropertyCommands
        /// entries which only Create or Alter registers; a null ActionFlag throws here and is
        /// traced.
        /// </summary>
        public override void EnableDisableProperties_Initialize()
        {
            try
            {
                // The flag is compared as the enum member's name string. A flag matching neither
                // ACTION_FLAG.MODIFIED nor ACTION_FLAG.NEW adds no property commands at all, and
                // later indexing of PropertyCommands by name would then fail inside the callers'
                // catch blocks.
                if (m_trigger.ActionFlag.Equals(Trigger.ACTION_FLAG.MODIFIED.ToString()))
                {
#pragma warning disable 162
                    EnableDisableProperties_Alter();
#pragma warning restore 162
                }
                else if (m_trigger.ActionFlag.Equals(Trigger.ACTION_FLAG.NEW.ToString()))
                {
                    EnableDisableProperties_Create();
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(486, 1, ex.StackTrace);
            }
        }
		#pragma warning disable 162
        /// <summary>
        /// Re-run after the event changes. It locks all four references, makes frequency editable,
        /// and then unlocks row references by event. For example, UPDATE on a table shows the
        /// columns section and leaves both row references editable. DELETE unlocks only OldRowRef,
        /// so NewRowRef is reset to "". A null event leaves both row references locked, and both
        /// are cleared.
        /// </summary>
        public override void EnableDisableProperties()
        {
            try
            {
                // Everything below runs only when the flag is not ACTION_FLAG.MODIFIED. For a
                // modified trigger the reference fields keep the read-only state set by
                // EnableDisableProperties_Alter.
                if(!m_trigger.ActionFlag.Equals(Trigger.ACTION_FLAG.MODIFIED.ToString()))
                {
                    this.PropertyCommands["OldRowRef"].ReadOnly = true;
                    this.PropertyCommands["NewRowRef"].ReadOnly = true;
                    this.PropertyCommands["OldTableRef"].ReadOnly = true;
                    this.PropertyCommands["NewTableRef"].ReadOnly = true;
					this.PropertyCommands["TriggerFrequency"].ReadOnly = false;
                    // The columns section needs a non-null update or select event and the table
                    // designer; with a null designer, Equals throws here and every later step is
                    // skipped.
                    if ((this.TriggerEvent != null)
                        && (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim())
                            || this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_SELECT").Trim()))
                        && designer.Equals("TABLE"))
                    {
                        this.ColumnsSectionVisible = true;
                    }
                    else
                    {
                        this.ColumnsSectionVisible = false;
                    }
                    if (this.TriggerEvent != null)
                    {
                        if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim())
                            || this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_SELECT").Trim()))
                        {
                            this.PropertyCommands["NewRowRef"].ReadOnly = false;
                        }
                        else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE").Trim()))
                        {
                            this.PropertyCommands["OldRowRef"].ReadOnly = false;
                        }
                        else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                        {
                            this.PropertyCommands["OldRowRef"].ReadOnly = false;
                            this.PropertyCommands["NewRowRef"].ReadOnly = false;
                        }
                    }
                    // Row references still locked after the event checks are emptied, so no value
                    // stays behind for an event that cannot use it.
                    if (this.PropertyCommands["NewRowRef"].ReadOnly)
                    {
                        this.NewRowRef = "";
                    }
                    if (this.PropertyCommands["OldRowRef"].ReadOnly)
                    {
                        this.OldRowRef = "";
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(485, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Forces frequency to the trimmed each-row text and locks it, then unlocks only the row
        /// references matching the event. It never locks anything itself, and a select event
        /// unlocks nothing here.
        /// </summary>
        private void EnableDisable_EachRowReferences()
        {
            try
            {
                this.TriggerFrequency = CNLS.loadString("TRIG_VIEW_TRIGGER_FREQUENCY_EACHROW").Trim();
                this.PropertyCommands["TriggerFrequency"].ReadOnly = true;
                if (this.TriggerEvent != null)
                {
                    if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim()))
                    {
                        this.PropertyCommands["NewRowRef"].ReadOnly = false;
                    }
                    else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE").Trim()))
                    {
                        this.PropertyCommands["OldRowRef"].ReadOnly = false;
                    }
                    else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                    {
                        this.PropertyCommands["OldRowRef"].ReadOnly = false;
                        this.PropertyCommands["NewRowRef"].ReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(484, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlocks row and table references in pairs: insert gets the new pair, delete the old
        /// pair, and update both pairs. Select and unknown events leave everything as it was.
        /// </summary>
        private void EnableDisable_RowAndTableReferences()
        {
            try
            {
                if (this.TriggerEvent != null)
                {
                    if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim()))
                    {
                        this.PropertyCommands["NewRowRef"].ReadOnly = false;
                        this.PropertyCommands["NewTableRef"].ReadOnly = false;
                    }
                    else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE").Trim()))
                    {
                        this.PropertyCommands["OldRowRef"].ReadOnly = false;
                        this.PropertyCommands["OldTableRef"].ReadOnly = false;
                    }
                    else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                    {
                        this.PropertyCommands["NewRowRef"].ReadOnly = false;
                        this.PropertyCommands["NewTableRef"].ReadOnly = false;
                        this.PropertyCommands["OldRowRef"].ReadOnly = false;
                        this.PropertyCommands["OldTableRef"].ReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(483, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Same event-to-row-reference mapping as in EnableDisableProperties, including select
        /// unlocking NewRowRef, but without first locking the references or clearing them
        /// afterwards.
        /// </summary>
        private void EnableDisable_RowReferences()
        {
            try
            {
                if (this.TriggerEvent != null)
                {
                    if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_INSERT").Trim())
                        || this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_SELECT").Trim()))
                    {
                        this.PropertyCommands["NewRowRef"].ReadOnly = false;
                    }
                    else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_DELETE").Trim()))
                    {
                        this.PropertyCommands["OldRowRef"].ReadOnly = false;
                    }
                    else if (this.TriggerEvent.Trim().Equals(CNLS.loadString("TRIG_VIEW_TRIGGER_EVENT_UPDATE").Trim()))
                    {
                        this.PropertyCommands["OldRowRef"].ReadOnly = false;
                        this.PropertyCommands["NewRowRef"].ReadOnly = false;
                    }
                }
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(482, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets up a new trigger: editor, grid name and columns flags first, then one command per
        /// grid property. The registered names must match the property names exactly, because
        /// EnableDisableProperties and the helpers look them up by those strings.
        /// </summary>
        public override void EnableDisableProperties_Create()
        {
            try
            {
                SQLEditorReadOnly = false;
                ColumnsSectionVisible = false;
                NameInGridReadOnly = false;
                this.PropertyCommands.Add(new PropertyCommand("Name", true, false));
                this.PropertyCommands.Add(new PropertyCommand("SchemaName", true, false));
                this.PropertyCommands.Add(new PropertyCommand("TriggerTime", false, true));
                this.PropertyCommands.Add(new PropertyCommand("TriggerEvent", true, false));
                this.PropertyCommands.Add(new PropertyCommand("TriggerFrequency", false, true));
                this.PropertyCommands.Add(new PropertyCommand("TriggerMode", true, false));
                this.PropertyCommands.Add(new PropertyCommand("OldRowRef", true, false));
                this.PropertyCommands.Add(new PropertyCommand("NewRowRef", true, false));
                this.PropertyCommands.Add(new PropertyCommand("OldTableRef", false, true));
                this.PropertyCommands.Add(new PropertyCommand("NewTableRef", false, true));
                this.PropertyCommands.Add(new PropertyCommand("CreationTime", false, true));
                this.PropertyCommands.Add(new PropertyCommand("Definer", false, true));
                this.PropertyCommands.Add(new PropertyCommand("Qualifier", false, true));
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(481, 1, ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets up an existing trigger: the body editor and grid name become read-only, and the
        /// same thirteen property names are registered with different flags. The four reference
        /// entries are registered here too, so later lookups by name still find them.
        /// </summary>
        public override void EnableDisableProperties_Alter()
        {
            try
            {
                SQLEditorReadOnly = true;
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
                this.PropertyCommands.Add(new PropertyCommand("OldRowRef", false, true));
                this.PropertyCommands.Add(new PropertyCommand("NewRowRef", false, true));
                this.PropertyCommands.Add(new PropertyCommand("OldTableRef", false, true));
                this.PropertyCommands.Add(new PropertyCommand("NewTableRef", false, true));
            }
            catch (Exception ex)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Provider).TraceError, ex.StackTrace);
                VsaiDB2Trace.FncData(480, 1, ex.StackTrace);
            }
        }
		#pragma warning restore 162
        #endregion
    }
}
