namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Stored procedure build options.
    /// </summary>
    public enum SPBuildOptions
	{
        /// <summary>
        /// Zero is the default value, so an unset option field reads as NONE.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Members after NONE number upward from one in declared order, so inserting or reordering
        /// changes every later stored value.
        /// </summary>
        BUILD,

        /// <summary>
        /// Sets rebuild stored procedure with the debug entry.
        /// If SQLERROR in REBUILD is CONTINUE then cancel rebuild and issue BUILD instead.
        /// </summary>
        REBUILD,

        DESTROY,

        /// <summary>Sets it to query level only.</summary>
        QUERYLEVEL,

        /// <summary>Sets build stored procedure with the debug entry.</summary>
        BUILD_DEBUG,

        /// <summary>Alters the stored procedure options of NON-Debug and REBUILDs with the debug entry.</summary>
        ALTER_REBUILD,

        /// <summary>Alters the stored procedure options of Debug and REBUILDs with the debug entry.</summary>
        ALTER_REBUILD_DEBUG
	}
}
