// Stand-in for the DB2 .NET client (and the server behind it), used only so the project runs here.
// The routines of the server's SQL debugger, kept in <server>/debug/debugger.xml:
// - SYSPROC.PSMD_SET_SESSION / PSMD_CLEAR_SESSION (LUW): a debug session is set for the calling
//   user, and cleared;
// - the unified debugger's session manager and clients, SYSPROC.DBG_* (LUW 9 on, z/OS, IBM i,
//   Informix) and DB2DEBUG.DBG_* (LUW): a session manager runs at a host and port (started by
//   DBG_RunSessionManager, or named by the calling connection's client information
//   DB2DEBUGD-host:port, as z/OS clients do); clients are initialized with it, send it requests
//   and commands, which it answers with a report each at the client's next DBG_RecvClientReports,
//   and are terminated; the manager ends with its clients. Before LUW 9 the session manager runs
//   on the client: DB2DEBUG.DBG_InitializeClient joins the one at the host and port it is given.
// Replies are XML, <PSMDReply><Reply rc="..." message="...">...</Reply></PSMDReply>; rc 0 is
// success. Where server.ini says "Debugger=no" none of these routines exists.

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using static IBM.Data.DB2.DB2Routines;

namespace IBM.Data.DB2
{
    internal static class DB2DebugRoutines
    {
        private static readonly object s_lock = new object();

        internal static void Register()
        {
            DB2Routines.Register("SYSPROC.PSMD_SET_SESSION", SetSession);
            DB2Routines.Register("SYSPROC.PSMD_CLEAR_SESSION", ClearSession);
            foreach (string schema in new[] { "SYSPROC", "DB2DEBUG" })
            {
                DB2Routines.Register(schema + ".DBG_RUNSESSIONMANAGER", RunSessionManager);
                DB2Routines.Register(schema + ".DBG_LOOKUPSESSIONMANAGER", LookupSessionManager);
                DB2Routines.Register(schema + ".DBG_PINGSESSIONMANAGER", PingSessionManager);
                DB2Routines.Register(schema + ".DBG_ENDSESSIONMANAGER", EndSessionManager);
                DB2Routines.Register(schema + ".DBG_INITIALIZECLIENT", InitializeClient);
                DB2Routines.Register(schema + ".DBG_SENDCLIENTREQUESTS", SendClientRequests);
                DB2Routines.Register(schema + ".DBG_SENDCLIENTCOMMANDS", SendClientCommands);
                DB2Routines.Register(schema + ".DBG_RECVCLIENTREPORTS", RecvClientReports);
                DB2Routines.Register(schema + ".DBG_TERMINATECLIENT", TerminateClient);
            }
        }

        // ---- PSMD sessions ----

        /// <summary>(SESSIONID, OUT RESULT): 0 when set, -1 for a session id that is not positive.</summary>
        private static DataSet SetSession(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 2, true);
            long id = Number(call.Arguments[0]);
            if (id <= 0)
            {
                call.Arguments[1].Value = -1;
                return null;
            }
            Update(server, store =>
            {
                XmlElement session = Find(store, "Session", "id", id.ToString(CultureInfo.InvariantCulture)) ?? Add(store, "Session", "id", id.ToString(CultureInfo.InvariantCulture));
                session.SetAttribute("user", server.Registers.User);
                server.OtherRegisters["DEBUG SESSION"] = id.ToString(CultureInfo.InvariantCulture);
            });
            call.Arguments[1].Value = 0;
            return null;
        }

