/*
 * Exposes one DB2 table column to a property grid: each property forwards to the wrapped Column,
 * formatting identifiers on read and storing raw values on write. The constructor builds an empty
 * Column and then calls the overridable setDefaults, which writes through the DataType, Length and
 * AllowNulls properties, so the Column must exist first. QueryListBox picks the drop-down or
 * editor for a property by its localized display name and passes unmatched names to the
 * CheckWithTheSubClass hook. AddPropertyCommands registers a PropertyCommand for each property by
 * its code name.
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
using System.Drawing.Design;
using System.Collections;
using IBM.Data.Tools.DataType.Common;
using System.Windows.Forms;
using IBM.Data.Tools.GUI.Widgets;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// This is a property grid adapter over a Column. Nearly every property reads or writes
    /// m_col directly, so m_col must never be null.
    /// </summary>
    public class TableColumnPropertiesDB2 : TableColumnProperties
    {
        /// <summary>
        /// The ContainedObject setter replaces this wholesale, after which every property reads and
        /// writes the new column.
        /// </summary>
        protected Column m_col;

        /// <summary>
        /// These lists are not assigned in this class, so each stays null until a caller sets it.
        /// </summary>
        public ArrayList compatibleDTypes_Int;
        public ArrayList compatibleDTypes_Decimal;
        public ArrayList compatibleDTypes_Float;
        public ArrayList compatibleDTypes_Char;
        public ArrayList compatibleDTypes_Graphic;
        public ArrayList compatibleDTypes_Binary;
        public ArrayList compatibleDTypes_Date;

        public TableColumnPropertiesDB2(VSConnection vsConn)
            :base(vsConn)
        {
            // Must be created before setDefaults, because its property setters write into m_col.
            m_col = new Column();
            // This is a virtual call, so a subclass override runs here, before the subclass
            // constructor body.
            setDefaults();
            // Runs after the defaults, so a new column always starts with an empty name whatever
            // setDefaults did.
            m_col.Name = "";
        }

        protected virtual void setDefaults()
        {
            // Goes through the properties rather than m_col, so any subclass override of DataType,
            // Length or AllowNulls also applies to the defaults.
            this.DataType = VSDataType.SQL_TYPE_VARCHAR;
            Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
            this.AllowNulls = true;
        }

        /// <summary>
        /// Static, so it is shared by every instance and never reset; generated names keep counting
        /// up across all columns.
        /// </summary>
        static int columnId = 0;
        [Browsable(false)]
        private string GetDefaultName()
        {
            // Incrementing before use makes the first suffix 1. The first call returns the
            // localized DEFAULT_COL_NAME text followed by 1, and the next call the same text
            // followed by 2.
            columnId++;
            return CNLS.loadString("DEFAULT_COL_NAME") + columnId;
        }

        /// <summary>
        /// A value assigned here must be a Column, or the cast throws InvalidCastException.
        /// </summary>
        [Browsable(false)]
        public override IColumn ContainedObject
        {
            get
            {
                return m_col;
            }
            set
            {
                m_col = (Column)value;
            }
        }


        [Editor(typeof(System.String), typeof(System.String))]
        [DisplayName("TABCOLS_WGT_COLUMN_NAME")]
        [Category("TABCOLS_WGT_GENERAL")]
        [Description("TABCOLS_WGT_COLUMN_NAME_Desc")]       
        public override string Name
        {
            get
            {
                // Reads go through FormatUserIdentifier while the setter stores the raw value, so
                // the text read back can differ from the text written.
                return SQLIdentifierFormatter.FormatUserIdentifier(m_col.Name);
            }
            set
            {
                m_col.Name = value;
            }
        }

        [Category("TABCOLS_WGT_GENERAL")]
        [Description("TABCOLS_WGT_DATA_TYPE_Desc")]
        [DisplayName("TABCOLS_WGT_DATA_TYPE")]
        [Editor(typeof(IBM.Data.Tools.Property.PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]        
        public override string DataType
        {
            get
            {
                // Without a type name the grid shows an empty string.
                if (m_col.TypeName == null) return "";
                return SQLIdentifierFormatter.FormatUserIdentifier((m_col.TypeName));
            }
            set
            {
                m_col.TypeName = value;
            }
        }

        [Category("TABCOLS_WGT_GENERAL")]
        [Description("TABCOLS_WGT_COMMENT_Desc")]
        [DisplayName("TABCOLS_WGT_COMMENT")]
        [Editor(typeof(System.String), typeof(System.String))]
        public override string Comment
        {
            get
            {
                return m_col.Comment;
            }
            set
            {
                m_col.Comment = value;
            }
        }      
       
        [Category("TABCOLS_WGT_GENERAL")]
        [DisplayName("TABCOLS_WGT_ALLOW_NULLS")]
        [TypeConverter(typeof(System.Boolean))]
        [Description("TABCOLS_WGT_ALLOW_NULLS_Desc")]
        public override bool AllowNulls
        {
            get
            {
                // Backed by the column's Nullable flag, which setDefaults sets to true for every
                // new column.
                return m_col.Nullable;
            }
            set
            {
                m_col.Nullable = value;
            }
        }

        [Category("TABCOLS_WGT_GENERAL")]
        [DisplayName("TABCOLS_WGT_PKEY"),
        Description("TABCOLS_WGT_PKEY_Desc")]
        [TypeConverter(typeof(System.Boolean))]
        public override bool IsPrimaryKey
        {
            get
            {
                // Primary-key state is held behind the Column's own methods rather than a field.
                return m_col.IsPrimaryKey();
            }
            set
            {
                m_col.SetPrimaryKey(value);
            }
        }

        [Category("TABCOLS_WGT_GENERAL")]
        [DisplayName("TABCOLS_WGT_BINARY_DATA")]
        [TypeConverter(typeof(System.Boolean))]
        [Description("TABCOLS_WGT_BINARY_DATA_Desc")]
        public override bool IsBinaryData
        {
            get
            {
                return m_col.ForBitData;
            }
            set
            {
                m_col.ForBitData = value;
            }
        }

        [Category("TABCOLS_WGT_IDENTITY_SPEC")]
        [DisplayName("TABCOLS_WGT_IS_PERSISTED"),
        Description("TABCOLS_WGT_IS_PERSISTED_Desc")]
        [TypeConverter(typeof(System.Boolean))]
        public override bool IsPersisted
        {
            get
            {
                // IsPersisted and NumRowsToPersist both drive the column's cache settings: this
                // flag switches the cache, and NumRowsToPersist holds its size.
                return m_col.GetCache();
            }
            set
            {
                m_col.SetCache(value);
            }
        }

        [Category("TABCOLS_WGT_IDENTITY_SPEC")]
        [DisplayName("TABCOLS_WGT_IS_IDENTITY"),
        Description("TABCOLS_WGT_IS_IDENTITY_Desc")]
        [TypeConverter(typeof(System.Boolean))]
        public override bool IsIdentity
        {
            get
            {
                return m_col.GetIdentityValue();
            }
            set
            {
                m_col.SetIdentityValue(value);
            }
        }

        [Category("TABCOLS_WGT_GENERAL")]
        [DisplayName("TABCOLS_WGT_DATATYPE_SCHEMA")]
        [Editor(typeof(System.String),typeof(System.String))]
        [Description("TABCOLS_WGT_DATATYPE_SCHEMA_Desc")]
        public override string DataTypeSchema
        {
            get
            {
                // Unlike DataType there is no null check here, so a null schema is passed straight
                // to FormatUserIdentifier.
                return SQLIdentifierFormatter.FormatUserIdentifier( m_col.DataTypeSchema);
            }
            set
            {
                m_col.DataTypeSchema = value;
            }
        }



        /// <summary>
        /// Length and Precision both map to the column's Length, which holds a DECIMAL's precision.
        /// </summary>
        [Category("TABCOLS_WGT_GENERAL")]
        [DisplayName("TABCOLS_WGT_LENGTH")]
        [Editor(typeof(System.Int32), typeof(System.Int32))]
        [Description("TABCOLS_WGT_LENGTH_Desc")]
        public override int Length
        {
            get
            {
                return m_col.Length;
            }
            set
            {
                m_col.Length = value;
            }
        }

        [Category("TABCOLS_WGT_GENERAL")]
        [DisplayName("TABCOLS_WGT_PRECISION"),
        Editor(typeof(System.Int32), typeof(System.Int32))]
        [Description("TABCOLS_WGT_PRECISION_Desc")]
        public override int Precision
        {
            get
            {
                // Shares storage with Length. Setting Precision to 10 and then reading Length
                // gives 10.
                return m_col.Length;
            }
            set
            {
                m_col.Length = value;
            }
        }

        [Category("TABCOLS_WGT_GENERAL")]
        [DisplayName("TABCOLS_WGT_SCALE")]
        [Editor(typeof(System.Int32), typeof(System.Int32))]
        [Description("TABCOLS_WGT_SCALE_Desc")]
        public override int Scale
        {
            get
            {
                return m_col.Scale;
            }
            set
            {
                m_col.Scale = value;
            }
        }

        [Category("TABCOLS_WGT_IDENTITY_SPEC")]
        [Description("TABCOLS_WGT_NUM_TO_PERSIST_Desc"),
        DisplayName("TABCOLS_WGT_NUM_TO_PERSIST"),
        Editor(typeof(System.Int32), typeof(System.Int32))]        
        public override int NumRowsToPersist
        {
            get
            {
                return m_col.GetCacheSize();
            }
            set
            {
                m_col.SetCacheSize(value);
            }
        }

        [DisplayName("TABCOLS_WGT_FORMULA"),
        Description("TABCOLS_WGT_FORMULA_Desc")]
        [Editor(typeof(IBM.Data.Tools.Property.PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("TABCOLS_WGT_COMPUTED_COL_SPEC")]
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
                
        [Editor(typeof(System.String), typeof(System.String))]
        [DisplayName("TABCOLS_WGT_DEFAULT_VALUE")]
        [Category("TABCOLS_WGT_COMPUTED_COL_SPEC")]
        [Description("TABCOLS_WGT_DEFAULT_VALUE_Desc")]        
        public override string DefaultValue
        {
            get
            {
                // The default value is stored as the DDL spells it.
                return m_col.DefaultValue;               
            }
            set
            {
                m_col.DefaultValue = value;
            }
        }

        [Category("TABCOLS_WGT_IDENTITY_SPEC")]
        [Description("TABCOLS_WGT_IDENTITY_INCREMENT_Desc")]
        [DisplayName("TABCOLS_WGT_IDENTITY_INCREMENT"),
        Editor(typeof(int),typeof(int))]
        public override int IdentityIncrement
        {
            get
            {
                // The increment is cast to int to fit the grid's int editor.
                return (int)m_col.GetIncrement();
            }
            set
            {
                m_col.SetIncrement(value);
            }
        

        }

        [Category("TABCOLS_WGT_IDENTITY_SPEC")]
        [DisplayName("TABCOLS_WGT_IDENTITY_SEED"),
        Editor(typeof(int), typeof(int))]
        [Description("TABCOLS_WGT_IDENTITY_SEED_Desc")]
        public override int IdentitySeed
        {
            get
            {
                // The start value is cast to int, as for IdentityIncrement.
                return (int)m_col.GetStartWith();
            }
            set
            {
                m_col.SetStartWith(value);
            }

        }
        [Category("TABCOLS_WGT_GENERAL"),
        DisplayName("TABCOLS_WGT_UNITS"),
        Description("TABCOLS_WGT_UNITS_Desc"),
        TypeConverter(typeof(IBM.Data.Tools.Property.PropertyList))]
        public override string Units
        {
            get
            {
                return m_col.Units;
            }
            set
            {
                m_col.Units = value;
            }
        }

        /// <summary>
        /// Matches whichProp against the localized display names, not the property names. It
        /// returns a ListBox for the data type, a string array for units, a TextEditorWidget for
        /// the formula, and otherwise whatever the hook returns, so callers must handle each result
        /// type.
        /// </summary>
        public override object  QueryListBox(string whichProp)
        {
            // Stays null unless the connection supports editable types; in that case the code
            // falls back to the single current type below.
            string[] equivTypes  = null;
            ListBox res = new ListBox();
            if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_DATA_TYPE")))
            {
                // MODIFIED is matched case-insensitively. An existing column may only switch to
                // types the connection reports as equivalent to its current one.
                if (string.Compare(m_col.ActionFlag, ServerCore.ACTION_FLAG.MODIFIED.ToString(), true) == 0)
                {
                    if ((VsConnInst != null) &&
                       (VsConnInst.IsFeatureSupported(Common.ProviderFeature.EditableTypes)))
                    {
                        equivTypes = VsConnInst.GetEquivalentTypes(this.DataType);
                    }
                    if ((equivTypes != null) && (equivTypes.Length > 0))
                    {
                        res.Items.AddRange(equivTypes);
                        return res;
                    }
                    // This fallback lists only the current type, so the drop-down offers no
                    // change.
                    res.Items.AddRange(new object[] { this.DataType });
                    return res;
                }
                // NEW is compared case-sensitively, unlike MODIFIED above. A null or any other
                // flag matches neither test and falls through to the hook, and the ListBox built
                // above is then discarded.
                if (string.Compare(m_col.ActionFlag, ServerCore.ACTION_FLAG.NEW.ToString(), false) == 0)
                {
                    // A new column may take any type the connection supports, sorted with the
                    // default string comparer.
                    List<string> dTypes = vsConnInst.GetSupportedDataTypes();
                    dTypes.Sort();
                    res.Items.AddRange(dTypes.ToArray());
                    return res;
                }
            }else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_UNITS")))
            {
                 // Returned as a plain string array rather than a ListBox.
                 return new string[] { CNLS.loadString("BYTES") , CNLS.loadString("MEGA_BYTES") , CNLS.loadString("GIGA_BYTES") };
            }else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_FORMULA")))
            {
                TextEditorWidget ew = new TextEditorWidget();
                // Pointing the editor at this object lets it work on this column's properties.
                ew.ContainedProperties = this;
                return ew;
            }
            return CheckWithTheSubClass(whichProp);
        }

        /// <summary>
        /// Hook for subclasses, called with any property name not handled above. Returning null
        /// here means no special editor.
        /// </summary>
        protected virtual object CheckWithTheSubClass(string whichProp)
        {
            return null;
        }
        
        /// <summary>
        /// Registers commands for 18 properties; each string must match a property name exactly. An
        /// exception from any Add is swallowed, which keeps the commands added before it and skips
        /// the rest.
        /// </summary>
        public override void AddPropertyCommands()
        {
            try
            {
                PropertyCommands.Add(new PropertyCommand("Name", true, false));
                PropertyCommands.Add(new PropertyCommand("Length", true, false));
                PropertyCommands.Add(new PropertyCommand("Precision", true, false));
                PropertyCommands.Add(new PropertyCommand("Scale", true, false));
                PropertyCommands.Add(new PropertyCommand("DataType", true, false));
                PropertyCommands.Add(new PropertyCommand("Comment", true, false));
                PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
                PropertyCommands.Add(new PropertyCommand("DataTypeSchema", true, false));
                PropertyCommands.Add(new PropertyCommand("DefaultValue", true, false));
                PropertyCommands.Add(new PropertyCommand("Formula", true, false));
                PropertyCommands.Add(new PropertyCommand("IdentityIncrement", true, false));
                PropertyCommands.Add(new PropertyCommand("IdentitySeed", true, false));
                PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
                PropertyCommands.Add(new PropertyCommand("IsIdentity", true, false));
                PropertyCommands.Add(new PropertyCommand("IsPersisted", true, false));
                PropertyCommands.Add(new PropertyCommand("IsPrimaryKey", true, false));
                PropertyCommands.Add(new PropertyCommand("NumRowsToPersist", true, false));
                PropertyCommands.Add(new PropertyCommand("Units", true, false));
            }
            catch (Exception)
            {
            }
        }

    }

}
