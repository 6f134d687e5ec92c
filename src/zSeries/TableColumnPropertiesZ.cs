/*
 * Adapts the DB2 column property grid for zSeries connections. It keeps the base class's
 * forwarding of every property to the wrapped Column but hides Formula from the grid. It also
 * replaces QueryListBox so that a modified column's type list comes from the connection's
 * equivalent types whenever a connection exists, without the base class's EditableTypes check.
 * Unmatched property names still reach the CheckWithTheSubClass hook, which returns null here.
 */
using System;
using System.Collections.Generic;
using IBM.Data.Tools;
using IBM.Data.Tools.Provider;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using System.ComponentModel;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.DB2;
using System.Drawing.Design;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.GUI.Widgets;
using IBM.Data.Tools.db2vcmui.nongui;
using System.Windows.Forms;
using EnvDTE;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    public class TableColumnPropertiesZ: TableColumnPropertiesDB2
    {
        /// <summary>
        /// Field initializers run before the base constructor, so this is already set when
        /// setDefaults is called from there.
        /// </summary>
        public string[] dtypes = ZSeriesDataTypes.Names;

        public TableColumnPropertiesZ(VSConnection vsConn) : base(vsConn)
        {
        }

        /// <summary>
        /// Runs from the base constructor before this class's constructor body. It sets the same
        /// VARCHAR type, default length and nullability as the base version.
        /// </summary>
        protected override void setDefaults()
        {
            this.DataType = VSDataType.SQL_TYPE_VARCHAR;
            Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
            this.AllowNulls = true;
        }     
        /// <summary>
        /// Browsable(false) keeps Formula out of the grid, but the getter and setter still use
        /// m_col.Formula, and QueryListBox still answers the formula display name.
        /// </summary>
        [Editor(typeof(Property.PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("TABCOLS_WGT_COMPUTED_COL_SPEC")]
        [DisplayName("TABCOLS_WGT_FORMULA"),
        Description("TABCOLS_WGT_FORMULA_Desc")]
        [Browsable(false)]
        public override String Formula
        {
            get
            {
                return m_col.Formula;
            }
            set
            {
                m_col.Formula = value;
            }
        }
      
        public override object  QueryListBox(string whichProp)
        {
            string[] equivTypes  = null;
            ListBox res = new ListBox();
            if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_DATA_TYPE")))
            {
                if (string.Compare(m_col.ActionFlag, ServerCore.ACTION_FLAG.MODIFIED.ToString(), true) == 0)
                {
                    // Only a null connection is checked here, so EditableTypes support is not
                    // required before asking for equivalent types.
                    if (VsConnInst != null)
                    {
                        equivTypes = VsConnInst.GetEquivalentTypes(this.DataType);
                    }
                    if ((equivTypes != null) && (equivTypes.Length > 0))
                    {
                        res.Items.AddRange(equivTypes);
                        return res;
                    }
                    res.Items.AddRange(new object[] { this.DataType });
                    return res;
                }
                // As in the base class, a flag matching neither value falls through to
                // CheckWithTheSubClass.
                if (string.Compare(m_col.ActionFlag, ServerCore.ACTION_FLAG.NEW.ToString(), false) == 0)
                {
                    List<string> dTypes = vsConnInst.GetSupportedDataTypes();
                    dTypes.Sort();
                    res.Items.AddRange(dTypes.ToArray());
                    return res;
                }
            }
            else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_UNITS")))
            {
                 return new string[] { CNLS.loadString("BYTES"), CNLS.loadString("MEGA_BYTES"), CNLS.loadString("GIGA_BYTES") };
            }
            else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_FORMULA")))
            {
                TextEditorWidget ew = new TextEditorWidget();
                ew.ContainedProperties = this;
                return ew;
            }
            return CheckWithTheSubClass(whichProp);
        }

        protected override object CheckWithTheSubClass(string whichProp)
        {
            return null;
        }

    }
}
