/*
 * Translates a .NET type name into a DB2 SQL type name through one static switch. Names match
 * exactly and case-sensitively, so "string" or "System.String" fall through to the VARCHAR
 * default.
 */
using System;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// Common mapping helper methods
    /// </summary>
    public static class Mappings
    {
        public static string dotNetToDB2(string typeName)
        {
            switch (typeName)
            {
                case "String": return "VARCHAR";
                case "DateTime": return "DATE";
                case"TimeSpan": return "TIME";
                case "Int32": return "INTEGER";
                case "Int16": return "SMALLINT";
                case "Int64": return "BIGINT";
                case "Decimal": return "DECIMAL";
                case "Double": return "DOUBLE";
                case "Single": return "SINGLE";
                case "Byte[]": 
                    return "BLOB";
                case "Xml": return "XML";
                // Any unlisted name, including null, yields VARCHAR, so every call returns a
                // non-empty DB2 type name.
                default: 
                    return "VARCHAR";
            }
        }
    }
}
