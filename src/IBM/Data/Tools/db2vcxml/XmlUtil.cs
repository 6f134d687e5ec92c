using System.Xml;

namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>Reading the XML documents that the model and the server's routines exchange.</summary>
    public static class XmlUtil
    {
        /// <summary>
        /// Parses text into doc, without fetching any external DTD or entity. False, with doc
        /// null, when the text is empty or is not well-formed XML.
        /// </summary>
        public static bool TryLoadXml(string text, out XmlDocument doc)
        {
            doc = null;
            if (!StringUtil.HasValue(text))
                return false;
            XmlDocument parsed = new XmlDocument();
            parsed.XmlResolver = null;
            try
            {
                parsed.LoadXml(text);
            }
            catch (XmlException)
            {
                return false;
            }
            doc = parsed;
            return true;
        }

        /// <summary>The text of the node at xpath in doc; null when there is no such node.</summary>
        public static string GetValue(XmlDocument doc, string xpath)
        {
            if (doc == null || xpath == null)
                return null;
            XmlNode node = doc.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }
    }
}
