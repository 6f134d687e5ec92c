using System.Xml.Serialization;
using System.Collections.Generic;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A function that calls a web service operation: the operation's name and its parameters
    /// (names in order, each with its type).
    /// </summary>
    public class WebServiceFunction : UserDefinedFunction
    {
        private string operationName = "";
        private List<string> parameterNames = new List<string>();
        private Dictionary<string, string> parameterTypes = new Dictionary<string, string>();

        public WebServiceFunction()
        {
        }

        public string GetOperationName() { return operationName; }
        public void SetOperationName(string value) { operationName = value; }

        public List<string> GetParameterNames() { return parameterNames; }

        /// <summary>Parameter name to its data type name.</summary>
        public Dictionary<string, string> GetParameterTypes() { return parameterTypes; }

        public void AddParameter(string name, string type)
        {
            parameterNames.Add(name);
            parameterTypes[name] = type;
        }

        // The XmlSerializer form of the members above: each operation parameter a name and a type.
        public string OperationName { get { return operationName; } set { operationName = value; } }
        [XmlElement("OperationParameter")]
        public Column[] OperationParametersXml
        {
            get { return parameterNames.ConvertAll(n => new Column { Name = n, TypeName = parameterTypes[n] }).ToArray(); }
            set { parameterNames.Clear(); parameterTypes.Clear(); foreach (Column c in value ?? new Column[0]) AddParameter(c.Name, c.TypeName); }
        }
    }
}
