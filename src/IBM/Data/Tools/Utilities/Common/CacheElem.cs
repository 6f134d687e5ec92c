namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>
    /// Element names of the XML that the IDE, the designers and the provider hand each other: the
    /// designer's configuration, build replies and their messages.
    /// </summary>
    public enum CacheElem
    {
        CONFIG,
        ConfigMisc,
        Debug,
        DEBUG_SYMBOL,
        EDITSQLERRORS,
        EDITSQLSTATUS,
        MESSAGE,
        ReturnStatus,
        SQLCODE,
        START_CONSTRAINT_SET
    }
}
