/*
 * Exposes an Informix routine's return type as property-grid entries. Each property reads and
 * writes a field of the single ProcedureParam held in m_sp. The connection constructor creates a
 * fresh ProcedureParam and gives it a default VARCHAR type. The other constructor wraps a supplied
 * parameter unchanged. QueryListBox supplies the choice lists for drop-down properties, filtering
 * the connection's data types by feature support first, and AddPropertyCommands registers the
 * property names with the base class's command list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;
using IBM.Data.DB2;
using IBM.Data.Tools;
using IBM.Data.Tools.db2vcmui;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;


namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class RoutineReturnTypePropertiesIfx : UDFReturnTypeProperties
	{
		/// <summary>
		/// Backing object for every property below; each accessor dereferences it, so it must be
		/// non-null before any property is read or written, and replacing it through
		/// ContainedObject redirects all properties at once.
		/// </summary>
		protected ProcedureParam m_sp;
		public string[] dtypes = DataTypeNames.IdsTypes;

		/// <summary>
		/// Wraps the given parameter as is: no defaults are applied, and a null argument leaves
		/// m_sp null until ContainedObject is set.
		/// </summary>
		public RoutineReturnTypePropertiesIfx(ProcedureParam param)
		{
			m_sp = param;
		}

		/// <summary>
		/// The ProcedureParam is created before initializeProperties runs, because the DataType and
		/// Length setters write straight into m_sp.
		/// </summary>
		public RoutineReturnTypePropertiesIfx(VSConnection vsConn) : base(vsConn)
		{
			m_sp = new ProcedureParam();
			initializeProperties();
		}

		/// <summary>
		/// SortedList's indexer looks up by key, so keys 1 through 5 feed DataType, Length,
		/// Precision, Scale and Units in that order, and key 0 is never read. A missing key yields
		/// null, and calling ToString on it throws NullReferenceException.
		/// </summary>
		public void initializeProperties(SortedList lst)
		{
			// DataType is assigned first; its setter writes m_sp.TypeName, so m_sp must already
			// exist.
			DataType = lst[1].ToString();
			// Convert.ToInt32 on a string throws FormatException for empty or non-numeric text,
			// leaving the properties set so far already written into m_sp.
			Length = Convert.ToInt32(lst[2].ToString());
			Precision = Convert.ToInt32(lst[3].ToString());
			Scale = Convert.ToInt32(lst[4].ToString());
			Units = lst[5].ToString();
		}

		/// <summary>
		/// Applies the defaults for a newly created return type. Only the type and length are set;
		/// every other field keeps whatever ProcedureParam starts with.
		/// </summary>
		private void initializeProperties()
		{
			DataType = VSDataType.SQL_TYPE_VARCHAR;
			Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
		}

		#region Common

		/// <summary>
		/// Hidden from the grid. The getter hands out the live m_sp instance, so edits made through
		/// it show up in every property here.
		/// </summary>
		[Browsable(false)]
		public override IParameter ContainedObject
		{
			get
			{
				return m_sp;
			}

			set
			{
				// The cast throws InvalidCastException for any IParameter that is not a
				// ProcedureParam.
				m_sp = (ProcedureParam)value;
			}
		}

		[
			Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor)),
			CategoryAttribute("UDFRTNTYPE_WGT_GENERAL"),
			DisplayName("UDFRTNTYPE_WGT_DATA_TYPE"),
		Description("UDFRTNTYPE_WGT_DATA_TYPE_Desc")]
		public override string DataType
		{
			get
			{
				// A parameter with a null TypeName yields an empty type name. The setter stores the
				// value as given.
				if (m_sp.TypeName == null) return "";
				else return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.TypeName);
			}
			set { m_sp.TypeName = value; }
		}


		[
			Editor(typeof(string), typeof(string)),
			CategoryAttribute("UDFRTNTYPE_WGT_GENERAL"),
			DisplayName("TABCOLS_WGT_IDS_DATATYPE_SCHEMA"),
		Description("TABCOLS_WGT_IDS_DATATYPE_SCHEMA_Desc"), Browsable(false)]
		public override string DataTypeSchema
		{
			get
			{
				// Unlike DataType, this passes the stored schema to FormatUserIdentifier without a
				// null check.
				return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.DataTypeSchema);
			}
			set
			{
				m_sp.DataTypeSchema = value;
			}
		}


		[
			Editor(typeof(int), typeof(int)),
			CategoryAttribute("UDFRTNTYPE_WGT_GENERAL"),
			DisplayName("UDFRTNTYPE_WGT_LENGTH"),
		Description("UDFRTNTYPE_WGT_LENGTH_Desc")]
		public override int Length
		{
			get { return m_sp.Length; }
			set { m_sp.Length = value; }
		}

		[
			Editor(typeof(int), typeof(int)),
			CategoryAttribute("UDFRTNTYPE_WGT_GENERAL"),
			DisplayName("UDFRTNTYPE_WGT_PRECISION"),
		Description("UDFRTNTYPE_WGT_PRECISION_Desc")]
		public override int Precision
		{
			get { return m_sp.Length; }
			set { m_sp.Length = value; }
		}

		[
			Editor(typeof(int), typeof(int)),
			CategoryAttribute("UDFRTNTYPE_WGT_GENERAL"),
			DisplayName("UDFRTNTYPE_WGT_SCALE"),
		Description("UDFRTNTYPE_WGT_SCALE_Desc")]
		public override int Scale
		{
			get { return m_sp.Scale; }
			set { m_sp.Scale = value; }
		}

		[
			TypeConverter(typeof(bool)),
		CategoryAttribute("UDFRTNTYPE_WGT_GENERAL"),
		DisplayName("UDFRTNTYPE_WGT_BINARY_DATA"),
		Description("UDFRTNTYPE_WGT_BINARY_DATA_Desc"), Browsable(false)]
		public override bool IsBinaryData
		{
			// Maps to the parameter's ForBitData flag and is hidden from the grid.
			get { return m_sp.ForBitData; }
			set { m_sp.ForBitData = value; }
		}

		[
			TypeConverter(typeof(PropertyList)),
		CategoryAttribute("UDFRTNTYPE_WGT_GENERAL"),
		DisplayName("UDFRTNTYPE_WGT_UNITS"),
		Description("UDFRTNTYPE_WGT_UNITS_Desc"), Browsable(false)]
		public override string Units
		{
			get { return m_sp.Units; }
			set { m_sp.Units = value; }
		}

		[
					Editor(typeof(string), typeof(string)),
					Category("UDFRTNTYPE_WGT_GENERAL"),
				Browsable(false), DisplayName("UDFRTNTYPE_WGT_COMMENT"),
				Description("UDFRTNTYPE_WGT_COMMENT_Desc")]
		public override string Comment
		{
			get { return m_sp.Comment; }
			set { m_sp.Comment = value; }
		}

		[
			Category("UDFRTNTYPE_WGT_GENERAL"),
			Browsable(true),
			Editor(typeof(string), typeof(string)),
		Description("UDFRTNTYPE_WGT_COLUMN_NAME_Desc"), DisplayName("UDFRTNTYPE_WGT_COLUMN_NAME")]
		public override string Name
		{
			// The getter returns the formatted identifier while the setter stores the raw value,
			// so reading Name back after setting it may not give the same text.
			get { return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.Name); }
			set { m_sp.Name = value; }
		}

		[
					Description("IDS_PARAM_SPECIFY_DTYPE_DESC"),
					Category("SPPARAM_WGT_GENERAL"),
			DisplayName("IDS_PARAM_SPECIFY_DTYPE"),
		TypeConverter(typeof(PropertyList))]
		public override string DataTypeStyle
		{
			// Its drop-down values come from QueryListBox as the localized SQL and REF choices.
			get
			{
				return m_sp.DataTypeStyle;
			}
			set
			{
				m_sp.DataTypeStyle = value;
			}
		}

		[
					Category("IDS_PARAM_REF"),
					DisplayName("IDS_PARAM_REF_TYPE"),
					Description("IDS_PARAM_REF_TYPE_DESC"),
					TypeConverter(typeof(PropertyList))]
		public override string References_Type
		{
			// Its drop-down values come from QueryListBox as the localized TEXT and BYTE choices.
			get
			{
				return m_sp.ReferencesType;
			}
			set
			{
				m_sp.ReferencesType = value;
			}
		}

		[
					Category("IDS_PARAM_REF"),
					DisplayName("IDS_PARAM_REF_DEFAULT_TO_NULL"),
					Description("IDS_PARAM_REF_DEFAULT_TO_NULL_DESC"),
					TypeConverterAttribute(typeof(bool))]
		public override bool References_DefaultNull
		{
			get
			{
				return m_sp.ReferencesDefaultNull;
			}
			set
			{
				m_sp.ReferencesDefaultNull = value;
			}
		}

		[
			Editor(typeof(int), typeof(int)),
			Category("SPPARAM_WGT_GENERAL"),
		DisplayName("TABCOLS_WGT_START_INDEX"),
		Description("TABCOLS_WGT_START_INDEX_Desc")]
		public override int StartIndex
		{
			get { return m_sp.StartIndex; }
			set { m_sp.StartIndex = value; }
		}

		[
					Editor(typeof(string), typeof(string)),
					Category("SPPARAM_WGT_GENERAL"),
					DisplayName("TABCOLS_WGT_TIME_QUALIFIER"),
					Description("TABCOLS_WGT_TIME_QUALIFIER_Desc")]
		public override string TimeQualifier
		{
			get { return m_sp.TimeQualifier; }
			set { m_sp.TimeQualifier = value; }
		}

		[
					Editor(typeof(string), typeof(string)),
					Category("SPPARAM_WGT_GENERAL"),
					DisplayName("TABCOLS_WGT_Storage"),
					Description("TABCOLS_WGT_Storage_Desc")]
		public override string Storage
		{
			get { return m_sp.Storage; }
			set { m_sp.Storage = value; }
		}

		[
			Editor(typeof(int), typeof(int)),
			Category("SPPARAM_WGT_GENERAL"),
			DisplayName("TABCOLS_WGT_Reserve"),
		Description("TABCOLS_WGT_Reserve_Desc")]
		public override int Reserve
		{
			get { return m_sp.Reserve; }
			set { m_sp.Reserve = value; }
		}

		#endregion Common

		/// <summary>
		/// whichProp is matched with a case-sensitive Equals against localized display-name
		/// strings, not against property names. A null whichProp throws NullReferenceException. The
		/// data-type branch returns a ListBox, the other matches return string arrays, and any
		/// other name falls through to CheckWithTheSubClass.
		/// </summary>
		public override object QueryListBox(string whichProp)
		{
			System.Windows.Forms.ListBox listBox = new System.Windows.Forms.ListBox();
			if (whichProp.Equals(CNLS.loadString("UDFRTNTYPE_WGT_DATA_TYPE")))
			{
				// With no connection the list is empty, so the returned ListBox has no items. The
				// list is sorted before filtering, and because removals keep the order of what
				// remains, the final list stays sorted.
				List<string> rgDataTypes = vsConnInst != null ? vsConnInst.GetSupportedDataTypes() : new List<string>();
				rgDataTypes.Sort();
				ReduceTypesForVersion(ref rgDataTypes);
				listBox.Items.AddRange(rgDataTypes.ToArray());
				return listBox;
			}
			else if (whichProp.Equals(CNLS.loadString("UDFRTNTYPE_WGT_UNITS")))
			{
				string[] types = new string[] { CNLS.loadString("BYTES"), CNLS.loadString("MEGA_BYTES"), CNLS.loadString("GIGA_BYTES") };
				return types;
			}
			else if (whichProp.Equals(CNLS.loadString("IDS_PARAM_REF_TYPE")))
			{
				string[] types = new string[] { CNLS.loadString("IDS_PARAM_REF_TEXT"), CNLS.loadString("IDS_PARAM_REF_BYTE") };
				return types;
			}
			else if (whichProp.Equals(CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE")))
			{
				string[] types = new string[] { CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL"), CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_REF") };
				return types;
			}
			else
			{
				return CheckWithTheSubClass(whichProp);
			}
		}

		/// <summary>
		/// Filters the list in place using the connection's feature flags, and does nothing without
		/// a connection. Remove only drops the first matching entry and is a no-op when the type is
		/// absent.
		/// </summary>
		private void ReduceTypesForVersion(ref List<string> rgDataTypes)
		{
			if (base.VsConnInst == null) return;

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.UsesLongVarDataTypes))
			{
				// The else-if means only the first spelling found is removed. If the list held
				// both LONGVARCHAR and LONG VARCHAR, the spaced form would remain.
				if (rgDataTypes.Contains("LONGVARCHAR"))
					rgDataTypes.Remove("LONGVARCHAR");
				else if (rgDataTypes.Contains("LONG VARCHAR"))
					rgDataTypes.Remove("LONG VARCHAR");
			}

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.UsesLongVarGraphicDataTypes))
			{
				if (rgDataTypes.Contains("LONGVARGRAPHIC"))
					rgDataTypes.Remove("LONGVARGRAPHIC");
				else if (rgDataTypes.Contains("LONG VARGRAPHIC"))
					rgDataTypes.Remove("LONG VARGRAPHIC");
			}

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.UsesStandardCharDataTypes))
			{
				rgDataTypes.Remove("DATALINK");
			}

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.UsesEnhnancedSequenceDataTypes))
			{
				rgDataTypes.Remove("ROWID");
			}

			// This test is the inverse of the ones above: the six Informix types are removed when
			// the feature is supported, not when it is missing.
			if (base.VsConnInst.IsFeatureSupported(ProviderFeature.RestrictsInformixDataTypes))
			{
				rgDataTypes.Remove(VSDataType.SQL_TYPE_SERIAL);
				rgDataTypes.Remove(VSDataType.SQL_TYPE_SERIAL8);
				rgDataTypes.Remove(VSDataType.SQL_TYPE_TEXT);
				rgDataTypes.Remove(VSDataType.SQL_TYPE_BYTE);
				rgDataTypes.Remove(VSDataType.SQL_TYPE_CLOB);
				rgDataTypes.Remove(VSDataType.SQL_TYPE_BLOB);
			}

		}

        /// <summary>
        /// Returning null makes QueryListBox yield null for any property name it does not match
        /// itself.
        /// </summary>
        protected override object CheckWithTheSubClass(string whichProp)
		{
			return null;
		}

        /// <summary>
        /// Registers each property by its name string, all with the same two flags. Any exception
        /// is swallowed, so a failure partway through keeps the commands already added and skips
        /// AddSubClassPropertyCommands.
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
                base.PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
                base.PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
                base.PropertyCommands.Add(new PropertyCommand("Units", true, false));
                base.PropertyCommands.Add(new PropertyCommand("StartIndex", true, false));
                base.PropertyCommands.Add(new PropertyCommand("TimeQualifier", true, false));
                base.PropertyCommands.Add(new PropertyCommand("Storage", true, false));
                base.PropertyCommands.Add(new PropertyCommand("Reserve", true, false));
                base.PropertyCommands.Add(new PropertyCommand("References_Type", true, false));
                base.PropertyCommands.Add(new PropertyCommand("References_DefaultNull", true, false));
                base.PropertyCommands.Add(new PropertyCommand("DefaultValue", true, false));

                AddSubClassPropertyCommands();
            }
            catch (Exception)
            {
            }
        }
	}
}
