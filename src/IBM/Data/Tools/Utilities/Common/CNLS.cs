using System.Resources;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>The provider's translatable strings (CNLS.resx).</summary>
    public static class CNLS
    {
        private static readonly ResourceManager resources =
            new ResourceManager("IBM.Data.Tools.Utilities.Common.CNLS", typeof(CNLS).Assembly);

        /// <summary>The string of the key; the key itself where the table has none.</summary>
        public static string loadString(string key)
        {
            return resources.GetString(key) ?? key;
        }
    }
}
