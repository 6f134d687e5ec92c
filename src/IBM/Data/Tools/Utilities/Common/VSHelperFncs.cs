using System.IO;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>Where the tools are installed.</summary>
    public static class VSHelperFncs
    {
        /// <summary>The folder that holds the provider's assembly.</summary>
        public static string GetToolsInstallPath()
        {
            return Path.GetDirectoryName(typeof(VSHelperFncs).Assembly.Location);
        }
    }
}
