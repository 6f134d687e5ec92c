using System.Diagnostics;

namespace IBM.Data.Tools.Task.Common
{
    /// <summary>
    /// Runs a program of the machine (a browser on a service's test page, the web-site compiler)
    /// and waits for it; a non-zero exit code is reported with what the program wrote.
    /// </summary>
    public class TaskExecuteCommand : Task
    {
        private readonly string command;
        private readonly string arguments;

        public TaskExecuteCommand(string command, string arguments, TaskManager taskManager)
            : base(taskManager)
        {
            this.command = command;
            this.arguments = arguments;
        }

        protected override string Run()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(command, arguments);
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode == 0)
                    return null;
                string message = (output + error).Trim();
                return message.Length != 0 ? message : command + ": exit code " + process.ExitCode;
            }
        }
    }
}
