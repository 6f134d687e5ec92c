namespace IBM.Data.Tools.db2vcxml
{
    /// <summary>The server version of a model connection.</summary>
    public enum DbPlatformVersion
    {
        Unknown,
        V7,
        V8,
        V9,
        SERIES_ZOS_V6,
        SERIES_ZOS_V7,
        SERIES_ZOS_V8,
        SERIES_ZOS_V9,
        I_5_1,
        I5_276
    }
}
