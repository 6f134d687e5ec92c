using System.Resources;

namespace IBM.Data.Tools.Utilities.Common
{
    /// <summary>The provider's texts that are files rather than words (LocalizableString.resx).</summary>
    public static class LocalizableString
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("IBM.Data.Tools.Utilities.Common.LocalizableString", typeof(LocalizableString).Assembly);

        public static ResourceManager ResourceManager
        {
            get { return resourceManager; }
        }
    }
}
