using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.GUI.Widgets;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class TableColumnPropertiesIfx : TableColumnProperties
    {
        #region Fields and Constructors

        protected Column m_col;        

        public ArrayList compatibleDTypes_Int;
        public ArrayList compatibleDTypes_Decimal;
        public ArrayList compatibleDTypes_Float;
        public ArrayList compatibleDTypes_Char;
        public ArrayList compatibleDTypes_Graphic;
        public ArrayList compatibleDTypes_Binary;
        public ArrayList compatibleDTypes_Date;
        private static int columnId = 0;

        public TableColumnPropertiesIfx(VSConnection vsConn) : base (vsConn)
		{
			// m_col must be created before setDefaults runs, because every property setter it
			// calls writes through m_col.
			m_col = new Column();

			// setDefaults is virtual, so a subclass can supply its own starting type, length and
			// nullability here.
			setDefaults();

			// This runs after setDefaults so that nothing set there can leave a non-blank name on
			// a new column.
			m_col.Name = ""; // This is to make sure the name is blank for newly created columns.
		}

		protected virtual void setDefaults()
		{
			// A new column starts as a nullable VARCHAR with the default VARCHAR length.
			DataType = VSDataType.SQL_TYPE_VARCHAR;
			Length   = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
			AllowNulls = true;
		}

		[Browsable(false)]
		private string getNewName()
		{
			// The counter is static and shared by all instances, so numbers keep rising across
			// every column created in the process; the third call returns the localized default
			// name followed by 3.
			columnId++;
			string sName = CNLS.loadString("DEFAULT_COL_NAME") + columnId;
			return sName;
		}

		[Browsable(false)]
		public override IColumn ContainedObject
		{
			get {return m_col;}
			// The cast throws InvalidCastException if the assigned object is not a Column.
			set {m_col = (Column) value;}
		}


        
      #endregion Fields and Constructors
       
        #region Generic              public Property Wrappers

        /// <summary>
		/// Get/Set the name of the table column
		/// </summary>
		[Category ("TABCOLS_WGT_GENERAL"),
		DisplayName("TABCOLS_WGT_COLUMN_NAME"), 
		Description("TABCOLS_WGT_COLUMN_NAME_Desc"),
		Editor(typeof(string), typeof(string))]
		public override string Name
		{
			// The name is formatted only when read; the setter stores the value exactly as given.
			get { return SQLIdentifierFormatter.FormatUserIdentifier(m_col.Name); }
			set {m_col.Name = value;}
		}

		/// <summary>
		/// String representing the data type of the column
		/// </summary>
		[Category ("TABCOLS_WGT_GENERAL"),
		Editor(typeof(PropertyCombo), typeof(UITypeEditor)),   DisplayName("TABCOLS_WGT_DATA_TYPE"),
		Description("TABCOLS_WGT_DATA_TYPE_Desc")]
		public override string DataType
		{
			// When TypeName is null, an empty string is returned so the grid shows a blank.
			get{if(m_col.TypeName == null) return ""; else return SQLIdentifierFormatter.FormatUserIdentifier(m_col.TypeName);}
			set{m_col.TypeName = value;}
		}

		/// <summary>
		/// Property which represents an optional column comment
		/// </summary>
		[Description("TABCOLS_WGT_COMMENT_Desc"),
		Category ("TABCOLS_WGT_GENERAL"), Editor(typeof(string), typeof(string)),     DisplayName("TABCOLS_WGT_COMMENT"),
		Browsable(false)
		]
		public override string Comment
		{
			get{return m_col.Comment;}
			set{m_col.Comment = value;}
		}

		/// <summary>
		/// Boolean property which describes whether or not the column can contain null values
		/// </summary>
		[Description("TABCOLS_WGT_ALLOW_NULLS_Desc"),
		Category ("TABCOLS_WGT_GENERAL"), TypeConverter(typeof(bool)),
		DisplayName("TABCOLS_WGT_ALLOW_NULLS")]
		public override bool AllowNulls
		{
			get{return m_col.Nullable;}
			set{m_col.Nullable = value;}
		}

		/// <summary>
		/// Boolean property which represents whether the column is part of the primary key
		/// </summary>
		[Category ("TABCOLS_WGT_GENERAL"),   DisplayName("TABCOLS_WGT_PKEY"), 
		Description("TABCOLS_WGT_PKEY_Desc"), TypeConverter(typeof(bool))]
		public override bool IsPrimaryKey
		{
			get{return m_col.IsPrimaryKey();}
			set{m_col.SetPrimaryKey(value);}
		}

		/// <summary>
		/// Boolean property represeting whether or not the data is in binary format
		/// </summary>
		[Category ("TABCOLS_WGT_GENERAL"),   DisplayName("TABCOLS_WGT_BINARY_DATA"), 
        Description("TABCOLS_WGT_BINARY_DATA_Desc"), TypeConverter(typeof(bool)),Browsable(false)]
		public override bool IsBinaryData
		{
			get{return m_col.ForBitData;}
			set{m_col.ForBitData = value;}
		}
		
		/// <summary>
		/// Boolean representing whether or not the column is persisted
		/// </summary>
		[Category ("TABCOLS_WGT_IDENTITY_SPEC"), DisplayName("TABCOLS_WGT_IS_PERSISTED"),
		Description("TABCOLS_WGT_IS_PERSISTED_Desc"), TypeConverter(typeof(bool)), Browsable(false)]
		public override bool IsPersisted
		{
			get{return m_col.GetCache();}
			set{m_col.SetCache(value);}
		}
		
		/// <summary>
		/// Indicates if the column in an identity column
		/// </summary>
        [Category("TABCOLS_WGT_IDENTITY_SPEC"), DisplayName("TABCOLS_WGT_IS_IDENTITY"),
		Description("TABCOLS_WGT_IS_IDENTITY_Desc"), TypeConverter(typeof(bool)), Browsable(false)]
		public override bool IsIdentity
		{
			get{return m_col.GetIdentityValue();}
			set{m_col.SetIdentityValue(value);}
		}

		/// <summary>
		/// If there is a schema associated with the DataType, e.g. on Informix with user defined data types,
		/// it will be in this field.
		/// </summary>
        [Category("TABCOLS_WGT_GENERAL"),
		DisplayName("TABCOLS_WGT_IDS_DATATYPE_SCHEMA"),
		Description("TABCOLS_WGT_IDS_DATATYPE_SCHEMA_Desc"),
		Editor(typeof(string), typeof(string))]
		public override string DataTypeSchema
		{
			get{return SQLIdentifierFormatter.FormatUserIdentifier(m_col.DataTypeSchema);}
			set{m_col.DataTypeSchema = value;}
		}

		/// <summary>
		/// The length of the table column.
		/// </summary>
        [Category("TABCOLS_WGT_GENERAL"),
        Description("TABCOLS_WGT_LENGTH_Desc"),
        Editor(typeof(Int32), typeof(Int32)), DisplayName("TABCOLS_WGT_LENGTH")]
		public override int Length
		{
			get{return m_col.Length;}
			set{m_col.Length = value;}
		}

		/// <summary>
		/// The precision of the table column.  Precision is the total length of a decimal type
		/// </summary>
        [Category("TABCOLS_WGT_GENERAL"),
		Description("TABCOLS_WGT_PRECISION_Desc"),
		Editor(typeof(Int32), typeof(Int32)), DisplayName("TABCOLS_WGT_PRECISION")]
		public override int Precision
		{
			get{return m_col.Length;}
			set{m_col.Length = value;}
		}

		/// <summary>
		/// Scale of a decimal type is the amount of length that is to the right of the decimal point.
		/// So for example a column of Decimal(10,2), the precision (length) is 10, and the scale is 2.
		/// </summary>
        [Category("TABCOLS_WGT_GENERAL"),
		DisplayName("TABCOLS_WGT_SCALE"), 
		Description("TABCOLS_WGT_SCALE_Desc"),
		Editor(typeof(Int32), typeof(Int32))]
		public override int Scale
		{
			get{return m_col.Scale;}
			set{m_col.Scale = value;}
		}
		

		/// <summary>
		/// Number of rows to persist
		/// </summary>
        [Category("TABCOLS_WGT_IDENTITY_SPEC"),
		Description("TABCOLS_WGT_NUM_TO_PERSIST_Desc"),
		DisplayName("TABCOLS_WGT_NUM_TO_PERSIST"),
		Browsable(false),
		Editor(typeof(Int32), typeof(Int32))]
		public override int NumRowsToPersist
		{
			get	{return m_col.GetCacheSize();}
			set	{m_col.SetCacheSize(value);}
		}

		/// <summary>
		/// Formula used for a computed column
		/// </summary>
        [Category("TABCOLS_WGT_COMPUTED_COL_SPEC"),
		Editor(typeof(PropertyCombo), typeof(UITypeEditor)), DisplayName("TABCOLS_WGT_FORMULA"),
		Description("TABCOLS_WGT_FORMULA_Desc"),Browsable(false)]
		public override string Formula
		{
			get{return m_col.Formula;}
			set{m_col.Formula = value;}
		}

		/// <summary>
		/// Default value for the table column
		/// </summary>
        [Category("TABCOLS_WGT_COMPUTED_COL_SPEC"),
		DisplayName("TABCOLS_WGT_DEFAULT_VALUE"),
		Description("TABCOLS_WGT_DEFAULT_VALUE_Desc"),
		Editor(typeof(string), typeof(string))]   
		public override string DefaultValue
		{
			get{return m_col.DefaultValue;}
			set{m_col.DefaultValue = value;}
		}

		/// <summary>
		/// Current identity increment being used on the server
		/// </summary>
        
		[Category("TABCOLS_WGT_IDENTITY_SPEC"),
		Description("TABCOLS_WGT_IDENTITY_INCREMENT_Desc"),Browsable(false), 
		DisplayName("TABCOLS_WGT_IDENTITY_INCREMENT"),
		Editor(typeof(Int32), typeof(Int32))]
		public override int IdentityIncrement
		{
			get{return (int)m_col.GetIncrement();}
			set{m_col.SetIncrement(value);}
		}

		/// <summary>
		/// Current identity seed being used on the server
		/// </summary>
        [Category("TABCOLS_WGT_IDENTITY_SPEC"),
        Description("TABCOLS_WGT_IDENTITY_SEED_Desc"),
        DisplayName("TABCOLS_WGT_IDENTITY_SEED"),
        Browsable(false), 
		Editor(typeof(Int32), typeof(Int32))]
		public override int IdentitySeed
		{
			get	{return (int)m_col.GetStartWith();}
			set	{m_col.SetStartWith(value);}
		}

		

		/// <summary>
		/// Unit of data for a particular data type. This is limited to Informix. When the user specifies this informix, the user should be
		/// prompted with a drop down that tells whether the length is in Bytes, MB or GB.
		/// </summary>
        [Category("TABCOLS_WGT_GENERAL"),
        Description("TABCOLS_WGT_UNITS_Desc"),
        Browsable(false),
		DisplayName("TABCOLS_WGT_UNITS"),
		TypeConverter(typeof(PropertyList))]
		public override string Units
		{
			get{return m_col.Units;}
			set{m_col.Units = value;}
		}

		/// <summary>
		/// Start Index property for Varray type is the index of the first element that is to be unloaded.
		/// </summary>
        [Category("TABCOLS_WGT_GENERAL"),Description("TABCOLS_WGT_START_INDEX_Desc"),
         DisplayName("TABCOLS_WGT_START_INDEX"),Editor(typeof(Int32), typeof(Int32))]
		public int StartIndex
		{
			get{return m_col.StartIndex;}
			set{m_col.StartIndex = value;}
		}
		
		#endregion Generic              public Property Wrappers

		#region Informix       public Property Wrappers

		/// <summary>
		/// For Informix Only. This sets the time qualifier for the formatting style for displaying date-time instances. 
		/// </summary>
		
		[Category("TABCOLS_WGT_GENERAL"), Description("TABCOLS_WGT_TIME_QUALIFIER_Desc"),
		Editor(typeof(string), typeof(string)),    DisplayName("TABCOLS_WGT_TIME_QUALIFIER")]
		public string TimeQualifier
		{
			get{return m_col.TimeQualifier;}
			set{m_col.TimeQualifier = value;}
		}

		/// <summary>
		/// For Informix only to set the physical address for the given fragment
		/// </summary>
        [Category("TABCOLS_WGT_GENERAL"), Description("TABCOLS_WGT_Storage_Desc"), Editor(typeof(string), typeof(string)),
		DisplayName("TABCOLS_WGT_Storage"),Browsable(false) ] 
		public string Storage
		{
			get{return m_col.Storage;}
			set{m_col.Storage = value;}
		}
		/// <summary>
		/// This can either be a value of 1 or a value of -1 only for either big or small, and is only for Informix
		/// </summary>
        
		[Category("TABCOLS_WGT_GENERAL"),
		Description("TABCOLS_WGT_Reserve_Desc"), Editor(typeof(Int32), typeof(Int32)),
		DisplayName("TABCOLS_WGT_Reserve")]
		public int Reserve
		{
			get{return m_col.Reserve;}
			set{m_col.Reserve = value;}
		}
        
		#endregion Informix       public Property Wrappers

		#region Class Abstract Methods Impl

        public override object QueryListBox(string whichProp)
        {
            ListBox lb = new ListBox();
            // Property names are matched against localized display strings, so a match depends on
            // the loaded resources.
            if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_DATA_TYPE")))
            {
                // For an existing column, only types equivalent to the current one are offered.
                // This comparison ignores case.
                if (string.Compare(m_col.ActionFlag, ServerCore.ACTION_FLAG.MODIFIED.ToString(), true) == 0)
                {
                    if (VsConnInst.IsFeatureSupported(ProviderFeature.PF_IDS_DISTINCTTYPE) && (null != VsConnInst))
                    {
                        string[] strs = VsConnInst.GetEquivalentTypes(DataType);

                        // A null or empty result falls through to a list holding just the current
                        // type, so the choice never widens beyond it.
                        if (strs != null && strs.Length != 0)
                        {
                            lb.Items.AddRange(strs);
                            return lb;
                        }
                    }

                    // This single-entry list keeps the current data type as the only option.
                    object[] vals = new object[1];
                    vals[0] = DataType;
                    lb.Items.AddRange(vals);
                    return lb;
                }
                else if (string.Compare(m_col.ActionFlag, ServerCore.ACTION_FLAG.NEW.ToString(), false) == 0)
                {
                    // For a new column, every supported type is offered, sorted alphabetically.
                    List<string> types = vsConnInst.GetSupportedDataTypes();
                    types.Sort();
                    lb.Items.AddRange(types.ToArray());
                    return lb;
                }
            }
            else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_UNITS")))
            {
                // Unlike the other branches, this returns a plain string array rather than a
                // ListBox, in the order bytes, megabytes, gigabytes.
                string[] units = new string[3];
                units[0] = CNLS.loadString("BYTES");
                units[1] = CNLS.loadString("MEGA_BYTES");
                units[2] = CNLS.loadString("GIGA_BYTES");
                return units;
            }
            else if (whichProp.Equals(CNLS.loadString("TABCOLS_WGT_FORMULA")))
            {
                // The editor is bound to this object so that formula edits reach this column.
                TextEditorWidget tew = new TextEditorWidget();
                tew.ContainedProperties = this;
                return tew;
            }

            // Unmatched property names land here. So do data type requests whose action flag is
            // neither MODIFY nor INSERT.
            return CheckWithTheSubClass(whichProp);
        }

        /// <summary>
        /// Returning null means the property gets no list or editor of its own.
        /// </summary>
        protected override object CheckWithTheSubClass(string whichProp)
        {
            return null;
        }
		#endregion Class Abstract Methods Impl  

		#region Overridden Abstract Methods

        public override void AddPropertyCommands()
        {
            try
            {
                // Properties are registered by their C# name strings, so renaming a property also
                // requires changing its string here.
                PropertyCommands.Add(new PropertyCommand("Name", true, false));
                PropertyCommands.Add(new PropertyCommand("Length", true, false));
                PropertyCommands.Add(new PropertyCommand("Precision", true, false));
                PropertyCommands.Add(new PropertyCommand("Scale", true, false));
                PropertyCommands.Add(new PropertyCommand("DataType", true, false));
                PropertyCommands.Add(new PropertyCommand("Comment", false, false));
                PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
                PropertyCommands.Add(new PropertyCommand("DataTypeSchema", true, false));
                PropertyCommands.Add(new PropertyCommand("DefaultValue", true, false));
                PropertyCommands.Add(new PropertyCommand("Formula", false, false));

                PropertyCommands.Add(new PropertyCommand("IdentityIncrement", false, false));
                PropertyCommands.Add(new PropertyCommand("IdentitySeed", false, false));

                PropertyCommands.Add(new PropertyCommand("IsBinaryData", false, false));

                PropertyCommands.Add(new PropertyCommand("IsIdentity", false, false));

                PropertyCommands.Add(new PropertyCommand("IsPersisted", false, false));
                PropertyCommands.Add(new PropertyCommand("IsPrimaryKey", true, false));
                PropertyCommands.Add(new PropertyCommand("NumRowsToPersist", false, false));
                PropertyCommands.Add(new PropertyCommand("Units", false, false));
                PropertyCommands.Add(new PropertyCommand("StartIndex", true, false));
                PropertyCommands.Add(new PropertyCommand("TimeQualifier", true, false));
                PropertyCommands.Add(new PropertyCommand("Storage", true, false));
                PropertyCommands.Add(new PropertyCommand("Reserve", true, false));
            }
            catch (Exception) {}
        }
		#endregion Overridden Abstract Methods
	}
}
