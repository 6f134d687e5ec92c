// Stand-in for the Informix .NET client, used only so the project runs here.
// It holds the client's type enumeration and nothing else.

namespace IBM.Data.Informix
{
    /// <summary>The data types of the Informix client, by name.</summary>
    public enum IfxType
    {
        BigInt = 1,
        BigSerial = 2,
        Blob = 3,
        Boolean = 4,
        Byte = 5,
        Char = 6,
        Char1 = 7,
        Clob = 8,
        Collection = 9,
        Date = 10,
        DateTime = 11,
        Decimal = 12,
        Float = 13,
        Int8 = 14,
        Integer = 15,
        IntervalDayFraction = 16,
        IntervalYearMonth = 17,
        List = 18,
        LVarChar = 19,
        Money = 20,
        MultiSet = 21,
        NChar = 22,
        NVarChar = 23,
        Row = 24,
        Serial = 25,
        Serial8 = 26,
        Set = 27,
        SmallFloat = 28,
        SmallInt = 29,
        Text = 30,
        VarChar = 31
    }
}
