using System.Collections.Generic;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>
    /// The connection's filter as an object provider applies it to its catalog query: a predicate
    /// on the query's schema and name columns, the table types and the system-schema choice.
    /// </summary>
    public class VSFilter
    {
        private readonly VSDbProviderObjectBase provider;

        public VSFilter(VSDbProviderObjectBase provider)
        {
            this.provider = provider;
        }

        private FilterInfo Info
        {
            get { return provider.VsConnectionInst == null ? null : provider.VsConnectionInst.ConnFilterInfo; }
        }

        public string TableTypesFilter
        {
            get { return Info == null ? null : Info.TableTypesFilter; }
        }

        public bool ExcludeSystemSchemas
        {
            get { return Info != null && Info.ExcludeSystemSchemas; }
        }

        public string DbNameFilter
        {
            get { return Info == null ? null : Info.DbNameFilter; }
        }

        /// <summary>
        /// " WHERE " and the predicate on the two columns, or an empty string where the filter
        /// restricts nothing.
        /// </summary>
        public string GetFilterString(string schemaColumn, string nameColumn)
        {
            string predicate = Predicate(schemaColumn, nameColumn);
            return predicate.Length == 0 ? "" : " WHERE " + predicate;
        }

        /// <summary>
        /// The predicate after " and " when it follows other conditions, or bare; an empty string
        /// where the filter restricts nothing.
        /// </summary>
        public string GetFilterString(string schemaColumn, string nameColumn, bool followsConditions)
        {
            string predicate = Predicate(schemaColumn, nameColumn);
            if (predicate.Length == 0)
                return "";
            return followsConditions ? " and " + predicate : predicate;
        }

        private string Predicate(string schemaColumn, string nameColumn)
        {
            List<string> parts = new List<string>();
            if (Info != null)
            {
                string schemas = Matches(schemaColumn, Info.SchemaFilter);
                if (schemas.Length > 0)
                    parts.Add(schemas);
                string names = Matches(nameColumn, Info.ObjectNameFilter);
                if (names.Length > 0)
                    parts.Add(names);
            }
            return string.Join(" AND ", parts.ToArray());
        }

        /// <summary>
        /// (column = 'A' OR column LIKE 'B%') for the comma separated values, LIKE where a value holds %;
        /// names are quoted as SQL literals.
        /// </summary>
        private static string Matches(string column, string values)
        {
            if (string.IsNullOrEmpty(values))
                return "";
            List<string> terms = new List<string>();
            foreach (string value in values.Split(','))
            {
                string name = value.Trim();
                if (name.Length == 0)
                    continue;
                string literal = "'" + name.Replace("'", "''") + "'";
                terms.Add(column + (name.IndexOf('%') >= 0 ? " LIKE " : " = ") + literal);
            }
            if (terms.Count == 0)
                return "";
            return "(" + string.Join(" OR ", terms.ToArray()) + ")";
        }
    }
}
