// The IDE's z/OS actions, and no more: the build options the user saved for the connection
// (name=value, as the build options dialog keeps them), a procedure script built through the
// server's build utility, a script run as the IDE runs one, a new-object template.
using System;
using System.Data;
using System.IO;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2.zSeries;

static class Zos
{
    /// <summary>build|runscript "cs" file.sql [option=value]...; template "cs" NEWPROCEDURE|NEWUDF</summary>
    public static int Run(VSProvider provider, string[] args)
    {
        return Program.OnConnection(provider, args[2], c =>
        {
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
            // The build options dialog keeps each option as text, empty where the user gave none.
            foreach (System.Reflection.PropertyInfo option in typeof(zOptions).GetProperties())
                if (option.PropertyType == typeof(string) && option.GetValue(dataConn.Options, null) == null)
                    option.SetValue(dataConn.Options, "", null);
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
        });
    }
    /// <summary>
    /// A procedure's source: a native one's is the text of the version its row shows (the active
    /// one); an external one's is kept with its build.
    /// </summary>
    public static string Source(VSConnection c, string schema, string name)
    {
        foreach (DataRow row in c.ProceduresFolderProvider.GetDbObject(schema, name).GetDataTable().Rows)
        {
            // Before 9 the row has no origin: every procedure is external.
            VSCommand source = !row.Table.Columns.Contains("ORIGIN") || Convert.ToString(row["ORIGIN"]).Trim() != "N" ? null : c.ProceduresFolderProvider.GetSourceSQL(schema, name, Convert.ToString(row["VERSION"]));
            if (source != null)
                return Convert.ToString(source.DbCommandInst.ExecuteScalar());
        }
        return c.ProceduresFolderProvider.GetSource(schema, name);
    }

    /// <summary>The versions of a native procedure beside its active one, as the explorer lists them.</summary>
    public static int Versions(VSConnection c, string schema, string name)
    {
        foreach (DataRow procedure in c.ProceduresFolderProvider.GetDbObject(schema, name).GetDataTable().Rows)
        {
            if (!procedure.Table.Columns.Contains("VERSION"))
            {
                Console.WriteLine("versions: the server has no procedure versions");
                return 1;
            }
            Console.WriteLine("active version: " + Convert.ToString(procedure["VERSION"]).Trim());
            VSCommand versions = c.ProceduresFolderProvider.GetVersionRoutineCmd(schema, name, Convert.ToString(procedure["SPECIFICNAME"]).Trim());
            foreach (DataRow row in versions == null ? new DataRow[0] : versions.GetDataTable().Select())
                Console.WriteLine("version: " + Convert.ToString(row["VERSION"]).Trim() + ", active " + row["ACTIVE"] + ", created " + row["CREATEDTS"] + " by " + row["CREATEDBY"]);
        }
        return 0;
    }

    /// <summary>Makes the version the one that the connection's calls of the procedure run, and shows its text.</summary>
    public static int SetVersion(VSConnection c, string schema, string name, string version)
    {
        VSCommand set = c.ProceduresFolderProvider.GetSetCurrentRoutineVersion(version);
        if (set == null)
        {
            Console.WriteLine("setversion: the server has no procedure versions");
            return 1;
        }
        set.ExecuteCommand();
        Console.WriteLine(set.DbCommandInst.CommandText + ": " + set.DbCommandInst.Parameters[0].Value);
        VSCommand source = c.ProceduresFolderProvider.GetSourceSQL(schema, name, version);
        Console.WriteLine(source == null ? "" : Convert.ToString(source.DbCommandInst.ExecuteScalar()));
        return 0;
    }

    /// <summary>
    /// The procedure designer's part on z/OS: the options and debug mode of a
    /// procedure read from its catalog row, and the source of its version.
    /// </summary>
    public static void ReadProcedure(VSConnection c, Procedure procedure)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(procedure.GetXML());
        XmlNode sp = doc.DocumentElement.SelectSingleNode("SP");
        Func<string, string> column = name => sp.SelectSingleNode(name) == null ? "" : sp.SelectSingleNode(name).InnerText.Trim();
        zProcedureOptions options = new zProcedureOptions();
        options.SetValue("PROCEDURE_TYPE", column("ORIGIN") == "N" ? "SQL" : zProcedureOptions.SourceTypeEXTERNAL);
        options.SetValue("WLM_ENVIRONMENT", column("WLM_ENVIRONMENT"));
        options.SetValue("COLLECTION_ID", column("COLLID"));
        options.SetValue("ASUTIME", column("ASUTIME"));
        options.SetValue("ACTIVE", column("ACTIVE"));
        options.SetValue("STAY_RESIDENT", column("STAYRESIDENT"));
        options.SetValue("RUNTIMEOPTIONS", column("RUNOPTS"));
        switch (column("SQLDATAACCESS"))
        {
            case "M": options.SetValue("SQL_DATA_ACCESS", "MODIFIES SQL DATA"); break;
            case "R": options.SetValue("SQL_DATA_ACCESS", "READS SQL DATA"); break;
            case "C": options.SetValue("SQL_DATA_ACCESS", "CONTAINS SQL"); break;
            case "N": options.SetValue("SQL_DATA_ACCESS", "NO SQL"); break;
        }
        if (column("ORIGIN") != "N")
            options.SetValue("EXTERNAL_NAME", column("IMPLEMENTATION"));
        procedure.SetOptions(options);
        procedure.DebugModeOption = column("DEBUG_MODE") == "A" ? Routine.DebugModeOptions.AllowDebugMode
            : column("DEBUG_MODE") == "D" ? Routine.DebugModeOptions.DisallowDebugMode
            : column("DEBUG_MODE") == "N" ? Routine.DebugModeOptions.DisableDebugMode : Routine.DebugModeOptions.None;

        // A native procedure's text is kept per version; an external one's with its build.
        VSCommand source = procedure.GetVersion() == null ? null : c.ProceduresFolderProvider.GetSourceSQL(procedure.SchemaName, procedure.Name, procedure.GetVersion());
        if (source != null)
            procedure.RoutineBody = Convert.ToString(source.DbCommandInst.ExecuteScalar());
    }
}
