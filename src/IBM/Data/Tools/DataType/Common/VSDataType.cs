namespace IBM.Data.Tools.DataType.Common
{
    /// <summary>A server data type: its name, its size rules and its conversions.</summary>
    public class VSDataType
    {
        public const string SQL_TYPE_BOOLEAN = "BOOLEAN";
        public const string SQL_TYPE_TIMESTAMP_WITH_TIMEZONE = "TIMESTAMP WITH TIME ZONE";
    }
}
