/*
 * Backs a property grid for one column of a table function by wrapping a ProcedureParam. The data
 * type, length, precision, scale and units properties read from and write to that wrapped object.
 * QueryListBox supplies the choices for a property, matched by its localized display name. For the
 * data type it offers the connection's supported types, sorted and then filtered by feature
 * support. AddPropertyCommands registers the editable properties.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.DB2;

namespace IBM.Data.Tools.Provider.DB2
{
    public class OLEDBTblFnColumnPropertiesDB2 : OLEDBTblFnColumnProperties
    {
        protected ProcedureParam m_sp;
        public string[] dtypes = IBM.Data.Tools.db2vcmui.nongui.DataTypeNames.Types;

        /// <summary>
        /// Wraps an existing parameter as it is. No defaults are applied, and the base class is
        /// built with its parameterless constructor, so no connection is passed on.
        /// </summary>
        public OLEDBTblFnColumnPropertiesDB2(ProcedureParam param) => m_sp = param;

        public OLEDBTblFnColumnPropertiesDB2(IBM.Data.Tools.Provider.Common.VSConnection vsConn)
            : base(vsConn)
        {
            m_sp = new ProcedureParam();
            // This must follow the assignment of m_sp, because the DataType and Length setters
            // write into m_sp.
            UpdateDataItems();
        }
        /// <summary>
        /// Goes through the overridden properties, so the defaults land in m_sp.TypeName and
        /// m_sp.Length.
        /// </summary>
        private void UpdateDataItems()
        {
                DataType = VSDataType.SQL_TYPE_VARCHAR;
                Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
            }

            [Browsable(false)]
            public override IParameter ContainedObject
            {
                // The grid edits this object in place; the setter accepts only a ProcedureParam and
                // throws InvalidCastException for any other IParameter.
                get { return m_sp; }
                set { m_sp = (ProcedureParam)value; }
            }


            [Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
            [Description("OLEDBCOL_WGT_COL_TYPE_DESC")]
            [DisplayName("SPPARAM_WGT_DATA_TYPE")]
            [Category("SPPARAM_WGT_GENERAL")]
            public override string DataType
            {
                get
                {
                    // A stored name is passed through SQLIdentifierFormatter.FormatUserIdentifier
                    // for display, and a missing one shows as an empty string.
                    if (m_sp.TypeName != null) return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.TypeName);
                    return "";
                }
                // Unlike the getter, this does not check the type name for null.
                set { m_sp.TypeName = value; }
            }
            [Description("OLEDBCOL_WGT_COL_LENGTH_DESC")]
            [DisplayName("SPPARAM_WGT_LENGTH")]
            [Category("SPPARAM_WGT_GENERAL")]
            [System.ComponentModel.Editor(typeof(int), typeof(int))]
            public override int Length
            {
                get { return m_sp.Length; }
                // Precision shares this storage, so setting either one changes both.
                set { m_sp.Length = value; }
            }
            [Description("OLEDBCOL_WGT_COL_PRECISION_DESC")]
            [DisplayName("SPPARAM_WGT_PRECISION")]
            [Category("SPPARAM_WGT_GENERAL")]
            [Editor(typeof(int), typeof(int))]
            public override int Precision
            {
                // Precision is the parameter's Length, which holds a DECIMAL's precision.
                get { return m_sp.Length; }
                set { m_sp.Length = value; }
            }
            [DisplayName("SPPARAM_WGT_SCALE")]
            [Editor(typeof(int), typeof(int))]
            [Category("SPPARAM_WGT_GENERAL")]
            [Description("OLEDBCOL_WGT_COL_SCALE_DESC")]
            public override int Scale
            {
                get { return m_sp.Scale; }
                set { m_sp.Scale = value; }
            }
            [Description("OLEDBCOL_WGT_COL_UNIT_DESC")]
            [DisplayName("SPPARAM_WGT_UNITS")]
            [Category("SPPARAM_WGT_GENERAL")]
            [TypeConverter(typeof(PropertyList))]
            public override string Units
            {
                get { return m_sp.Units; }
                set { m_sp.Units = value; }
            }

            /// <summary>
            /// whichProp is compared with localized strings from CNLS.loadString, so it must be the
            /// display name and not the property name. The data type gets a ListBox, units and mode
            /// get string arrays, and anything else goes to CheckWithTheSubClass.
            /// </summary>
            public override object QueryListBox(string whichProp)
            {
                if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_DATA_TYPE")))
                {
                    ListBox lb = new ListBox();
                    // Without a connection the list is empty, and processColProps also returns
                    // early because VsConnInst is null.
                    List<String> list = vsConnInst != null ? vsConnInst.GetSupportedDataTypes() : new List<String>();
                    // Sorting happens before filtering, so the ListBox shows the remaining types
                    // in sorted order.
                    list.Sort();
                    processColProps(ref list);
                    lb.Items.AddRange(list.ToArray());
                    return lb;
                }
                else if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_UNITS")))
                {
                    string[] results = new string[] { 
                    CNLS.loadString("BYTES"), 
                    CNLS.loadString("MEGA_BYTES"),
                    CNLS.loadString("GIGA_BYTES")};
                    return results;
                }
                else if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_MODE")))
                {
                    string[] results = new string[] { 
                    CNLS.loadString("PARAM_TYPE_IN"), 
                    CNLS.loadString("PARAM_TYPE_OUT"),
                    CNLS.loadString("PARAM_TYPE_IN_OUT")};
                    return results;                
                }
                else
                    return CheckWithTheSubClass(whichProp);
            }

            /// <summary>
            /// Removes each type whose provider feature is unsupported, checking the spelling
            /// without a space before the one with it. Because of the else-if, only one spelling is
            /// removed per feature. For example, {"CHAR","LONG VARCHAR","ROWID"} with LongVarchar
            /// unsupported and RowID supported ends as {"CHAR","ROWID"}.
            /// </summary>
            private void processColProps(ref List<String> dataTypes)
            {
                if (VsConnInst == null)
                    return;
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.LongVarchar))
                {
                    if (dataTypes.Contains("LONGVARCHAR"))
                        dataTypes.Remove("LONGVARCHAR");
                    else if (dataTypes.Contains("LONG VARCHAR"))
                        dataTypes.Remove("LONG VARCHAR");
                }
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.LongVargraphic))
                {
                    if (dataTypes.Contains("LONGVARGRAPHIC"))
                        dataTypes.Remove("LONGVARGRAPHIC");
                    else if (dataTypes.Contains("LONG VARGRAPHIC"))
                        dataTypes.Remove("LONG VARGRAPHIC");
                }
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.Datalink))
                {
                    if (dataTypes.Contains("DATALINK"))
                        dataTypes.Remove("DATALINK");
                }
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.RowID))
                {
                    if (dataTypes.Contains("ROWID"))
                        dataTypes.Remove("ROWID");
                }
            }

            /// <summary>
            /// Returning null means QueryListBox offers no list for any property it does not match
            /// itself.
            /// </summary>
            protected override object CheckWithTheSubClass(string whichProp)
            {
                return null;
            }

        /// <summary>
        /// Registers six commands by property name, then the subclass hook. Any exception is
        /// swallowed, so commands added before a failure stay registered and the call still returns
        /// normally.
        /// </summary>
        public override void AddPropertyCommands()
        {
            try
            {
                base.PropertyCommands.Add(new PropertyCommand("Length", true, false));
                base.PropertyCommands.Add(new PropertyCommand("Precision", true, false));
                base.PropertyCommands.Add(new PropertyCommand("Scale", true, false));
                base.PropertyCommands.Add(new PropertyCommand("DataType", true, false));
                base.PropertyCommands.Add(new PropertyCommand("Comment", true, false));
                base.PropertyCommands.Add(new PropertyCommand("Units", true, false));
                AddSubClassPropertyCommands();
            }catch(Exception)
            {
            }
        }
    }
}
