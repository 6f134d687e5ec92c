using System;
using System.Data;
using System.Text;
using System.Xml;
using IBM.Data.Tools.Property;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Data.AdoDotNet;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// The base of every object provider of a connection (tables, views, routines, keys,
    /// privileges, ...): the subclass of each platform gives the catalog queries, and this class
    /// runs them and hands the rows to the IDE.
    /// </summary>
    public abstract class VSDbProviderObjectBase
    {
        private readonly VSConnection vsConnection;
        private VSFilter filter;
        private UIPropertyClass uiParamProperties;
        private string vsCacheElementStr;
        private string folderName;
        private bool bgenNewLine = true;
        private string nameColumnName;

        protected VSDbProviderObjectBase(VSConnection vsConnection, string vsCacheElementStr)
        {
            this.vsConnection = vsConnection;
            this.vsCacheElementStr = vsCacheElementStr;
            folderName = vsCacheElementStr;
            filter = new VSFilter(this);
        }

        public VSConnection VsConnectionInst
        {
            get { return vsConnection; }
        }

        /// <summary>The connection's filter as this provider applies it.</summary>
        public VSFilter Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        /// <summary>
        /// The name of the objects in the IDE's cache and in the XML details: TABLE, VIEW, SP,
        /// UDF, ... A provider shared by several kinds (the routine privileges) is set to the kind
        /// it serves.
        /// </summary>
        public string VSCacheElementStr
        {
            get { return vsCacheElementStr; }
            set { vsCacheElementStr = value; }
        }

        /// <summary>The explorer folder that shows the objects.</summary>
        public string FolderName
        {
            get { return folderName; }
            set { folderName = value; }
        }

        /// <summary>Whether generated DDL puts its statements on lines of their own.</summary>
        public bool BgenNewLine
        {
            get { return bgenNewLine; }
            set { bgenNewLine = value; }
        }

        /// <summary>The longest object name that the designers accept for this kind on the server; 0 for no limit.</summary>
        public int UIMaxLength { get; set; }

        /// <summary>The longest column (or parameter) name that the designers accept; 0 for no limit.</summary>
        public int UIColumnMaxLength { get; set; }

        /// <summary>The column of the provider's rows that holds an object's name.</summary>
        public string NameColumnName
        {
            get { return nameColumnName; }
            set { nameColumnName = value; }
        }

        /// <summary>The provider's connection to the server.</summary>
        public System.Data.Common.DbConnection DbConnection
        {
            get { return vsConnection.DbConnectionInst; }
        }

        /// <summary>
        /// After the designer created an object, the IDE's explorer shows it: the number of nodes
        /// added. Without an IDE there is no explorer, and none are.
        /// </summary>
        protected virtual int AddNodeToTree()
        {
            return 0;
        }

        /// <summary>The property sheet the designer shows for the provider's objects.</summary>
        public UIPropertyClass UIParamPropertiesInst
        {
            get { return uiParamProperties; }
            set { uiParamProperties = value; }
        }

        public virtual void CreateUIParamPropertyInst()
        {
        }

        /// <summary>Before the explorer refreshes the folder.</summary>
        public virtual void PreRefresh()
        {
        }

        /// <summary>A text command on the provider's connection.</summary>
        public VSCommand GetSQLCommand(string sql)
        {
            return new VSCommand(sql, CommandType.Text, vsConnection);
        }

        /// <summary>Runs a statement on the provider's connection; the rows it changed.</summary>
        protected int ExecuteCommand(string sql)
        {
            return GetSQLCommand(sql).ExecuteCommand();
        }

        /// <summary>The command that lists the objects that the filter lets through.</summary>
        public virtual VSCommand GetDbObject()
        {
            return null;
        }

        /// <summary>The command that reads one object.</summary>
        public virtual VSCommand GetDbObject(string schemaName, string uniqueName)
        {
            return null;
        }

        /// <summary>The command that reads the parts (columns, parameters, ...) of the filtered objects.</summary>
        public virtual VSCommand GetDbObjectDetails()
        {
            return null;
        }

        /// <summary>The command that reads the parts of one object, or its own rows for a sub-object provider.</summary>
        public virtual VSCommand GetDbObjectDetails(string schemaName, string uniqueName)
        {
            return null;
        }

        /// <summary>The command that drops an object.</summary>
        public virtual VSCommand GetDbObjectDrop(string schemaName, string uniqueName)
        {
            return null;
        }

        /// <summary>The command that reads an object's source text.</summary>
        public virtual VSCommand GetSourceSQL(string owner, string uniqueName)
        {
            return null;
        }

        /// <summary>Shapes the rows of GetDbObject for the IDE.</summary>
        protected virtual void customizeVSDataTable(ref DataTable dt)
        {
        }

        /// <summary>Shapes the rows of GetDbObjectDetails for the IDE.</summary>
        protected virtual void customizeVSDataTableDetails(ref DataTable dt)
        {
        }

        /// <summary>
        /// Gives the table a text column of that name where its query has none, so that every
        /// server's rows carry the columns the IDE reads.
        /// </summary>
        protected static void addVSDataTableItem(DataTable dt, string columnName)
        {
            if (!dt.Columns.Contains(columnName))
                dt.Columns.Add(columnName, typeof(string));
        }

        public DataReader GetDataReaderDbObject()
        {
            return new AdoDotNetDataTableReader(GetDataTableDbObject(GetDbObject(), false));
        }

        public virtual DataReader GetDataReaderDbObject(string schemaName, string uniqueName)
        {
            return new AdoDotNetDataTableReader(GetDataTableDbObject(GetDbObject(schemaName, uniqueName), false));
        }

        public DataReader GetDataReaderDbObjectDetails()
        {
            return new AdoDotNetDataTableReader(GetDataTableDbObject(GetDbObjectDetails(), true));
        }

        public virtual DataReader GetDataReaderDbObjectDetails(string schemaName, string uniqueName)
        {
            return new AdoDotNetDataTableReader(GetDataTableDbObject(GetDbObjectDetails(schemaName, uniqueName), true));
        }

        /// <summary>
        /// The object's source text (a view's or routine's body); null where there is none. A
        /// server that keeps the text in segments (Informix) gives a row each, joined in order.
        /// </summary>
        public string GetSource(string owner, string uniqueName)
        {
            DataTable dt = GetDataTableDbObject(GetSourceSQL(owner, uniqueName), false, false);
            if (dt.Rows.Count == 0 || dt.Columns.Count == 0 || dt.Rows[0].IsNull(0))
                return null;
            StringBuilder text = new StringBuilder();
            foreach (DataRow row in dt.Rows)
                text.Append(Convert.ToString(row[0]));
            return text.ToString();
        }

        /// <summary>The object's row as XML: NewDataSet, then an element named VSCacheElementStr.</summary>
        public virtual string GetXmlDbObjectDetails(string schemaName, string uniqueName)
        {
            DataTable dt = GetDataTableDbObject(GetDbObject(schemaName, uniqueName), false);
            dt.TableName = vsCacheElementStr;
            DataSet ds = new DataSet("NewDataSet");
            ds.Tables.Add(dt);
            return ds.GetXml();
        }

        /// <summary>
        /// The object's row as XML with the privileges held on it: each in a PRIVILEGE... element
        /// (PRIVILEGETABLE, PRIVILEGEVIEW, PRIVILEGEROUTINE) inside one list element (PRIVILEGETABLES, ...)
        /// within the object's element.
        /// </summary>
        public virtual string GetXmlDbObjectDetailsDeep(string schemaName, string uniqueName)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(GetXmlDbObjectDetails(schemaName, uniqueName));
            XmlNode objectNode = doc.DocumentElement.SelectSingleNode(vsCacheElementStr);
            VSPrivilege privileges = null;
            string privilegeElement = null;
            switch (vsCacheElementStr)
            {
                case "TABLE":
                    privileges = vsConnection.PrivilegeTableObjectProvider;
                    privilegeElement = "PRIVILEGETABLE";
                    break;
                case "VIEW":
                    privileges = vsConnection.PrivilegeViewObjectProvider;
                    privilegeElement = "PRIVILEGEVIEW";
                    break;
                case "SP":
                case "UDF":
                case "FUNCTION":
                    privileges = vsConnection.PrivilegeRoutineObjectProvider;
                    privilegeElement = "PRIVILEGEROUTINE";
                    if (privileges != null)
                        privileges.VSCacheElementStr = vsCacheElementStr == "SP" ? "SP" : "UDF";
                    break;
            }
            if (objectNode == null || privileges == null)
                return doc.OuterXml;

            XmlNode list = objectNode.AppendChild(doc.CreateElement(privilegeElement + "S"));
            DataTable rows = privileges.GetDataTableDbObject(privileges.GetDbObjectDetails(schemaName, uniqueName), true);
            foreach (DataRow row in rows.Rows)
            {
                XmlNode item = list.AppendChild(doc.CreateElement(privilegeElement));
                foreach (DataColumn column in rows.Columns)
                {
                    if (row.IsNull(column))
                        continue;
                    XmlNode value = item.AppendChild(doc.CreateElement(XmlConvert.EncodeLocalName(column.ColumnName.ToUpperInvariant())));
                    value.InnerText = Convert.ToString(row[column]).Trim();
                }
            }
            return doc.OuterXml;
        }

        /// <summary>Runs the command into a table shaped by the customize step; no command: no rows.</summary>
        internal DataTable GetDataTableDbObject(VSCommand command, bool details)
        {
            return GetDataTableDbObject(command, details, true);
        }

        private DataTable GetDataTableDbObject(VSCommand command, bool details, bool customize)
        {
            DataTable dt = command == null ? new DataTable() : command.GetDataTable();
            if (customize)
            {
                if (details)
                    customizeVSDataTableDetails(ref dt);
                else
                    customizeVSDataTable(ref dt);
            }
            return dt;
        }
    }
}
