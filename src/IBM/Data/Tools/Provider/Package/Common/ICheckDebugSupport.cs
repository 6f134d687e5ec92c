using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.Package.Common
{
    /// <summary>
    /// The IDE debugger's service that checks whether a connection's server can debug routines,
    /// and sets the connection's debugger features from what it finds.
    /// </summary>
    public interface ICheckDebugSupport
    {
        void CheckDebugSupport(VSConnection connection);
    }
}
