using System;
using EnvDTE;

namespace IBM.Data.Tools.Provider.Package.Common
{
    /// <summary>The IDE's services, handed in by the package that loads the provider.</summary>
    public static class VSServiceProvider
    {
        /// <summary>The IDE's automation object; null where no IDE hosts the provider.</summary>
        public static DTE DteInst { get; set; }

        private static readonly OutputManager outputManager = new OutputManager();
        private static readonly IBM.Data.Tools.Task.Common.TaskManager taskManager = new IBM.Data.Tools.Task.Common.TaskManager();
        private static readonly System.Collections.Generic.Dictionary<Guid, object> services = new System.Collections.Generic.Dictionary<Guid, object>();

        /// <summary>The provider's output pane.</summary>
        public static OutputManager OutputManagerInst
        {
            get { return outputManager; }
        }

        /// <summary>The IDE's list of the provider's running tasks.</summary>
        public static IBM.Data.Tools.Task.Common.TaskManager TaskManagerInst
        {
            get { return taskManager; }
        }

        /// <summary>
        /// The IDE service of that id (the debugger's support check, ...), as the package registers
        /// it; null for one that is not registered, and always where no IDE hosts the provider.
        /// </summary>
        public static object GetService(Guid serviceId)
        {
            object service;
            lock (services)
                services.TryGetValue(serviceId, out service);
            return service;
        }

        /// <summary>The package offers an IDE service to the provider under its id.</summary>
        public static void SetService(Guid serviceId, object service)
        {
            lock (services)
                services[serviceId] = service;
        }

        /// <summary>
        /// The IDE's explorer knows a connection by a name that can differ from the one the
        /// provider keeps; gives that name and true when they differ. Without an IDE there is no
        /// explorer and nothing to fix.
        /// </summary>
        public static bool FixConnNameInVSCache(string connString, string invariantName, out string connName)
        {
            connName = null;
            return false;
        }
    }
}
