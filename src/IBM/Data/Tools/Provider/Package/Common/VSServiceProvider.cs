using EnvDTE;

namespace IBM.Data.Tools.Provider.Package.Common
{
    /// <summary>The IDE's services, handed in by the package that loads the provider.</summary>
    public static class VSServiceProvider
    {
        /// <summary>The IDE's automation object; null where no IDE hosts the provider.</summary>
        public static DTE DteInst { get; set; }
    }
}
