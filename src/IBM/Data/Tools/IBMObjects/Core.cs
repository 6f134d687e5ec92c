using System.Collections;
using System.Xml.Serialization;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// The base of every model object: a name, a comment, the object that holds it, and the key
    /// under which the designer matches it with its original when a change is turned into DDL.
    /// </summary>
    public class Core : IDbObject
    {
        private static string statementSeparator = "@";

        private string name = "";
        private string comment = "";
        private string originalName;
        private object parent;

        public Core()
        {
        }

        /// <summary>The separator written between the statements of a generated script.</summary>
        public static string StatementSeparator
        {
            get { return statementSeparator; }
            set { statementSeparator = value; }
        }

        [XmlAttribute]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute]
        public virtual string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>A table for keys, columns and triggers; the model connection for schema-level objects.</summary>
        [XmlIgnore]
        public object Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        /// <summary>The name the object had on the server when it was read; null for a new object.</summary>
        [XmlAttribute]
        public string OriginalName
        {
            get { return originalName; }
            set { originalName = value; }
        }

        /// <summary>
        /// What matches this object with its original: the original name, or the name for an
        /// object that was never read from the server.
        /// </summary>
        public string Key
        {
            get { return originalName != null && originalName.Length != 0 ? originalName : name; }
        }

        /// <summary>
        /// Finds in list the entry that matches item (a model object, matched by its Key, or a
        /// key string). On a match, index is the entry's 1-based position, so the entry is
        /// list.GetByIndex(index - 1); lists keyed 1..n give the same value as the entry's key.
        /// </summary>
        public static bool ContainsMatch(SortedList list, object item, out int index)
        {
            index = -1;
            if (list == null || item == null)
                return false;

            Core itemCore = item as Core;
            string key = itemCore != null ? itemCore.Key : item.ToString();
            for (int i = 0; i < list.Count; i++)
            {
                Core entry = list.GetByIndex(i) as Core;
                if (entry != null && string.Compare(entry.Key, key, false) == 0)
                {
                    index = i + 1;
                    return true;
                }
            }
            return false;
        }
    
        /// <summary>Adds an item after the last one of a list keyed 1..n and makes this object its parent.</summary>
        protected void AddChild(SortedList list, Core item)
        {
            item.Parent = this;
            list.Add(list.Count + 1, item);
        }

        /// <summary>The entries of a list keyed 1..n, in key order, for the XmlSerializer forms.</summary>
        protected static T[] ToArray<T>(SortedList list)
        {
            T[] items = new T[list.Count];
            for (int i = 0; i < list.Count; i++)
                items[i] = (T)list.GetByIndex(i);
            return items;
        }

        /// <summary>A list keyed 1..n of the items, as the XmlSerializer forms set it.</summary>
        protected static SortedList ToSortedList(IEnumerable items)
        {
            SortedList list = new SortedList();
            foreach (object item in items ?? new object[0])
                list.Add(list.Count + 1, item);
            return list;
        }
    }
}
