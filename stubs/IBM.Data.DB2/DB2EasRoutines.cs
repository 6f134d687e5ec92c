// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// The routines of the server's embedded application server (db2eas): DADX web services are kept
// as files of the server folder, <server>/webservices/<group>/<name>.dadx, one group a database
// (named as the server folder);
// the group's connection (user, password, host, port) in group.ini beside them, and whether the
// web-service application runs in webservices/app.state. A server without the embedded
// application server (not LUW, or "WebServices=no" in server.ini) has no such routines.
// Each deployed service is also a row of SYSWS.DTWSPRJ95 (ID the group, SVCNAME the service,
// SVCINFO its DADX document), which the web-service folder lists.

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using static IBM.Data.DB2.DB2Routines;

namespace IBM.Data.DB2
{
    internal static class DB2EasRoutines
    {
        private const string AppName = "DB2WebServices";

        internal static void Register()
        {
            DB2Routines.Register("DB2EAS.CREATEDADXWEBSERVICE", Create);
            DB2Routines.Register("DB2EAS.REPLACEDADXWEBSERVICE", Replace);
            DB2Routines.Register("DB2EAS.REMOVEDADXWEBSERVICE", Remove);
            DB2Routines.Register("DB2EAS.UPDATEPASSWORD", UpdatePassword);
            DB2Routines.Register("DB2EAS.APP", App);
        }

        /// <summary>(filename, content, dbname, uid, pwd [, server, port], OUT url, OUT outmsg, OUT outrc)</summary>
        private static DataSet Create(DB2RoutineCall call)
        {
            string root = Root(call, 8);
            IList<DB2Parameter> a = call.Arguments;
            string fileName = Text(a[0]), content = Text(a[1]), database = Text(a[2]);
            // The stand-in names a database by its folder; the group is the database's name.
            string group = database == null ? null : Path.GetFileName(database.TrimEnd('/', '\\'));
            string error = CheckName(fileName, "file") ?? CheckName(group, "database") ?? CheckDadx(content);
            if (error == null && !string.Equals(group, call.Connection.OpenServer().Name, StringComparison.OrdinalIgnoreCase))
                error = "The database " + database + " is not cataloged on this server.";
            string folder = Path.Combine(root, group ?? "");
            if (error == null && File.Exists(Path.Combine(folder, fileName)))
                error = "The web service " + fileName + " already exists in group " + group + ".";
            if (error != null)
                return Answer(call, 1, error, true);
            Directory.CreateDirectory(folder);
            byte[] password = a[4].Value as byte[];
            File.WriteAllLines(Path.Combine(folder, "group.ini"), new[]
            {
                "Database=" + database,
                "User=" + Text(a[3]),
                "Password=" + (password == null ? "" : Convert.ToBase64String(password)),
                "Server=" + (a.Count > 8 ? Text(a[5]) : ""),
                "Port=" + (a.Count > 8 ? Text(a[6]) : "")
            });
            File.WriteAllText(Path.Combine(folder, fileName), content);
            call.Connection.OpenServer().Exec("INSERT INTO SYSWS.DTWSPRJ95 (ID, SVCNAME, SVCINFO) VALUES (?, ?, ?)",
                group, Path.GetFileNameWithoutExtension(fileName), content);
            a[a.Count - 3].Value = Url(group, fileName);
            return Answer(call, 0, "The web service " + fileName + " was deployed in group " + group + ".", false);
        }

        /// <summary>(group, filename, content, OUT url, OUT outmsg, OUT outrc)</summary>
        private static DataSet Replace(DB2RoutineCall call)
        {
            string root = Root(call, 6);
            IList<DB2Parameter> a = call.Arguments;
            string group = Text(a[0]), fileName = Text(a[1]), content = Text(a[2]);
            string error = CheckDeployed(root, group, fileName) ?? CheckDadx(content);
            if (error != null)
                return Answer(call, 1, error, true);
            File.WriteAllText(Path.Combine(root, group, fileName), content);
            call.Connection.OpenServer().Exec("UPDATE SYSWS.DTWSPRJ95 SET SVCINFO = ? WHERE ID = ? AND SVCNAME = ?",
                content, group, Path.GetFileNameWithoutExtension(fileName));
            a[3].Value = Url(group, fileName);
            return Answer(call, 0, "The web service " + fileName + " was replaced in group " + group + ".", false);
        }

        /// <summary>(group, filename, OUT outmsg, OUT outrc); the group goes with its last service.</summary>
        private static DataSet Remove(DB2RoutineCall call)
        {
            string root = Root(call, 4);
            string group = Text(call.Arguments[0]), fileName = Text(call.Arguments[1]);
            string error = CheckDeployed(root, group, fileName);
            if (error != null)
                return Answer(call, 1, error, false);
            string folder = Path.Combine(root, group);
            File.Delete(Path.Combine(folder, fileName));
            call.Connection.OpenServer().Exec("DELETE FROM SYSWS.DTWSPRJ95 WHERE ID = ? AND SVCNAME = ?",
                group, Path.GetFileNameWithoutExtension(fileName));
            if (Directory.GetFiles(folder, "*.dadx").Length == 0)
                Directory.Delete(folder, true);
            return Answer(call, 0, "The web service " + fileName + " was removed from group " + group + ".", false);
        }

