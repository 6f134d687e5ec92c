using System.Xml.Serialization;
using System.Collections;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A trigger: the table it is on, when it fires (time, event, and for UPDATE OF the columns),
    /// its correlation names, its granularity and mode, its body and the default schema of that
    /// body, and the DDL last built for it.
    /// </summary>
    public class Trigger : ServerCore, ITrigger
    {
        /// <summary>The events a trigger fires on, as the DDL spells them.</summary>
        public enum TRIGGER_EVENTLIST
        {
            INSERT,
            UPDATE,
            DELETE,
            /// <summary>Informix: a SELECT trigger.</summary>
            SELECT
        }

        /// <summary>FOR EACH ROW or FOR EACH STATEMENT.</summary>
        public enum TRIGGER_MODE
        {
            ROW,
            STMT
        }

        private string tableSchema = "";
        private string tableName = "";
        private string triggerTime = "";
        private string triggerEvent = "";
        private SortedList eventColumns = new SortedList();
        private string oldRow = "";
        private string newRow = "";
        private string oldTable = "";
        private string newTable = "";
        private string triggerFrequency = "";
        private string triggerMode = "";
        private string triggerText = "";
        private string triggerQualifier;
        private string triggerDefiner = "";
        private string ddl = "";
        private string creatorName = "";
        private System.DateTime creationTimestamp;
        private string language;
        private string catalogText;

        public Trigger()
        {
        }

        public string GetTableSchema() { return tableSchema; }
        public void SetTableSchema(string value) { tableSchema = value; }

        public string GetTableName() { return tableName; }
        public void SetTableName(string value) { tableName = value; }

        /// <summary>BEFORE, AFTER or INSTEAD OF, as the designer shows it.</summary>
        public string GetTriggerTime() { return triggerTime; }
        public void SetTriggerTime(string value) { triggerTime = value; }

        /// <summary>INSERT, UPDATE or DELETE, as the designer shows it.</summary>
        public string GetEvent() { return triggerEvent; }
        public void SetEvent(string value) { triggerEvent = value; }

        /// <summary>The columns of an UPDATE OF event, each a Column, keyed 1..n.</summary>
        public SortedList GetEventColumns() { return eventColumns; }
        public void SetEventColumns(SortedList value) { eventColumns = value; }

        public string GetOldRow() { return oldRow; }
        public void SetOldRow(string value) { oldRow = value; }

        public string GetNewRow() { return newRow; }
        public void SetNewRow(string value) { newRow = value; }

        public string GetOldTable() { return oldTable; }
        public void SetOldTable(string value) { oldTable = value; }

        public string GetNewTable() { return newTable; }
        public void SetNewTable(string value) { newTable = value; }

        /// <summary>For each row or for each statement, as the designer shows it.</summary>
        public string GetTriggerFrequency() { return triggerFrequency; }
        public void SetTriggerFrequency(string value) { triggerFrequency = value; }

        /// <summary>The MODE clause (DB2SQL); empty for none.</summary>
        public string GetTriggerMode() { return triggerMode; }
        public void SetTriggerMode(string value) { triggerMode = value; }

        /// <summary>The triggered action: the SQL after the trigger's header.</summary>
        public string GetTriggerText() { return triggerText; }
        public void SetTriggerText(string value) { triggerText = value; }

        /// <summary>
        /// The body that the provider proposes for a new trigger. It becomes the trigger text
        /// while the trigger has none of its own.
        /// </summary>
        public void SetProviderDefaultActionText(string value)
        {
            if (triggerText == null || triggerText.Trim().Length == 0)
                triggerText = value;
        }

        /// <summary>The language of the trigger's body; null for the server's default (SQL).</summary>
        public string IBM_db2_Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>The default schema for unqualified names in the body (SYSCAT.TRIGGERS.QUALIFIER).</summary>
        public string GetTriggerQualifier() { return triggerQualifier; }
        public void SetTriggerQualifier(string value) { triggerQualifier = value; }

        public string GetTriggerDefiner() { return triggerDefiner; }
        public void SetTriggerDefiner(string value) { triggerDefiner = value; }

        /// <summary>
        /// Informix: the text that the catalog holds for a trigger read from the server
        /// (systrigbody), written after the triggered action; null for a new trigger.
        /// </summary>
        public string CatalogText
        {
            get { return catalogText; }
            set { catalogText = value; }
        }

        /// <summary>The statement last generated for this trigger.</summary>
        public string GetDDL() { return ddl; }
        public void SetDDL(string value) { ddl = value; }

        public string CreatorName
        {
            get { return creatorName; }
            set { creatorName = value; }
        }

        public System.DateTime CreationTimestamp
        {
            get { return creationTimestamp; }
            set { creationTimestamp = value; }
        }

        // The XmlSerializer form of the members above.
        public string TableSchema { get { return tableSchema; } set { tableSchema = value; } }
        public string TableName { get { return tableName; } set { tableName = value; } }
        public string TriggerTime { get { return triggerTime; } set { triggerTime = value; } }
        public string Event { get { return triggerEvent; } set { triggerEvent = value; } }
        [XmlElement("EventColumn")]
        public Column[] EventColumnsXml { get { return ToArray<Column>(eventColumns); } set { eventColumns = ToSortedList(value); } }
        public string OldRow { get { return oldRow; } set { oldRow = value; } }
        public string NewRow { get { return newRow; } set { newRow = value; } }
        public string OldTable { get { return oldTable; } set { oldTable = value; } }
        public string NewTable { get { return newTable; } set { newTable = value; } }
        public string TriggerFrequency { get { return triggerFrequency; } set { triggerFrequency = value; } }
        public string TriggerMode { get { return triggerMode; } set { triggerMode = value; } }
        public string TriggerText { get { return triggerText; } set { triggerText = value; } }
        public string TriggerQualifier { get { return triggerQualifier; } set { triggerQualifier = value; } }
    }
}
