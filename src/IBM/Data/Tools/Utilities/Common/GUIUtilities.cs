namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>Names written into generated SQL.</summary>
    public static class GUIUtilities
    {
        /// <summary>
        /// The name in the form SQL reads back unchanged: delimited when it is not an upper-case
        /// ordinary identifier. A name that is already delimited stays as it is.
        /// </summary>
        public static string GetDelimitedIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            string text = name.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                return text;
            return SQLIdentifierFormatter.FormatUserIdentifier(text);
        }

        /// <summary>schema.name, each part delimited where it needs it; no schema gives the name alone.</summary>
        public static string GetFormattedString(string schema, string name)
        {
            if (string.IsNullOrEmpty(schema) || schema.Trim().Length == 0)
                return GetDelimitedIdentifier(name);
            return GetDelimitedIdentifier(schema) + "." + GetDelimitedIdentifier(name);
        }
    }
}
