using System.Xml.Serialization;
using System.Xml;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A stored procedure: a routine with a count of the result sets it returns, the module it
    /// belongs to (DB2 9.7 on; empty for none), on z/OS its version and options, and its catalog
    /// row as XML (NewDataSet, then SP, one element per column, and on z/OS OS390OPTIONS), which
    /// the providers compare option by option.
    /// </summary>
    public class Procedure : Routine, IStoredProcedure
    {
        /// <summary>The IDE command that opened the procedure in the designer.</summary>
        public enum InvocationMenus
        {
            /// <summary>Create or alter.</summary>
            Default,
            /// <summary>Add a version (z/OS native SQL procedures).</summary>
            AddVersion,
            /// <summary>Drop a version (z/OS native SQL procedures).</summary>
            DropVersion
        }

        private const string RootElement = "NewDataSet";
        private const string ProcedureElement = "SP";

        private int resultSetCount;
        private string moduleName = "";
        private XmlDocument xml;
        private zProcedureOptions options;
        private string version;
        private InvocationMenus invocationMenu = InvocationMenus.Default;

        public Procedure()
        {
        }

        public Procedure(DataConn dataConn) : base(dataConn)
        {
        }

        public string GetModuleName() { return moduleName; }
        public void SetModuleName(string value) { moduleName = value; }

        /// <summary>The z/OS options; null for a procedure that has none.</summary>
        public zProcedureOptions GetOptions() { return options; }
        public void SetOptions(zProcedureOptions value) { options = value; }

        /// <summary>The version of a z/OS native SQL procedure; null for none.</summary>
        public string GetVersion() { return version; }
        public void SetVersion(string value) { version = value; }

        public InvocationMenus InvocationMenu
        {
            get { return invocationMenu; }
            set { invocationMenu = value; }
        }

        public int GetResultSetCount() { return resultSetCount; }
        public void SetResultSetCount(int value) { resultSetCount = value; }

        /// <summary>
        /// Reads the procedure from its catalog row as XML (GetXmlDbObjectDetails): the name,
        /// schema, specific name, comment, module (9.7 on) and result sets come from PROCNAME,
        /// PROCSCHEMA, SPECIFICNAME, REMARKS, MODULENAME and RESULT_SETS, the Informix clauses from ROUTINE_MODIFIER,
        /// LISTING_FILE_NAME and REFERENCING; the other columns are kept for GetXML.
        /// </summary>
        public void SetXML(string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(text);
            xml = doc;

            XmlNode zOptions = doc.DocumentElement.SelectSingleNode(zProcedureOptions.ElementName);
            if (zOptions != null)
                options = new zProcedureOptions(zOptions);

            XmlNode sp = doc.DocumentElement.SelectSingleNode(ProcedureElement);
            if (sp == null)
                return;
            string value;
            if (TryGetChildText(sp, "PROCNAME", out value))
                Name = value.Trim();
            if (TryGetChildText(sp, "PROCSCHEMA", out value))
                SchemaName = value.Trim();
            if (TryGetChildText(sp, "SPECIFICNAME", out value))
                SetSpecificName(value.Trim());
            if (TryGetChildText(sp, "REMARKS", out value))
                Comment = value;
            if (TryGetChildText(sp, "MODULENAME", out value) && value.Trim().Length != 0)
                moduleName = value.Trim();
            if (TryGetChildText(sp, "VERSION", out value) && value.Trim().Length != 0)
                version = value.Trim();
            int count;
            if (TryGetChildText(sp, "RESULT_SETS", out value) && int.TryParse(value.Trim(), out count))
                resultSetCount = count;
            // An Informix catalog row gives the variant flag there (true or false): false is NOT VARIANT.
            if (TryGetChildText(sp, "ROUTINE_MODIFIER", out value))
                RoutineModifiers = value.Trim() == "false" ? "NOT VARIANT" : value.Trim() == "true" ? "" : value.Trim();
            if (TryGetChildText(sp, "LISTING_FILE_NAME", out value))
                ListingFileName = value.Trim();
            if (TryGetChildText(sp, "REFERENCING", out value))
                ReferencingClause = value.Trim();
        }

        /// <summary>
        /// The procedure as XML: the document SetXML read (or a new NewDataSet with an SP
        /// element), with PROCNAME, PROCSCHEMA, SPECIFICNAME, REMARKS and RESULT_SETS set from
        /// the procedure as it is now.
        /// </summary>
        public string GetXML()
        {
            if (xml == null)
            {
                xml = new XmlDocument();
                xml.AppendChild(xml.CreateElement(RootElement));
            }
            XmlNode sp = xml.DocumentElement.SelectSingleNode(ProcedureElement);
            if (sp == null)
                sp = xml.DocumentElement.AppendChild(xml.CreateElement(ProcedureElement));

            SetChildText(sp, "PROCNAME", Name);
            SetChildText(sp, "PROCSCHEMA", SchemaName);
            SetChildText(sp, "SPECIFICNAME", GetSpecificName());
            SetChildText(sp, "REMARKS", Comment);
            SetChildText(sp, "RESULT_SETS", resultSetCount.ToString());
            if (version != null)
                SetChildText(sp, "VERSION", version);
            // The Informix header clauses, written where the row had them or where they are set.
            SetChildTextIfAny(sp, "ROUTINE_MODIFIER", RoutineModifiers);
            SetChildTextIfAny(sp, "LISTING_FILE_NAME", ListingFileName);
            SetChildTextIfAny(sp, "REFERENCING", ReferencingClause);

            XmlNode zOptions = xml.DocumentElement.SelectSingleNode(zProcedureOptions.ElementName);
            if (zOptions != null)
                xml.DocumentElement.RemoveChild(zOptions);
            if (options != null)
            {
                XmlDocument optionsDoc = new XmlDocument();
                optionsDoc.LoadXml(options.GetWrapperXml(true));
                xml.DocumentElement.AppendChild(xml.ImportNode(optionsDoc.DocumentElement, true));
            }
            return xml.OuterXml;
        }

        private static bool TryGetChildText(XmlNode node, string name, out string text)
        {
            XmlNode child = node.SelectSingleNode(name);
            text = child == null ? null : child.InnerText;
            return child != null;
        }

        private static void SetChildTextIfAny(XmlNode node, string name, string text)
        {
            if (node.SelectSingleNode(name) != null || (text != null && text.Length != 0))
                SetChildText(node, name, text);
        }

        private static void SetChildText(XmlNode node, string name, string text)
        {
            XmlNode child = node.SelectSingleNode(name);
            if (child == null)
                child = node.AppendChild(node.OwnerDocument.CreateElement(name));
            child.InnerText = text == null ? "" : text;
        }

        // The XmlSerializer form of the members above.
        public string ModuleName { get { return moduleName; } set { moduleName = value; } }
        public int ResultSetCount { get { return resultSetCount; } set { resultSetCount = value; } }
        public string Version { get { return version; } set { version = value; } }

        /// <summary>The z/OS options as their OS390OPTIONS element.</summary>
        [XmlAnyElement(zProcedureOptions.ElementName)]
        public XmlElement OptionsXml
        {
            get
            {
                if (options == null)
                    return null;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(options.GetWrapperXml(true));
                return doc.DocumentElement;
            }
            set { options = value == null ? null : new zProcedureOptions(value); }
        }
    }
}
