using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using Microsoft.VisualStudio.Data;

// The tests share static state (the IDE stand-in, the type-class router, Windows Forms), so they
// run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A stand-in server folder of one platform and version, removed after the test.</summary>
sealed class TestServer : IDisposable
{
    public readonly string Folder;

    public TestServer(string serverType, string serverVersion, string users = "")
    {
        Folder = Path.Combine(Path.GetTempPath(), "db2srv" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, "server.ini"),
            "ServerType=" + serverType + "\nServerVersion=" + serverVersion + "\n" + users);
    }

    public string ConnectionString(string user = "db2admin", string password = "secret")
    {
        return "Database=" + Folder + ";UID=" + user + ";PWD=" + password;
    }

    /// <summary>The provider (DB2 by default), signed up, wraps a connection to this server as the IDE does.</summary>
    public VSConnection Connect(VSProvider provider = null, string user = "db2admin", string password = "secret")
    {
        provider = provider ?? new DB2VSProvider();
        provider.SignUpFeatureList();
        DB2Connection connection = new DB2Connection(ConnectionString(user, password));
        connection.Open();
        return provider.CreateConnection(connection);
    }

    /// <summary>A column of each row, as the IDE reads the rows.</summary>
    public static List<string> Read(DataReader reader, string column)
    {
        List<string> values = new List<string>();
        while (reader.Read())
            values.Add(Convert.ToString(reader.GetItem(column)).Trim());
        return values;
    }

    /// <summary>Runs statements that fill the server, one a line.</summary>
    public void Run(params string[] statements)
    {
        using (DB2Connection connection = new DB2Connection(ConnectionString()))
        {
            connection.Open();
            foreach (string sql in statements)
            {
                DB2Command command = connection.CreateCommand();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>Runs an example file that fills a server, a statement a line.</summary>
    public void RunFile(string name)
    {
        Run(File.ReadAllLines(ExampleFile(name)).Where(l => l.Trim().Length > 0).ToArray());
    }

    /// <summary>A file of the example, found from this source file.</summary>
    public static string ExampleFile(string folderOrName, string name = null, [CallerFilePath] string here = "")
    {
        string path = Path.Combine(Path.GetDirectoryName(here), "..", "example", folderOrName);
        return name == null ? path : Path.Combine(path, name);
    }

    public void Dispose()
    {
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
