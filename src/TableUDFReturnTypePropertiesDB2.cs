/*
 * Presents one return column of a DB2 table function in a property grid by wrapping a
 * ProcedureParam. Each browsable property reads and writes a field of that wrapped object, and the
 * identifier-like values pass through SQLIdentifierFormatter on read. The wrapped object comes
 * from a constructor or from ContainedObject. The VSConnection constructor creates a fresh one and
 * resets it to VARCHAR. QueryListBox supplies the choices for the data type and units editors, and
 * trims the connection's type list by the features that connection reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Provider.DB2
{
	public class TableUDFReturnTypePropertiesDB2 : UDFReturnTypeProperties
	{

		/// <summary>
		/// Backing store for every browsable property below. It stays null until a constructor or
		/// the ContainedObject setter assigns it, so any property access before then throws
		/// NullReferenceException.
		/// </summary>
		protected IBM.Data.Tools.IBMObjects.ProcedureParam m_sp=null;
        /// <summary>
        /// Static, so the numbering is shared by every instance in the process rather than kept per
        /// function.
        /// </summary>
        private static int TableFunctionCounter;
        public string[] dtypes = IBM.Data.Tools.db2vcmui.nongui.DataTypeNames.TableUDFReturnTypes;


        /// <summary>
        /// Wraps the caller's object as is, with no reset of its type or length. Edits made through
        /// this wrapper change that same object.
        /// </summary>
        public TableUDFReturnTypePropertiesDB2(IBMObjects.ProcedureParam param)
        {
            this.m_sp = param;
        }
        /// <summary>
        /// The wrapped object gets its type reset to VARCHAR with the default length right away.
        /// DataType's setter writes m_sp.TypeName, so the new object is made first.
        /// </summary>
        public TableUDFReturnTypePropertiesDB2(VSConnection vsConn) : base(vsConn)
        {
            m_sp = new IBM.Data.Tools.IBMObjects.ProcedureParam() ;
            SetDataTypeToDefault();
        }

        /// <summary>
        /// The SortedList indexer looks up by key, so the list must hold keys 0 to 5 in the same
        /// key type as these int literals. A missing key yields null and ToString throws. A
        /// non-numeric value in slots 2 to 4 makes Convert.ToInt32 throw FormatException. DataType
        /// is assigned before the numeric fields, and each assignment goes straight to the wrapped
        /// object.
        /// </summary>
        public void initializeProperties(SortedList lst)
        {
            this.Name = lst[0].ToString();
            this.DataType = lst[1].ToString();
            this.Length = Convert.ToInt32(lst[2].ToString());
            this.Precision = Convert.ToInt32(lst[3].ToString());
            this.Scale = Convert.ToInt32(lst[4].ToString());
            this.Units = lst[5].ToString();
            
        }

        /// <summary>
        /// Length is written after the type name, so the wrapped object ends up as VARCHAR with the
        /// default length no matter what it held before.
        /// </summary>
        private void SetDataTypeToDefault()
        {
            this.DataType = VSDataType.SQL_TYPE_VARCHAR;
            Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
        }
        [Browsable(false)]
        public override IBMObjects.IParameter ContainedObject
        {
            get
            {
                return this.m_sp;
            }
            set
            {
                // Any IParameter that is not a ProcedureParam makes this cast throw
                // InvalidCastException.
                m_sp = (IBMObjects.ProcedureParam)value;
            }
        }

        [Editor(typeof(string), typeof(string))]
        [DisplayName("UDFRTNTYPE_WGT_COLUMN_NAME")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_COLUMN_NAME_Desc")]
        public override string Name
        {
            get
            {
                // The stored name is returned only through the formatter, while the setter stores
                // the raw value. A value read back may therefore differ in form from the one
                // assigned.
                return (SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.Name));
            }
            set
            {
                this.m_sp.Name = value;
            }
        }
        [Editor(typeof(IBM.Data.Tools.Property.PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("UDFRTNTYPE_WGT_DATA_TYPE")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_DATA_TYPE_Desc")]
        public override string DataType
        {
            get
            {
                // A null TypeName shows in the grid as an empty string. The setter below stores the
                // value as given.
                if (m_sp.TypeName == null)
                    return "";
                return (SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.TypeName));
            }
            set
            {
                // Stored without validation or formatting. The grid's combo normally limits the
                // choices to the list built in QueryListBox.
                this.m_sp.TypeName = value;
            }
        }
        [Editor(typeof(string), typeof(string))]
        [DisplayName("UDFRTNTYPE_WGT_DATA_TYPE_SCHEMA")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_DATA_TYPE_SCHEMA_Desc")]
        public override string DataTypeSchema
        {
            get
            {
                // Reads through the same formatter as Name and DataType, while the setter stores
                // the raw text.
                return (SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.DataTypeSchema));
            }
            set
            {
                this.m_sp.DataTypeSchema = value;
            }
        }
        [Editor(typeof(int), typeof(int))]
        [DisplayName("UDFRTNTYPE_WGT_LENGTH")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_LENGTH_Desc")]
        public override int Length
        {
            get
            {
                // Plain pass-through to the wrapped object's Length, with no range check here.
                return (this.m_sp.Length);
            }
            set
            {
                this.m_sp.Length = value;
            }
        }
        [Editor(typeof(int), typeof(int))]
        [DisplayName("UDFRTNTYPE_WGT_PRECISION")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_PRECISION_Desc")]
        public override int Precision
        {
            get
            {
                // Reads and writes the wrapped object's Length field.
                return (this.m_sp.Length);
            }
            set
            {
                this.m_sp.Length = value;
            }
        }
        [Editor(typeof(int), typeof(int))]
        [DisplayName("UDFRTNTYPE_WGT_SCALE")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_SCALE_Desc")]
        public override int Scale
        {
            get
            {
                // Plain pass-through to the wrapped object's Scale.
                return (this.m_sp.Scale);
            }
            set
            {
                this.m_sp.Scale = value;
            }
        }
        [TypeConverter(typeof(Boolean))]
        [DisplayName("UDFRTNTYPE_WGT_BINARY_DATA")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_BINARY_DATA_Desc")]
        public override bool IsBinaryData
        {
            get
            {
                // Maps the grid's binary-data flag onto the wrapped object's ForBitData field.
                return (this.m_sp.ForBitData);
            }
            set
            {
                this.m_sp.ForBitData = value;
            }
        }
        [TypeConverter(typeof(PropertyList))]
        [DisplayName("UDFRTNTYPE_WGT_UNITS")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_UNITS_Desc")]
        public override string Units
        {
            get
            {
                // QueryListBox offers three localized unit strings, but the setter accepts and
                // stores any string.
                return (this.m_sp.Units);
            }
            set
            {
                this.m_sp.Units = value;
            }
        }
        [Editor(typeof(string), typeof(string))]
        [DisplayName("UDFRTNTYPE_WGT_COMMENT")]
        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [Description("UDFRTNTYPE_WGT_COMMENT_Desc")]
        [Browsable(false)]
        public override string Comment
        {
            // Hidden from the grid, yet it still reads and writes the wrapped object's Comment, so
            // code can set it directly.
            get
            {
                return (this.m_sp.Comment);
            }
            set
            {
                this.m_sp.Comment = value;
            }
        }
        [Browsable(false)]
        private string GetSystemSetName()
        {
            // The counter is incremented before use, so the first name gets suffix 1, the next
            // gets 2, and so on across all instances.
            TableFunctionCounter++;
            string name = CNLS.loadString("UDF_DEFAULT_RTNTYPE_NAME") + TableFunctionCounter;
            return (name);
        }

        /// <summary>
        /// whichProp is compared with the localized display name, not the property name. A caller
        /// must pass the string CNLS.loadString returns for the same key.
        /// </summary>
        public override object QueryListBox(string whichProp)
        {
            if (whichProp.Equals(CNLS.loadString("UDFRTNTYPE_WGT_DATA_TYPE")))
            {
                // With no connection, the result is an empty list. removeAllUnsupportedTypes also
                // returns at once in that case, so the editor shows an empty ListBox.
                List<string> l = base.VsConnInst != null ? base.VsConnInst.GetSupportedDataTypes() : new List<string>();
                // Sorting happens before filtering. List.Remove keeps the order of what remains,
                // so the combo shows the supported types alphabetically.
                l.Sort();

                removeAllUnsupportedTypes(ref l);

                ListBox db2 = new ListBox();
                db2.Items.AddRange(l.ToArray());
                
                return (db2);
            }
            else if (whichProp.Equals(CNLS.loadString("UDFRTNTYPE_WGT_UNITS")))
            {
                // A plain string array is returned here instead of a ListBox, so the caller must
                // handle both result types.
                string[] units = new string[] { CNLS.loadString("BYTES"), CNLS.loadString("MEGA_BYTES"), CNLS.loadString("GIGA_BYTES") };
                return (units);
            }
            // Any other property name falls through to the subclass hook. In this class that hook
            // returns null.
            return (CheckWithTheSubClass(whichProp));
        }
        /// <summary>
        /// Every removal is skipped when no connection is set. Each feature the connection reports
        /// as unsupported drops the matching type names. Each List.Remove call removes only the
        /// first matching entry.
        /// </summary>
        private void removeAllUnsupportedTypes(ref List<string> types)
        {
            if (this.VsConnInst == null)
                return;

            if (!this.VsConnInst.IsFeatureSupported(ProviderFeature.FEATURE_LONG_VARCHAR_SUP))
            {
                // Only one spelling is removed. If the list holds "LONGVARCHAR", the spaced form
                // is not checked.
                if (types.Contains("LONGVARCHAR"))
                    types.Remove("LONGVARCHAR");
                else if (types.Contains("LONG VARCHAR"))
                    types.Remove("LONG VARCHAR");
            }
            // The long vargraphic types are tied to the FEATURE_BS_DATA_SUP check. As with LONG
            // VARCHAR, only the first spelling found is removed.
            if (!this.VsConnInst.IsFeatureSupported(ProviderFeature.FEATURE_BS_DATA_SUP))
            {
                if (types.Contains("LONGVARGRAPHIC"))
                    types.Remove("LONGVARGRAPHIC");
                else if (types.Contains("LONG VARGRAPHIC"))
                    types.Remove("LONG VARGRAPHIC");
            }
            if (!this.VsConnInst.IsFeatureSupported(ProviderFeature.FEATURE_DATALINK_DATA_SUP))
            {
                if (types.Contains("DATALINK"))
                    types.Remove("DATALINK");
            }
            if (!this.VsConnInst.IsFeatureSupported(ProviderFeature.FEATURE_ROWID_DATA_SUP))
            {
                if (types.Contains("ROWID"))
                    types.Remove("ROWID");
            }

            // The remaining removals apply only when the connection does report this feature.
            // Without it, the method stops here and the six types below stay in the list.
            if (!this.VsConnInst.IsFeatureSupported(ProviderFeature.FEATURE_ATOMIC_RETURN_TYPES_ONLY))
                return;

            // When the feature is reported, SERIAL, SERIAL8, TEXT, BYTE, CLOB and BLOB are each
            // removed if present. Types not in the list are skipped.
            if (types.Contains(VSDataType.SQL_TYPE_SERIAL))
                types.Remove(VSDataType.SQL_TYPE_SERIAL);
            
            if (types.Contains(VSDataType.SQL_TYPE_SERIAL8))
                types.Remove(VSDataType.SQL_TYPE_SERIAL8);

            if (types.Contains(VSDataType.SQL_TYPE_TEXT))
                types.Remove(VSDataType.SQL_TYPE_TEXT);

            if (types.Contains(VSDataType.SQL_TYPE_BYTE))
                types.Remove(VSDataType.SQL_TYPE_BYTE);

            if (types.Contains(VSDataType.SQL_TYPE_CLOB))
                types.Remove(VSDataType.SQL_TYPE_CLOB);
            
            if (types.Contains(VSDataType.SQL_TYPE_BLOB))
                types.Remove(VSDataType.SQL_TYPE_BLOB);
        }
        /// <summary>
        /// Returns null, so QueryListBox offers no choices for any property except data type and
        /// units.
        /// </summary>
        protected override object CheckWithTheSubClass(string whichProp)
        {

            return null;
        }

        public override void AddPropertyCommands()
        {

            // Each command is added in sequence. If one Add or the subclass hook throws, the
            // exception is swallowed and the commands added before it stay registered.
            try
            {
                PropertyCommands.Add(new PropertyCommand("Name", true, false));
                PropertyCommands.Add(new PropertyCommand("Length", true, false));
                PropertyCommands.Add(new PropertyCommand("Precision", true, false));
                PropertyCommands.Add(new PropertyCommand("Scale", true, false));
                PropertyCommands.Add(new PropertyCommand("DataType", true, false));
                PropertyCommands.Add(new PropertyCommand("Comment", true, false));
                PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
                PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
                PropertyCommands.Add(new PropertyCommand("Units", true, false));
                // Runs after the nine base commands, so a subclass can append its own entries to
                // the same collection.
                AddSubClassPropertyCommands();
            }
            catch (Exception) { }

        }

        [TypeConverter(typeof(PropertyList))]
        [Browsable(false)]
        [DisplayName("IDS_PARAM_SPECIFY_DTYPE")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("IDS_PARAM_SPECIFY_DTYPE_DESC")]
        public override String DataTypeStyle
        {
            // DataTypeStyle and the LIKE, REFERENCES, default value, start index, time qualifier,
            // storage and reserve properties below are hidden from the grid. Reads return null,
            // false or 0, writes are dropped, and none of them touch the wrapped object.
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }
        [Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(false)]
        [DisplayName("IDS_PARAM_LIKE_OWNER")]
        [Category("IDS_PARAM_LIKE")]
        [Description("IDS_PARAM_LIKE_OWNER_DESC")]
        public string Like_OwnerName
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }
        [Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(false)]
        [DisplayName("IDS_PARAM_LIKE_TABLE")]
        [Category("IDS_PARAM_LIKE")]
        [Description("IDS_PARAM_LIKE_TABLE_DESC")]
        public string Like_TableName
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }
        [Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(false)]
        [DisplayName("IDS_PARAM_LIKE_COL")]
        [Category("IDS_PARAM_LIKE")]
        [Description("IDS_PARAM_LIKE_COL_DESC")]
        
        public string Like_ColumnName
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }
        [TypeConverter(typeof(PropertyList))]
        [Browsable(false)]
        [DisplayName("IDS_PARAM_REF_TYPE")]
        [Category("IDS_PARAM_REF")]
        [Description("IDS_PARAM_REF_TYPE_DESC")]
        public override String References_Type
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }
        [TypeConverter(typeof(Boolean))]
        [DisplayName("IDS_PARAM_REF_DEFAULT_TO_NULL")]
        [Category("IDS_PARAM_REF")]
        [Description("IDS_PARAM_REF_DEFAULT_TO_NULL_DESC")]
        [Browsable(false)]
        public override Boolean References_DefaultNull
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        [Editor(typeof(string), typeof(string))]
		[Browsable(false)]
		[DisplayName("SP_IDS_DEFAULT_VALUE")]
		[Category("SPPARAM_WGT_GENERAL")]
		[Description("SP_IDS_DEFAULT_VALUE_DESC")]
		public String DefaultValue
		{
			get
			{
				return null;
			}
			set
			{
				
			}
		}
        /// <summary>
        /// Reading gives 0 whatever was assigned, since the setter keeps nothing.
        /// </summary>
        [Editor(typeof(int), typeof(int))]
        [Browsable(false)]
        [DisplayName("TABCOLS_WGT_START_INDEX")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_START_INDEX_Desc")]
        public override int StartIndex
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        [Editor(typeof(string), typeof(string))]
        [Browsable(false)]
        [DisplayName("TABCOLS_WGT_TIME_QUALIFIER")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_TIME_QUALIFIER_Desc")]
        public override String TimeQualifier
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }
        [Editor(typeof(string), typeof(string))]
        [Browsable(false)]
        [DisplayName("TABCOLS_WGT_Storage")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_Storage_Desc")]
        public override String Storage
        {
            get
            {
                return null;
            }
            set
            {
                return;
            }
        }
        /// <summary>
        /// Reading gives 0 whatever was assigned, since the setter keeps nothing.
        /// </summary>
        [Editor(typeof(int), typeof(int))]
        [Browsable(false)]
        [DisplayName("TABCOLS_WGT_Reserve")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_Reserve_Desc")]
        public override int Reserve
        {
            get
            {
                return 0;
            }
            set
            {
                return;
            }
        }

    }
}
