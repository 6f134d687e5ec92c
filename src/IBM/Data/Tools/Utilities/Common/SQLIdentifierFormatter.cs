using System.Collections;
using System.Text;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>
    /// Names between the catalog and what the user sees and types: a catalog name that the server
    /// would not read back unchanged as an ordinary identifier is shown delimited.
    /// </summary>
    public static class SQLIdentifierFormatter
    {
        /// <summary>
        /// The name as a user types it: unchanged when it is upper case and made of identifier
        /// characters (words of such characters, as in LONG VARCHAR, included), otherwise in double
        /// quotes with inner quotes doubled. Null and empty names come back as they are.
        /// </summary>
        public static string FormatUserIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;
            if (IsPlain(name))
                return name;
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>Names as the model keeps them: the same form as the user's.</summary>
        public static string FormatModelIdentifier(string name)
        {
            return FormatUserIdentifier(name);
        }

        /// <summary>A comment for a COMMENT ON ... IS '...' statement: single quotes doubled.</summary>
        public static string FormatUserComment(string comment)
        {
            if (comment == null)
                return "";
            return comment.Replace("'", "''");
        }

        /// <summary>
        /// Splits a qualified name (SCHEMA.NAME, "My Schema"."Name") at the dots outside quotes;
        /// each part in catalog form.
        /// </summary>
        public static ArrayList ParseUserIdentifiers(string text)
        {
            ArrayList parts = new ArrayList();
            if (text == null)
                return parts;
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            foreach (char c in text.Trim())
            {
                if (c == '"')
                    quoted = !quoted;
                if (c == '.' && !quoted)
                {
                    parts.Add(IdentifierUtilities.ToCatalogName(current.ToString()));
                    current.Length = 0;
                    continue;
                }
                current.Append(c);
            }
            parts.Add(IdentifierUtilities.ToCatalogName(current.ToString()));
            return parts;
        }

        private static bool IsPlain(string name)
        {
            if (name.Trim() != name || name.Contains("  "))
                return false;
            foreach (string word in name.Split(' '))
            {
                if (!IdentifierUtilities.IsOrdinaryIdentifier(word) || word != word.ToUpperInvariant())
                    return false;
            }
            return true;
        }
    }
}
