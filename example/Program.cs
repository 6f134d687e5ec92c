// The IDE's part, and no more: construct a provider, sign up its lists, open a DB2Connection on
// the stand-in server that the connection string names, wrap it, and run one host action.
using System;
using System.Collections.Generic;
using System.Data;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.Informix;
using IBM.Data.Tools.Provider.Package.Common;
using Microsoft.VisualStudio.CommandBars;
using VisualStudioIde;

static class Program
{
    const string Usage =
        "usage: Example <db2|informix> start [TYPENAME]\n" +
        "       Example <db2|informix> testconn \"<connection string>\"\n" +
        "       Example <db2|informix> connect \"<connection string>\"\n" +
        "       Example <db2|informix> exec \"<connection string>\" \"<sql>\"\n" +
        "       Example db2 toolbar [BUTTON]";

    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        VSProvider provider = args[0] == "informix" ? (VSProvider)new IfxVSProvider() : new DB2VSProvider();
        provider.SignUpFeatureList();
        try
        {
            switch (args[1])
            {
                case "start": return Start(provider, args.Length > 2 ? args[2] : null);
                case "testconn": return TestConn(provider, args[2]);
                case "connect": return Connect(provider, args[2]);
                case "exec": return Exec(provider, args[2], args[3]);
                case "toolbar": return Toolbar(provider, args.Length > 2 ? args[2] : null);
            }
        }
        catch (IndexOutOfRangeException)
        {
        }
        Console.Error.WriteLine(Usage);
        return 2;
    }

    static int Start(VSProvider provider, string typeName)
    {
        Console.WriteLine("provider: " + provider.GetValidateKey());
        foreach (ProviderFeature feature in Enum.GetValues(typeof(ProviderFeature)))
        {
            if (provider.ListOfFeatures.IsFeatureSupported(feature))
                Console.WriteLine("feature: " + feature + " " + provider.ListOfFeatures.GetFeature(feature));
        }
        foreach (KeyValuePair<string, VSDataTypeInfo> type in provider.ListOfDataTypeInfoInst)
            Console.WriteLine("type: " + type.Key + " " + type.Value.DbType + " " + provider.ListOfDataTypeFeatures[type.Key]);
        if (typeName != null)
            Console.WriteLine("ConvertToDbType(" + typeName + "): " + provider.ConvertToDbType(typeName));
        return 0;
    }

    static int TestConn(VSProvider provider, string connectionString)
    {
        string error;
        bool ok = provider.TestConn(connectionString, out error);
        Console.WriteLine(ok ? "connection ok" : "connection failed: " + error);
        return ok ? 0 : 1;
    }

    static int Connect(VSProvider provider, string connectionString)
    {
        DB2Connection connection = new DB2Connection(connectionString);
        try
        {
            connection.Open();
            VSConnection vsConnection = provider.CreateConnection(connection);
            Console.WriteLine("connection: " + vsConnection.GetType().FullName);
            return 0;
        }
        catch (Exception e)
        {
            Report(provider, e);
            return 1;
        }
        finally
        {
            connection.Close();
        }
    }

    static int Exec(VSProvider provider, string connectionString, string sql)
    {
        DB2Connection connection = new DB2Connection(connectionString);
        try
        {
            connection.Open();
            DB2Command command = connection.CreateCommand();
            command.CommandText = sql;
            using (IDataReader reader = command.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        Console.WriteLine(string.Join(" | ", values));
                    }
                } while (reader.NextResult());
                if (reader.RecordsAffected >= 0)
                    Console.WriteLine(reader.RecordsAffected + " row(s) affected");
            }
            return 0;
        }
        catch (Exception e)
        {
            Report(provider, e);
            return 1;
        }
        finally
        {
            connection.Close();
        }
    }

    /// <summary>Lists the toolbar that the provider adds to the IDE, and clicks one of its buttons.</summary>
    static int Toolbar(VSProvider provider, string button)
    {
        VSServiceProvider.DteInst = IdeStandIn.CreateDte();
        provider.CreateProviderToolbars();
        CommandBars bars = (CommandBars)VSServiceProvider.DteInst.CommandBars;
        foreach (CommandBar bar in new[] { bars[1] })
        {
            Console.WriteLine("toolbar: " + bar.Name);
            for (int i = 1; i <= bar.Controls.Count; i++)
            {
                CommandBarControl control = bar.Controls[i];
                Console.WriteLine("  button: " + control.Caption);
                if (control.Caption == button)
                {
                    control.Execute();
                    Console.WriteLine("  clicked: " + button);
                }
            }
        }
        return 0;
    }

    static void Report(VSProvider provider, Exception e)
    {
        string dbMessage;
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
        for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
            Console.WriteLine("  because " + inner.GetType().Name + ": " + inner.Message);
        if (provider.IsDbException(e, out dbMessage))
            Console.WriteLine("database error: " + dbMessage);
        Console.WriteLine("password error: " + provider.IsPasswordError(e));
    }
}
