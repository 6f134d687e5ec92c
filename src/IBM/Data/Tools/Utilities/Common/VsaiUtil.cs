using System.Xml;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>Helpers for the XML the designers hand in.</summary>
    public static class VsaiUtil
    {
        /// <summary>Loads the text into a new document; false for null, empty or malformed text.</summary>
        public static bool LoadXML(string xml, out XmlDocument doc)
        {
            doc = new XmlDocument();
            if (string.IsNullOrEmpty(xml))
                return false;
            try
            {
                doc.LoadXml(xml);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }

    /// <summary>Checks on text values.</summary>
    public static class VsaiString
    {
        /// <summary>Whether the text reads as a boolean (true or false, in any case).</summary>
        public static bool ValidBool(string text)
        {
            bool value;
            return text != null && bool.TryParse(text.Trim(), out value);
        }
    }
}
