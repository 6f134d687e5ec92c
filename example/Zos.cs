// The IDE's z/OS actions, and no more: the build options the user saved for the connection
// (name=value, as the build options dialog keeps them), a procedure script built through the
// server's build utility, a script run as the IDE runs one, a new-object template.
using System;
using System.IO;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2.zSeries;

static class Zos
{
    /// <summary>build|runscript "cs" file.sql [option=value]...; template "cs" NEWPROCEDURE|NEWUDF</summary>
    public static int Run(VSProvider provider, string[] args)
    {
        DB2Connection connection = new DB2Connection(args[2]);
        try
        {
            connection.Open();
            VSConnection c = provider.CreateConnection(connection);
            if (args[1] == "template")
            {
                Console.WriteLine(c.GenerateScript(args[3]));
                return 0;
            }
            DataConnZ dataConn = c.DataConn as DataConnZ;
            if (dataConn == null)
            {
                Console.WriteLine(args[1] + ": not a z/OS connection");
                return 1;
            }
            for (int i = 4; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                typeof(zOptions).GetProperty(args[i].Substring(0, eq)).SetValue(dataConn.Options, args[i].Substring(eq + 1), null);
            }
            string script = File.ReadAllText(args[3]);
            string messages;
            if (args[1] == "build")
            {
                // The procedure designer's build: its configuration gets the saved options merged in.
                messages = c.ExecuteScript(script, "<CONFIG></CONFIG>");
            }
            else
            {
                c.ExecuteScript(script, VSTransactionOption.AutoCommit, out messages);
            }
            if (!string.IsNullOrEmpty(messages))
                Console.WriteLine(messages.Trim());
            Console.WriteLine(args[1] + (string.IsNullOrEmpty(messages) ? " done" : " reported errors"));
            return string.IsNullOrEmpty(messages) ? 0 : 1;
        }
        catch (Exception e)
        {
            Program.Report(provider, e);
            return 1;
        }
        finally
        {
            connection.Close();
        }
    }
}
