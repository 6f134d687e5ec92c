using System;
using System.Collections;
using System.Data.Common;
using System.Text.RegularExpressions;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>How the statements of a script are committed.</summary>
    public enum VSTransactionOption
    {
        /// <summary>Each statement is committed as it runs.</summary>
        AutoCommit,
        /// <summary>The script runs in one unit of work, committed at its end or rolled back at its first error.</summary>
        SingleTransaction
    }

    /// <summary>Whether commands run, or are only checked by the server (their messages gathered in SQLValidateResult).</summary>
    public enum VSDbCommandInstOption
    {
        NONE,
        VALIDATE
    }

    /// <summary>
    /// Scripts run on the connection: the statements between terminators, one by one, through
    /// ExecuteCommand with the designer's configuration. A comment line
    /// <c>-- &lt;ScriptOptions errors="off"/&gt;</c> lets the statements after it fail without
    /// stopping the script (errors="on" ends that), and
    /// <c>-- &lt;ScriptOptions WLMRefresh="ENV"/&gt;</c> refreshes the server's WLM environment.
    /// </summary>
    public abstract partial class VSConnection
    {
        /// <summary>NONE while commands run; VALIDATE while they are only checked.</summary>
        protected VSDbCommandInstOption vsDbCommandInstOption = VSDbCommandInstOption.NONE;

        /// <summary>The messages of the commands checked in VALIDATE mode.</summary>
        protected System.Text.StringBuilder SQLValidateResult;

        private static readonly Regex scriptOptionsPattern = new Regex("<ScriptOptions\\s([^>]*?)/?>", RegexOptions.IgnoreCase);
        private static readonly Regex scriptOptionPattern = new Regex("(\\w+)\\s*=\\s*\"([^\"]*)\"");

        /// <summary>
        /// Runs the script; returns, per statement run, the rows it affected. errorMessage holds
        /// the server's messages, one a line, or null when every statement succeeded.
        /// </summary>
        public virtual ArrayList ExecuteScript(string script, VSTransactionOption transactionOption, out string errorMessage)
        {
            return RunScript(script, null, transactionOption, out errorMessage);
        }

        /// <summary>Runs the script with the designer's configuration (XML under a CONFIG root).</summary>
        public ArrayList ExecuteScript(string script, string config, out string errorMessage)
        {
            return RunScript(script, config, VSTransactionOption.AutoCommit, out errorMessage);
        }

        /// <summary>
        /// Runs the script without a configuration; the error text, null on success. A platform
        /// that adds its own configuration overrides this and comes back here for the run.
        /// </summary>
        public virtual string ExecuteScript(string script)
        {
            return ExecuteScriptNative(script);
        }

        /// <summary>
        /// Runs the script as it is written, without what the platform adds to its scripts (such
        /// as a build through the server's build utility); returns the error text, null on success.
        /// </summary>
        public string ExecuteScriptNative(string script)
        {
            if (script == null || script.Length == 0)
                throw new ArgumentException("ExecuteScript");
            string errorMessage;
            RunScript(script, null, VSTransactionOption.AutoCommit, out errorMessage);
            return errorMessage;
        }

        /// <summary>
        /// Refreshes the server's WLM environment of that name, as a script's WLMRefresh option
        /// asks; errMessage holds what the server reported. Servers without WLM do nothing.
        /// </summary>
        public virtual void handleWLMRefresh(VSCommand vsCmd, string wlmEnvName, out string errMessage)
        {
            errMessage = null;
        }

        /// <summary>The template of a new script of the IDE's kind (NEWPROCEDURE, NEWUDF, ...); null when there is none.</summary>
        public virtual string GenerateScript(string scriptType)
        {
            return null;
        }

        /// <summary>Called before the IDE refreshes the connection's folders.</summary>
        public virtual void PreRefresh()
        {
        }

        private ArrayList RunScript(string script, string config, VSTransactionOption transactionOption, out string errorMessage)
        {
            if (script == null || script.Length == 0)
                throw new ArgumentException("ExecuteScript");
            ArrayList results = new ArrayList();
            string errors = null;
            bool stopOnError = true;
            string terminator;
            if (!db2vcxml.ScriptSettings.TryGetStatementTerminator(out terminator))
                terminator = Core.StatementSeparator;

            bool openedHere = DbConnectionInst.State != System.Data.ConnectionState.Open;
            if (openedHere)
                DbConnectionInst.Open();
            DbTransaction transaction = null;
            try
            {
                if (transactionOption == VSTransactionOption.SingleTransaction)
                    transaction = DbConnectionInst.BeginTransaction();
                foreach (string segment in script.Split(new string[] { terminator }, StringSplitOptions.None))
                {
                    string statement = "";
                    foreach (string line in segment.Split('\n'))
                    {
                        string text = line.Trim();
                        if (text.StartsWith("--"))
                        {
                            Match options = scriptOptionsPattern.Match(text);
                            foreach (Match option in scriptOptionPattern.Matches(options.Success ? options.Groups[1].Value : ""))
                            {
                                string value = option.Groups[2].Value;
                                if (string.Compare(option.Groups[1].Value, "errors", true) == 0)
                                    stopOnError = string.Compare(value.Trim(), "off", true) != 0;
                                else if (string.Compare(option.Groups[1].Value, "WLMRefresh", true) == 0 && value.Trim().Length != 0)
                                {
                                    string refreshMessage;
                                    handleWLMRefresh(CreateCommand("SYSPROC.WLM_REFRESH"), value.Trim(), out refreshMessage);
                                    if (refreshMessage != null && refreshMessage.Trim().Length != 0)
                                        errors = (errors == null ? "" : errors + "\r\n") + refreshMessage.Trim();
                                }
                            }
                            continue;
                        }
                        statement += line.TrimEnd('\r') + "\n";
                    }
                    statement = statement.Trim();
                    if (statement.Length == 0)
                        continue;

                    VSCommand command = CreateCommand(statement);
                    command.DbCommandInst.Transaction = transaction;
                    try
                    {
                        int result = ExecuteCommand(command, config == null ? "" : config);
                        // -1 under z/OS build options: not a build statement, so it runs as a plain one.
                        if (result == -1 && config != null && config.Contains("OS390OPTIONS"))
                            result = ExecuteCommand(command);
                        results.Add(result);
                    }
                    catch (Exception e)
                    {
                        errors = (errors == null ? "" : errors + "\r\n") + e.Message;
                        if (stopOnError)
                        {
                            if (transaction != null)
                            {
                                transaction.Rollback();
                                transaction = null;
                            }
                            break;
                        }
                    }
                }
                if (transaction != null)
                    transaction.Commit();
            }
            finally
            {
                if (openedHere)
                    DbConnectionInst.Close();
            }
            errorMessage = errors;
            return results;
        }
    }
}
