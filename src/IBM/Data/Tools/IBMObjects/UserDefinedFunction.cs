using System.Xml.Serialization;
using System.Collections;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A user-defined function: a routine with its kind ("Scalar" or "Table"), its return
    /// columns (keyed 1..n, each a Column; one for a scalar function; on Informix each a
    /// ProcedureParam), its language and its external name.
    /// </summary>
    public class UserDefinedFunction : Routine, IFunction
    {
        private string functionType = "Scalar";
        private SortedList returnColumns = new SortedList();
        private string language = "";
        private string externalName = "";

        public UserDefinedFunction()
        {
        }

        public UserDefinedFunction(DataConn dataConn) : base(dataConn)
        {
        }

        /// <summary>"Scalar" or "Table".</summary>
        public string FunctionType
        {
            get { return functionType; }
            set { functionType = value; }
        }

        [XmlIgnore]
        public SortedList ReturnColumns
        {
            get { return returnColumns; }
            set { returnColumns = value; }
        }

        /// <summary>The LANGUAGE clause's value (SQL, OLEDB, …); empty for none.</summary>
        public string Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>The EXTERNAL NAME clause's value; for an OLE DB function "provider!source".</summary>
        public string ExternalName
        {
            get { return externalName; }
            set { externalName = value; }
        }

        /// <summary>
        /// The return type text: for a scalar function the return column as "NAME TYPE", for a
        /// table function the columns as "NAME TYPE, NAME TYPE". Null when there is none. A
        /// return column without a name is reported as a parameter-name error, one without a type
        /// as a data-type error.
        /// </summary>
        public string GetReturnType(VSConnection connection, out string errors)
        {
            errors = "";
            if (returnColumns.Count == 0)
                return null;

            string nameError = "";
            string typeError = "";
            string list = "";
            foreach (object value in returnColumns.Values)
            {
                Column column = value as Column;
                if (column == null)
                    continue;
                if (column.Name == null || column.Name.Trim().Length == 0)
                    nameError = IBM.Data.Tools.Utilities.Common.CNLS.loadString("USER_ERROR_PARAM_NAME") + "\r\n";
                if (column.TypeName == null || column.TypeName.Trim().Length == 0)
                    typeError = IBM.Data.Tools.Utilities.Common.CNLS.loadString("USER_ERROR_COLUMN_DATATYPE") + "\r\n";
                if (list.Length != 0)
                    list += ", ";
                list += column.Name + " " + column.GetDataTypeString(connection, false);
            }
            errors = nameError + typeError;
            return list;
        }

        /// <summary>The XmlSerializer form of ReturnColumns; an Informix return value is a parameter with its data type style.</summary>
        [XmlElement("ReturnColumn", typeof(Column))]
        [XmlElement("ReturnParameter", typeof(ProcedureParam))]
        public Column[] ReturnColumnsXml { get { return ToArray<Column>(returnColumns); } set { returnColumns = ToSortedList(value); } }
    }
}
