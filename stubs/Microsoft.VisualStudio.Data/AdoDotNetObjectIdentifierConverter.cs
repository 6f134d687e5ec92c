// Stands in for the IDE's data designer API (Microsoft.VisualStudio.Data.AdoDotNet), which no registry serves.

using System.Text;

namespace Microsoft.VisualStudio.Data.AdoDotNet
{
    /// <summary>
    /// Turns the parts of an object identifier (schema, name, ...) into the text the IDE shows and
    /// puts in SQL; a provider formats each part its server's way.
    /// </summary>
    public class AdoDotNetObjectIdentifierConverter
    {
        private readonly DataConnection connection;

        public AdoDotNetObjectIdentifierConverter(DataConnection connection)
        {
            this.connection = connection;
        }

        protected DataConnection Connection
        {
            get { return connection; }
        }

        /// <summary>The parts, each formatted, joined with dots; null parts are left out.</summary>
        public string ConvertToString(string typeName, object[] identifier)
        {
            StringBuilder text = new StringBuilder();
            if (identifier == null)
                return text.ToString();
            foreach (object part in identifier)
            {
                if (part == null)
                    continue;
                if (text.Length != 0)
                    text.Append('.');
                text.Append(FormatPart(typeName, part, true));
            }
            return text.ToString();
        }

        /// <summary>One part, in double quotes when withQuotes is set.</summary>
        protected virtual string FormatPart(string typeName, object identifierPart, bool withQuotes)
        {
            string part = identifierPart == null ? null : identifierPart.ToString();
            if (part == null || !withQuotes)
                return part;
            return "\"" + part.Replace("\"", "\"\"") + "\"";
        }
    }
}
