// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.

namespace IBM.Data.DB2
{
    /// <summary>The data types of a DB2 parameter or column.</summary>
    public enum DB2Type
    {
        Invalid = 0,
        SmallInt = 1,
        Integer = 2,
        BigInt = 3,
        Real = 4,
        Double = 5,
        Float = 6,
        Decimal = 7,
        Numeric = 8,
        DecimalFloat = 9,
        Date = 10,
        Time = 11,
        Timestamp = 12,
        TimeStampWithTimeZone = 13,
        Char = 14,
        VarChar = 15,
        LongVarChar = 16,
        Binary = 17,
        VarBinary = 18,
        LongVarBinary = 19,
        Graphic = 20,
        VarGraphic = 21,
        LongVarGraphic = 22,
        Clob = 23,
        Blob = 24,
        DbClob = 25,
        Datalink = 26,
        RowId = 27,
        Xml = 28,
        Cursor = 29,
        /// <summary>A z/OS hexadecimal (S/390) single-precision floating-point value.</summary>
        Real370 = 30
    }
}
