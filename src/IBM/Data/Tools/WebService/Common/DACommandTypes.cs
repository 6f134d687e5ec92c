namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// The high level data access operation to be used when generating 
    /// CRUDS stored procedures and DA functions.
    /// </summary>
    public enum DACommandTypes
    {
        /// <summary>
        /// NONE comes first and is zero, so a default value means no operation; the others number
        /// one to four in order.
        /// </summary>
        NONE,
        INSERT,
        UPDATE,
        DELETE,
        SELECT
    }
}
