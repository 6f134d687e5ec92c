/*
 * Puts a script named db2dc.bat first on PATH and sets the static DTE from IdeStandIn. It then
 * lets the DB2 provider build its toolbars and checks that the DB2 Tools bar has 12 controls, and
 * that executing the control at index 1 runs db2dc.bat with the argument dc.
 */
using System;
using System.IO;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.Package.Common;
using Microsoft.VisualStudio.CommandBars;
using VisualStudioIde;
using Xunit;

[Collection("IDE stand-in")]
public class ToolbarTests
{
    [Fact]
    public void EachToolbarButtonStartsItsTool()
    {
        // a stand-in for the server's Development Center launcher that records its start
        string bin = Path.Combine(Path.GetTempPath(), "db2tools" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(bin);
        string log = Path.Combine(bin, "started");
        // The script writes its own path and arguments to the log that the assertion reads; chmod
        // makes it executable, and the colon PATH separator suits Unix-like systems.
        File.WriteAllText(Path.Combine(bin, "db2dc.bat"), "#!/bin/sh\necho \"$0 $*\" > " + log + "\n");
        System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "db2dc.bat")).WaitForExit();
        string path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try
        {
            VSServiceProvider.DteInst = IdeStandIn.CreateDte();
            new DB2VSProvider().CreateProviderToolbars();

            CommandBar toolbar = ((CommandBars)VSServiceProvider.DteInst.CommandBars)["DB2 Tools"];
            Assert.Equal(12, toolbar.Controls.Count);
            toolbar.Controls[1].Execute();
            Assert.EndsWith("db2dc.bat dc", File.ReadAllText(log).Trim());

            // the data studio buttons do nothing while their tool's path is unknown
            toolbar.Controls[9].Execute();
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
            // Clearing the static DTE keeps later tests from seeing this toolbar setup.
            VSServiceProvider.DteInst = null;
            Directory.Delete(bin, true);
        }
    }
}
