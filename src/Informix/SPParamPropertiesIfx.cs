// *******************************************************************
// File Name --   SPParamPropertiesIfx.cs
//
// Description--   This file contains the properties that are
// shown in the IDS add or edit procedure parameter dialogs
//*******************************************************************
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using NS_UTILITIES = IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.db2vcmui.gui;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
      /// <summary>  Shows properties for a ProcedureParam </summary>

    public class SPParamPropertiesIfx : SPParamProperties
    {

        /// <summary>
        /// The ProcedureParam that every property in this class reads from and writes to; no
        /// property keeps its own copy of a value, so the dialog edits go straight into this
        /// object.
        /// </summary>
        protected ProcedureParam m_sp;

        /// <summary>
        /// Static, so one count is shared by every instance in the process. Each call to
        /// GetNextParamName moves it forward by one, and it never resets.
        /// </summary>
        private static int DefParamCounter;

        public string[] dtypes = IBM.Data.Tools.db2vcmui.nongui.DataTypeNames.IdsTypes;

        #region Parameterized constructor

        /// <summary> Constructor </summary>
        /// <param name="param"> Parameter </param>

        public SPParamPropertiesIfx(ProcedureParam param)
        {
            // The given param is stored without a null check. Every property getter dereferences
            // m_sp, so passing null makes the first property read throw a NullReferenceException.
            this.m_sp = param;
        }

        /// <summary> Parameterized constructor </summary>
        /// <param name="vsConn"> Connection </param>

        public SPParamPropertiesIfx(VSConnection vsConn) : base(vsConn)
        {            
            // A new, empty parameter is created first so that InitPropertiesSP has an object to
            // write its defaults into. Calling InitPropertiesSP before this assignment would
            // dereference a null m_sp.
            m_sp = new ProcedureParam();
            this.InitPropertiesSP();
        }

        /// <summary> Initialize SP properties </summary>

        private void InitPropertiesSP()
        {
            // DataType is set first, then Length; both are written to m_sp.
            DataType      = VSDataType.SQL_TYPE_VARCHAR;
            // The default VARCHAR length is written to the same m_sp.Length field that Precision
            // also reads and writes.
            this.Length   = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
            // The mode is assigned as the string "IN" rather than as the enum value, so it goes
            // through the Mode setter's parsing and comes out as ParamMode.IN.
            this.Mode     = ProcedureParam.ParamMode.IN.ToString();
        }

        #endregion Parameterized constructor

        #region ContainedObject

        /// <summary>gets/sets the ID of the DBObject</summary>
        [Browsable(false)]
        public override IParameter ContainedObject
        {
            // Returns the wrapped parameter itself, so a caller that changes the returned object
            // changes what this property view shows.
            get { return m_sp; }

            // Replacing the contained object repoints every property at the new parameter. Values
            // set earlier through this view stay on the old object.
            set
            {
                // The cast requires a ProcedureParam; any other IParameter implementation throws an
                // invalid cast exception.
                m_sp            = (ProcedureParam)value;
            }
        }
        #endregion ContainedObject

        #region Display Name Properties

        #region Parameter properties

        #region General

        /// <summary>Sets/Gets the Name </summary>        
        [DisplayName("SPPARAM_WGT_COLUMN_NAME")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Editor(typeof(System.String), typeof(System.String))]
        [Description("SPPARAM_WGT_COLUMN_NAME_Desc")]
        public override string Name
        {
            // The getter returns the formatted identifier while the setter stores the raw value,
            // so a name that is written and then read back can differ in form from what was
            // written.
            get { return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.Name); }

            set { m_sp.Name = value; }
        }

        /// <summary>Sets/Gets the data type</summary>                
        [DisplayName("SPPARAM_WGT_DATA_TYPE")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Editor(typeof(PropertyCombo), typeof(UITypeEditor))]        
        [Description("SPPARAM_WGT_DATA_TYPE_Desc")]
        public override string  DataType
        {
            get
            {
                // A parameter with a null TypeName shows an empty data type.
                if (m_sp.TypeName == null)
                    return "";
                else
                    return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.TypeName);
            }

            // The setter stores the value as given.
            set { m_sp.TypeName = value; }
        }

        /// <summary>Gets/Sets the Scheam name for data type.</summary>
        [Editor(typeof(string), typeof(string))]
        [DisplayName("TABCOLS_WGT_IDS_DATATYPE_SCHEMA")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_IDS_DATATYPE_SCHEMA_Desc")]
        public override string DataTypeSchema
        {
            // Uses the same pattern as Name: the getter formats the schema name, and the setter
            // stores whatever string it is given.
            get { return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.DataTypeSchema); }

            set { m_sp.DataTypeSchema = value; }
        }

        /// <summary>gets/sets the Length</summary>        
        [Editor(typeof(int), typeof(int))]
        [DisplayName("SPPARAM_WGT_LENGTH")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("SPPARAM_WGT_LENGTH_Desc")]
        public override int Length
        {
            // Length is a direct pass-through to m_sp.Length, with no range check. Zero and
            // negative values are stored as given.
            get { return m_sp.Length; }

            set { m_sp.Length = value; }
        }

        /// <summary>gets/sets the precision</summary>        
        [Editor(typeof(int), typeof(int))]
        [DisplayName("SPPARAM_WGT_PRECISION")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("SPPARAM_WGT_PRECISION_Desc")]
        public override int Precision
        {
            get { return m_sp.Length; }

            set { m_sp.Length = value; }
        }

        /// <summary>gets/sets the scale</summary>        
        [Editor(typeof(int), typeof(int))]
        [DisplayName("SPPARAM_WGT_SCALE")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("SPPARAM_WGT_SCALE_Desc")]
        public override int Scale
        {
            // Scale is stored without being checked against Length or Precision.
            get { return m_sp.Scale; }

            set { m_sp.Scale = value; }
        }

        /// <summary>Gets/Sets whether data type is binary or not.</summary>
        [Browsable(false)]
        [Category("SPPARAM_WGT_GENERAL")]
        [DisplayName("SPPARAM_WGT_BINARY_DATA")]
        [TypeConverter(typeof(System.Boolean))]
        [Description("SPPARAM_WGT_BINARY_DATA_Desc")]
        public override bool IsBinaryData
        {
            // Maps onto m_sp.ForBitData. The property is hidden from the grid by Browsable(false)
            // but can still be read and set in code.
            get { return m_sp.ForBitData; }

            set { m_sp.ForBitData = value; }
        }

        /// <summary>gets/sets the Units</summary>        
        [Browsable(false)]
        [Category("SPPARAM_WGT_GENERAL")]
        [DisplayName("SPPARAM_WGT_UNITS")]
        [TypeConverter(typeof(PropertyList))]
        [Description("SPPARAM_WGT_UNITS_Desc")]
        public override string Units
        {
            // Units is hidden from the grid. Its choices (BYTES, MEGA_BYTES, GIGA_BYTES) are still
            // served by QueryListBox under the SPPARAM_WGT_UNITS display name.
            get { return m_sp.Units; }

            set { m_sp.Units = value; }
        }

        /// <summary>gets/sets the comment</summary>                
        [Browsable(false)]
        [Category("SPPARAM_WGT_GENERAL")]
        [DisplayName("SPPARAM_WGT_COMMENT")]
        [Editor(typeof(string), typeof(string))]        
        [Description("SPPARAM_WGT_COMMENT_Desc")]
        public override string Comment
        {
            get { return m_sp.Comment; }

            set { m_sp.Comment = value; }
        }

        /// <summary>gets/sets the mode type</summary>                
        [Category("SPPARAM_WGT_GENERAL")]        
        [TypeConverter(typeof(PropertyList))]
        [DisplayName("SPPARAM_WGT_MODE")]        
        [Description("SPPARAM_WGT_MODE_Desc")]
        public override string Mode
        { 
            // Returns the enum member name, so the value read back is always one of "IN", "OUT" or
            // "INOUT", whatever text was written.
            get { return m_sp.Mode.ToString(); }

            set
            {
                // A null value is treated as IN, so clearing the field in the grid resets the mode
                // instead of throwing.
                if (value == null)
                    value = ProcedureParam.ParamMode.IN.ToString();

                // The value is trimmed and uppercased before comparison. For example, " inout "
                // becomes "INOUT" and maps to ParamMode.INOUT.
                value = value.Trim().ToUpper();
                // Only the exact texts IN and INOUT are recognized. Every other value, including
                // an empty string or "IN OUT", falls through to OUT. The entries QueryListBox
                // offers for the mode reach IN or INOUT only if their loaded text, trimmed and
                // uppercased, matches one of these two words.
                if (value.Equals("IN"))
                    m_sp.Mode = ProcedureParam.ParamMode.IN;
                else if (value.Equals("INOUT"))
                    m_sp.Mode = ProcedureParam.ParamMode.INOUT;
                else
                    m_sp.Mode = ProcedureParam.ParamMode.OUT;
            }
        }
        #endregion General

        #region SQL Parameter

        /// <summary>Gets/Sets Specify Data Type Style.</summary>
        [Category("SPPARAM_WGT_GENERAL")]
        [TypeConverter(typeof(PropertyList))]
        [DisplayName("IDS_PARAM_SPECIFY_DTYPE")]
        [Description("IDS_PARAM_SPECIFY_DTYPE_DESC")]
        public override string DataTypeStyle
        {
            // Stored as given, with no check. The choices shown for it are the three
            // IDS_PARAM_SPECIFY_DTYPE strings in QueryListBox, and the Like_ and References_
            // properties sit in separate categories next to it.
            get { return m_sp.DataTypeStyle; }

            set { m_sp.DataTypeStyle = value; }
        }

        /// <summary>Gets/Sets Owner name.</summary>
        [Category("IDS_PARAM_LIKE")]
        [Editor(typeof(PropertyCombo), typeof(UITypeEditor))]
        [DisplayName("IDS_PARAM_LIKE_OWNER")]
        [Description("IDS_PARAM_LIKE_OWNER_DESC")]
        public override string Like_OwnerName
        {
            // The getter formats the owner name, but the setter stores the raw text. QueryListBox
            // passes the raw stored value to populateTblName, which strips delimiters itself.
            get { return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.LikeOwnerName); }

            set { m_sp.LikeOwnerName = value; }
        }

        /// <summary>Gets/Sets Table name.</summary>
        [Category("IDS_PARAM_LIKE")]
        [Editor(typeof(PropertyCombo), typeof(UITypeEditor))]
        [DisplayName("IDS_PARAM_LIKE_TABLE")]
        [Description("IDS_PARAM_LIKE_TABLE_DESC")]
        public override string Like_TableName
        {
            // The stored raw table name is used together with the owner by populateTblColName to
            // find the columns for the column list.
            get { return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.LikeTableName); }

            set { m_sp.LikeTableName = value; }
        }

        /// <summary>Gets/Sets Column name.</summary>
        [Category("IDS_PARAM_LIKE")]
        [Editor(typeof(PropertyCombo), typeof(UITypeEditor))]
        [DisplayName("IDS_PARAM_LIKE_COL")]
        [Description("IDS_PARAM_LIKE_COL_DESC")]
        public override string Like_ColumnName
        {
            get { return SQLIdentifierFormatter.FormatUserIdentifier(m_sp.LikeColumnName); }

            set { m_sp.LikeColumnName = value; }
        }

        /// <summary>Gets/Sets the type (byte/text).</summary>
        [Category("IDS_PARAM_REF")]
        [DisplayName("IDS_PARAM_REF_TYPE")]
        [TypeConverter(typeof(PropertyList))]
        [Description("IDS_PARAM_REF_TYPE_DESC")]
        public override string References_Type
        {
            // Holds whichever of the two loaded IDS_PARAM_REF_TEXT or IDS_PARAM_REF_BYTE strings
            // is picked in QueryListBox, or any other text set in code.
            get { return m_sp.ReferencesType; }

            set { m_sp.ReferencesType = value; }
        }
        
        /// <summary>Gets/Sets Defailt to null</summary>        
        [Category("IDS_PARAM_REF")]
        [DisplayName("IDS_PARAM_REF_DEFAULT_TO_NULL")]
        [TypeConverter(typeof(System.Boolean))]
        [Description("IDS_PARAM_REF_DEFAULT_TO_NULL_DESC")]
        public override Boolean References_DefaultNull
        {
            get { return m_sp.ReferencesDefaultNull; }

            set { m_sp.ReferencesDefaultNull = value; }
        }

        /// <summary>Gets/Sets the default value.</summary>
        [Category("SPPARAM_WGT_GENERAL")]
        [DisplayName("SP_IDS_DEFAULT_VALUE")]
        [Editor(typeof(string), typeof(string))]
        [Description("SP_IDS_DEFAULT_VALUE_DESC")]
        public override string DefaultValue
        {
            // The default value is a free-form string. It is not formatted and not checked against
            // DataType.
            get { return (m_sp.DefaultValue); }

            set { m_sp.DefaultValue = value; }
        }
        #endregion SQL Parameter

        #region Info schema

        /// <summary>Start at position index in array.</summary>
        [Editor(typeof(int), typeof(int))]
        [DisplayName("TABCOLS_WGT_START_INDEX")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_START_INDEX_Desc")]
        public override int StartIndex
        {
            // Like the other Info schema properties below, StartIndex is a direct pass-through to
            // the matching ProcedureParam member, with no validation.
            get { return m_sp.StartIndex; }

            set { m_sp.StartIndex = value; }
        }
        /// <summary>Gets/Sets TimeQualifier.</summary>
        [Editor(typeof(string), typeof(string))]
        [DisplayName("TABCOLS_WGT_TIME_QUALIFIER")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_TIME_QUALIFIER_Desc")]
        public override string TimeQualifier
        {
            get { return m_sp.TimeQualifier; }

            set { m_sp.TimeQualifier = value; }
        }

        /// <summary>Gets/Sets Storage.</summary>
        [Editor(typeof(string), typeof(string))]
        [DisplayName("TABCOLS_WGT_Storage")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_Storage_Desc")]
        public override string Storage
        {
            get { return m_sp.Storage; }

            set { m_sp.Storage = value; }
        }

        /// <summary>Gets/Sets Column reserve for future.</summary>
        [Editor(typeof(int), typeof(int))]
        [DisplayName("TABCOLS_WGT_Reserve")]
        [Category("SPPARAM_WGT_GENERAL")]
        [Description("TABCOLS_WGT_Reserve_Desc")]
        public override int Reserve
        {
            get { return m_sp.Reserve; }

            set { m_sp.Reserve = value; }
        }
        #endregion Info schema

        #endregion Parameter properties

        #endregion Display Name Properties

        /// <summary>Increments defparam counter to create new default name for parameter .</summary>
        [Browsable(false)]
        private string GetNextParamName()
        {
            // The counter is incremented before it is used, so the first name produced in a
            // process ends in 1, the next in 2, and so on, across all instances.
            DefParamCounter++;
            // The prefix is loaded from resources on every call, and the counter is appended as
            // decimal text.
            string name = CNLS.loadString("SP_DEFAULT_PARAM_NAME") + DefParamCounter;
            return name;
        }
        /// <summary>Returns drop down list for properties.</summary>
        public override object QueryListBox(string whichProp)
        {
            // Each branch below compares whichProp with a resource-loaded display name, so callers
            // must pass the localized name shown in the grid, not the C# property name. Depending
            // on the branch, the result is a ListBox or a plain string array.
            ListBox datatypeListBox = new ListBox();
            #region ProcedureParam
            #region DataType
            if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_DATA_TYPE")))
            {
                // With no connection, an empty list is used, so the data type drop-down comes back
                // empty instead of failing.
                List<string> tmpList = vsConnInst != null ? vsConnInst.GetSupportedDataTypes() : new List<string>();

                // The list is sorted with the default string comparer before filtering. Removing
                // items afterwards keeps the remaining ones in alphabetical order.
                tmpList.Sort();

                // Filtering runs after the list is fetched, so types the connection's features
                // don't support never reach the ListBox.
                ComboBoxFilter(ref tmpList);

                datatypeListBox.Items.AddRange(tmpList.ToArray());
                return datatypeListBox;
            }
            #endregion DataType
            #region ParameterType
            else if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_MODE")))
            {
                // The order IN, OUT, IN/OUT sets the order of the drop-down entries. The Mode
                // setter then maps whatever text is chosen.
                string[] items = new string[3];
                items[0] = CNLS.loadString("PARAM_TYPE_IN");
                items[1] = CNLS.loadString("PARAM_TYPE_OUT");
                items[2] = CNLS.loadString("PARAM_TYPE_IN_OUT");
                return items;
            }
            #endregion ParameterType
            #region IDS_PARAM_SPECIFY_DTYPE
            else if (whichProp.Equals(CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE")))
            {
                string[] items = new string[3];
                items[0] = CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_SQL");
                items[1] = CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_LIKE");
                items[2] = CNLS.loadString("IDS_PARAM_SPECIFY_DTYPE_REF");
                return items;
            }
            #endregion IDS_PARAM_SPECIFY_DTYPE
            #region IDS_PARAM_LIKE_OWNER
            else if (whichProp.Equals(CNLS.loadString("IDS_PARAM_LIKE_OWNER")))
            {
                // The owner list is queried from the connection on every drop-down open. With no
                // connection, or no schemas, the ListBox is empty.
                ListBox tblOwnerListBox = new ListBox();
                tblOwnerListBox.Items.AddRange(populateTblOwner());
                return tblOwnerListBox;
            }
            #endregion IDS_PARAM_LIKE_OWNER
            #region IDS_PARAM_LIKE_TABLE
            else if (whichProp.Equals(CNLS.loadString("IDS_PARAM_LIKE_TABLE")))
            {
                ListBox tblNameListBox = new ListBox();
                // The table list depends on the currently stored owner, so Like_OwnerName must be
                // set first. A null or blank owner gives an empty list.
                tblNameListBox.Items.AddRange(populateTblName(m_sp.LikeOwnerName));
                return tblNameListBox;
            }
            #endregion IDS_PARAM_LIKE_TABLE
            #region IDS_PARAM_LIKE_COL
            else if (whichProp.Equals(CNLS.loadString("IDS_PARAM_LIKE_COL")))
            {
                ListBox tblColNameListBox = new ListBox();
                // Both the owner and the table must already be set. If either is missing, or the
                // table is not found, the ListBox is empty.
                tblColNameListBox.Items.AddRange(populateTblColName(m_sp.LikeOwnerName, m_sp.LikeTableName));
                return tblColNameListBox;
            }
            #endregion IDS_PARAM_LIKE_COL
            #region IDS_PARAM_REF_TYPE
            else if (whichProp.Equals(CNLS.loadString("IDS_PARAM_REF_TYPE")))
            {
                string[] reftype = new string[2];
                reftype[0] = CNLS.loadString("IDS_PARAM_REF_TEXT");
                reftype[1] = CNLS.loadString("IDS_PARAM_REF_BYTE");
                return reftype;
            }
            #endregion IDS_PARAM_REF_TYPE
            #region SPPARAM_WGT_UNITS
            else if (whichProp.Equals(CNLS.loadString("SPPARAM_WGT_UNITS")))
            {
                // These units entries are served even though the Units property is hidden from the
                // grid.
                string[] UnitsItems = new string[3];
                UnitsItems[0] = CNLS.loadString("BYTES");
                UnitsItems[1] = CNLS.loadString("MEGA_BYTES");
                UnitsItems[2] = CNLS.loadString("GIGA_BYTES");
                return UnitsItems;
            }
            #endregion SPPARAM_WGT_UNITS
            #endregion ProcedureParam
            else
                return CheckWithTheSubClass(whichProp);
        }

        /// <summary>Remove unsupported Informix data types</summary>        
        private void ComboBoxFilter(ref List<string> list)
        {
            // Without a connection, the list is returned unfiltered.
            if (VsConnInst == null)
                return;

            // The else-if means only one spelling is removed per call, and the unspaced form is
            // checked first. List.Remove also drops only the first matching entry.
            if (!VsConnInst.IsFeatureSupported(ProviderFeature.LongVarchar))
            {
                if (list.Contains("LONGVARCHAR"))
                    list.Remove("LONGVARCHAR");
                else if (list.Contains("LONG VARCHAR"))
                    list.Remove("LONG VARCHAR");
            }

            if (!VsConnInst.IsFeatureSupported(ProviderFeature.LongVargraphic))
            {
                if (list.Contains("LONGVARGRAPHIC"))
                    list.Remove("LONGVARGRAPHIC");
                else if (list.Contains("LONG VARGRAPHIC"))
                    list.Remove("LONG VARGRAPHIC");
            }

            // Each feature check removes a type only when the connection reports that feature as
            // unsupported. Supported types stay in the list.
            if (!VsConnInst.IsFeatureSupported(ProviderFeature.Datalink))
            {
                if (list.Contains("DATALINK"))
                    list.Remove("DATALINK");
            }

            if (!VsConnInst.IsFeatureSupported(ProviderFeature.RowID))
            {
                if (list.Contains("ROWID"))
                    list.Remove("ROWID");
            }

            // When DB2_DATATYPES is not supported, the method returns here. SERIAL, SERIAL8, TEXT,
            // BYTE, CLOB and BLOB stay in the list; they are removed only when the connection
            // reports that feature as supported.
            if (!VsConnInst.IsFeatureSupported(ProviderFeature.DB2_DATATYPES))
                return;

            // The Contains checks guard each Remove. Each Remove drops only the first occurrence
            // of its type name.
            if (list.Contains(VSDataType.SQL_TYPE_SERIAL))
                list.Remove(VSDataType.SQL_TYPE_SERIAL);

            if (list.Contains(VSDataType.SQL_TYPE_SERIAL8))
                list.Remove(VSDataType.SQL_TYPE_SERIAL8);

            if (list.Contains(VSDataType.SQL_TYPE_TEXT))
                list.Remove(VSDataType.SQL_TYPE_TEXT);

            if (list.Contains(VSDataType.SQL_TYPE_BYTE))
                list.Remove(VSDataType.SQL_TYPE_BYTE);

            if (list.Contains(VSDataType.SQL_TYPE_CLOB))
                list.Remove(VSDataType.SQL_TYPE_CLOB);

            if (list.Contains(VSDataType.SQL_TYPE_BLOB))
                list.Remove(VSDataType.SQL_TYPE_BLOB);
        }

        /// <summary> Check with the sub class </summary>
        /// <param name="whichProp">Propeties that is expanded </param>

        protected override object CheckWithTheSubClass(string whichProp)
        {
            // This class adds no further lists, so QueryListBox returns null for any property name
            // its own branches don't match.
            return null;
        }

        /// <summary>Override the properties so that our class has only the ones we want</summary>
        public override void AddPropertyCommands()
        {
            // Any exception while building the list is swallowed. Commands added before the
            // failing call stay registered, and AddSubClassPropertyCommands is skipped.
            try
            {
                // Each command names a property by its C# name, so renaming a property here also
                // requires renaming its string in this list.
                PropertyCommands.Add(new PropertyCommand("Name", true, false));
                PropertyCommands.Add(new PropertyCommand("Length", true, false));
                PropertyCommands.Add(new PropertyCommand("Precision", true, false));
                PropertyCommands.Add(new PropertyCommand("Scale", true, false));
                PropertyCommands.Add(new PropertyCommand("DataType", true, false));
                PropertyCommands.Add(new PropertyCommand("Comment", true, false));
                PropertyCommands.Add(new PropertyCommand("AllowNulls", true, false));
                PropertyCommands.Add(new PropertyCommand("IsBinaryData", true, false));
                PropertyCommands.Add(new PropertyCommand("Units", true, false));

                PropertyCommands.Add(new PropertyCommand("Mode", true, false));
                PropertyCommands.Add(new PropertyCommand("DataTypeSchema", true, false));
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
                                
                // The subclass hook runs last, so its commands follow the fixed list built above.
                AddSubClassPropertyCommands();
            }
            catch (Exception)
            {
            }
        }

        #region Populate data
        /// <summary>Populates the combo box with the owner(table schemas) of the tables.</summary>        
        /// <returns>string array with owner names</returns>
        public string[] populateTblOwner()
        {
            // With no connection, an empty array is returned, never null.
            if (null != vsConnInst)
            {
                ArrayList list = null;
                // The schema names come back through the out parameter. A null or empty list
                // yields the empty array below.
                UIUtilities.GetListOfSchemas(vsConnInst.DataConn, out list);
                if (null != list && list.Count != 0)
                {
                    string[] array = new string[list.Count];
                    int indx = 0;
                    // Each item is cast to string by the foreach, so a non-string entry in the
                    // list throws InvalidCastException.
                    foreach (string str in list)
                    {
                        array[indx] = str;
                        indx++;
                    }
                    return array;
                }
            }
            return new string[0];
        }

        /// <summary>Populates the combo box with the tables within given owner(table schema).</summary>        
        /// <returns>string array with table names</returns>
        public string[] populateTblName(string owner)
        {
            // owner can be null, must verify
            if (null != owner && owner.Trim().Length != 0)
            {
                // remove any delimiters before looking for the dataobject
                owner = NS_UTILITIES.IdentifierUtilities.RemoveDelimiter(owner.Trim());

                // Owner is already trimmed and free of delimiters here, so an owner typed with
                // quotes still finds its schema.
                SchemaObject tblSchemaList;
                ListOfDB2Objects listOfDB2Objects;

                // A new SchemaObject is built on every call. If it has no tables, they are loaded
                // through vsConnInst, so each drop-down open can reach the database.
                tblSchemaList = new SchemaObject(owner);
                // if the tables are not there yet, load them
                if (null == tblSchemaList.ListOfTables || tblSchemaList.ListOfTables.Count == 0)
                    tblSchemaList.VSLoadTheTables(this.vsConnInst);

                // The list is read again after the possible load. Null or empty means the owner
                // has no tables, and the empty array is returned.
                listOfDB2Objects = tblSchemaList.ListOfTables;
                if (null != listOfDB2Objects && listOfDB2Objects.Count != 0)
                {
                    string[] TblNameArray = new string[listOfDB2Objects.Count];
                    // create a array with tablenames, we would only
                    // care about TBL_NAME attribute here
                    int indx = 0;
                    while (indx < listOfDB2Objects.Count)
                    {
                        // Every entry is cast to TableObject, and the names keep the list's index
                        // order; they are not sorted.
                        TableObject tblObj = (TableObject)listOfDB2Objects.GetByIndex(indx);
                        TblNameArray[indx] = tblObj.Name;
                        indx++;
                    }
                    return TblNameArray;
                }
            }
            // return an empty array
            return new string[0];
        }
        #region populateTblColName
        /// <summary>Populates the combo box with the columns within given owner(table schema).</summary>        
        /// <returns>string array with column names</returns>
        public string[] populateTblColName(string owner, string table)
        {
            // check on the parameters, no point in moving ahead
            // if we dont have making parameters
            if (null != owner && owner.Trim().Length != 0 && null != table && table.Trim().Length != 0)
            {
                // remove any delimiters before looking for the dataobject
                owner = NS_UTILITIES.IdentifierUtilities.RemoveDelimiter(owner.Trim());
                // The table name gets the same trim and delimiter removal as the owner, so the
                // comparison below works on bare names.
                table = NS_UTILITIES.IdentifierUtilities.RemoveDelimiter(table.Trim());
                SchemaObject tblSchemaList;
                ListOfDB2Objects listOfDB2Objects;

                // Tables are looked up through the owner's schema, loading them if needed, exactly
                // as populateTblName does.
                tblSchemaList = new SchemaObject(owner);
                // if the tables are not there yet, load them
                if (null == tblSchemaList.ListOfTables || tblSchemaList.ListOfTables.Count == 0)
                    tblSchemaList.VSLoadTheTables(this.vsConnInst);

                listOfDB2Objects = tblSchemaList.ListOfTables;
                if (null != listOfDB2Objects && listOfDB2Objects.Count != 0)
                {
                    bool RowSelected = false;
                    int indx = 0;
                    TableObject tblObj = null;

                    // Linear search by index, stopping at the first table whose name matches.
                    // tblObj is left pointing at that table for the column step below.
                    while (indx < listOfDB2Objects.Count)
                    {
                        tblObj = (TableObject)listOfDB2Objects.GetByIndex(indx);
                        // string.Equals is case-sensitive, so a table typed as "orders" does not
                        // match a table named "ORDERS", and the result is an empty array.
                        if (tblObj.Name.Equals(table))
                        {
                            RowSelected = true;
                            break;
                        }
                        indx++;
                    }
                    // if control comes here and RowSelected is false that means
                    // we should have an exception here, but we will rather
                    // just return the empty string array here
                    if (RowSelected)
                    {
                        // create list of cols
                        string[] ColNames = new string[tblObj.Columns.Count];
                        for (int i = 0; i < tblObj.Columns.Count; i++)
                        {
                            // Each column entry is cast to string, and the names keep the table's
                            // column order.
                            ColNames[i] = (string)tblObj.Columns.GetByIndex(i);
                        }
                        return ColNames;
                    }
                }
            }
            // Every failed precondition or lookup ends here with an empty array rather than null,
            // so the AddRange calls in QueryListBox always get an array.
            return new string[0];
        }
        #endregion populateTblColName
        #endregion Populate data methods

    } // SPParamPropertiesIfx
}
