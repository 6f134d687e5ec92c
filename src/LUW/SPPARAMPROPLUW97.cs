/*
 * Exposes a procedure parameter's array element count, array type and default value as
 * property-grid entries for DB2 LUW. AddSubClassPropertyCommands registers those three names, and
 * QueryDialog handles the array-type button. That button needs a ProcedureLUWv97 to query the
 * catalog for array types and open frmArrayTypes. The procedure is either passed in directly or
 * looked up through the parameter's routine and data connection.
 */
using System;
using IBM.Data.Tools.Property;
using System.Data;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.gui.ArraySupport;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using System.ComponentModel;
using System.Windows.Forms;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
    public class SPParamPropLUW97 : SPParamPropertiesDB2
    {
        private VSConnection m_connection;
        private ProcedureParam m_param;
        private ProcedureLUWv97 m_Procedure;

        /// <summary>
        /// QueryDialog needs the procedure provider to list array types. This constructor is given
        /// it; the other takes it from the connection of the parameter's routine, if it has one.
        /// </summary>
        public SPParamPropLUW97(ProcedureLUWv97 procLuw97)
            : base(procLuw97.VsConnectionInst)
        {
            m_connection = procLuw97.VsConnectionInst;
            m_Procedure = procLuw97;
        }

        /// <summary>
        /// m_Procedure is set only when the parent chain is a Routine under a DataConn with a
        /// connection whose procedures provider is a ProcedureLUWv97; otherwise it stays null.
        /// </summary>
        public SPParamPropLUW97(IBM.Data.Tools.IBMObjects.ProcedureParam param)
            : base(param)
        {
            m_param = param;
            Routine routine = param.Parent as Routine;
            DataConn dataConn = routine != null ? routine.Parent as DataConn : null;
            if (dataConn != null && dataConn.VsConnInst != null)
                m_Procedure = dataConn.VsConnInst.ProceduresFolderProvider as ProcedureLUWv97;
        }

        [Category("SPPARAM_WGT_GENERAL")]
        [DisplayName("SPPARAM_WGT_ARRAY_ELEMENTS")]
        [Description("SPPARAM_WGT_ARRAY_ELEMENTS_Desc")]
        [ReadOnly(true)]
        [Editor(typeof(int), typeof(int))]
        public int ArrayElements
        {
            get
            {
                return m_sp.GetArrayElements();
            }
            set
            {
                m_sp.SetArrayElements(value);
            }
        }
        [Category("SPPARAM_WGT_GENERAL")]
        [ReadOnly(true)]
        [TypeConverter(typeof(IBM.Data.Tools.Property.PropertyButton))]
        [DisplayName("SPPARAM_WGT_ARRAY_TYPE")]
        [Description("SPPARAM_WGT_ARRAY_TYPE_Desc")]
        [Editor(typeof(IBM.Data.Tools.Widgets.PropertyButton), typeof(System.Drawing.Design.UITypeEditor))]
        public string ArrayType
        {
            // Shown formatted with FormatUserIdentifier, while the setter stores the value passed
            // in unchanged.
            get
            {
                return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.GetArrayType());
            }
            set
            {
                m_sp.SetArrayType(value);
            }
        }
        [DisplayName("SP_IDS_DEFAULT_VALUE")]
        [Browsable(true)]
        [Editor(typeof(string),typeof(string))]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("SP_IDS_DEFAULT_VALUE_DESC")]
        public override string DefaultValue
        {
            get
            {
                return m_sp.DefaultValue;
            }
            set
            {
                m_sp.DefaultValue = value;
            }

        }

        /// <summary>
        /// Each name string must match a property declared here, since these commands refer to
        /// properties by name.
        /// </summary>
        protected override void AddSubClassPropertyCommands()
        {
            base.PropertyCommands.Add(new PropertyCommand("ArrayElements", true, false));
            base.PropertyCommands.Add(new PropertyCommand("ArrayType", true, false));
            base.PropertyCommands.Add(new PropertyCommand("DefaultValue", true, false));

        }

        /// <summary>
        /// whichProp is compared with the localized label of the array-type property, so the caller
        /// passes display names, not property names. Any other property returns null, meaning no
        /// dialog.
        /// </summary>
        public override System.Windows.Forms.Form QueryDialog(string whichProp)
        {
            DataTable arrayData = null;

            // Check if the user pressed the array button
            if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_ARRAY_TYPE")))
            {
                // Get arrays from database

                VSCommand cm = this.m_Procedure.GetDbArrayObjectDetails();
                // The table name is set before the dialog is built; frmArrayTypes receives the
                // table under that name.
                arrayData = cm.GetDataTable();
                arrayData.TableName = "ArrayType";
                // Bring up the array dialog if there is data
                if (arrayData == null || arrayData.Rows.Count == 0)
                {
                    // No user-defined array types matched, so a warning is shown and no dialog is
                    // returned.
                    MessageBox.Show(CNLS.loadString("SPPARAM_UDT_ARRAY_WARNING"));
                    return null;
                }

                // Built around the parameter being edited and centered on its parent; the caller
                // shows it.
                Form findDialog = new frmArrayTypes(arrayData, (ProcedureParam)this.ContainedObject);
                findDialog.StartPosition = FormStartPosition.CenterParent;
                return findDialog;
            }
            else                               // Return default if the button pushed is not the array button
                return null;
        }
    }
}
