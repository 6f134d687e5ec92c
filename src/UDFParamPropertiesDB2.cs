/*
 * Exposes one routine parameter, held as a ProcedureParam in m_sp, as editable properties in which
 * each getter reads from that object and each setter writes straight back to it. Name, DataType
 * and DataTypeSchema are passed through SQLIdentifierFormatter on the way out but stored as given
 * on the way in. QueryListBox builds the choices for the data-type and units properties, trimming
 * the data-type list by the connection's feature checks in removeUnSupportedDataTypes.
 * AddPropertyCommands registers the property names. m_sp must be set by a constructor or through
 * ContainedObject before any non-stub property is read or written, or those accessors throw
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using VSCommon = IBM.Data.Tools.Utilities.Common;
using System.ComponentModel;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using System.Drawing.Design;
using System.Windows.Forms;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.DataType.Common;


namespace IBM.Data.Tools.Provider.DB2
{
    public class UDFParamPropertiesDB2 : UDFParamProperties
    {
        /// <summary>
        /// The wrapped parameter that every non-stub property reads and writes; both constructors
        /// assign it, and ContainedObject can replace it later.
        /// </summary>
        protected ProcedureParam m_sp = null;
        /// <summary>
        /// Static, so the counter is shared by every instance and keeps rising for the life of the
        /// process rather than restarting per parameter list.
        /// </summary>
        private static int paramId = 0;
        public string[] dtypes = IBM.Data.Tools.db2vcmui.nongui.DataTypeNames.Types;

        /// <summary>
        /// Wraps an existing parameter as it is and applies no VARCHAR defaults; no connection is
        /// passed on, because the base parameterless constructor runs here.
        /// </summary>
        public UDFParamPropertiesDB2(ProcedureParam param)
        {
            m_sp = param;
        }

        /// <summary>
        /// m_sp must be created before initDB2ParamProperties runs, because the DataType and Length
        /// setters it calls write into m_sp.
        /// </summary>
        public UDFParamPropertiesDB2(VSConnection vsConn)
            : base(vsConn)
        {
            m_sp = new ProcedureParam();
            initDB2ParamProperties();
        }
        /// <summary>
        /// Gives a new parameter a VARCHAR type with the default VARCHAR length, so a freshly added
        /// parameter starts out with a complete type.
        /// </summary>
        private void initDB2ParamProperties()
        {
            this.DataType = VSDataType.SQL_TYPE_VARCHAR;
            this.Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
        }

        #region propertyOverrides

        [Browsable(false)]
        override public IParameter ContainedObject
        {
            get
            {
                return m_sp;
            }
            set
            {
                // The cast throws InvalidCastException if the value is not a ProcedureParam; a
                // null value is stored as null.
                m_sp = (ProcedureParam)value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(string), typeof(string))]
        [DescriptionAttribute("UDFPARAM_WGT_COLUMN_NAME_Desc")]
        [DisplayName("UDFPARAM_WGT_COLUMN_NAME")]
        override public string Name
        {
            get
            {
                // The stored name is kept unformatted; only the displayed value goes through the
                // identifier formatter.
                return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.Name);
            }
            set
            {
                m_sp.Name = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(PropertyCombo), typeof(UITypeEditor))]
        [DescriptionAttribute("UDFPARAM_WGT_DATA_TYPE_Desc")]
        [DisplayName("UDFPARAM_WGT_DATA_TYPE")]
        override public string DataType
        {
            get
            {
                // A parameter with a null TypeName shows as an empty string; the setter writes the
                // type name as given.
                if (m_sp.TypeName == null)
                {
                    return "";
                }
                string retVal = m_sp.TypeName;
                return  SQLIdentifierFormatter.FormatUserIdentifier(retVal);
            }
            set
            {
                m_sp.TypeName = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(string), typeof(string))]
        [DescriptionAttribute("UDFPARAM_WGT_DATA_TYPE_SCHEMA_Desc")]
        [DisplayName("UDFPARAM_WGT_DATA_TYPE_SCHEMA")]
        override public string DataTypeSchema
        {
            get
            {
                return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.DataTypeSchema);
            }
            set
            {
                m_sp.DataTypeSchema = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(int), typeof(int))]
        [DescriptionAttribute("UDFPARAM_WGT_LENGTH_Desc")]
        [DisplayName("UDFPARAM_WGT_LENGTH")]
        override public int Length
        {
            get
            {
                // Length and Precision read and write the same ProcedureParam field, so setting
                // one property changes what the other shows.
                return m_sp.Length;
            }
            set
            {
                m_sp.Length = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(int), typeof(int))]
        [DescriptionAttribute("UDFPARAM_WGT_PRECISION_Desc")]
        [DisplayName("UDFPARAM_WGT_PRECISION")]
        override public int Precision
        {
            get
            {
                // Reads the parameter's Length, not a separate precision value; for example,
                // setting Precision to 10 makes Length read back 10 as well.
                return m_sp.Length;
            }
            set
            {
                m_sp.Length = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(int), typeof(int))]
        [DescriptionAttribute("UDFPARAM_WGT_SCALE_Desc")]
        [DisplayName("UDFPARAM_WGT_SCALE")]
        override public int Scale
        {
            get
            {
                return m_sp.Scale;
            }
            set
            {
                m_sp.Scale = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [TypeConverter(typeof(bool))]
        [DescriptionAttribute("UDFPARAM_WGT_BINARY_DATA_Desc")]
        [DisplayName("UDFPARAM_WGT_BINARY_DATA")]
        override public bool IsBinaryData
        {
            get
            {
                // Maps to the parameter's ForBitData flag.
                return m_sp.ForBitData;
            }
            set
            {
                m_sp.ForBitData = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [TypeConverter(typeof(PropertyList))]
        [DescriptionAttribute("UDFPARAM_WGT_UNITS_Desc")]
        [DisplayName("UDFPARAM_WGT_UNITS")]
        [Browsable(true)]
        override public string Units
        {
            get
            {
                // Holds whichever unit string is chosen; the offered choices are the three
                // localized strings built in QueryListBox.
                return m_sp.Units;
            }
            set
            {
                m_sp.Units = value;
            }
        }

        [CategoryAttribute("UDFPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(string), typeof(string))]
        [DescriptionAttribute("UDFPARAM_WGT_COMMENT_Desc")]
        [DisplayName("UDFPARAM_WGT_COMMENT")]

        [Browsable(false)]
        override public string Comment
        {
            get
            {
                return m_sp.Comment;
            }
            set
            {
                m_sp.Comment = value;
            }
        }
        #endregion

        [Browsable(false)]
        private string generateDefaultName()
        {
            // Incremented before use, so the first generated name ends in 1, the next in 2, and so
            // on across all instances.
            ++paramId;
            return CNLS.loadString("SP_DEFAULT_PARAM_NAME") + paramId;
        }

		/// <summary>
		/// Selects a list by comparing whichProp against localized display names, so the caller
		/// must pass the translated label, not the property's code name. The data-type property
		/// gets a ListBox, the units property gets a string array, and anything else is handed to
		/// CheckWithTheSubClass, which returns null in this class.
		/// </summary>
		public override object QueryListBox(string whichProp)
		{
            #region DB2 specific
            if (whichProp.Equals(CNLS.loadString("UDFPARAM_WGT_DATA_TYPE")))
			{
				ListBox lBox = new ListBox();

				// With no connection the list starts empty, so the returned ListBox has no items.
				List<string> types = vsConnInst != null ? vsConnInst.GetSupportedDataTypes() : new List<string>();
				// Sorted before filtering; removals keep the order, so the box shows the remaining
				// types alphabetically.
				types.Sort();

                // Drops types that the connection's feature checks rule out for this server.
                removeUnSupportedDataTypes(ref types);

				ListBox sb_items = new ListBox();
				sb_items.Items.AddRange(types.ToArray());

				lBox = sb_items;

				return lBox;
			}
			if (whichProp.Equals(VSCommon.CNLS.loadString("UDFPARAM_WGT_UNITS")))
			{
				// Fixed three-entry list of localized unit names, in ascending size order.
				string[] items = new string[3];
				items[0] = CNLS.loadString("BYTES");
				items[1] = CNLS.loadString("MEGA_BYTES");
				items[2] = CNLS.loadString("GIGA_BYTES");
				return items;
			}
            #endregion
            return CheckWithTheSubClass(whichProp);
		}

		/// <summary>
		/// Each List.Remove call removes only the first match of a name. For the long character and
		/// graphic types, only one spelling is removed: the form without a space is checked first,
		/// and if it is present the spaced form stays in the list.
		/// </summary>
		private void removeUnSupportedDataTypes(ref List<string> dtList)
		{
			// With no connection, no feature can be checked, so the list is returned unfiltered.
			if (base.VsConnInst == null)
				return;

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.DataTypeLongVarChar))
			{
				if (dtList.Contains("LONGVARCHAR"))
					dtList.Remove("LONGVARCHAR");
				else if (dtList.Contains("LONG VARCHAR"))
					dtList.Remove("LONG VARCHAR");
			}
			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.DataTypeLongVarGraphic))
			{
				if (dtList.Contains("LONGVARGRAPHIC"))
					dtList.Remove("LONGVARGRAPHIC");
				else if (dtList.Contains("LONG VARGRAPHIC"))
					dtList.Remove("LONG VARGRAPHIC");
			}
			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.DataTypeDatalink))
			{
				if (dtList.Contains("DATALINK"))
					dtList.Remove("DATALINK");
			}
			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.DataTypeRowId))
			{
				if (dtList.Contains("ROWID"))
					dtList.Remove("ROWID");
			}
			// Returns early when the restricted-types feature is not supported, so the six types
			// below are removed only when the connection reports that feature.
			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.UDFParamRestrictedDataTypes))
				return;

			if (dtList.Contains(VSDataType.SQL_TYPE_SERIAL))
				dtList.Remove(VSDataType.SQL_TYPE_SERIAL);
			if (dtList.Contains(VSDataType.SQL_TYPE_SERIAL8))
				dtList.Remove(VSDataType.SQL_TYPE_SERIAL8);
			if (dtList.Contains(VSDataType.SQL_TYPE_TEXT))
				dtList.Remove(VSDataType.SQL_TYPE_TEXT);
			if (dtList.Contains(VSDataType.SQL_TYPE_BYTE))
				dtList.Remove(VSDataType.SQL_TYPE_BYTE);
			if (dtList.Contains(VSDataType.SQL_TYPE_CLOB))
				dtList.Remove(VSDataType.SQL_TYPE_CLOB);
			if (dtList.Contains(VSDataType.SQL_TYPE_BLOB))
				dtList.Remove(VSDataType.SQL_TYPE_BLOB);
        }

        #region sp specific stuff
        /// <summary>
        /// Returning null makes QueryListBox give no list for any property other than data type and
        /// units.
        /// </summary>
        protected override object CheckWithTheSubClass(string whichProp)
        {
            return null;
        }

        /// <summary>
        /// Registers each property by its code name, then lets subclasses add theirs. Any exception
        /// is caught and discarded, so a failure partway leaves the commands added so far in place
        /// and skips the rest, including the subclass commands.
        /// </summary>
        public override void AddPropertyCommands()
        {
			try
			{
            base.PropertyCommands.Add(new PropertyCommand("Name", true, false));
			base.PropertyCommands.Add(new PropertyCommand("Length", true, false));
			base.PropertyCommands.Add(new PropertyCommand("Precision", true, false));
			base.PropertyCommands.Add(new PropertyCommand("Scale", true, false));
			base.PropertyCommands.Add(new PropertyCommand("DataType", true, false));
			base.PropertyCommands.Add(new PropertyCommand("Comment", true, false));
            // AllowNulls has no override in this class, so its handling comes from the base type.
            base.PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
			base.PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
			base.PropertyCommands.Add(new PropertyCommand("Units", true, false));
				AddSubClassPropertyCommands();
			}
			catch (Exception)
			{
			}
		}

        #region These are currently browsable false
        /// <summary>
        /// These overrides hide stored-procedure-only settings. Each setter discards its value and
        /// each getter returns a fixed null, false or zero, so none of them reads or changes m_sp.
        /// </summary>
        [CategoryAttribute("SPPARAM_WGT_GENERAL")]
        [DescriptionAttribute("IDS_PARAM_SPECIFY_DTYPE_DESC")]
        [DisplayName("IDS_PARAM_SPECIFY_DTYPE")]
        [TypeConverter(typeof(PropertyList))]
        [Browsable(false)]
        public override string DataTypeStyle
        {
            set{ }
            get { return null; }
        }

        [CategoryAttribute("IDS_PARAM_LIKE")]
        [EditorAttribute(typeof(PropertyCombo), typeof(UITypeEditor))]
        [DescriptionAttribute("IDS_PARAM_LIKE_OWNER_DESC")]
        [DisplayName("IDS_PARAM_LIKE_OWNER")]
        [Browsable(false)]
        public override string Like_OwnerName
        {
            set
            {
            }
            get { return null; }
        }

        [CategoryAttribute("IDS_PARAM_LIKE")]
        [EditorAttribute(typeof(PropertyCombo), typeof(UITypeEditor))]
        [DescriptionAttribute("IDS_PARAM_LIKE_TABLE_DESC")]
        [DisplayName("IDS_PARAM_LIKE_TABLE")]
        [Browsable(false)]
        public override string Like_TableName
        {
            set { }
            get { return null; }
        }

        [CategoryAttribute("IDS_PARAM_LIKE")]
        [EditorAttribute(typeof(PropertyCombo), typeof(UITypeEditor))]
        [DescriptionAttribute("IDS_PARAM_LIKE_COL_DESC")]
        [DisplayName("IDS_PARAM_LIKE_COL")]
        [Browsable(false)]
        public override string Like_ColumnName
        {
            set { }
            get { return null; }
        }

        [CategoryAttribute("IDS_PARAM_REF")]
        [TypeConverter(typeof(PropertyList))]
        [DescriptionAttribute("IDS_PARAM_REF_TYPE_DESC")]
        [DisplayName("IDS_PARAM_REF_TYPE")]
        [Browsable(false)]
        public override string References_Type
        {
            set { }
            get { return null; }
        }

        [CategoryAttribute("IDS_PARAM_REF")]
        [TypeConverter(typeof(bool))]
        [DescriptionAttribute("IDS_PARAM_REF_DEFAULT_TO_NULL_DESC")]
        [DisplayName("IDS_PARAM_REF_DEFAULT_TO_NULL")]
        [Browsable(false)]
        public override bool References_DefaultNull
        {
            // Always reports false, whatever was assigned.
            set { }
            get { return false; }
        }

        [CategoryAttribute("SPPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(string), typeof(string))]
        [DescriptionAttribute("SP_IDS_DEFAULT_VALUE_DESC")]
        [DisplayName("SP_IDS_DEFAULT_VALUE")]
        [Browsable(false)]
        public override string DefaultValue
        {
            set { }
            get { return null; }
        }

        [CategoryAttribute("SPPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(int), typeof(int))]
        [DescriptionAttribute("TABCOLS_WGT_START_INDEX_Desc")]
        [DisplayName("TABCOLS_WGT_START_INDEX")]
        [Browsable(false)]
        public override int StartIndex
        {
            set { }
            // Fixed at zero; assigned values are ignored.
            get { return 0; }
        }

        [CategoryAttribute("SPPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(string), typeof(string))]
        [DescriptionAttribute("TABCOLS_WGT_TIME_QUALIFIER_Desc")]
        [DisplayName("TABCOLS_WGT_TIME_QUALIFIER")]
        [Browsable(false)]
        public override string TimeQualifier
        {
            set { }
            get { return null; }
        }

        [CategoryAttribute("SPPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(int), typeof(int))]
        [DescriptionAttribute("TABCOLS_WGT_Reserve_Desc")]
        [DisplayName("TABCOLS_WGT_Reserve")]
        [Browsable(false)]
        public override int Reserve
        {
            set { }
            // Fixed at zero like StartIndex; the setter keeps nothing.
            get { return 0; }
        }

        [CategoryAttribute("SPPARAM_WGT_GENERAL")]
        [EditorAttribute(typeof(string), typeof(string))]
        [DescriptionAttribute("TABCOLS_WGT_Storage_Desc")]
        [DisplayName("TABCOLS_WGT_Storage")]
        [Browsable(false)]
        public override string Storage
        {
            set { }
            get { return null; }
        }

        #endregion

        #endregion
    }
}
