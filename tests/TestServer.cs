using System;
using System.IO;
using IBM.Data.DB2;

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

    public void Dispose()
    {
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
