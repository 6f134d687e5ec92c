/*
 * Gives the Informix provider's resource set by its full manifest name in this assembly; the
 * ResourceManager is built on first use and reused afterwards.
 */
using System.Resources;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>The resources of the Informix provider (DataConstants.resx): the IDS script templates.</summary>
    internal class DataConstants
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("IBM.Data.Tools.Provider.DB2.Informix.DataConstants", typeof(DataConstants).Assembly);
                return resourceManager;
            }
        }
    }
}