        /// <summary>(group, password, OUT outmsg, OUT outrc): the password with which the group's services connect.</summary>
        private static DataSet UpdatePassword(DB2RoutineCall call)
        {
            string root = Root(call, 4);
            string group = Text(call.Arguments[0]), password = Text(call.Arguments[1]);
            string error = CheckName(group, "group");
            string ini = Path.Combine(root, group ?? "", "group.ini");
            if (error == null && !File.Exists(ini))
                error = "The group " + group + " does not exist.";
            if (error != null)
                return Answer(call, 1, error, false);
            string[] lines = File.ReadAllLines(ini);
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].StartsWith("Password=", StringComparison.OrdinalIgnoreCase))
                    lines[i] = "Password=" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(password ?? ""));
            }
            File.WriteAllLines(ini, lines);
            return Answer(call, 0, "The password of group " + group + " was changed.", false);
        }

        /// <summary>(appname, operation start|stop, OUT outmsg, OUT outrc)</summary>
        private static DataSet App(DB2RoutineCall call)
        {
            string root = Root(call, 4);
            string app = Text(call.Arguments[0]), operation = (Text(call.Arguments[1]) ?? "").ToLowerInvariant();
            if (!string.Equals(app, AppName, StringComparison.OrdinalIgnoreCase))
                return Answer(call, 1, "The application " + app + " is not installed.", false);
            if (operation != "start" && operation != "stop")
                return Answer(call, 1, "The operation " + operation + " is not valid; use start or stop.", false);
            string state = Path.Combine(root, "app.state");
            string now = operation == "start" ? "started" : "stopped";
            string before = File.Exists(state) ? File.ReadAllText(state).Trim() : "started";
            Directory.CreateDirectory(root);
            File.WriteAllText(state, now);
            return Answer(call, 0, "The application " + AppName + (before == now ? " was already " : " was ") + now + ".", false);
        }

        /// <summary>
        /// The web-service folder of the calling server; raises the server's error for an unknown
        /// routine where it has no embedded application server, and for a wrong argument count.
        /// </summary>
        private static string Root(DB2RoutineCall call, int minArguments)
        {
            DB2Server server = call.Connection.OpenServer();
            if (server.Platform != "luw" || string.Equals(server.Setting("WebServices"), "no", StringComparison.OrdinalIgnoreCase))
            {
                throw new DB2Exception(-440, "42884", "No authorized routine named \"" + call.Name
                    + "\" of type \"PROCEDURE\" having compatible arguments was found.", server.ServerType);
            }
            if (call.Arguments.Count < minArguments)
            {
                throw new DB2Exception(-440, "42884", "No authorized routine named \"" + call.Name
                    + "\" of type \"PROCEDURE\" having compatible arguments was found.", server.ServerType);
            }
            return Path.Combine(server.Folder, "webservices");
        }

        /// <summary>Sets outmsg and outrc, the last two arguments (and url, before them, to null on an error).</summary>
        private static DataSet Answer(DB2RoutineCall call, int returnCode, string message, bool hasUrl)
        {
            IList<DB2Parameter> a = call.Arguments;
            if (hasUrl)
                a[a.Count - 3].Value = DBNull.Value;
            a[a.Count - 2].Value = message;
            a[a.Count - 1].Value = returnCode;
            return null;
        }

        private static string Url(string group, string fileName)
        {
            return "http://localhost/" + group + "/" + fileName + "/TEST";
        }

        private static string CheckName(string name, string what)
        {
            if (string.IsNullOrEmpty(name))
                return "The " + what + " name is missing.";
            if (name.IndexOfAny(new[] { '/', '\\', ':' }) >= 0 || name.StartsWith("."))
                return "The " + what + " name " + name + " is not valid.";
            if (what == "file" && !name.EndsWith(".dadx", StringComparison.OrdinalIgnoreCase))
                return "The file name " + name + " does not end in .dadx.";
            return null;
        }

        private static string CheckDeployed(string root, string group, string fileName)
        {
            string error = CheckName(group, "group") ?? CheckName(fileName, "file");
            if (error != null)
                return error;
            if (!Directory.Exists(Path.Combine(root, group)))
                return "The group " + group + " does not exist.";
            if (!File.Exists(Path.Combine(root, group, fileName)))
                return "The web service " + fileName + " does not exist in group " + group + ".";
            return null;
        }

        /// <summary>A DADX document: XML whose root is DADX with at least one operation.</summary>
        private static string CheckDadx(string content)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.LoadXml(content ?? "");
            }
            catch (XmlException e)
            {
                return "The DADX document is not valid XML: " + e.Message;
            }
            if (document.DocumentElement.LocalName != "DADX")
                return "The document is not a DADX document: its root is " + document.DocumentElement.Name + ".";
            if (document.DocumentElement.GetElementsByTagName("operation", document.DocumentElement.NamespaceURI).Count == 0)
                return "The DADX document has no operation.";
            return null;
        }
    }
}
