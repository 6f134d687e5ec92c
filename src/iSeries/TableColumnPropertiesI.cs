/*
 * Supplies DB2 for i defaults and choice lists for a table column's property grid. New columns
 * start as nullable VARCHAR with the default length. QueryListBox maps a localized property name
 * to what the grid shows for it: equivalent types for a computed column, sorted supported types
 * for a new column, size units, or a text editor for the formula. Any other name goes to
 * CheckWithTheSubClass, which returns null here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using IBM.Data.Tools.Utilities.Common;
using System.Windows.Forms;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.GUI.Widgets;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    public class TableColumnPropertiesI : TableColumnPropertiesDB2
    {
        public string[] dtypes = IBM.Data.Tools.db2vcmui.nongui.DataTypeNames.Types;

        //=================================================================
        // Constructor
        //=================================================================

        public TableColumnPropertiesI(IBM.Data.Tools.Provider.Common.VSConnection vsConn)
            : base(vsConn) { }


        //=================================================================
        // Set default values of the properties
        //=================================================================
        protected override void setDefaults()
        {
            DataType = VSDataType.SQL_TYPE_VARCHAR;
            Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
            AllowNulls = true;
        }

        /// <summary>
        /// Browsable(false) keeps the formula out of the grid's property list, although
        /// QueryListBox still supplies an editor for it.
        /// </summary>
        [Category("TABCOLS_WGT_COMPUTED_COL_SPEC")]
        [DisplayName("TABCOLS_WGT_FORMULA")]
        [EditorAttribute(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(false)]
        [Description("TABCOLS_WGT_FORMULA_Desc")]
        public override string Formula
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

        //=================================================================
        //Query a list of possible values of some property
        // whichProp :  Name of the property we want to populate the list
        //=================================================================
        public override object QueryListBox(string whichProp)
        {
            ListBox lTemp = new ListBox();

            if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_DATA_TYPE")))
            {
                // ActionFlag is compared to COMPUTED_COLUMN ignoring case, but to NEW below with
                // case.
                if (string.Compare(m_col.ActionFlag, IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.COMPUTED_COLUMN.ToString(), true) == 0)
                {
                    string[] tmp = null;

                    if (base.VsConnInst != null)
                    {
                        // Offers the types the connection treats as equivalent to the current one;
                        // with no connection or no equivalents, the list holds only the current
                        // data type.
                        tmp = base.VsConnInst.GetEquivalentTypes(this.DataType);

                        if (tmp != null && tmp.Length != 0)
                        {
                            lTemp.Items.AddRange(tmp);
                            return lTemp;
                        }
                    }

                    lTemp.Items.AddRange(new object[] { this.DataType });
                    return lTemp;
                }
                else if (string.Compare(m_col.ActionFlag, IBM.Data.Tools.IBMObjects.ServerCore.ACTION_FLAG.NEW.ToString(), false) == 0)
                {
                    // Other action flags fall through to CheckWithTheSubClass and get null.
                    List<string> dt = vsConnInst.GetSupportedDataTypes();
                    dt.Sort();
                    lTemp.Items.AddRange(dt.ToArray());  

                    return lTemp;
                }
            }
            else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_UNITS")))
            {
                // The units choice is returned as a plain string array rather than a ListBox.
                string[] mult = { CNLS.loadString("BYTES"), CNLS.loadString("MEGA_BYTES"), CNLS.loadString("GIGA_BYTES") };
                return mult;
            }
            else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_FORMULA")))
            {
                TextEditorWidget edit = new TextEditorWidget();
                edit.ContainedProperties = this;

                return edit;
            }
            
            return CheckWithTheSubClass(whichProp);
        }

        /// <summary>
        /// Deal with property not handled by the base class
        /// </summary>
        protected override object CheckWithTheSubClass(String whichProp)
        {
            // There are no further properties, so unmatched names yield null.
            return null;
        }
    }
}
