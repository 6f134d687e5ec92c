using System.Xml;

namespace IBM.Data.Tools.db2vcmui.nongui.utilities
{
    /// <summary>Text helpers shared by the tools.</summary>
    public class Utility
    {
        /// <summary>
        /// Doubles every single quote, so that the text can stand inside an SQL string literal:
        /// O'Neil becomes O''Neil. Null stays null.
        /// </summary>
        public static string ReplaceQuotesWithEscapedSingleQuotes(string text)
        {
            if (text == null)
                return null;
            return text.Replace("'", "''");
        }

        /// <summary>The text of the named child element of a node; null when there is none.</summary>
        public static string GetChildNodeText(XmlNode node, string childName)
        {
            XmlNode child = node.SelectSingleNode(childName);
            if (child == null)
                return null;
            return child.InnerText;
        }
    }
}
