namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The discovery of a provider's databases; DbDiscoverySupport tells whether it is offered.</summary>
    public class VSDiscovery
    {
        private readonly VSProvider vsProvider;

        public VSDiscovery(VSProvider vsProvider)
        {
            this.vsProvider = vsProvider;
        }

        public VSProvider VsProviderInst
        {
            get { return vsProvider; }
        }
    }
}
