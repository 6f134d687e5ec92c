using System.Collections;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A stored procedure: its specific name, result set count, parameters (keyed 1..n) and the
    /// text that follows its header in CREATE PROCEDURE (parameter list, options and body).
    /// </summary>
    public class Procedure : ServerCore, IProcedure
    {
        private string specificName = "";
        private int resultSetCount;
        private SortedList parameters = new SortedList();
        private string parameterDDL = "";

        public Procedure()
        {
        }

        public Procedure(DataConn dataConn)
        {
            Parent = dataConn;
        }

        public string GetSpecificName() { return specificName; }
        public void SetSpecificName(string value) { specificName = value; }

        public int GetResultSetCount() { return resultSetCount; }
        public void SetResultSetCount(int value) { resultSetCount = value; }

        public SortedList GetParameters() { return parameters; }

        /// <summary>What follows "CREATE PROCEDURE name": the parameter list, the options and the body.</summary>
        public string GetParameterDDL() { return parameterDDL; }
        public void SetParameterDDL(string value) { parameterDDL = value; }

        /// <summary>The name, in double quotes when it is not an ordinary upper-case identifier.</summary>
        public string GetQuotedName()
        {
            string name = Name == null ? "" : Name;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                bool ordinary = (c >= 'A' && c <= 'Z') || c == '_' || c == '#' || c == '@' || c == '$' ||
                    (i > 0 && c >= '0' && c <= '9');
                if (!ordinary)
                    return "\"" + name.Replace("\"", "\"\"") + "\"";
            }
            return name;
        }

        /// <summary>
        /// The schema-qualified, quoted name for CREATE PROCEDURE. A missing name is reported in
        /// errors.
        /// </summary>
        public string GetQualifiedName(VSConnection connection, out string errors)
        {
            errors = "";
            if (Name == null || Name.Trim().Length == 0)
                errors = "The procedure has no name.\r\n";
            string schema = Schema;
            if (schema != null && schema.Trim().Length != 0)
                return schema + "." + GetQuotedName();
            return GetQuotedName();
        }
    }
}