        /// <summary>(SESSIONID, OUT RESULT): 0 when the session was set and is now cleared, 1 when there was none.</summary>
        private static DataSet ClearSession(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 2, true);
            string id = Number(call.Arguments[0]).ToString(CultureInfo.InvariantCulture);
            int result = 1;
            Update(server, store =>
            {
                XmlElement session = Find(store, "Session", "id", id);
                if (session != null)
                {
                    store.RemoveChild(session);
                    result = 0;
                }
                server.OtherRegisters.Remove("DEBUG SESSION");
            });
            call.Arguments[1].Value = result;
            return null;
        }

        // ---- the session manager ----

        /// <summary>(PORT, IDLETIMEOUT, OUT XMLREPLY): starts a session manager on the server's host.</summary>
        private static DataSet RunSessionManager(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 3, false);
            string host = server.Name.ToUpperInvariant();
            long port = Number(call.Arguments[0]);
            string reply = null;
            Update(server, store =>
            {
                if (port <= 0 || port > 65535)
                    reply = Reply(8, "The port " + port + " is not valid.", null);
                else if (Manager(store, host, port) != null)
                    reply = Reply(4, "A session manager already runs at " + host + ":" + port + ".", null);
                else
                {
                    XmlElement manager = Add(store, "Manager", "host", host);
                    manager.SetAttribute("port", port.ToString(CultureInfo.InvariantCulture));
                    manager.SetAttribute("idleTimeout", Number(call.Arguments[1]).ToString(CultureInfo.InvariantCulture));
                    reply = Reply(0, "The session manager runs at " + host + ":" + port + ".", "<SessionManager host=\"" + Escape(host) + "\" port=\"" + port + "\"/>");
                }
            });
            call.Arguments[2].Value = Bytes(call.Arguments[2], reply);
            return null;
        }

        /// <summary>(OUT HOST, OUT PORT): where the session manager runs; null and 0 where none does.</summary>
        private static DataSet LookupSessionManager(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 2, false);
            string host = null;
            long port = 0;
            Update(server, store =>
            {
                XmlElement manager = (XmlElement)store.SelectSingleNode("Manager");
                if (manager != null)
                {
                    host = manager.GetAttribute("host");
                    port = long.Parse(manager.GetAttribute("port"), CultureInfo.InvariantCulture);
                }
                else
                    Named(call.Connection, out host, out port);
            });
            call.Arguments[0].Value = (object)host ?? DBNull.Value;
            call.Arguments[1].Value = (int)port;
            return null;
        }

        /// <summary>(HOST, PORT, OUT XMLREPLY): rc 0 when a session manager runs there, with its clients.</summary>
        private static DataSet PingSessionManager(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 3, false);
            string reply = null;
            Update(server, store =>
            {
                XmlElement manager = Reached(store, call, false);
                reply = manager == null
                    ? NotReached(call, "No session manager runs at ")
                    : Reply(0, "The session manager at " + manager.GetAttribute("host") + ":" + manager.GetAttribute("port") + " has "
                        + Clients(store, manager).Count + " client(s).", null);
            });
            call.Arguments[2].Value = Bytes(call.Arguments[2], reply);
            return null;
        }

        /// <summary>(HOST, PORT, OUT XMLREPLY): ends the session manager and its clients.</summary>
        private static DataSet EndSessionManager(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 3, false);
            string reply = null;
            Update(server, store =>
            {
                XmlElement manager = Manager(store, Text(call.Arguments[0]), Number(call.Arguments[1]));
                if (manager == null)
                {
                    reply = NotReached(call, "No session manager runs at ");
                    return;
                }
                List<XmlElement> clients = Clients(store, manager);
                foreach (XmlElement client in clients)
                    store.RemoveChild(client);
                store.RemoveChild(manager);
                reply = Reply(0, "The session manager ended with " + clients.Count + " client(s).", null);
            });
            call.Arguments[2].Value = Bytes(call.Arguments[2], reply);
            return null;
        }

        // ---- clients ----

        /// <summary>
        /// (HOST, PORT, XMLREQUEST, OUT XMLREPLY): a new client of the session manager, for the
        /// session the request names (session="n") or the connection's workstation SESSION-n.
        /// </summary>
        private static DataSet InitializeClient(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 4, false);
            XmlElement request = Request(call.Arguments[2]);
            string reply = null;
            Update(server, store =>
            {
                XmlElement manager = Reached(store, call, call.Name.StartsWith("DB2DEBUG.", StringComparison.OrdinalIgnoreCase));
                if (manager == null)
                {
                    reply = NotReached(call, "No session manager runs at ");
                    return;
                }
                int id = 1;
                foreach (XmlElement other in store.SelectNodes("Client"))
                    id = Math.Max(id, int.Parse(other.GetAttribute("id"), CultureInfo.InvariantCulture) + 1);
                string session = request != null && request.HasAttribute("session") ? request.GetAttribute("session") : null;
                string workstation = call.Connection.ClientWorkStation ?? "";
                if (session == null && workstation.StartsWith("SESSION-", StringComparison.Ordinal))
                    session = workstation.Substring("SESSION-".Length);
                XmlElement client = Add(store, "Client", "id", id.ToString(CultureInfo.InvariantCulture));
                client.SetAttribute("host", manager.GetAttribute("host"));
                client.SetAttribute("port", manager.GetAttribute("port"));
                client.SetAttribute("session", session ?? "");
                client.SetAttribute("user", server.Registers.User);
                reply = Reply(0, "Client " + id + " joined the session manager.", "<Client id=\"" + id + "\" session=\"" + Escape(session ?? "") + "\"/>");
            });
            call.Arguments[3].Value = Bytes(call.Arguments[3], reply);
            return null;
        }

        /// <summary>(HOST, PORT, XMLREQUEST, OUT XMLREPLY): the request's elements wait for the client's next reports.</summary>
        private static DataSet SendClientRequests(DB2RoutineCall call)
        {
            return Send(call, "request", 3, null, null);
        }

        /// <summary>(HOST, PORT, XMLREQUEST, XMLDATA, BINDATA, OUT XMLREPLY): as requests, with data.</summary>
        private static DataSet SendClientCommands(DB2RoutineCall call)
        {
            return Send(call, "command", 5, call.Arguments.Count > 3 ? call.Arguments[3] : null, call.Arguments.Count > 4 ? call.Arguments[4] : null);
        }

        private static DataSet Send(DB2RoutineCall call, string kind, int replyAt, DB2Parameter xmlData, DB2Parameter binData)
        {
            DB2Server server = Server(call, replyAt + 1, false);
            XmlElement request = Request(call.Arguments[2]);
            string reply = null;
            Update(server, store =>
            {
                XmlElement client = Client(store, call, request);
                if (client == null)
                {
                    reply = NotReached(call, "The request names no client of the session manager at ");
                    return;
                }
                int queued = 0;
                foreach (XmlNode node in request.ChildNodes)
                {
                    if (node.NodeType != XmlNodeType.Element)
                        continue;
                    XmlElement pending = store.OwnerDocument.CreateElement("Pending");
                    pending.SetAttribute("kind", kind);
                    pending.SetAttribute("name", node.Name);
                    pending.SetAttribute("xmlBytes", Length(xmlData).ToString(CultureInfo.InvariantCulture));
                    pending.SetAttribute("binBytes", Length(binData).ToString(CultureInfo.InvariantCulture));
                    pending.InnerText = Convert.ToBase64String(Binary(binData) ?? new byte[0]);
                    client.AppendChild(pending);
                    queued++;
                }
                reply = Reply(0, queued + " " + kind + "(s) queued for client " + client.GetAttribute("id") + ".", null);
            });
            call.Arguments[replyAt].Value = Bytes(call.Arguments[replyAt], reply);
            return null;
        }

        /// <summary>
        /// (HOST, PORT, XMLREQUEST, OUT XMLREPLY, OUT XMLDATA, OUT BINDATA): a report per request
        /// and command the client sent since its last call, in XMLDATA; their binary data in BINDATA.
        /// </summary>
        private static DataSet RecvClientReports(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 6, false);
            XmlElement request = Request(call.Arguments[2]);
            string reply = null, data = "<Reports/>";
            byte[] bin = new byte[0];
            Update(server, store =>
            {
                XmlElement client = Client(store, call, request);
                if (client == null)
                {
                    reply = NotReached(call, "The request names no client of the session manager at ");
                    return;
                }
                var reports = new StringBuilder("<Reports client=\"" + client.GetAttribute("id") + "\">");
                var binary = new List<byte>();
                int count = 0;
                foreach (XmlElement pending in new List<XmlElement>(Elements(client.SelectNodes("Pending"))))
                {
                    reports.Append("<Report kind=\"" + pending.GetAttribute("kind") + "\" for=\"" + Escape(pending.GetAttribute("name"))
                        + "\" xmlBytes=\"" + pending.GetAttribute("xmlBytes") + "\" binBytes=\"" + pending.GetAttribute("binBytes") + "\" rc=\"0\"/>");
                    binary.AddRange(Convert.FromBase64String(pending.InnerText));
                    client.RemoveChild(pending);
                    count++;
                }
                data = reports.Append("</Reports>").ToString();
                bin = binary.ToArray();
                reply = Reply(0, count + " report(s) for client " + client.GetAttribute("id") + ".", null);
            });
            call.Arguments[3].Value = Bytes(call.Arguments[3], reply);
            call.Arguments[4].Value = Bytes(call.Arguments[4], data);
            call.Arguments[5].Value = bin;
            return null;
        }

        /// <summary>(HOST, PORT, XMLREQUEST, OUT XMLREPLY): the client leaves the session manager.</summary>
        private static DataSet TerminateClient(DB2RoutineCall call)
        {
            DB2Server server = Server(call, 4, false);
            XmlElement request = Request(call.Arguments[2]);
            string reply = null;
            Update(server, store =>
            {
                XmlElement client = Client(store, call, request);
                if (client == null)
                {
                    reply = NotReached(call, "The request names no client of the session manager at ");
                    return;
                }
                int pending = client.SelectNodes("Pending").Count;
                store.RemoveChild(client);
                reply = Reply(0, "Client " + client.GetAttribute("id") + " terminated; " + pending + " report(s) dropped.", null);
            });
            call.Arguments[3].Value = Bytes(call.Arguments[3], reply);
            return null;
        }

        // ---- common ----

        /// <summary>
        /// The calling server; raises the server's error for an unknown routine: PSMD and DB2DEBUG
        /// routines are LUW's, SYSPROC.DBG_ ones are not on LUW before 9, none where server.ini
        /// says "Debugger=no"; and for too few arguments.
        /// </summary>
        private static DB2Server Server(DB2RoutineCall call, int arguments, bool psmd)
        {
            DB2Server server = call.Connection.OpenServer();
            bool luw = server.Platform == "luw";
            int major;
            int.TryParse((server.ServerVersion ?? "").Split('.')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major);
            bool exists = server.Platform != null && !string.Equals(server.Setting("Debugger"), "no", StringComparison.OrdinalIgnoreCase);
            if (psmd || call.Name.StartsWith("DB2DEBUG.", StringComparison.OrdinalIgnoreCase))
                exists = exists && luw;
            else if (luw && major < 9)
                exists = false;
            if (!exists || call.Arguments.Count < arguments)
            {
                throw new DB2Exception(-440, "42884", "No authorized routine named \"" + call.Name
                    + "\" of type \"PROCEDURE\" having compatible arguments was found.", server.ServerType);
            }
            return server;
        }

        /// <summary>Reads the debugger's store, lets the change work on it and writes it back, one call at a time.</summary>
        private static void Update(DB2Server server, Action<XmlElement> change)
        {
            string folder = Path.Combine(server.Folder, "debug");
            string file = Path.Combine(folder, "debugger.xml");
            lock (s_lock)
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                if (File.Exists(file))
                    document.Load(file);
                else
                    document.AppendChild(document.CreateElement("Debugger"));
                change(document.DocumentElement);
                Directory.CreateDirectory(folder);
                document.Save(file);
            }
        }

        private static XmlElement Add(XmlElement store, string element, string key, string value)
        {
            XmlElement added = store.OwnerDocument.CreateElement(element);
            added.SetAttribute(key, value);
            store.AppendChild(added);
            return added;
        }

        private static XmlElement Find(XmlElement store, string element, string key, string value)
        {
            foreach (XmlElement e in Elements(store.SelectNodes(element)))
            {
                if (e.GetAttribute(key) == value)
                    return e;
            }
            return null;
        }

        private static IEnumerable<XmlElement> Elements(XmlNodeList nodes)
        {
            foreach (XmlNode node in nodes)
                yield return (XmlElement)node;
        }

        private static XmlElement Manager(XmlElement store, string host, long port)
        {
            foreach (XmlElement manager in Elements(store.SelectNodes("Manager")))
            {
                if (string.Equals(manager.GetAttribute("host"), host, StringComparison.OrdinalIgnoreCase)
                    && manager.GetAttribute("port") == port.ToString(CultureInfo.InvariantCulture))
                    return manager;
            }
            return null;
        }

        /// <summary>
        /// The session manager at the call's HOST and PORT: one that runs there, or the one that
        /// the calling connection's client information names (DB2DEBUGD-host:port), which then runs;
        /// with join, the client's own at any host and port.
        /// </summary>
        private static XmlElement Reached(XmlElement store, DB2RoutineCall call, bool join)
        {
            string host = Text(call.Arguments[0]);
            long port = Number(call.Arguments[1]);
            XmlElement manager = Manager(store, host, port);
            string namedHost;
            long namedPort;
            bool named = Named(call.Connection, out namedHost, out namedPort)
                && string.Equals(namedHost, host, StringComparison.OrdinalIgnoreCase) && namedPort == port;
            if (manager == null && !string.IsNullOrEmpty(host) && port > 0 && port <= 65535 && (named || join))
            {
                manager = Add(store, "Manager", "host", host);
                manager.SetAttribute("port", port.ToString(CultureInfo.InvariantCulture));
                manager.SetAttribute("idleTimeout", "0");
            }
            return manager;
        }

        /// <summary>The daemon that the connection's client application information names: DB2DEBUGD-host:port.</summary>
        private static bool Named(DB2Connection connection, out string host, out long port)
        {
            host = null;
            port = 0;
            string information = connection.ClientApplicationInformation ?? "";
            int colon = information.LastIndexOf(':');
            if (!information.StartsWith("DB2DEBUGD-", StringComparison.Ordinal) || colon < 0
                || !long.TryParse(information.Substring(colon + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
                return false;
            host = information.Substring("DB2DEBUGD-".Length, colon - "DB2DEBUGD-".Length);
            return true;
        }

        private static List<XmlElement> Clients(XmlElement store, XmlElement manager)
        {
            var clients = new List<XmlElement>();
            foreach (XmlElement client in Elements(store.SelectNodes("Client")))
            {
                if (string.Equals(client.GetAttribute("host"), manager.GetAttribute("host"), StringComparison.OrdinalIgnoreCase)
                    && client.GetAttribute("port") == manager.GetAttribute("port"))
                    clients.Add(client);
            }
            return clients;
        }

        /// <summary>The client the request names (client="n") at the call's HOST and PORT.</summary>
        private static XmlElement Client(XmlElement store, DB2RoutineCall call, XmlElement request)
        {
            XmlElement manager = Manager(store, Text(call.Arguments[0]), Number(call.Arguments[1]));
            if (manager == null || request == null)
                return null;
            foreach (XmlElement client in Clients(store, manager))
            {
                if (client.GetAttribute("id") == request.GetAttribute("client"))
                    return client;
            }
            return null;
        }

        /// <summary>The request document's root element; null for none or for one that is not XML.</summary>
        private static XmlElement Request(DB2Parameter parameter)
        {
            byte[] bytes = Binary(parameter);
            string text = bytes != null ? Encoding.UTF8.GetString(bytes) : Text(parameter);
            if (string.IsNullOrEmpty(text))
                return null;
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.LoadXml(text);
            }
            catch (XmlException)
            {
                return null;
            }
            return document.DocumentElement;
        }

        /// <summary>The failure reply for the session manager at the call's HOST and PORT.</summary>
        private static string NotReached(DB2RoutineCall call, string message)
        {
            return Reply(8, message + Text(call.Arguments[0]) + ":" + Number(call.Arguments[1]) + ".", null);
        }

        private static string Reply(int rc, string message, string content)
        {
            return "<PSMDReply><Reply rc=\"" + rc + "\" message=\"" + Escape(message) + "\">" + content + "</Reply></PSMDReply>";
        }

        /// <summary>The reply in the parameter's form: bytes for a binary parameter, else text.</summary>
        private static object Bytes(DB2Parameter parameter, string reply)
        {
            return parameter.DB2Type == DB2Type.Blob || parameter.DbType == DbType.Binary ? Encoding.UTF8.GetBytes(reply) : reply;
        }

        private static byte[] Binary(DB2Parameter parameter)
        {
            return parameter == null ? null : parameter.Value as byte[];
        }

        private static int Length(DB2Parameter parameter)
        {
            if (parameter == null || parameter.Value == null || parameter.Value is DBNull)
                return 0;
            byte[] bytes = parameter.Value as byte[];
            return bytes != null ? bytes.Length : Encoding.UTF8.GetByteCount(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
        }

        private static long Number(DB2Parameter parameter)
        {
            long value;
            string text = Text(parameter);
            if (text == null)
                return 0;
            double d;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0;
        }

        private static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text ?? "");
        }

    }
}
