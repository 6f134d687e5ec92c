using System;
using System.Collections;
using EnvDTE;
using IBM.Data.Tools.Provider.Package.Common;

namespace IBM.Data.Tools.db2vcmui.nongui.utilities
{
    /// <summary>The projects of the IDE's open solution that generated code goes into.</summary>
    public static class ProjectUtilities
    {
        /// <summary>
        /// The projects selected in the IDE's solution explorer, or every project of the open
        /// solution when none is selected; projectNames lists their names, separated by ", ".
        /// False, with an empty list, where no IDE hosts the provider or no project is open.
        /// </summary>
        public static bool GetSelectedProjects(out ArrayList projects, out string projectNames)
        {
            projects = new ArrayList();
            projectNames = "";
            DTE dte = VSServiceProvider.DteInst;
            if (dte == null)
                return false;
            Array selected = dte.ActiveSolutionProjects as Array;
            if (selected != null)
            {
                foreach (object each in selected)
                {
                    if (each is Project)
                        projects.Add(each);
                }
            }
            if (projects.Count == 0 && dte.Solution != null)
            {
                foreach (Project each in dte.Solution.Projects)
                    projects.Add(each);
            }
            ArrayList names = new ArrayList();
            foreach (Project each in projects)
                names.Add(each.Name);
            projectNames = string.Join(", ", (string[])names.ToArray(typeof(string)));
            return projects.Count != 0;
        }
    }
}
