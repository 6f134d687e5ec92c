using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A parameter of a procedure or function: its mode and, as for a column, its data type,
    /// length, scale and FOR BIT DATA.
    /// </summary>
    public class ProcedureParam : Column, IParameter
    {
        /// <summary>The direction of a parameter, as the DDL spells it.</summary>
        public enum ParamMode
        {
            IN,
            OUT,
            INOUT
        }

        private ParamMode mode = ParamMode.IN;
        private string arrayType;
        private int arrayElements;
        private string dataTypeStyle;
        private string likeOwnerName;
        private string likeTableName;
        private string likeColumnName;
        private string referencesType;
        private bool referencesDefaultNull;

        public ProcedureParam()
        {
        }

        private readonly OS390ParamOptions os390Options = new OS390ParamOptions();

        /// <summary>The subtype and encoding of a z/OS routine's character parameter.</summary>
        public OS390ParamOptions OS390SPParamProp
        {
            get { return os390Options; }
        }

        public ParamMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>The user-defined array type of an array parameter (DB2 9.7 on); null for none.</summary>
        public string GetArrayType() { return arrayType; }
        public void SetArrayType(string value) { arrayType = value; }

        /// <summary>The maximum number of elements of the array type.</summary>
        public int GetArrayElements() { return arrayElements; }
        public void SetArrayElements(int value) { arrayElements = value; }

        // The Informix parameter sheets: a parameter's type is given as an SQL data type, LIKE a
        // column, or REFERENCES BYTE or TEXT (DataTypeStyle names which, in the words of the
        // IDS_PARAM_SPECIFY_DTYPE_* resources).

        /// <summary>How the type is given: an SQL data type, LIKE a column or REFERENCES a large object.</summary>
        public string DataTypeStyle
        {
            get { return dataTypeStyle; }
            set { dataTypeStyle = value; }
        }

        /// <summary>The owner of the table of the LIKE column.</summary>
        public string LikeOwnerName
        {
            get { return likeOwnerName; }
            set { likeOwnerName = value; }
        }

        /// <summary>The table of the LIKE column.</summary>
        public string LikeTableName
        {
            get { return likeTableName; }
            set { likeTableName = value; }
        }

        /// <summary>The column whose type the parameter takes (LIKE owner.table.column).</summary>
        public string LikeColumnName
        {
            get { return likeColumnName; }
            set { likeColumnName = value; }
        }

        /// <summary>BYTE or TEXT for a REFERENCES parameter.</summary>
        public string ReferencesType
        {
            get { return referencesType; }
            set { referencesType = value; }
        }

        /// <summary>A REFERENCES parameter defaults to NULL (DEFAULT NULL).</summary>
        public bool ReferencesDefaultNull
        {
            get { return referencesDefaultNull; }
            set { referencesDefaultNull = value; }
        }

        /// <summary>
        /// The parameter as the routine's header writes it: "IN NAME TYPE" for a procedure
        /// parameter, "NAME TYPE" for a function's input parameter and for any input parameter on
        /// Informix (their headers name no mode but OUT and INOUT). A missing name or type is added
        /// to errors.
        /// </summary>
        public string GetParameterDDL(VSConnection connection, ref string errors)
        {
            if (Name == null || Name.Trim().Length == 0)
                errors += "A parameter has no name.\r\n";
            if (TypeName == null || TypeName.Trim().Length == 0)
                errors += "Parameter " + Name + " has no data type.\r\n";
            bool informix = connection != null && connection.DataConn != null && connection.DataConn.DbPlatformName == "DBPLATFORM_INFORMIX";
            string modeText = (Parent is UserDefinedFunction || informix) && mode == ParamMode.IN ? "" : mode.ToString() + " ";
            return modeText + Name + " " + GetDataTypeString(connection, false);
        }
    }
}
