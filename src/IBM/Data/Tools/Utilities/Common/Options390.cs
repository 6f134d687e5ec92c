namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>
    /// Element names of the z/OS build options in the designer's configuration: a CONFIG root
    /// holds OS390OPTIONS, and that holds the options the build utility is called with.
    /// </summary>
    public enum Options390
    {
        OS390OPTIONS,
        BUILD_UTILITY,
        PROC_NAME,
        BIND_OPTIONS,
        COMPILER_OPTIONS,
        PRECOMPILER_OPTIONS,
        PRELINK_OPTIONS,
        LINK_OPTIONS
    }
}
