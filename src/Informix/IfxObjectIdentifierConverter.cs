using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Identifier parts for Informix servers, which keep names in lower case: a part is put in
    /// double quotes only when it is not an ordinary name (a letter or underscore, then letters,
    /// digits, underscores or dollar signs, no upper case).
    /// </summary>
    public class IfxObjectIdentifierConverter : AdoDotNetObjectIdentifierConverter
    {
        public IfxObjectIdentifierConverter(DataConnection connection) : base(connection)
        {
        }

        protected override string FormatPart(string typeName, object identifierPart, bool withQuotes)
        {
            string part = identifierPart == null ? null : identifierPart.ToString().Trim();
            if (part == null || !withQuotes || isOrdinaryName(part))
                return part;
            return base.FormatPart(typeName, part, withQuotes);
        }

        private static bool isOrdinaryName(string name)
        {
            if (name.Length == 0)
                return false;
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                bool ordinary = (c >= 'a' && c <= 'z') || c == '_' || (i > 0 && ((c >= '0' && c <= '9') || c == '$'));
                if (!ordinary)
                    return false;
            }
            return true;
        }
    }
}
