/*
 * Builds a shared table pairing DB2 provider types with CLR types, and exposes it through a
 * getter-only static property. The static constructor fills the table before Mapping is first
 * read, so readers never see it null.
 */
using System;

using IBM.Data.DB2;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// Mapping table between data types in DB2 and CLR types
    /// </summary>
    public class TypeMapping
    {
        private static DB2TypeToTypeAssociation mapping;

        /// <summary>
        /// Maps the DB2 and CLR types
        /// </summary>
        public static DB2TypeToTypeAssociation Mapping
        {
            get
            {
                return mapping;
            }
        }

        /// <summary>
        /// Static constructor
        /// </summary>
        static TypeMapping()
        {
            mapping = new DB2TypeToTypeAssociation();
            // Several DB2 types share one CLR type. Char, LongVarChar, VarChar, Xml and Cursor all
            // map to string. So the table cannot be reversed uniquely from a CLR type back to a
            // DB2 type.
            mapping.Add(DB2Type.BigInt, typeof(Int64));
            mapping.Add(DB2Type.Binary, typeof(byte[]));
            mapping.Add(DB2Type.Char, typeof(string));
            mapping.Add(DB2Type.LongVarChar, typeof(string));
            mapping.Add(DB2Type.Date, typeof(DateTime));
            mapping.Add(DB2Type.Timestamp, typeof(DateTime));
            // Time maps to TimeSpan rather than DateTime, matching how dotNetToDB2 turns
            // "TimeSpan" back into TIME.
            mapping.Add(DB2Type.Time, typeof(TimeSpan));
            mapping.Add(DB2Type.Decimal, typeof(Decimal));
            mapping.Add(DB2Type.Float, typeof(Double));
            mapping.Add(DB2Type.Blob, typeof(byte[]));
            mapping.Add(DB2Type.Integer, typeof(Int32));
            mapping.Add(DB2Type.Real, typeof(Single));
            mapping.Add(DB2Type.Real370, typeof(Single));
            mapping.Add(DB2Type.SmallInt, typeof(Int16));
            mapping.Add(DB2Type.VarBinary, typeof(byte[]));
            mapping.Add(DB2Type.VarChar, typeof(String));
            mapping.Add(DB2Type.Double, typeof(Double));
            mapping.Add(DB2Type.Xml, typeof(String));
            mapping.Add(DB2Type.DecimalFloat, typeof(Decimal));
            mapping.Add(DB2Type.Cursor, typeof(String));
        }
    }
}
