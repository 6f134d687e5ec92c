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

        /// <summary>The string of the key with {0}, {1}, ... filled from the arguments.</summary>
        public static string loadString(string key, string[] args)
        {
            string text = loadString(key);
            try
            {
                return string.Format(text, args);
            }
            catch (System.FormatException)
            {
                return text + " " + string.Join(" ", args);
            }
        }
    }
}
