using System;
using System.Windows.Forms;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Property
{
    /// <summary>
    /// The sheet of a trigger in the trigger designer. The designer calls SetDefaults for a new
    /// trigger, EnableDisableProperties_Initialize to register the commands of a created or altered
    /// trigger, and EnableDisableProperties after each change, to open and close the references
    /// that the trigger's time, event, frequency and mode allow.
    /// </summary>
    public abstract class TriggerProperties : UIPropertyClass
    {
        public abstract ITrigger ContainedObject { get; set; }
        public abstract string Name { get; set; }
        public abstract string SchemaName { get; set; }
        public abstract string TriggerTime { get; set; }
        public abstract string TriggerEvent { get; set; }
        public abstract string TriggerFrequency { get; set; }
        public abstract string TriggerMode { get; set; }
        public abstract string Comment { get; set; }
        public abstract string OldRowRef { get; set; }
        public abstract string NewRowRef { get; set; }
        public abstract string OldTableRef { get; set; }
        public abstract string NewTableRef { get; set; }
        public abstract DateTime CreationTime { get; set; }
        public abstract string Definer { get; set; }
        public abstract string Qualifier { get; set; }
        public abstract bool ColumnsSectionVisible { get; set; }
        public abstract bool SQLEditorReadOnly { get; set; }
        public abstract ListBox SchemaList { get; set; }
        public abstract int TriggerSeq { get; set; }
        public abstract bool NameInGridReadOnly { get; set; }

        /// <summary>Sets up a new trigger for the designer ("TABLE", "VIEW", ...).</summary>
        public abstract void SetDefaults(string designer);

        /// <summary>The cells of the trigger's row in the designer's list of triggers.</summary>
        public abstract object[] GetDataForGridRow();

        public abstract void EnableDisableProperties_Initialize();

        public abstract void EnableDisableProperties();

        public abstract void EnableDisableProperties_Create();

        /// <summary>The commands of a trigger being altered; a sheet without its own changes none.</summary>
        public virtual void EnableDisableProperties_Alter()
        {
        }
    }
}
