/*
 * Presents one Informix routine parameter as property-grid properties, each reading from and
 * writing to the ProcedureParam held in m_sp. Several string getters pass the stored value through
 * SQLIdentifierFormatter.FormatUserIdentifier, while every setter stores its input unchanged.
 * QueryListBox supplies the choices for drop-down properties. It builds them from the connection's
 * data types, from fixed localized strings, or from catalog lookups done by populateTblOwner,
 * populateTblName and populateTblColName. The LIKE lookups depend on each other: the table list
 * uses the stored owner, and the column list uses both owner and table, so those properties have
 * to be filled in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using IBM.Data.DB2;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	/// <summary>
	/// No property keeps a value on this class itself; every getter and setter goes through m_sp,
	/// so anything that replaces m_sp changes what the whole grid shows.
	/// </summary>
	public class UDFPARAMPropertiesIfx : IBM.Data.Tools.Property.UDFParamProperties
	{
		/// <summary>
		/// Backing object for every property below, assigned by either constructor and replaceable
		/// through ContainedObject.
		/// </summary>
		protected IBM.Data.Tools.IBMObjects.ProcedureParam m_sp;

		static int counter = 0;

		/// <summary>
		///  create a new parameter property with default values.
		/// </summary>
		/// <param name="vsConn"> connection the parameter belongs to.</param>
		public UDFPARAMPropertiesIfx( VSConnection vsConn ) : base( vsConn )
		{
			// m_sp must exist before InitParams runs, because the setters it calls write straight
			// into m_sp and would throw NullReferenceException on a null field.
			m_sp = new IBM.Data.Tools.IBMObjects.ProcedureParam();
			// Defaults apply only on this constructor path: VARCHAR with the default VARCHAR
			// length, and mode IN; the parameter name is left unset.
			InitParams();
			this.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN.ToString();
		}

		/// <summary>
		/// create a storeProcedure Parameter property from an existing Parameter object. 
		/// </summary>
		/// <param name="param">an existing procedure parameter.</param>
		public UDFPARAMPropertiesIfx(IBM.Data.Tools.IBMObjects.ProcedureParam param)
			: base( param )
		{
			// Wraps the given parameter as it is, with no defaults applied, so its existing type,
			// length and mode are what the grid shows.
			m_sp = param;
		}

		/// <summary>
		/// Helper routine that sets the intial default values for a store procedure parameter.
		/// </summary>
		private void InitParams()
		{
			this.DataType = VSDataType.SQL_TYPE_VARCHAR;
			this.Length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
			this.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN.ToString();
		}

		[Browsable(false)]
		public override IBM.Data.Tools.IBMObjects.IParameter ContainedObject
		{
			get
			{
				return this.m_sp;
			}
			set
			{
				// The cast throws InvalidCastException for any other IParameter implementation; a
				// null value is stored as null, and later property access then throws.
				this.m_sp = (IBM.Data.Tools.IBMObjects.ProcedureParam)value;
			}
		}

		/// <summary>
		/// WGT Store Procedure Parameter name accessor.
		/// </summary>
		[DisplayName("UDFPARAM_WGT_COLUMN_NAME"),
		Category("UDFPARAM_WGT_GENERAL"),
		Description("UDFPARAM_WGT_COLUMN_NAME_Desc"),
		Editor( typeof(string),typeof(string) )]
		public override string Name
		{
			// The getter returns the formatted identifier while the setter stores the raw text, so
			// a value read back need not equal the value written.
			get { return SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.Name); }
			set { this.m_sp.Name = value;  }
		}

		[DisplayName("UDFPARAM_WGT_DATA_TYPE"),
		Category("UDFPARAM_WGT_GENERAL"),
		Description("UDFPARAM_WGT_DATA_TYPE_Desc"),
		Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]

		public override string DataType
		{
			get
			{
				// A null type name is shown as an empty string instead of being handed to the
				// formatter.
				if (this.m_sp.TypeName == null)
					return string.Empty;
				return SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.TypeName);
			}
			// The setter stores the value as given.
			set { this.m_sp.TypeName = value; }
		}

		/// <summary>
		/// Schema for DataType
		/// </summary>

		[DisplayName("TABCOLS_WGT_IDS_DATATYPE_SCHEMA"),
		Category("UDFPARAM_WGT_GENERAL"),
		Description("TABCOLS_WGT_IDS_DATATYPE_SCHEMA_Desc"),
		Editor( typeof(string), typeof(string) )]
		public override string DataTypeSchema
		{
			// Same pattern as Name: formatted on read, stored raw on write.
			get { return SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.DataTypeSchema); }
			set { this.m_sp.DataTypeSchema = value; }
		}

		[Category("UDFPARAM_WGT_GENERAL"),
		Editor( typeof(int), typeof(int) ),
		DisplayName("UDFPARAM_WGT_LENGTH"),
		Description("UDFPARAM_WGT_LENGTH_Desc")]
		public override int Length
		{
			get { return this.m_sp.Length; }
			set { this.m_sp.Length = value; }
		}

		/// <summary>
		/// WGT StoreProcedure Parameter Precision accessor.
		/// </summary>
		[DisplayName("UDFPARAM_WGT_PRECISION"),
		Category("UDFPARAM_WGT_GENERAL"),
		Description("UDFPARAM_WGT_PRECISION_Desc"),
		Editor( typeof(int), typeof(int) )]
		public override int Precision
		{
			get	{ return this.m_sp.Length; }
			set	{ this.m_sp.Length = value;  }
		}

		[Category("UDFPARAM_WGT_GENERAL"),
		Editor( typeof(int), typeof(int) ),
		DisplayName("UDFPARAM_WGT_SCALE"),
		Description("UDFPARAM_WGT_SCALE_Desc")]
		public override int Scale
		{
			get	{ return this.m_sp.Scale; }
			set { this.m_sp.Scale = value; }
		}

		/// <summary>
		/// WGT StoreProcedure Parameter IsBinary accessor.
		/// </summary>
		[Browsable(false),
		Description("UDFPARAM_WGT_BINARY_DATA_Desc"),
		Category("UDFPARAM_WGT_GENERAL"),
		DisplayName("UDFPARAM_WGT_BINARY_DATA"),
		TypeConverter( typeof(bool) )]

		public override bool IsBinaryData
		{
			get { return this.m_sp.ForBitData; }
			set { this.m_sp.ForBitData = value; }
		}

		/// <summary>
		/// Gets/sets units in which size has been specified (Bytes,
		///  KiloBytes, MegaBytes, GigaBytes)
		/// </summary>
		[Browsable(false),
		Category("UDFPARAM_WGT_GENERAL"),
		Description("UDFPARAM_WGT_UNITS_Desc"),
		DisplayName("UDFPARAM_WGT_UNITS"),
		TypeConverter( typeof(PropertyList) )]

		public override string Units
		{
			get { return this.m_sp.Units; }
			set { this.m_sp.Units = value; }
		}

		/// <summary>
		/// StoreProcedure Parameter comment accessor.
		/// </summary>
		[Browsable(false),
		Category("UDFPARAM_WGT_GENERAL"),
		Description("UDFPARAM_WGT_COMMENT_Desc"),
		DisplayName("UDFPARAM_WGT_COMMENT"),
		Editor( typeof(string), typeof(string) )]
		public override string Comment
		{
			get { return this.m_sp.Comment; }
			set { this.m_sp.Comment = value; }
		}

		[Browsable(false)]
		private string newName()
		{
			counter++;
			return CNLS.loadString("SP_DEFAULT_PARAM_NAME") + counter;
		}

		[Category("SPPARAM_WGT_GENERAL"),
		TypeConverter( typeof(PropertyList) ),
		Description("IDS_PARAM_SPECIFY_DTYPE_DESC"),
		DisplayName("IDS_PARAM_SPECIFY_DTYPE")]

		public override string DataTypeStyle
		{
			get	{ return this.m_sp.DataTypeStyle; }
			set { this.m_sp.DataTypeStyle = value; }
		}

		/// <summary>
		/// Like Owner Name
		/// </summary>
		[Category("IDS_PARAM_LIKE"),
		Description("IDS_PARAM_LIKE_OWNER_DESC"),
		DisplayName("IDS_PARAM_LIKE_OWNER"),
		Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]

		public override string Like_OwnerName
		{
			// The grid shows this formatted value, but QueryListBox passes the raw stored
			// LikeOwnerName to populateTblName and populateTblColName.
			get { return SQLIdentifierFormatter.FormatUserIdentifier((this.m_sp.LikeOwnerName)); }
			set { this.m_sp.LikeOwnerName = value; }
		}

		/// <summary>
		/// WGT StoreProcedure Parameter Like TableName accessor.
		/// </summary>
		[Category("IDS_PARAM_LIKE"),
		Description("IDS_PARAM_LIKE_TABLE_DESC"),
		DisplayName("IDS_PARAM_LIKE_TABLE"),
		Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor))]

		public override string Like_TableName
		{
			get { return SQLIdentifierFormatter.FormatUserIdentifier(this.m_sp.LikeTableName); }
			// Stored raw; populateTblColName later trims it and converts it with ToCatalogName
			// before comparing it with table names.
			set { this.m_sp.LikeTableName = value; }
		}

		/// <summary>
		///  WGT StoreProcedure Parameter Like ColumnName accessor.
		/// </summary>

		[DisplayName("IDS_PARAM_LIKE_COL"),
		Category("IDS_PARAM_LIKE"),
		Editor(typeof(PropertyCombo), typeof(System.Drawing.Design.UITypeEditor)),
		Description("IDS_PARAM_LIKE_COL_DESC")]

		public override string Like_ColumnName
		{
			get { return SQLIdentifierFormatter.FormatUserIdentifier((this.m_sp.LikeColumnName)); }
			set { this.m_sp.LikeColumnName = value; }
		}

		[DisplayName("IDS_PARAM_REF_TYPE"),
		Description("IDS_PARAM_REF_TYPE_DESC"),
		Category("IDS_PARAM_REF"),
		TypeConverter(typeof(PropertyList))]

		public override string References_Type
		{
			get { return this.m_sp.ReferencesType; }
			set { this.m_sp.ReferencesType = value; }
		}

		/// <summary>
		/// WGT StoreProcedure Parameter Reference  DefaultNull accessor.
		/// </summary>
		[DisplayName("IDS_PARAM_REF_DEFAULT_TO_NULL"),
		Description("IDS_PARAM_REF_DEFAULT_TO_NULL_DESC"),
		Category("IDS_PARAM_REF"),
		TypeConverter( typeof(bool) )]

		public override bool References_DefaultNull
		{
			get { return this.m_sp.ReferencesDefaultNull; }
			set { this.m_sp.ReferencesDefaultNull = value; }
		}

		/// <summary>
		/// Default Value
		/// </summary>
		[Category("SPPARAM_WGT_GENERAL"),
		Description("SP_IDS_DEFAULT_VALUE_DESC"),
		DisplayName("SP_IDS_DEFAULT_VALUE"),
		Editor( typeof(string), typeof(string) )]

		public override string DefaultValue
		{
			get	{ return this.m_sp.DefaultValue; }
			set { this.m_sp.DefaultValue = value; }
		}

		/// <summary>
		/// WGT StoreProcedure Parameter Start Index accessor.
		/// </summary>
		[DisplayName("TABCOLS_WGT_START_INDEX"),
		Editor( typeof(int), typeof(int) ),
		Category("SPPARAM_WGT_GENERAL"),
		Description("TABCOLS_WGT_START_INDEX_Desc")]

		public override int StartIndex
		{
			get { return this.m_sp.StartIndex; }
			set { this.m_sp.StartIndex = value; }
		}


		[DisplayName("TABCOLS_WGT_TIME_QUALIFIER"),
		Description("TABCOLS_WGT_TIME_QUALIFIER_Desc"),
		Category("SPPARAM_WGT_GENERAL"),
		Editor( typeof(string), typeof(string) )]

		public override string TimeQualifier
		{
			get { return this.m_sp.TimeQualifier; }
			set { this.m_sp.TimeQualifier = value; }
		}

		/// <summary>
		/// WGT StoreProcedure Parameter Storage accessor.
		/// </summary>
		[DisplayName("TABCOLS_WGT_Storage"),
		Category("SPPARAM_WGT_GENERAL"),
		Editor( typeof(string), typeof(string) ),
		Description("TABCOLS_WGT_Storage_Desc")]
		public override string Storage
		{
			get { return this.m_sp.Storage; }
			set { this.m_sp.Storage = value; }
		}

		/// <summary>
		/// WGT StoreProcedure Parameter Reserve accessor.
		/// </summary>
		[Editor( typeof(int), typeof(int) )]
		public override int Reserve
		{
			get	{ return this.m_sp.Reserve; }
			set	{ this.m_sp.Reserve = value;  }
		}

		/// <summary>
		///  WGT StoreProcedure Parameter Mode accessor.
		/// </summary>
		[Description("SPPARAM_WGT_MODE_Desc"),
		Category("SPPARAM_WGT_GENERAL"),
		Browsable( true ),
		TypeConverter( typeof(PropertyList) ),
		DisplayName("SPPARAM_WGT_MODE")]
		public override string Mode
		{
			get	{ return this.m_sp.Mode.ToString(); }
			set
			{
				// A null mode falls back to IN instead of failing.
				if (value == null)
				{
					value = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN.ToString();
				}

				// Trimming and upper-casing make the match tolerant of case and surrounding
				// spaces: " inout " becomes "INOUT" and selects INOUT.
				value = value.Trim().ToUpper();
				if (value.Equals(IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN.ToString()))
				{
					this.m_sp.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.IN;
				}
				else if (value.Equals(IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.INOUT.ToString()))
				{
					this.m_sp.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.INOUT;
				}
				else
				{
					// Any other text lands here, including an empty string or a spelling with a
					// separator such as "IN OUT"; unknown input never raises an error.
					this.m_sp.Mode = IBM.Data.Tools.IBMObjects.ProcedureParam.ParamMode.OUT;
				}
			}
		}

		// WGT lookup type
		public override object QueryListBox(string whichProp)
		{
			// WGT DataTypes lookup
			if (whichProp.Equals(CNLS.loadString("UDFPARAM_WGT_DATA_TYPE")))
			{
				// Data types come from the connection, or from an empty list when there is none.
				// They are sorted first and then filtered by RemoveUnsupportedTypes, so the
				// ListBox keeps the sorted order minus the removed entries.
				ListBox listBox = new ListBox();
				List<string> dataTypes = this.VsConnInst != null ? this.VsConnInst.GetSupportedDataTypes() : new List<string>();
				dataTypes.Sort();
				RemoveUnsupportedTypes(ref dataTypes);
				listBox.Items.AddRange(dataTypes.ToArray());
				return listBox;
			}

			// WGT UnitsMode lookup
			if (whichProp.Equals(CNLS.loadString("UDFPARAM_WGT_UNITS")))
			{
				// Fixed choices are returned as plain string arrays, while lookups that depend on
				// catalog data come back as ListBox controls.
				string[] typeMode = { CNLS.loadString("BYTES"),
									  CNLS.loadString("MEGA_BYTES"),
				                      CNLS.loadString("GIGA_BYTES") };
				return typeMode;
			}

			//SP Parameter Mode Lookup
			if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_MODE")))
			{
				string[] typeMode = { CNLS.loadString("PARAM_TYPE_IN"),
									  CNLS.loadString("PARAM_TYPE_OUT"),
				                      CNLS.loadString("PARAM_TYPE_IN_OUT")};
				return typeMode;
			}

			//SP parameter Specify Data Type Lookup
			if (whichProp.Equals(CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE")))
			{
				String[] SpDataType = { CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL"),
				                        CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_LIKE"),
				                        CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_REF")};
				return SpDataType;
			}

			//SP parameter Like Owner Name Lookup
			if (whichProp.Equals(CNLS.loadString("IDS_PARAM_LIKE_OWNER")))
			{
				ListBox SpLikeOwnerName = new ListBox();
				SpLikeOwnerName.Items.AddRange(populateTblOwner());
				return SpLikeOwnerName;
			}

			//SP parameter Like TableName Lookup
			if (whichProp.Equals(CNLS.loadString("IDS_PARAM_LIKE_TABLE")))
			{
				ListBox SpLikeTableName = new ListBox();
				// Uses the raw stored owner, so the list stays empty until Like_OwnerName holds a
				// non-blank value.
				SpLikeTableName.Items.AddRange(populateTblName(this.m_sp.LikeOwnerName));
				return SpLikeTableName;
			}

			//SP parameter Like ColumnName Lookup
			if (whichProp.Equals(CNLS.loadString("IDS_PARAM_LIKE_COL")))
			{
				ListBox SpLikeColName = new ListBox();
				// Needs both owner and table to be set already; if either is blank, or the table
				// is not found in that owner's catalog, the list is empty.
				SpLikeColName.Items.AddRange(populateTblColName(m_sp.LikeOwnerName, m_sp.LikeTableName));
				return SpLikeColName;
			}

			//SP parameter References Type Lookup
			if (whichProp.Equals(CNLS.loadString("IDS_PARAM_REF_TYPE")))
			{
				string[] RefType = { CNLS.loadString("IDS_PARAM_REF_TEXT"),
									 CNLS.loadString("IDS_PARAM_REF_BYTE") };
				return RefType;
			}

			// Reached only when whichProp matches none of the display names above. Each test
			// compares against a freshly loaded localized string, so whichProp must be that
			// display text rather than the property name, and it must not be null because Equals
			// is called on it.
			return CheckWithTheSubClass(whichProp);
		}

		private void RemoveUnsupportedTypes(ref List<string> list)
		{
			// Without a connection no feature can be checked, so the list is left unchanged.
			if (base.VsConnInst == null)
				return;

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.Server_Type_LONGVARCHAR))
			{
				// Only one spelling is removed per type: if "LONGVARCHAR" is present, a "LONG
				// VARCHAR" entry stays. List.Remove drops only the first match and does nothing
				// when the item is absent.
				if (list.Contains("LONGVARCHAR"))
					list.Remove("LONGVARCHAR");
				else if (list.Contains("LONG VARCHAR"))
					list.Remove("LONG VARCHAR");
			}

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.Server_Type_LONGVARGRAPHIC))
			{
				if (list.Contains("LONGVARGRAPHIC"))
					list.Remove("LONGVARGRAPHIC");
				else if (list.Contains("LONG VARGRAPHIC"))
					list.Remove("LONG VARGRAPHIC");
			}

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.Server_Type_DATALINK))
				list.Remove("DATALINK");

			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.Server_Type_ROWID))
				list.Remove("ROWID");

			// The Informix-specific types below are removed only when the connection reports
			// Server_Excludes_Informix_Types; otherwise the method ends here.
			if (!base.VsConnInst.IsFeatureSupported(ProviderFeature.Server_Excludes_Informix_Types))
				return;

			list.Remove(VSDataType.SQL_TYPE_SERIAL);
			list.Remove(VSDataType.SQL_TYPE_SERIAL8);
			list.Remove(VSDataType.SQL_TYPE_TEXT);
			list.Remove(VSDataType.SQL_TYPE_BYTE);
			list.Remove(VSDataType.SQL_TYPE_CLOB);
			list.Remove(VSDataType.SQL_TYPE_BLOB);
		}

		protected override void AddSubClassPropertyCommands()
		{
			// Each entry names a property as a plain string, which the compiler does not check
			// against the declarations; AllowNulls is not declared in this class.
			PropertyCommands.Add(new PropertyCommand("Name", true, false));
			PropertyCommands.Add(new PropertyCommand("Length", true, false));
			PropertyCommands.Add(new PropertyCommand("Precision", true, false));
			PropertyCommands.Add(new PropertyCommand("Scale", true, false));
			PropertyCommands.Add(new PropertyCommand("DataType", true, false));
			PropertyCommands.Add(new PropertyCommand("Comment", true, false));
			PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
			PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
			PropertyCommands.Add(new PropertyCommand("Units", true, false));
			PropertyCommands.Add(new PropertyCommand("DataTypeSchema", true, false));
			PropertyCommands.Add(new PropertyCommand("Mode", true, false));
			PropertyCommands.Add(new PropertyCommand("StartIndex", true, false));
			PropertyCommands.Add(new PropertyCommand("TimeQualifier", true, false));
			PropertyCommands.Add(new PropertyCommand("Storage", true, false));
			PropertyCommands.Add(new PropertyCommand("Reserve", true, false));
			PropertyCommands.Add(new PropertyCommand("Like_OwnerName", true, false));
			PropertyCommands.Add(new PropertyCommand("Like_TableName", true, false));
			PropertyCommands.Add(new PropertyCommand("Like_ColumnName", true, false));
			PropertyCommands.Add(new PropertyCommand("References_Type", true, false));
			PropertyCommands.Add(new PropertyCommand("References_DefaultNull", true, false));
			PropertyCommands.Add(new PropertyCommand("DefaultValue", true, false));
		}

		/// <summary>
		 /// Routine To get Table Owner
		 /// </summary>
		 /// <returns> a list of table owner name in a string array</returns>	
		public string[] populateTblOwner()
		{
			// owner stays null when there is no connection, which leads to the empty array at the
			// end.
			ArrayList owner = null;

			if (this.VsConnInst != null)
			{
				IBM.Data.Tools.Utilities.Common.UIUtilities.
					GetListOfSchemas(this.VsConnInst.DataConn, out owner);
			}

			if ((owner != null) && (owner.Count != 0))
			{
				String[] ownername = new String[owner.Count];
				int k = 0;
				// Copies the ArrayList into an array in enumeration order; each element is cast to
				// string, so a non-string entry would throw InvalidCastException.
				foreach (string temp in owner)
				{
					ownername[k] = temp;
					k = k + 1;
				}
				return ownername;
			}

			return new String[0];
		}

		/// <summary>
		 /// Routine To get Table Name accoring to Owner
		 /// </summary>
		 /// <returns> list of table names in a string array</returns>	
		public string[] populateTblName(String owner)
		{
			IBM.Data.Tools.db2vcmui.gui.SchemaObject schemaObject;
			// A null or whitespace-only owner gives an empty array without touching the catalog.
			if ((owner == null) || (owner.Trim().Length == 0))
			{
				return new String[0];
			}
			else
			{
				String name;
				owner = owner.Trim();
				// The trimmed owner is converted with ToCatalogName before the SchemaObject is
				// built from it.
				owner = IBM.Data.Tools.db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(owner);
				schemaObject = new IBM.Data.Tools.db2vcmui.gui.SchemaObject(owner);
				if ((schemaObject.ListOfTables == null)
				|| (schemaObject.ListOfTables.Count == 0))
				{
					// Tables are loaded through the connection only when the new SchemaObject has
					// none yet.
					schemaObject.VSLoadTheTables(this.VsConnInst);
				}
				if ((schemaObject.ListOfTables != null)
				&& (schemaObject.ListOfTables.Count != 0))
				{
					String[] tablename = new String[schemaObject.ListOfTables.Count];
					IBM.Data.Tools.db2vcmui.gui.TableObject one_table;
					// Names are read in the index order of ListOfTables through GetByIndex.
					for (int k = 0; k < schemaObject.ListOfTables.Count; k++)
					{
						one_table
							= (IBM.Data.Tools.db2vcmui.gui.TableObject)schemaObject.ListOfTables.GetByIndex(k);
						name = one_table.Name;
						tablename[k] = name;
					}

					return tablename;
				}

				// If there are still no tables after loading, the result is an empty array.
				return new String[0];
			}
		}

		/// <summary>
		 /// Routine To get Column Name
		 /// </summary>
		 /// <returns> a list of column name in string array</returns>	
		public string[] populateTblColName(String owner, String table)
		{

			IBM.Data.Tools.db2vcmui.gui.SchemaObject schemaObject;
			IBM.Data.Tools.db2vcmui.gui.TableObject theTable = null;
			// loop is never set to false; the while below ends only through break when the table
			// is found, or through return once the index runs past the end.
			bool loop = true;

			if ((owner == null) || (owner.Trim().Length == 0)
			|| (table == null) || (table.Trim().Length == 0))
			{
				return new String[0];
			}
			else
			{
				String name;
				owner = owner.Trim();
				table = table.Trim();
				owner = IBM.Data.Tools.db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(owner);
				// Both names are trimmed and converted with ToCatalogName; the converted table
				// name is what Equals compares with each TableObject.Name below, so the match is
				// exact and case-sensitive.
				table = IBM.Data.Tools.db2vcmui.nongui.utilities.IdentifierUtilities.ToCatalogName(table);
				schemaObject = new IBM.Data.Tools.db2vcmui.gui.SchemaObject(owner);
				if ((schemaObject.ListOfTables == null)
				    || (schemaObject.ListOfTables.Count == 0))
				{
					schemaObject.VSLoadTheTables(this.VsConnInst);
				}
				if ((schemaObject.ListOfTables != null)
				    && (schemaObject.ListOfTables.Count != 0))
				{
					int j = 0;
					// Linear search that stops at the first table whose name matches; for tables
					// A, B, C and a table name of B, it breaks with j at 1, and for D it returns
					// an empty array when j reaches 3.
					while (loop == true)
					{
						if (j < schemaObject.ListOfTables.Count)
						{
							theTable = (IBM.Data.Tools.db2vcmui.gui.TableObject)schemaObject.ListOfTables.GetByIndex(j);
							if (theTable.Name.Equals(table))
							{
								break;
							}

							j = j + 1;
						}
						else
						{
							return new String[0];
						}
					}

					if ((theTable.Columns != null) && (theTable.Columns.Count != 0))
					{
						String[] colname = new String[theTable.Columns.Count];
						for (int k = 0; k < theTable.Columns.Count; k++)
						{
							// Each column entry is cast to String, and names come out in the index
							// order of Columns.
							name = (String)theTable.Columns.GetByIndex(k);
							colname[k] = name;
						}

						return colname;
					}
				}
			}

			// Reached when no tables load, or when the matched table has no columns.
			return new String[0];
		}
	}
}
