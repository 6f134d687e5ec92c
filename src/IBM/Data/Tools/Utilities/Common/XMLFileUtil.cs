using System.IO;
using System.Xml;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>Loads the XML documents that the web-service code fills: templates and result-set shapes.</summary>
    public static class XMLFileUtil
    {
        /// <summary>
        /// Loads source into doc: the file it names when such a file exists, otherwise the text
        /// itself. External DTDs and entities are not fetched. False, with doc null, when source is
        /// empty or is not well-formed XML.
        /// </summary>
        public static bool isXmlFile(string source, out XmlDocument doc)
        {
            doc = null;
            if (string.IsNullOrEmpty(source))
                return false;
            XmlDocument loaded = new XmlDocument();
            loaded.XmlResolver = null;
            try
            {
                if (source.TrimStart().StartsWith("<"))
                    loaded.LoadXml(source);
                else if (File.Exists(source))
                    loaded.Load(source);
                else
                    return false;
            }
            catch (XmlException)
            {
                return false;
            }
            doc = loaded;
            return true;
        }
    }
}
