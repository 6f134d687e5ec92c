/*
 * Adapts a DB2 stored-procedure parameter object for a property grid. Most properties read and
 * write straight through to the wrapped ProcedureParam in m_sp, and identifier-like values are
 * formatted on read. QueryListBox supplies the drop-down choices for data type, units and mode.
 * RemoveDataType trims the data-type list by asking the connection which features it supports.
 * AddPropertyCommands registers the editable property names with the base class, and a group of
 * hidden properties return fixed null, zero or false values and ignore writes.
 */
using IBM.Data.Tools;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace IBM.Data.Tools.Provider.DB2
{
	public class SPParamPropertiesDB2 : SPParamProperties
	{
		/// <summary>
		/// The wrapped parameter that every pass-through property reads and writes; it must be
		/// assigned before any of them is used, or they throw NullReferenceException.
		/// </summary>
		protected IBM.Data.Tools.IBMObjects.ProcedureParam m_sp;
		private static int counter;
		public string[] dtypes = IBM.Data.Tools.db2vcmui.nongui.DataTypeNames.Types;

		[Browsable(false)]
		public override IBM.Data.Tools.IBMObjects.IParameter ContainedObject
		{
			get
			{
				return this.m_sp;
			}
			set
			{
				// The cast throws InvalidCastException for any IParameter that is not a
				// ProcedureParam, while a null value is stored as is.
				this.m_sp = (IBM.Data.Tools.IBMObjects.ProcedureParam)value;
			}
		}

		[DisplayName("SPPARAM_WGT_COLUMN_NAME"), Editor(typeof(string), typeof(string)), Description("SPPARAM_WGT_COLUMN_NAME_Desc"), Category("SPPARAM_WGT_GENERAL")]
		public override string Name
		{
			get
			{
                // Reads go through FormatUserIdentifier but the setter stores the value unchanged,
                // so the grid shows the formatted form of whatever was last written.
                return IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.Name);
			}
			set
			{
                this.m_sp.Name = value;
			}
		}

		[Editor(typeof(IBM.Data.Tools.Property.PropertyCombo), typeof(UITypeEditor)), DisplayName("SPPARAM_WGT_DATA_TYPE"), Description("SPPARAM_WGT_DATA_TYPE_Desc"), Category("SPPARAM_WGT_GENERAL")]
		public override string DataType
		{
			get
			{
                // A missing type name is shown as an empty string here instead of being handed to
                // the formatter, as Name and DataTypeSchema do with their values.
                if (this.m_sp.TypeName == null)
                {
                    return "";
                }
                return IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.TypeName);
			}
			set
			{
                m_sp.TypeName = value;
			}
		}

		[DisplayName("SPPARAM_WGT_DATA_TYPE_SCHEMA"), Editor(typeof(string), typeof(string)), Description("SPPARAM_WGT_DATA_TYPE_SCHEMA_Desc"), Category("SPPARAM_WGT_GENERAL")]
		public override string DataTypeSchema
		{
			get
			{
                return IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserIdentifier(m_sp.DataTypeSchema);
			}
			set
			{
                m_sp.DataTypeSchema = value;
			}
		}

		[Editor(typeof(int), typeof(int)), DisplayName("SPPARAM_WGT_LENGTH"), Description("SPPARAM_WGT_LENGTH_Desc"), Category("SPPARAM_WGT_GENERAL")]
		public override int Length
		{
			get
			{
				return this.m_sp.Length;
			}
			set
			{
				this.m_sp.Length = value;
			}
		}

        [Editor(typeof(int), typeof(int)), DisplayName("SPPARAM_WGT_PRECISION"), Description("SPPARAM_WGT_PRECISION_Desc"), Category("SPPARAM_WGT_GENERAL")]
        public override int Precision
		{
			get
			{
                return this.m_sp.Length;
			}
			set
			{
                this.m_sp.Length = value;
			}
		}

        [Editor(typeof(int), typeof(int)), DisplayName("SPPARAM_WGT_SCALE"), Description("SPPARAM_WGT_SCALE_Desc"), Category("SPPARAM_WGT_GENERAL")]
		public override int Scale
		{
			get
			{
                return this.m_sp.Scale;
			}
			set
			{
                this.m_sp.Scale = value;
			}
		}

		[DisplayName("SPPARAM_WGT_BINARY_DATA"), TypeConverter(typeof(bool)), Description("SPPARAM_WGT_BINARY_DATA_Desc"), Category("SPPARAM_WGT_GENERAL")]
		public override bool IsBinaryData
		{
			get
			{
                // The binary-data flag shown in the grid is stored in the parameter's ForBitData
                // field.
                return this.m_sp.ForBitData;
			}
			set
			{
                this.m_sp.ForBitData = value;
			}
		}

		[TypeConverter(typeof(PropertyList)), Browsable(true), DisplayName("SPPARAM_WGT_UNITS"), Description("SPPARAM_WGT_UNITS_Desc"), Category("SPPARAM_WGT_GENERAL")]
		public override string Units
		{
			get
			{
				// The offered choices come from the units branch of QueryListBox, but this setter
				// stores any text it is given without checking it against that list.
				return this.m_sp.Units;
			}
			set
			{
                this.m_sp.Units = value;
			}
		}

		[DisplayName("SPPARAM_WGT_COMMENT"), Editor(typeof(string), typeof(string)), Description("SPPARAM_WGT_COMMENT_Desc"), Category("SPPARAM_WGT_GENERAL"), Browsable(false)]
		public override string Comment
		{
			get
			{
				return this.m_sp.Comment;
			}
			set
			{
                this.m_sp.Comment = value;
			}
		}

		[DisplayName("SPPARAM_WGT_MODE"), Description("SPPARAM_WGT_MODE_Desc"), Category("SPPARAM_WGT_GENERAL"), TypeConverter(typeof(PropertyList))]
		public override string Mode
		{
			get
			{
				// Yields the enum name, for example "INOUT", which the setter below maps back to
				// the same mode after trimming and upper-casing.
				return this.m_sp.Mode.ToString();
			}
			set
			{
				// A null mode falls back to ParamMode.IN, so the setter always leaves a defined mode.
				if (value == null)
				{
					value = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN.ToString();
				}
				// Input is trimmed and upper-cased before matching, so " inout " selects
				// ParamMode.INOUT. Any text other than IN or INOUT, including unknown values,
				// becomes ParamMode.OUT.
				value = value.Trim().ToUpper();
				if (value.Equals("IN"))
				{
                    m_sp.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN;
				}
				else if (value.Equals("INOUT"))
				{
                    m_sp.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.INOUT;
				}
				else
				{
                    m_sp.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.OUT;
				}
			}
		}
	
		[Browsable(false)]
		private string GenDefaultParamName()
		{
			counter++;
			string result = string.Concat(new object[]
			{
				IBM.Data.Tools.Utilities.Common.CNLS.loadString("SP_DEFAULT_PARAM_NAME"),
				counter
			});
			return result;
		}
        /// <summary>
        /// Matches whichProp against display names loaded through CNLS, so callers pass the
        /// localized display name rather than the property name, and a null whichProp throws
        /// NullReferenceException. The data-type branch returns a filled ListBox, the units and
        /// mode branches return string arrays, and any other name falls through to
        /// CheckWithTheSubClass, which yields null in this class.
        /// </summary>
        public override object QueryListBox(string whichProp)
        {
            ListBox listBox = new ListBox();
            if (whichProp.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("SPPARAM_WGT_DATA_TYPE")))
            {
                // With no connection the list starts empty. Otherwise it is sorted with the
                // default string comparer and then filtered by RemoveDataType, so the box shows
                // the surviving types in sorted order.
                List<string> supportedDataTypes = this.vsConnInst != null ? this.vsConnInst.GetSupportedDataTypes() : new List<string>();
                supportedDataTypes.Sort();
                this.RemoveDataType(ref supportedDataTypes);
                listBox.Items.AddRange(supportedDataTypes.ToArray());
                return listBox;
            }
            if (whichProp.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("SPPARAM_WGT_UNITS")))
            {
                return new string[]
                {
                    IBM.Data.Tools.Utilities.Common.CNLS.loadString("BYTES"),
                    IBM.Data.Tools.Utilities.Common.CNLS.loadString("MEGA_BYTES"),
                    IBM.Data.Tools.Utilities.Common.CNLS.loadString("GIGA_BYTES")
                };
            }
            if (whichProp.Equals(IBM.Data.Tools.Utilities.Common.CNLS.loadString("SPPARAM_WGT_MODE")))
            {
                return new string[]
                {
                    IBM.Data.Tools.Utilities.Common.CNLS.loadString("PARAM_TYPE_IN"),
                    IBM.Data.Tools.Utilities.Common.CNLS.loadString("PARAM_TYPE_OUT"),
                    IBM.Data.Tools.Utilities.Common.CNLS.loadString("PARAM_TYPE_IN_OUT")
                };
            }
            return this.CheckWithTheSubClass(whichProp);
        }
		/// <summary>
		/// Edits the caller's list in place and returns without changes when the base connection is
		/// missing. Each name check is case-sensitive, and List.Remove drops only the first
		/// matching entry.
		/// </summary>
		private void RemoveDataType(ref List<string> lstDataTypes)
		{
			if (base.VsConnInst == null)
			{
				return;
			}
			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.ProvFeatureLongVarCharDataTypeInSP))
			{
				// The spaced spelling is checked only when the unspaced one is absent, so at most
				// one of the two spellings is removed on each call.
				if (lstDataTypes.Contains("LONGVARCHAR"))
				{
					lstDataTypes.Remove("LONGVARCHAR");
				}
				else if (lstDataTypes.Contains("LONG VARCHAR"))
				{
					lstDataTypes.Remove("LONG VARCHAR");
				}
			}
			// The vargraphic pair follows the same pattern, removing at most one of its two
			// spellings.
			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.ProvFeatureLongVargraphicDataTypeInSP))
			{
				if (lstDataTypes.Contains("LONGVARGRAPHIC"))
				{
					lstDataTypes.Remove("LONGVARGRAPHIC");
				}
				else if (lstDataTypes.Contains("LONG VARGRAPHIC"))
				{
					lstDataTypes.Remove("LONG VARGRAPHIC");
				}
			}
            // DATALINK here and ROWID below each have a single spelling, removed only when the
            // connection reports that the matching feature is unsupported.
            if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.ProvFeatureDataLinkSupport))
			{
				if (lstDataTypes.Contains("DATALINK"))
				{
					lstDataTypes.Remove("DATALINK");
				}
			}
            if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.ProvFeatureRowIdDataTypeInSP))
			{
				if (lstDataTypes.Contains("ROWID"))
				{
					lstDataTypes.Remove("ROWID");
				}
			}
			// This check runs the other way from those above: types are removed when the feature
			// is supported. Each of these types found in the list is removed.
			if (base.VsConnInst.IsFeatureSupported(ProviderFeature.ProvFeatureExcludeIDSDataTypesInSP))
			{
				if (lstDataTypes.Contains(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_SERIAL))
				{
					lstDataTypes.Remove(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_SERIAL);
				}
				if (lstDataTypes.Contains(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_SERIAL8))
				{
					lstDataTypes.Remove(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_SERIAL8);
				}
				if (lstDataTypes.Contains(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TEXT))
				{
					lstDataTypes.Remove(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_TEXT);
				}
				if (lstDataTypes.Contains(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_BYTE))
				{
					lstDataTypes.Remove(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_BYTE);
				}
				if (lstDataTypes.Contains(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CLOB))
				{
					lstDataTypes.Remove(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_CLOB);
				}
				if (lstDataTypes.Contains(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_BLOB))
				{
					lstDataTypes.Remove(IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_BLOB);
				}
			}
		}

        /// <summary>
        /// Extension point for QueryListBox: a derived class can return choices for property names
        /// that this class does not handle, while here every such name gets null.
        /// </summary>
        protected override object CheckWithTheSubClass(string whichProp)
        {
            return null;
        }

		/// <summary>
		/// Registers each property by its code name and then lets a derived class add its own
		/// through AddSubClassPropertyCommands. An exception from any Add stops the remaining
		/// registrations, including the subclass ones, and is caught so the call still returns
		/// normally.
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
				base.PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
				base.PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
				base.PropertyCommands.Add(new PropertyCommand("Units", true, false));
				base.PropertyCommands.Add(new PropertyCommand("Mode", true, false));
				base.PropertyCommands.Add(new PropertyCommand("DataTypeSchema", true, false));
				this.AddSubClassPropertyCommands();
			}
			catch (Exception)
			{
			}
		}
        /// <summary>
        /// Wraps an existing parameter as is, without seeding defaults and without passing a
        /// connection to the base constructor.
        /// </summary>
        public SPParamPropertiesDB2(IBM.Data.Tools.IBMObjects.ProcedureParam param)
        {
            this.m_sp = param;
        }

        public SPParamPropertiesDB2(VSConnection vsConn)
            : base(vsConn)
        {
            // m_sp must be assigned before InitoperProps runs, because that method writes through
            // the DataType, Length and Mode setters, and all of them dereference m_sp.
            this.m_sp =
				new IBM.Data.Tools.IBMObjects.ProcedureParam();

            InitoperProps();
        }

        /// <summary>
        /// A new parameter starts as a VARCHAR of the default length, with mode ParamMode.IN.
        /// </summary>
        private void InitoperProps()
        {
            DataType = IBM.Data.Tools.DataType.Common.VSDataType.SQL_TYPE_VARCHAR;
            this.Length = IBM.Data.Tools.DataType.Common.VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
            // The enum name "IN" goes through the Mode setter, which maps it straight back to
            // ParamMode.IN.
            this.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN.ToString();
		}

		/// <summary>
		/// This property and those below are hidden from the grid and hold nothing: reads return
		/// null, 0 or false, and writes are discarded without reaching m_sp.
		/// </summary>
		[Category("SPPARAM_WGT_GENERAL"), DisplayName("IDS_PARAM_SPECIFY_DTYPE"), Description("IDS_PARAM_SPECIFY_DTYPE_DESC"), TypeConverter(typeof(PropertyList)), Browsable(false)]
		public override string DataTypeStyle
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
		/// The three Like_ properties share the IDS_PARAM_LIKE category and always read as null,
		/// whatever was assigned.
		/// </summary>
		[Category("IDS_PARAM_LIKE"), DisplayName("IDS_PARAM_LIKE_OWNER"), Description("IDS_PARAM_LIKE_OWNER_DESC"), Editor(typeof(PropertyCombo), typeof(UITypeEditor)), Browsable(false)]
		public override string Like_OwnerName
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[Category("IDS_PARAM_LIKE"), DisplayName("IDS_PARAM_LIKE_TABLE"), Description("IDS_PARAM_LIKE_TABLE_DESC"), Editor(typeof(PropertyCombo), typeof(UITypeEditor)), Browsable(false)]
		public override string Like_TableName
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[Category("IDS_PARAM_LIKE"), DisplayName("IDS_PARAM_LIKE_COL"), Description("IDS_PARAM_LIKE_COL_DESC"), Editor(typeof(PropertyCombo), typeof(UITypeEditor)), Browsable(false)]
		public override string Like_ColumnName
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
		/// References_Type and References_DefaultNull read as null and false regardless of any
		/// value written to them.
		/// </summary>
		[Category("IDS_PARAM_REF"), DisplayName("IDS_PARAM_REF_TYPE"), Description("IDS_PARAM_REF_TYPE_DESC"), TypeConverter(typeof(PropertyList)), Browsable(false)]
		public override string References_Type
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[Category("IDS_PARAM_REF"), DisplayName("IDS_PARAM_REF_DEFAULT_TO_NULL"), Description("IDS_PARAM_REF_DEFAULT_TO_NULL_DESC"), TypeConverter(typeof(bool)), Browsable(false)]
		public override bool References_DefaultNull
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// The default value is not kept on the parameter, so a write is ignored and the next read
		/// returns null.
		/// </summary>
		[Editor(typeof(string), typeof(string)), DisplayName("SP_IDS_DEFAULT_VALUE"), Description("SP_IDS_DEFAULT_VALUE_DESC"), Browsable(false), Category("SPPARAM_WGT_GENERAL")]
		public override string DefaultValue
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
		/// StartIndex, like Reserve further down, always reads 0.
		/// </summary>
		[DisplayName("TABCOLS_WGT_START_INDEX"), Description("TABCOLS_WGT_START_INDEX_Desc"), Editor(typeof(int), typeof(int)), Browsable(false), Category("SPPARAM_WGT_GENERAL")]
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

		/// <summary>
		/// TimeQualifier and Storage always read null and drop any value assigned to them.
		/// </summary>
		[DisplayName("TABCOLS_WGT_TIME_QUALIFIER"), Description("TABCOLS_WGT_TIME_QUALIFIER_Desc"), Editor(typeof(string), typeof(string)), Browsable(false), Category("SPPARAM_WGT_GENERAL")]
		public override string TimeQualifier
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[DisplayName("TABCOLS_WGT_Storage"), Description("TABCOLS_WGT_Storage_Desc"), Editor(typeof(string), typeof(string)), Browsable(false), Category("SPPARAM_WGT_GENERAL")]
		public override string Storage
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		[DisplayName("TABCOLS_WGT_Reserve"), Description("TABCOLS_WGT_Reserve_Desc"), Editor(typeof(int), typeof(int)), Browsable(false), Category("SPPARAM_WGT_GENERAL")]
		public override int Reserve
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}
	
	}
}
