/*
 * Presents a DB2 scalar user-defined function's return type as property-grid properties, each
 * reading or writing a field of the ProcedureParam held in m_sp. Getters for data type, schema and
 * name pass the stored text through SQLIdentifierFormatter.FormatUserIdentifier, while the setters
 * store values as given. QueryListBox supplies the choice lists for the data type and units
 * properties, filtering the connection's supported types through removeNonSupportedTypes.
 * Inherited members that do not apply are hidden with Browsable(false), return fixed null, zero or
 * false values, and discard writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using System.ComponentModel;
using IBM.Data.Tools.DataType.Common;
namespace IBM.Data.Tools.Provider.DB2
{
    public class ScalarUDFReturnTypePropertiesDB2 : UDFReturnTypeProperties
    {
        /// <summary>
        /// Backing object for every visible property; it must be non-null before any property is
        /// read, because each getter dereferences it directly.
        /// </summary>
        protected ProcedureParam m_sp = null;
        public String[] dtypes = IBM.Data.Tools.db2vcmui.nongui.DataTypeNames.Types;
        public ScalarUDFReturnTypePropertiesDB2(ProcedureParam param)
        {
            m_sp = param;
        }

        public ScalarUDFReturnTypePropertiesDB2(VSConnection vsConn)
            : base(vsConn)
        {
           // A connection-built instance creates its own ProcedureParam and then applies the
           // defaults. The ProcedureParam-based constructor takes the given object as it is and
           // applies no defaults.
           m_sp = new ProcedureParam();
           this.setDefaultProperties();
        }

                /// <summary>
                /// SortedList's indexer looks up by key, so the list must hold the boxed integer
                /// keys 1 to 5; a missing key yields null and ToString then throws, and a
                /// non-numeric entry for keys 2 to 4 makes Convert.ToInt32 throw FormatException.
                /// Precision and Length share m_sp.Length, so key 3 overwrites key 2: with {2:"0",
                /// 3:"10"} the final Length is 10.
                /// </summary>
                public void initializeProperties(SortedList lst) 
                {
                              DataType = lst[1].ToString();
                              Length = Convert.ToInt32(lst[2].ToString());
                              Precision = Convert.ToInt32(lst[3].ToString());
                              Scale = Convert.ToInt32(lst[4].ToString());
                              Units = lst[5].ToString();
                }
        /// <summary>
        /// Runs only from the connection constructor; it goes through the DataType and Length
        /// setters, so the defaults land in m_sp.TypeName and m_sp.Length.
        /// </summary>
        private void setDefaultProperties()
        {
                        DataType = VSDataType.SQL_TYPE_VARCHAR;
                        this.Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
        }
		#region Properties
		[Browsable(false)]
                public override IParameter ContainedObject
                {
                    get
                    {
                                    return m_sp;
                    }
                    set
                    {
                                    // The cast requires a ProcedureParam; any other IParameter
                                    // implementation throws InvalidCastException here.
                                    m_sp = (ProcedureParam)value;
                    }
                }

		[Category("UDFRTNTYPE_WGT_GENERAL")]
		[DisplayName("UDFRTNTYPE_WGT_DATA_TYPE")]
		[Description("UDFRTNTYPE_WGT_DATA_TYPE_Desc")]
		[Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
		public override string DataType
		{
		    get 
                    {
                	// The getter returns an empty string when the type name is null. The setter has no
                	// such check.
                	if (m_sp.TypeName == null)
                        {
                                        return "";
                        }
                        
                        // Formatting happens only on read; the setter below stores the raw text,
                        // so the stored type name and the displayed one can differ.
                        return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.TypeName);
		    }
		    set
		    {
	                m_sp.TypeName = value;
		    }
		}

		[Category("UDFRTNTYPE_WGT_GENERAL")]
		[DisplayName("UDFRTNTYPE_WGT_DATA_TYPE_SCHEMA")]
		[Description("UDFRTNTYPE_WGT_DATA_TYPE_SCHEMA_Desc")]
		[Editor(typeof(String), typeof(String))]
        public override string DataTypeSchema
		{
			get 
			{
							// Unlike DataType, there is no empty-string fallback here; a null
							// schema is handed to the formatter as is.
							return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.DataTypeSchema);
			}
			set
			{
							m_sp.DataTypeSchema = value;
			}
		}

		[Category("UDFRTNTYPE_WGT_GENERAL")]
		[DisplayName("UDFRTNTYPE_WGT_LENGTH")]
		[Description("UDFRTNTYPE_WGT_LENGTH_Desc")]
        [Editor(typeof(int), typeof(int))]
        public override int Length
		{
			get 
			{
				    return m_sp.Length;
			}
			set
			{
                              // Because Precision reads and writes the same m_sp.Length, setting
                              // Length also changes the value Precision reports, and the reverse.
                              m_sp.Length = value;
  			}               
		}

		
		[Category("UDFRTNTYPE_WGT_GENERAL")]
		[DisplayName("UDFRTNTYPE_WGT_PRECISION")]
		[Description("UDFRTNTYPE_WGT_PRECISION_Desc")]
        [Editor(typeof(int), typeof(int))]
        public override int Precision
		{
			get 
			{
                // Precision is the parameter's Length, which holds a DECIMAL's precision.
                return m_sp.Length;
             
			}
			set
			{
                m_sp.Length = value;
          	}
		}

		[Category("UDFRTNTYPE_WGT_GENERAL")]
		[DisplayName("UDFRTNTYPE_WGT_SCALE")]
		[Description("UDFRTNTYPE_WGT_SCALE_Desc")]
		[Editor(typeof(int), typeof(int))]
		public override int Scale
		{
			get 
			{
                    // Scale is the only numeric property with its own field on the parameter.
                    return m_sp.Scale;
			}
			set
			{
				   		m_sp.Scale = value;
			}
		}

        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [DisplayName("UDFRTNTYPE_WGT_BINARY_DATA")]
        [Description("UDFRTNTYPE_WGT_BINARY_DATA_Desc")]
        [TypeConverter(typeof(bool))]
        public override bool IsBinaryData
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

        [Category("UDFRTNTYPE_WGT_GENERAL")]
        [DisplayName("UDFRTNTYPE_WGT_UNITS")]
        [Description("UDFRTNTYPE_WGT_UNITS_Desc")]
        [Browsable(true)]
        [TypeConverter(typeof(PropertyList))]
        public override string Units
        {
            get
            {
                        // Its choice list comes from the units branch of QueryListBox.
                        return m_sp.Units;
            }
            set
            {
                         m_sp.Units = value;
             }

        }

		#region from base, hide from Property Window
		[DisplayName("UDFRTNTYPE_WGT_COMMENT")]
		[Description("UDFRTNTYPE_WGT_COMMENT_Desc")]
		[Editor(typeof(String), typeof(String))]
		[Browsable(false)]
		[Category("UDFRTNTYPE_WGT_GENERAL")]
		public override string Comment
		{
			// Hidden from the grid, but AddPropertyCommands still registers a command under the
			// name "Comment".
			get
			{
                            return this.m_sp.Comment;
			}
			set
			{
			  		    m_sp.Comment = value;
			}
		}

		[Category("UDFRTNTYPE_WGT_GENERAL")]
		[DisplayName("UDFRTNTYPE_WGT_COLUMN_NAME")]
		[Description("UDFRTNTYPE_WGT_COLUMN_NAME_Desc")]
		[Editor(typeof(String), typeof(String))]
		[Browsable(false)]
		public override string Name
		{
			get
			{
                            return (SQLIdentifierFormatter.FormatUserIdentifier(m_sp.Name));
			}
			set
			{  
			  				m_sp.Name = value;
			}
		}
		#endregion

		#endregion

        #region Query ListBox for valid values

        /// <summary>
        /// whichProp is compared with the localized display name from CNLS.loadString, not the
        /// property identifier, and must be non-null. The return type varies: a ListBox for the
        /// data type, a string array of three localized unit names for units, and otherwise
        /// whatever CheckWithTheSubClass gives, which is null in this class.
        /// </summary>
        public override object QueryListBox(String whichProp)
        {
            ListBox lb = new ListBox();

            if (whichProp.Equals(CNLS.loadString("UDFRTNTYPE_WGT_DATA_TYPE")))
            {
	 		    // Without a connection the list starts empty. It is sorted with the default string
	 		    // comparer before filtering, so the ListBox shows the remaining types in that
	 		    // order.
	 		    List<String> dtList = this.vsConnInst != null ? this.vsConnInst.GetSupportedDataTypes() : new List<String>();
	 		    dtList.Sort();
			    this.removeNonSupportedTypes(ref dtList);
			    lb.Items.AddRange(dtList.ToArray());
                return lb;
            }

            if (whichProp.Equals(CNLS.loadString("UDFRTNTYPE_WGT_UNITS")))
            {
                String[] valueArray = { CNLS.loadString("BYTES"), CNLS.loadString("MEGA_BYTES"), CNLS.loadString("GIGA_BYTES") };
                return valueArray;
            }
               
	  		return CheckWithTheSubClass(whichProp);
        }
        #endregion
		
        /// <summary>
        /// Edits the caller's list in place and does nothing when there is no connection. Each
        /// check removes at most one entry, because List.Remove deletes only the first match; for
        /// the long varchar and long vargraphic types, the spaced spelling is tried only when the
        /// unspaced one is absent.
        /// </summary>
        private void removeNonSupportedTypes(ref List<String> A_0)
        {
                if (VsConnInst == null)
                    return;
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.LongVarcharType))
                {
                    if (A_0.Contains("LONGVARCHAR"))
                        A_0.Remove("LONGVARCHAR");
                    else if (A_0.Contains("LONG VARCHAR"))
                        A_0.Remove("LONG VARCHAR");
                }
                // The Graphic feature controls only the removal of the long vargraphic type.
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.Graphic))
                {
                    if (A_0.Contains("LONGVARGRAPHIC"))
                        A_0.Remove("LONGVARGRAPHIC");
                    else if (A_0.Contains("LONG VARGRAPHIC"))
                        A_0.Remove("LONG VARGRAPHIC");
                }
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.Datalink) && A_0.Contains("DATALINK"))
                    A_0.Remove("DATALINK");
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.RowID) && A_0.Contains("ROWID"))
                    A_0.Remove("ROWID");
                // The logic is reversed from the earlier checks: when RestrictedUDFReturnTypes is
                // supported, the six types below are stripped, and when it is unsupported the
                // method stops with them kept.
                if (!VsConnInst.IsFeatureSupported(ProviderFeature.RestrictedUDFReturnTypes))
                    return;
                if (A_0.Contains(VSDataType.SQL_TYPE_SERIAL))
                    A_0.Remove(VSDataType.SQL_TYPE_SERIAL);
                if (A_0.Contains(VSDataType.SQL_TYPE_SERIAL8))
                    A_0.Remove(VSDataType.SQL_TYPE_SERIAL8);
                if (A_0.Contains(VSDataType.SQL_TYPE_TEXT))
                    A_0.Remove(VSDataType.SQL_TYPE_TEXT);
                if (A_0.Contains(VSDataType.SQL_TYPE_BYTE))
                    A_0.Remove(VSDataType.SQL_TYPE_BYTE);
                if (A_0.Contains(VSDataType.SQL_TYPE_CLOB))
                    A_0.Remove(VSDataType.SQL_TYPE_CLOB);
                if (A_0.Contains(VSDataType.SQL_TYPE_BLOB))
                    A_0.Remove(VSDataType.SQL_TYPE_BLOB);
        }

        /// <summary>
        /// Fallback for properties that QueryListBox does not match; returning null means no choice
        /// list.
        /// </summary>
        protected override object CheckWithTheSubClass(String whichProp)
        {
            return null;
        }

        #region from base

        #region Properties
        
        #region Hide from Property Window
		 #region from base
		/// <summary>
		/// StartIndex
		/// </summary>
		[Browsable(false)]
		[Category("SPPARAM_WGT_GENERAL")]
		[DisplayName("TABCOLS_WGT_START_INDEX")]
		[Description("TABCOLS_WGT_START_INDEX_Desc")]
        [Editor(typeof(int), typeof(int))]
        public override int StartIndex
		{
			// Hidden stubs like this one return a fixed value and silently discard any assigned
			// value, so nothing reaches m_sp.
			get { return 0; }
			set { return; }
		}

		/// <summary>
		/// TimeQualifier
		/// </summary>
		[Browsable(false)]
		[Category("SPPARAM_WGT_GENERAL")]
		[DisplayName("TABCOLS_WGT_TIME_QUALIFIER")]
		[Description("TABCOLS_WGT_TIME_QUALIFIER_Desc")]
		[Editor(typeof(String), typeof(String))]
		public override string TimeQualifier
		{
			get { return null; }
			set { return; }
		}

		/// <summary>
		/// Storage
		/// </summary>
		[Browsable(false)]
		[Category("SPPARAM_WGT_GENERAL")]
		[DisplayName("TABCOLS_WGT_Storage")]
		[Description("TABCOLS_WGT_Storage_Desc")]
		[Editor(typeof(String), typeof(String))]
		public override string Storage
		{
			get { return null; }
			set { return; }
		}

		/// <summary>
		/// Reserve
		/// </summary>
		[Browsable(false)]
		[Category("SPPARAM_WGT_GENERAL")]
		[DisplayName("TABCOLS_WGT_Reserve")]
		[Description("TABCOLS_WGT_Reserve_Desc")]
		[Editor(typeof(int), typeof(int))]
        public override int Reserve
		{
			get { return 0; }
			set { return ; }
		}
		 #endregion 
		
		#endregion

		#endregion


		#region from base

        /// <summary>
        /// Adds eight named commands, then the subclass's own. Any exception is swallowed: commands
        /// added before the failure stay, and the remaining ones, including
        /// AddSubClassPropertyCommands, are skipped without notice.
        /// </summary>
        public override void AddPropertyCommands()
        {
                try
                {
                            PropertyCommands.Add(new PropertyCommand("Length", true, false));
                            PropertyCommands.Add(new PropertyCommand("Precision", true, false));
                            PropertyCommands.Add(new PropertyCommand("Scale", true, false));
                            PropertyCommands.Add(new PropertyCommand("DataType", true, false));
                            PropertyCommands.Add(new PropertyCommand("Comment", true, false));
                            PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
                            PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
                            PropertyCommands.Add(new PropertyCommand("Units", true, false));
                            AddSubClassPropertyCommands();
                }
                catch (System.Exception)
                {
                }
        }

		[Category("SPPARAM_WGT_GENERAL")]
		[DisplayName("IDS_PARAM_SPECIFY_DTYPE")]
		[Description("IDS_PARAM_SPECIFY_DTYPE_DESC")]
		[TypeConverter(typeof(PropertyList))]
        [Browsable(false)]
        public override string DataTypeStyle
		{
			// Hidden and inert, so no data type style is ever reported or stored.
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
		/// Like OwnerName property of a table
		/// </summary>
		[DisplayName("IDS_PARAM_LIKE_OWNER")] 
		[Description("IDS_PARAM_LIKE_OWNER_DESC")]
		[Category("IDS_PARAM_LIKE")]
		[Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
		[Browsable(false)]
		public string Like_OwnerName
		{
	        // The Like_* properties are declared fresh here, not overridden; each stays hidden,
	        // returns null and ignores assignments.
	        get 
			{
				  return null;
			}
			set { return; }
		}
        		
		/// <summary>
		/// Like TableName property of a viewTable
		/// </summary>
		[DisplayName("IDS_PARAM_LIKE_TABLE")] 
		[Description("IDS_PARAM_LIKE_TABLE_DESC")]
		[Category("IDS_PARAM_LIKE")]
		[Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
		[Browsable(false)]
		public string Like_TableName
		{
	        get 
			{ 
			   return null;
			}
			set { return; }
		}
		
		/// <summary>
		/// Like ColumnName property of a Column
		/// </summary>
		[DisplayName("IDS_PARAM_LIKE_COL")] 
		[Description("IDS_PARAM_LIKE_COL_DESC")]
		[Category("IDS_PARAM_LIKE")]
		[Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]
		[Browsable(false)]
		public string Like_ColumnName
		{
	        get 
			{
				 return null;
			}
			set { return;}
		}


		/// <summary>
		/// References Type property for a table
		/// </summary>
		[DisplayName("IDS_PARAM_REF_TYPE")]
		[Description("IDS_PARAM_REF_TYPE_DESC")]
		[TypeConverter(typeof(PropertyList))]
		[Category("IDS_PARAM_REF")]
		[Browsable(false)]
		public override string References_Type
		{
		    get 
                    {
                        // References_Type and References_DefaultNull report null and false
                        // whatever is assigned.
                        return null;
                    }
                    set 
                    {
                 		return; 
                    }
		}

		/// <summary>
		/// DefaultToNull property
		/// </summary>
		[DisplayName("IDS_PARAM_REF_DEFAULT_TO_NULL")]
		[Description("IDS_PARAM_REF_DEFAULT_TO_NULL_DESC")]
		[Category("IDS_PARAM_REF")]
		[Browsable(false)]
		[TypeConverter(typeof(bool))]
        public override bool References_DefaultNull
		{
		    get 
                    {
                                  return false;
                    }
                    set
                    { 
                        return; 
                    }
		}
        
		/// <summary>
		/// DefaultValue
		/// </summary>
		
		[DisplayName("SP_IDS_DEFAULT_VALUE")]
		[Description("SP_IDS_DEFAULT_VALUE_DESC")]
		[Category("SPPARAM_WGT_GENERAL")]
		[Editor(typeof(String), typeof(String))]
		[Browsable(false)]
		public string DefaultValue
        {
            get 
            {
                    // Hidden; a scalar return type here never reports a default value.
                    return null;
            }
		    set 
           {
                        return;
           }
		}
    
		#endregion 
		
		#endregion	
    }
}
