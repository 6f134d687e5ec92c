using System.Text;

namespace IBM.Data.Tools.db2vcmui.nongui.utilities
{
    /// <summary>
    /// Turns identifiers as a user types them into the form the catalog holds.
    /// </summary>
    public static class IdentifierUtilities
    {
        /// <summary>
        /// A delimited identifier ("My Name") loses its quotes, with doubled quotes made single; an
        /// ordinary identifier (letters, digits, _, @, #, $, not starting with a digit) is folded to
        /// upper case, as the server folds it. Any other text (an expression, a rule such as
        /// NO ACTION) is not an identifier and is returned trimmed, as typed. Null stays null.
        /// </summary>
        public static string ToCatalogName(string name)
        {
            if (name == null)
                return null;
            string text = name.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                return text.Substring(1, text.Length - 2).Replace("\"\"", "\"");
            if (IsOrdinaryIdentifier(text))
                return text.ToUpperInvariant();
            return text;
        }

        /// <summary>
        /// A delimited identifier loses its quotes, with doubled quotes made single; any other text
        /// is returned as it is, without folding its case. Null stays null.
        /// </summary>
        public static string RemoveDelimiter(string name)
        {
            if (name == null)
                return null;
            if (name.Length >= 2 && name[0] == '"' && name[name.Length - 1] == '"')
                return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
            return name;
        }

        /// <summary>True for a name that needs no delimiters once upper-cased.</summary>
        public static bool IsOrdinaryIdentifier(string text)
        {
            if (string.IsNullOrEmpty(text) || char.IsDigit(text[0]) || text[0] == '_')
                return false;
            foreach (char c in text)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$'))
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Writes catalog names into SQL text: schema-qualified and delimited where they need it.
    /// </summary>
    public static class NameFormatter
    {
        /// <summary>
        /// "SCHEMA"."NAME" as SQL text: each part delimited where it needs it; a null or empty
        /// schema leaves the name alone, and a third part (a column, a member) is appended when given.
        /// </summary>
        public static string FormatQualifiedName(string schema, string name, string part)
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(schema))
                sb.Append(IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserIdentifier(schema.Trim())).Append('.');
            sb.Append(IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserIdentifier(name));
            if (!string.IsNullOrEmpty(part))
                sb.Append('.').Append(IBM.Data.Tools.Utilities.Common.SQLIdentifierFormatter.FormatUserIdentifier(part));
            return sb.ToString();
        }
    }
}
