using System.Xml.Serialization;
using System.Collections;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// What procedures and functions share: the specific name, the parameters (keyed 1..n, each a
    /// ProcedureParam) and the routine body, the text that follows the routine's header clauses
    /// (its options and, for an SQL routine, its body).
    /// </summary>
    public class Routine : ServerCore
    {
        /// <summary>The debug mode clause of a routine; None writes no clause.</summary>
        public enum DebugModeOptions
        {
            None,
            AllowDebugMode,
            DisallowDebugMode,
            DisableDebugMode
        }

        private string specificName = "";
        private SortedList parameters = new SortedList();
        private string routineBody = "";
        private DebugModeOptions debugModeOption = DebugModeOptions.None;
        private string returnsClause = "";
        private string routineModifiers = "";
        private string listingFileName = "";
        private string referencingClause = "";
        private bool uniqueName;

        public Routine()
        {
        }

        public Routine(DataConn dataConn)
        {
            Parent = dataConn;
        }

        public string GetSpecificName() { return specificName; }
        public void SetSpecificName(string value) { specificName = value; }

        public SortedList GetParameters() { return parameters; }

        /// <summary>Adds a parameter after the last one and makes this routine its parent.</summary>
        public void AddParameter(ProcedureParam parameter)
        {
            AddChild(parameters, parameter);
        }

        /// <summary>The options and body that follow the routine's header in its CREATE statement.</summary>
        public string RoutineBody
        {
            get { return routineBody; }
            set { routineBody = value; }
        }

        public DebugModeOptions DebugModeOption
        {
            get { return debugModeOption; }
            set { debugModeOption = value; }
        }

        /// <summary>
        /// The RETURNS clause last built for the routine, e.g. "RETURNS INTEGER"; on Informix the
        /// RETURNING clause, e.g. "RETURNING INTEGER, CHAR(10)". Empty for none.
        /// </summary>
        public string ReturnsClause
        {
            get { return returnsClause; }
            set { returnsClause = value; }
        }

        /// <summary>The modifiers that an Informix routine lists in WITH (...), e.g. "NOT VARIANT"; empty for none.</summary>
        public string RoutineModifiers
        {
            get { return routineModifiers; }
            set { routineModifiers = value; }
        }

        /// <summary>The file that an Informix routine's compile messages go to (WITH LISTING IN); empty for none.</summary>
        public string ListingFileName
        {
            get { return listingFileName; }
            set { listingFileName = value; }
        }

        /// <summary>The REFERENCING clause of an Informix trigger routine, e.g. "REFERENCING NEW AS n FOR t"; empty for none.</summary>
        public string ReferencingClause
        {
            get { return referencingClause; }
            set { referencingClause = value; }
        }

        /// <summary>
        /// No other routine of the schema has this name, so the name alone, without a signature,
        /// names the routine in GRANT and REVOKE.
        /// </summary>
        public bool IsUniqueName() { return uniqueName; }
        public void SetUniqueName(bool value) { uniqueName = value; }

        /// <summary>
        /// The name, in double quotes when it is not an ordinary upper-case identifier; of a routine
        /// named by its signature, name(types), as Informix routines are, the name before the list.
        /// </summary>
        public string GetQuotedName()
        {
            string name = Name == null ? "" : Name;
            if (name.IndexOf('(') > 0)
                name = name.Substring(0, name.IndexOf('('));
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

        /// <summary>The schema as SQL text, delimited where it needs it; null or empty as it is.</summary>
        public string GetQuotedSchemaName()
        {
            if (SchemaName == null || SchemaName.Trim().Length == 0)
                return SchemaName;
            return IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserIdentifier(SchemaName.Trim());
        }

        /// <summary>
        /// The routine's header for CREATE: the schema-qualified, quoted name and the parameter
        /// list, e.g. S.P (IN A INTEGER, OUT B VARCHAR(10)). A missing routine or parameter name,
        /// or a parameter without a data type, is reported in errors.
        /// </summary>
        public string GetSignature(VSConnection connection, out string errors)
        {
            errors = "";
            if (Name == null || Name.Trim().Length == 0)
                errors += "The routine has no name.\r\n";

            string signature = GetQuotedName();
            if (SchemaName != null && SchemaName.Trim().Length != 0)
                signature = SchemaName + "." + signature;

            return signature + " (" + GetParameterList(connection, ref errors) + ")";
        }

        /// <summary>The parameters as the routine's header lists them, e.g. "IN A INTEGER, OUT B DATE".</summary>
        public string GetParameterList()
        {
            string errors = "";
            return GetParameterList(null, ref errors);
        }

        private string GetParameterList(VSConnection connection, ref string errors)
        {
            string list = "";
            foreach (object value in parameters.Values)
            {
                ProcedureParam parameter = value as ProcedureParam;
                if (parameter == null)
                    continue;
                if (list.Length != 0)
                    list += ", ";
                list += parameter.GetParameterDDL(connection, ref errors);
            }
            return list;
        }

        /// <summary>
        /// True when this routine's definition differs from original's in more than the body:
        /// its name, schema, specific name, Informix header clauses (modifiers, listing file,
        /// REFERENCING) or parameters.
        /// </summary>
        public bool IsDefinitionChanged(Routine original)
        {
            if (original == null)
                return true;
            if (string.Compare(Name, original.Name, false) != 0 ||
                string.Compare(SchemaName, original.SchemaName, false) != 0 ||
                string.Compare(specificName, original.specificName, false) != 0 ||
                string.Compare(routineModifiers, original.routineModifiers, false) != 0 ||
                string.Compare(listingFileName, original.listingFileName, false) != 0 ||
                string.Compare(referencingClause, original.referencingClause, false) != 0)
                return true;
            if (parameters.Count != original.parameters.Count)
                return true;

            string errors = "";
            for (int i = 0; i < parameters.Count; i++)
            {
                ProcedureParam mine = parameters.GetByIndex(i) as ProcedureParam;
                ProcedureParam theirs = original.parameters.GetByIndex(i) as ProcedureParam;
                if (mine == null || theirs == null)
                {
                    if (mine != theirs)
                        return true;
                    continue;
                }
                if (string.Compare(mine.GetParameterDDL(null, ref errors), theirs.GetParameterDDL(null, ref errors), false) != 0)
                    return true;
            }
            return false;
        }

        // The XmlSerializer form of the members above.
        public string SpecificName { get { return specificName; } set { specificName = value; } }

        [XmlElement("Parameter")]
        public ProcedureParam[] ParametersXml
        {
            get { return ToArray<ProcedureParam>(parameters); }
            set { parameters = new SortedList(); foreach (ProcedureParam parameter in value ?? new ProcedureParam[0]) AddParameter(parameter); }
        }
    }
}
