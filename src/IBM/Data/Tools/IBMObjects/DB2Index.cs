using System.Xml.Serialization;
namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// An index of a table: its table, its key columns and options, and for an XML index its
    /// column, pattern, SQL type and namespace declarations.
    /// </summary>
    public class DB2Index : ServerCore, IIndex
    {
        private string tableSchema = "";
        private string tableName = "";
        private string columns = "";
        private string indexType = "REGULAR INDEX";
        private string percentFree = "";
        private string minPercentUsed = "";
        private string xmlColumn = "";
        private string xmlPattern = "";
        private string sqlType = "";
        private string namespaceDeclaration;

        private bool unique;
        private bool cluster;
        private bool disallowReverseScans;
        private bool systemGenerated;
        private bool hasPercentFree;
        private bool hasCluster;

        public DB2Index()
        {
        }

        /// <summary>The schema of the indexed table.</summary>
        public string GetTableSchema() { return tableSchema; }
        public void SetTableSchema(string value) { tableSchema = value; }

        /// <summary>The indexed table.</summary>
        public string GetTableName() { return tableName; }
        public void SetTableName(string value) { tableName = value; }

        /// <summary>The key columns as the DDL lists them, e.g. "(A ASC, B DESC)".</summary>
        public string GetColumns() { return columns; }
        public void SetColumns(string value) { columns = value; }

        /// <summary>"REGULAR INDEX" or "XML INDEX".</summary>
        public string GetIndexType() { return indexType; }
        public void SetIndexType(string value) { indexType = value; }

        /// <summary>PCTFREE; empty for the default.</summary>
        public string GetPercentFree() { return percentFree; }
        public void SetPercentFree(string value) { percentFree = value; }

        /// <summary>MINPCTUSED; empty for none.</summary>
        public string GetMinPercentUsed() { return minPercentUsed; }
        public void SetMinPercentUsed(string value) { minPercentUsed = value; }

        /// <summary>The XML column of an XML index.</summary>
        public string GetXmlColumn() { return xmlColumn; }
        public void SetXmlColumn(string value) { xmlColumn = value; }

        /// <summary>The XML pattern of an XML index.</summary>
        public string GetXmlPattern() { return xmlPattern; }
        public void SetXmlPattern(string value) { xmlPattern = value; }

        /// <summary>The SQL type of an XML index (VARCHAR(n), DOUBLE, DATE, TIMESTAMP).</summary>
        public string GetSqlType() { return sqlType; }
        public void SetSqlType(string value) { sqlType = value; }

        /// <summary>The namespace declarations that precede an XML index's pattern; null for none.</summary>
        public string GetNamespaceDeclaration() { return namespaceDeclaration; }
        public void SetNamespaceDeclaration(string value) { namespaceDeclaration = value; }

        /// <summary>UNIQUE.</summary>
        public bool IsUnique() { return unique; }
        public void SetUnique(bool value) { unique = value; }

        /// <summary>CLUSTER.</summary>
        public bool IsCluster() { return cluster; }
        public void SetCluster(bool value) { cluster = value; }

        /// <summary>DISALLOW REVERSE SCANS.</summary>
        public bool DisallowReverseScans() { return disallowReverseScans; }
        public void SetDisallowReverseScans(bool value) { disallowReverseScans = value; }

        /// <summary>Created by the server for a key; never part of the DDL.</summary>
        public bool IsSystemGenerated() { return systemGenerated; }
        public void SetSystemGenerated(bool value) { systemGenerated = value; }

        /// <summary>PCTFREE was set on an existing index.</summary>
        public bool HasPercentFree() { return hasPercentFree; }
        public void SetHasPercentFree(bool value) { hasPercentFree = value; }

        /// <summary>CLUSTER was set on an existing index.</summary>
        public bool HasCluster() { return hasCluster; }
        public void SetHasCluster(bool value) { hasCluster = value; }

        /// <summary>Created in the designer rather than read from the server.</summary>
        public bool IsNew()
        {
            return ActionFlag == ACTION_FLAG.NEW.ToString();
        }

        // The XmlSerializer form of the members above.
        public string TableSchema { get { return tableSchema; } set { tableSchema = value; } }
        public string TableName { get { return tableName; } set { tableName = value; } }
        public string Columns { get { return columns; } set { columns = value; } }
        public string IndexType { get { return indexType; } set { indexType = value; } }
        public string PercentFree { get { return percentFree; } set { percentFree = value; } }
        public string MinPercentUsed { get { return minPercentUsed; } set { minPercentUsed = value; } }
        public string XmlColumn { get { return xmlColumn; } set { xmlColumn = value; } }
        public string XmlPattern { get { return xmlPattern; } set { xmlPattern = value; } }
        public string SqlType { get { return sqlType; } set { sqlType = value; } }
        public string NamespaceDeclaration { get { return namespaceDeclaration; } set { namespaceDeclaration = value; } }
        public bool Unique { get { return unique; } set { unique = value; } }
        public bool Cluster { get { return cluster; } set { cluster = value; } }
        public bool ReverseScansDisallowed { get { return disallowReverseScans; } set { disallowReverseScans = value; } }
        public bool PercentFreeSet { get { return hasPercentFree; } set { hasPercentFree = value; } }
        public bool ClusterSet { get { return hasCluster; } set { hasCluster = value; } }
    }
}
