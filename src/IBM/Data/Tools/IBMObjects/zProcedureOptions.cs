using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// The z/OS options of a stored procedure, as the OS390OPTIONS element of the procedure's XML
    /// holds them: one child element per option (WLM_ENVIRONMENT, COLLECTION_ID, …), its text the
    /// option's value. The build (DSNTPSMP) receives them as that same element.
    /// </summary>
    public class zProcedureOptions
    {
        /// <summary>The source type (PROCEDURE_TYPE) of an external procedure.</summary>
        public const string SourceTypeEXTERNAL = "EXTERNAL";

        /// <summary>The element that holds the options.</summary>
        public const string ElementName = "OS390OPTIONS";

        private readonly List<KeyValuePair<string, string>> options = new List<KeyValuePair<string, string>>();

        public zProcedureOptions()
        {
        }

        /// <summary>Reads the options from an OS390OPTIONS element, one child element per option.</summary>
        public zProcedureOptions(XmlNode element)
        {
            if (element == null)
                return;
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                    SetValue(child.Name, child.InnerText);
            }
        }

        /// <summary>The option's text; null when the option is not set.</summary>
        public string GetValue(string name)
        {
            foreach (KeyValuePair<string, string> option in options)
            {
                if (option.Key == name)
                    return option.Value;
            }
            return null;
        }

        public void SetValue(string name, string value)
        {
            for (int i = 0; i < options.Count; i++)
            {
                if (options[i].Key == name)
                {
                    options[i] = new KeyValuePair<string, string>(name, value);
                    return;
                }
            }
            options.Add(new KeyValuePair<string, string>(name, value));
        }

        public string GetWlmEnvironment() { return GetValue("WLM_ENVIRONMENT"); }

        public string GetCollectionId() { return GetValue("COLLECTION_ID"); }

        /// <summary>EXTERNAL SECURITY: DB2, USER or DEFINER.</summary>
        public string GetSecurity() { return GetValue("EXTERNAL_SECURITY"); }

        /// <summary>The Language Environment run-time options (RUN OPTIONS).</summary>
        public string GetRunOptions() { return GetValue("RUNTIMEOPTIONS"); }

        public string GetExternalName() { return GetValue("EXTERNAL_NAME"); }

        /// <summary>The SQL data access clause, e.g. MODIFIES SQL DATA.</summary>
        public string GetSqlDataAccess() { return GetValue("SQL_DATA_ACCESS"); }

        /// <summary>SQL or EXTERNAL (SourceTypeEXTERNAL).</summary>
        public string GetSourceType() { return GetValue("PROCEDURE_TYPE"); }

        /// <summary>ASUTIME LIMIT in CPU service units; 0 for none.</summary>
        public int GetAsuTimeLimit()
        {
            int limit;
            string text = GetValue("ASUTIME");
            return text != null && int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out limit) ? limit : 0;
        }

        /// <summary>STAY RESIDENT YES.</summary>
        public bool IsStayResident() { return IsYes(GetValue("STAY_RESIDENT")); }

        /// <summary>The version is the active version of the procedure.</summary>
        public bool IsActiveVersion() { return IsYes(GetValue("ACTIVE")); }

        /// <summary>
        /// The options as an OS390OPTIONS element. Options without a value are written only when
        /// includeEmptyOptions is set.
        /// </summary>
        public string GetWrapperXml(bool includeEmptyOptions)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(ElementName);
            doc.AppendChild(root);
            foreach (KeyValuePair<string, string> option in options)
            {
                if (!includeEmptyOptions && (option.Value == null || option.Value.Length == 0))
                    continue;
                root.AppendChild(doc.CreateElement(option.Key)).InnerText = option.Value == null ? "" : option.Value;
            }
            return doc.OuterXml;
        }

        private static bool IsYes(string text)
        {
            if (text == null)
                return false;
            string value = text.Trim();
            return string.Compare(value, "Y", true) == 0 || string.Compare(value, "YES", true) == 0 ||
                string.Compare(value, bool.TrueString, true) == 0;
        }
    }
}
