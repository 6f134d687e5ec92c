using System;
using EnvDTE;

namespace IBM.Data.Tools.Provider.Package.Common
{
    /// <summary>The provider's pane of the IDE's output window, where actions report what they did.</summary>
    public class OutputManager
    {
        private const string PaneName = "IBM DB2";

        /// <summary>
        /// Writes the message on a line of its own: in the IDE's output window where an IDE hosts
        /// the provider, on the console's error stream otherwise, apart from what an action prints.
        /// </summary>
        public void AddMessage(string message)
        {
            DTE dte = VSServiceProvider.DteInst;
            if (dte == null)
            {
                Console.Error.WriteLine(message);
                return;
            }
            OutputWindow window = (OutputWindow)dte.Windows.Item(Constants.vsWindowKindOutput).Object;
            OutputWindowPane pane = null;
            foreach (OutputWindowPane each in window.OutputWindowPanes)
            {
                if (each.Name == PaneName)
                    pane = each;
            }
            if (pane == null)
                pane = window.OutputWindowPanes.Add(PaneName);
            pane.OutputString(message + Environment.NewLine);
        }
    }
}
