// The IDE's part, and no more: construct a provider, sign up its lists, open a DB2Connection on
// the stand-in server that the connection string names, wrap it, and run one host action.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.Informix;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Task.Common;
using IBM.Data.Tools.WebService.Common;
using Microsoft.VisualStudio.CommandBars;
using VisualStudioIde;

/// <summary>
/// Runs one explorer, designer or web-service action of an IBM data provider from the command line
/// and turns its outcome into an exit code: 0 for success, 1 for a failed action or error, 2 for a
/// usage error. Main picks the DB2 or Informix provider, registers its feature lists, and hands off
/// by verb. Most handlers pass a lambda to OnConnection, which opens a DB2Connection, wraps it with
/// the provider, runs the lambda, sends any exception to Report and closes the connection in its
/// finally block. Exec opens its own connection. The toolbar and web-service verbs first register
/// AnswerDialogs, so that modal dialogs the provider opens are answered without a user.
/// </summary>
static class Program
{
    /// <summary>
    /// Printed to standard error, with exit code 2, when there are too few arguments, the verb is
    /// unknown, or a verb indexes past the arguments it was given.
    /// </summary>
    const string Usage =
        "usage: Example <db2|informix> start [TYPENAME]\n" +
        "       Example <db2|informix> testconn \"<connection string>\"\n" +
        "       Example <db2|informix> connect \"<connection string>\"\n" +
        "       Example <db2|informix> exec \"<connection string>\" \"<sql>\"\n" +
        "       Example db2 toolbar [BUTTON]\n" +
        "       Example <db2|informix> list \"<connection string>\" <schemas|tablespaces|tables|views|procedures|functions|users|groups|webservices> [schema] [tabletypes]\n" +
        "       Example <db2|informix> details \"<connection string>\" <columns|viewcolumns|indexes|primarykey|uniquekeys|foreignkeys|checks|triggers|parameters|funcparameters|funcdetails|resultcolumns|source|viewsource|funcsource|tableprivileges|viewprivileges|routineprivileges> <schema> <name>\n" +
        "       Example db2 details \"<connection string>\" <versions|setversion> <schema> <procedure> [version]   (z/OS)\n" +
        "       Example db2 wsdeploy \"<connection string>\" <table|view|procedure|function> <schema> <name>\n" +
        "       Example db2 <wsredeploy|wsdrop> \"<connection string>\" <service>\n" +
        "       Example db2 wspassword \"<connection string>\" <group> <password>\n" +
        "       Example db2 wsapp \"<connection string>\" <start|stop>\n" +
        "       Example <db2|informix> wsgenerate \"<connection string>\" <table|view|procedure|function> <schema> <name> <web site folder>\n" +
        "       Example db2 wsdecompose \"<connection string>\" <schema> <procedure> <relational schema^document id> <xml schema name> <web site folder>\n" +
        "       Example <db2|informix> wstypes \"<connection string>\" <sql type>...\n" +
        "       Example <db2|informix> datatype \"<connection string>\" <TYPENAME> [length[K|M|G|B]|precision,scale|[start=]N for a serial] [value]\n" +
        "       Example <db2|informix> typemap \"<connection string>\" <TYPENAME[(size)]>...\n" +
        "       Example <db2|informix> connstring \"<connection string>\" [key=value|key=]...\n" +
        "       Example db2 adapter \"<connection string>\" <schema> <table> [update col=value... where keycol=value | insert col=value... | delete where keycol=value]\n" +
        "       Example db2 deriveparams \"<connection string>\" <schema> <procedure>\n" +
        "       Example db2 runfunc \"<connection string>\" <schema> <specific name> <function> [argument]...\n" +
        "       Example <db2|informix> ddl \"<connection string>\" <create|alter|drop|comment|grant> <table|view|procedure|function|index|trigger|key|foreignkey|check> <schema> <name|table.name> [file.xml [web service endpoint]]\n" +
        "       Example <db2|informix> script \"<connection string>\" <file.sql> [debug]\n" +
        "       Example db2 <build|runscript> \"<connection string>\" <file.sql> [BuildOwner=...|BindOptions=...|CompileOptions=...|PreCompileOptions=...|PreLinkOptions=...|LinkOptions=...|BuildUtility=...]...   (z/OS)\n" +
        "       Example db2 template \"<connection string>\" <NEWPROCEDURE|NEWUDF>\n" +
        "       Example <db2|informix> debug \"<connection string>\" <schema> <procedure> [specific name]\n" +
        "       Example <db2|informix> resultsets \"<connection string>\" <schema> <specific name>\n" +
        "       Example <db2|informix> properties \"<connection string>\" <column|parameter|funcparameter|returntype|key|uniquekey|foreignkey|check|trigger|newtrigger> <schema> <name|owner.name> [Property=value]...\n" +
        "       A routine (details routineprivileges|source|parameters, ddl, properties, resultsets) is named by its specific name on LUW,\n" +
        "       by its signature on Informix (e.g. \"half(integer)\"), by its name elsewhere.";

    static int Main(string[] args)
    {
        // The provider kind and the verb are both required, so anything shorter can only be
        // answered with usage.
        if (args.Length < 2)
        {
            Console.Error.WriteLine(Usage);
            return 2;
        }
        // Any first argument other than exactly "informix" selects the DB2 provider, so a
        // misspelled "informx" runs against DB2.
        VSProvider provider = args[0] == "informix" ? new IfxVSProvider() : new DB2VSProvider();
        // Called once before dispatch, so every verb, including Start's listing, sees the
        // provider's feature and data type lists already registered.
        provider.SignUpFeatureList();
        // Catching IndexOutOfRangeException here covers indexing done in Main itself, for example
        // "details" without a name at args[5]. An index error thrown inside an OnConnection lambda
        // is caught there instead, reported, and gives exit 1, not usage.
        try
        {
            switch (args[1])
            {
                case "start": return Start(provider, args.Length > 2 ? args[2] : null);
                case "testconn": return TestConn(provider, args[2]);
                case "connect": return Connect(provider, args[2]);
                case "exec": return Exec(provider, args[2], args[3]);
                case "toolbar": return Toolbar(provider, args.Length > 2 ? args[2] : null);
                // For "list", args[4] and args[5] are an optional schema filter and table-type
                // filter. The name argument is passed as null, which is how Browse knows this is a
                // folder listing.
                case "list": return Browse(provider, args[2], args[3], args.Length > 4 ? args[4] : null, args.Length > 5 ? args[5] : null, null, null);
                // For "details" the schema and name are required. args[6] is read only by
                // setversion, as the version to make current.
                case "details": return Browse(provider, args[2], args[3], args[4], null, args[5], args.Length > 6 ? args[6] : null);
                case "runfunc": return RunFunction(provider, args);
                case "wsdeploy": case "wsredeploy": case "wsdrop": case "wspassword": case "wsapp":
                case "wsgenerate": case "wsdecompose": case "wstypes": return WebService(provider, args);
                case "datatype": case "typemap": case "connstring": case "adapter": case "deriveparams": return ProviderServices(provider, args);
                // The Ddl, Debug, Zos and Properties handlers receive the whole argument array and
                // parse their own positions.
                case "ddl": case "script": return Ddl.Run(provider, args);
                case "debug": case "resultsets": return Debug.Run(provider, args);
                case "build": case "runscript": case "template": return Zos.Run(provider, args);
                case "properties": return Properties.Run(provider, args);
            }
        }
        catch (IndexOutOfRangeException)
        {
        }
        // Reached when no case matched the verb or when an index error was caught above.
        Console.Error.WriteLine(Usage);
        return 2;
    }

    /// <summary>A mapping's answer, or the message it refuses a name with.</summary>
    static object Answer(Func<object> map)
    {
        try
        {
            // A null answer prints as "-", the same marker Print uses for null items.
            return map() ?? "-";
        }
        catch (Exception e)
        {
            // A refusal becomes its message, so one type's failed lookup does not stop the rest of
            // a typemap line from printing.
            return e.Message;
        }
    }

    static int Start(VSProvider provider, string typeName)
    {
        // The provider's validate key is printed first, to show which provider was built.
        Console.WriteLine("provider: " + provider.GetValidateKey());
        // Every value of the ProviderFeature enum is tested, and only supported ones are printed
        // with their registered feature entry.
        foreach (ProviderFeature feature in Enum.GetValues(typeof(ProviderFeature)))
        {
            if (provider.ListOfFeatures.IsFeatureSupported(feature))
                Console.WriteLine("feature: " + feature + " " + provider.ListOfFeatures.GetFeature(feature));
        }
        // Each registered type name is printed with its DbType and the feature entry stored under
        // the same key in ListOfDataTypeFeatures.
        foreach (KeyValuePair<string, VSDataTypeInfo> type in provider.ListOfDataTypeInfoInst)
            Console.WriteLine("type: " + type.Key + " " + type.Value.DbType + " " + provider.ListOfDataTypeFeatures[type.Key]);
        // The optional type name is converted only when it is given; without it only the lists are
        // printed.
        if (typeName != null)
            Console.WriteLine("ConvertToDbType(" + typeName + "): " + provider.ConvertToDbType(typeName));
        return 0;
    }

    static int TestConn(VSProvider provider, string connectionString)
    {
        string error;
        // On failure the provider fills error, which is printed, and the exit code is 1.
        bool ok = provider.TestConn(connectionString, out error);
        Console.WriteLine(ok ? "connection ok" : "connection failed: " + error);
        return ok ? 0 : 1;
    }

    static int Connect(VSProvider provider, string connectionString)
    {
        // Runs after the connection is open and wrapped. The features printed here are the ones
        // this live connection reports, which need not equal the provider's static list that Start
        // prints.
        return Program.OnConnection(provider, connectionString, vsConnection =>
        {
            Console.WriteLine("connection: " + vsConnection.GetType().FullName);
            foreach (ProviderFeature feature in Enum.GetValues(typeof(ProviderFeature)))
            {
                if (vsConnection.IsFeatureSupported(feature))
                    Console.WriteLine("feature: " + feature);
            }
            Console.WriteLine("types: " + string.Join(", ", vsConnection.GetSupportedDataTypes().ToArray()));
            Print(vsConnection.GetDataReaderDbObject());
            Console.WriteLine("model: " + vsConnection.GetXml());
            // the designers' model connection record, as the connection's DataConn fills it
            IBM.Data.Tools.db2vcxml.DataConnection record = new IBM.Data.Tools.db2vcxml.DataConnection();
            // The record is passed by ref and filled in place, so the fields printed next are the
            // ones InitializeModelConnection set.
            vsConnection.DataConn.InitializeModelConnection(ref record);
            Console.WriteLine("model connection: user " + record.UserName + ", database " + record.DatabaseName + ", server " + record.ServerPlatform
                + " " + record.ServerVersion + ", platform " + record.DbPlatformName + " " + record.DbPlatformVersion);
            return 0;
        });
    }

    static int Exec(VSProvider provider, string connectionString, string sql)
    {
        // This verb talks to the server through the raw DB2 command and skips the VSConnection
        // wrapper. The provider is used only to describe errors in Report.
        DB2Connection connection = new DB2Connection(connectionString);
        try
        {
            connection.Open();
            DB2Command command = connection.CreateCommand();
            command.CommandText = sql;
            using (IDataReader reader = command.ExecuteReader())
            {
                // Do-while reads the first result set before NextResult is asked, so every result
                // set of a batch is printed. A statement that returns no rows prints nothing here.
                do
                {
                    while (reader.Read())
                    {
                        // A new array is sized for each row, because result sets of one batch can
                        // have different widths.
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        Console.WriteLine(string.Join(" | ", values));
                    }
                } while (reader.NextResult());
                // ADO.NET gives -1 for a plain SELECT, so the count line appears only for
                // statements that change rows, for example "3 row(s) affected" after an UPDATE.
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
            // Close runs on every path, including when Open itself threw.
            connection.Close();
        }
    }

    /// <summary>
    /// The explorer's part: the connection's object providers list a folder (filtered by schema
    /// and table types as the IDE adds the connection) or read one object's parts or source; on
    /// z/OS list a procedure's versions or make one the current one.
    /// </summary>
    static int Browse(VSProvider provider, string connectionString, string kind, string schema, string tableTypes, string name, string version)
    {
        // kind chooses both the object provider and whether a folder listing or an object's
        // details are read.
        return Program.OnConnection(provider, connectionString, c =>
        {
            // The schema and table-type filter is registered only for folder listings. Detail
            // reads pass schema and name straight to the object provider, for example "columns
            // MYSCHEMA ORDERS".
            if (name == null)
                c.AddConnection(new FilterInfo { SchemaFilter = schema, TableTypesFilter = tableTypes });
            switch (kind)
            {
                case "schemas": return Print(c.SchemaObjectProvider.GetDataReaderDbObject());
                case "tablespaces": return Print(c.TablespaceObjectProvider.GetDataReaderDbObject());
                case "tables": return Print(c.TablesFolderProvider.GetDataReaderDbObject());
                case "views": return Print(c.ViewsFolderProvider.GetDataReaderDbObject());
                case "procedures": return Print(c.ProceduresFolderProvider.GetDataReaderDbObject());
                case "functions": return Print(c.FuncFolderProvider.GetDataReaderDbObject());
                case "users": return Print(c.PrivilegeUserObjectProvider.GetDataReaderDbObject());
                case "groups": return Print(c.PrivilegeGroupObjectProvider.GetDataReaderDbObject());
                case "webservices": return Print(c.WebServiceFolderProvider.GetDataReaderDbObject());
                case "columns": return Print(c.TablesFolderProvider.GetDataReaderDbObjectDetails(schema, name));
                case "viewcolumns": return Print(c.ViewsFolderProvider.GetDataReaderDbObjectDetails(schema, name));
                case "indexes": return Print(c.IndexObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                case "primarykey": return Print(c.PrimaryKeysObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                case "uniquekeys": return Print(c.UniqueKeysObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                case "foreignkeys": return Print(c.ForeignKeysObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                case "checks": return Print(c.ConstraintsObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                case "triggers": return Print(c.TriggerObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                case "parameters": return Print(c.ProceduresFolderProvider.GetDataReaderDbObjectDetails(schema, name));
                case "funcparameters": return Print(c.FuncFolderProvider.GetDataReaderFunctionDetails(schema, name));
                case "funcdetails": return Print(c.FuncFolderProvider.GetDataReaderDbObjectDetails(schema, name));
                case "resultcolumns": return Print(c.FuncFolderProvider.GetDataReaderTableFunctionColumns(schema, name));
                // A z/OS connection, recognized by its DataConnZ data connection, has its
                // procedure source read through Zos.Source. Every other platform uses the
                // procedures folder's GetSource.
                case "source": Console.WriteLine(c.DataConn is IBM.Data.Tools.Provider.DB2.zSeries.DataConnZ ? Zos.Source(c, schema, name) : c.ProceduresFolderProvider.GetSource(schema, name)); return 0;
                // versions and setversion are handled by Zos. The version argument may be null
                // when it was not given.
                case "versions": return Zos.Versions(c, schema, name);
                case "setversion": return Zos.SetVersion(c, schema, name, version);
                case "viewsource": Console.WriteLine(c.ViewsFolderProvider.GetSource(schema, name)); return 0;
                case "funcsource": Console.WriteLine(c.FuncFolderProvider.GetSource(schema, name)); return 0;
                case "tableprivileges": return Print(c.PrivilegeTableObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                case "viewprivileges": return Print(c.PrivilegeViewObjectProvider.GetDataReaderDbObjectDetails(schema, name));
                // The routine is first looked up as a function by specific name or signature. On a
                // match the privilege provider is switched to the "UDF" form before the read;
                // otherwise it keeps its default form.
                case "routineprivileges":
                    // a function's grantees are read in the function form, as the function's node reads them
                    if (FunctionRow(c, schema, name, "SPECIFICNAME", "SIGNATURE") != null)
                        c.PrivilegeRoutineObjectProvider.VSCacheElementStr = "UDF";
                    return Print(c.PrivilegeRoutineObjectProvider.GetDataReaderDbObjectDetails(schema, name));
            }
            // An unknown kind still returns through OnConnection, which closes the connection
            // before Main sees exit code 2.
            Console.Error.WriteLine(Usage);
            return 2;
        });
    }

    /// <summary>
    /// Run Function: the provider's command for a scalar function, its parameters given the
    /// arguments in order, run as the IDE runs it; prints the value.
    /// </summary>
    static int RunFunction(VSProvider provider, string[] args)
    {
        return Program.OnConnection(provider, args[2], c =>
        {
            // args[3] is the schema, args[4] the specific name and args[5] the function name, the
            // order GetRunRoutineCmdScalarUDF takes them in.
            VSCommand command = c.FuncFolderProvider.GetRunRoutineCmdScalarUDF(args[3], args[4], args[5]);
            // The loop stops at whichever runs out first. With two parameters and one argument,
            // only the first parameter is set; surplus arguments are ignored. Values are assigned
            // as strings.
            for (int i = 0; i < command.DbCommandInst.Parameters.Count && 6 + i < args.Length; i++)
                command.DbCommandInst.Parameters[i].Value = args[6 + i];
            // The command text is printed before execution, so it is visible even when
            // ExecuteScalar throws and Report takes over.
            Console.WriteLine(command.DbCommandInst.CommandText);
            Console.WriteLine("value: " + command.DbCommandInst.ExecuteScalar());
            return 0;
        });
    }

    /// <summary>The rows as the IDE reads them: a header line of item names, then a line a row.</summary>
    static int Print(Microsoft.VisualStudio.Data.DataReader reader)
    {
        // The header comes from the first row's item names. An empty reader prints nothing at all,
        // not even a header.
        bool header = true;
        while (reader.Read())
        {
            string[] names = new string[reader.ItemCount], values = new string[reader.ItemCount];
            for (int i = 0; i < reader.ItemCount; i++)
            {
                names[i] = reader.GetName(i);
                // Null items print as "-". Other items are trimmed, so fixed-width CHAR padding
                // from the catalog does not widen the columns.
                values[i] = reader.IsNullItem(i) ? "-" : Convert.ToString(reader.GetItem(i)).Trim();
            }
            if (header)
                Console.WriteLine(string.Join(" | ", names));
            header = false;
            Console.WriteLine(string.Join(" | ", values));
        }
        // Always 0, so callers can write "return Print(...)" as their exit code.
        return 0;
    }

    /// <summary>Lists the toolbar that the provider adds to the IDE, and clicks one of its buttons.</summary>
    static int Toolbar(VSProvider provider, string button)
    {
        // Registered before anything is clicked, so a modal dialog opened by the button is
        // answered. No connection string is available for this verb.
        AnswerDialogs(null);
        // The DTE is assigned before the toolbars are created, and the command bars read below
        // come from this same DTE.
        VSServiceProvider.DteInst = IdeStandIn.CreateDte();
        provider.CreateProviderToolbars();
        CommandBars bars = (CommandBars)VSServiceProvider.DteInst.CommandBars;
        // Only bars[1], the first command bar, is shown. Command bar collections are indexed from
        // 1.
        foreach (CommandBar bar in new[] { bars[1] })
        {
            Console.WriteLine("toolbar: " + bar.Name);
            // The controls are also indexed from 1, which is why the loop runs up to and including
            // Count.
            for (int i = 1; i <= bar.Controls.Count; i++)
            {
                CommandBarControl control = bar.Controls[i];
                Console.WriteLine("  button: " + control.Caption);
                // The caption must match exactly. If no button matches, nothing is clicked and the
                // exit code is still 0.
                if (control.Caption == button)
                {
                    control.Execute();
                    Console.WriteLine("  clicked: " + button);
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// The web-service actions of the explorer's menus: deploy an object as a DADX service,
    /// redeploy or drop one, change its group's password, start or stop the service application;
    /// generate an ASP.NET service into the open web site; map SQL types for a consumer.
    /// </summary>
    static int WebService(VSProvider provider, string[] args)
    {
        // kind is args[3] when present. For wsredeploy and wsdrop that position holds the service
        // name instead, and kind is not used.
        string verb = args[1], kind = args.Length > 3 ? args[3] : null;
        return Program.OnConnection(provider, args[2], c =>
        {
            // Registered with the connection string, so an enable-web-services dialog opened by
            // the provider is given it.
            AnswerDialogs(args[2]);
            bool done;
            switch (verb)
            {
                case "wsdeploy":
                    // Any kind other than table, view or procedure is deployed as a function. Its
                    // TYPE comes from the function list's row found by FUNCNAME, trimmed, or "S"
                    // when no row is found or TYPE is null. For example, a row with TYPE "T "
                    // passes "T".
                    done = kind == "table" ? c.TablesFolderProvider.DeployIBMWebService(args[4], args[5])
                        : kind == "view" ? c.ViewsFolderProvider.DeployIBMWebService(args[4], args[5])
                        : kind == "procedure" ? c.ProceduresFolderProvider.DeployIBMWebService(args[4], args[5])
                        : c.FuncFolderProvider.DeployIBMWebService(args[4], args[5], Convert.ToString(FunctionRow(c, args[4], args[5], "FUNCNAME")?["TYPE"] ?? "S").Trim());
                    break;
                case "wsredeploy": done = c.IBMWebServiceProvider.replaceDeploy(args[3]); break;
                case "wsdrop": done = c.IBMWebServiceProvider.drop(args[3]); break;
                // The password update's result is printed as it is, and the exit code is 0
                // whatever it says.
                case "wspassword":
                    Console.WriteLine(new TaskServerDataAccess().UpdateWebServicePassword(c, args[3], args[4]));
                    return 0;
                case "wsapp":
                    // Only "start" and "stop" are accepted; any other word falls to the usage
                    // branch.
                    if (args[3] != "start" && args[3] != "stop")
                        goto default;
                    Console.WriteLine(new TaskServerDataAccess().StartStopWebServiceApp(c, args[3] == "start"));
                    return 0;
                // args[6] is the web site folder. The DTE is set up and the site opened first, so
                // the generated service has a site to land in.
                case "wsgenerate":
                    VSServiceProvider.DteInst = IdeStandIn.CreateDte();
                    IdeStandIn.OpenWebSite(VSServiceProvider.DteInst, args[6]);
                    // A function is generated with its name passed twice and type "S", unlike
                    // wsdeploy, which looks up the function's type.
                    done = kind == "table" ? c.TablesFolderProvider.DeployMSWebService(args[4], args[5])
                        : kind == "view" ? c.ViewsFolderProvider.DeployMSWebService(args[4], args[5])
                        : kind == "procedure" ? c.ProceduresFolderProvider.DeployMSWebService(args[4], args[5])
                        : c.FuncFolderProvider.DeployMSWebService(args[4], args[5], args[5], "S");
                    // Every file under the folder is listed recursively, including any that were
                    // there before generation.
                    foreach (string file in System.IO.Directory.GetFiles(args[6], "*", System.IO.SearchOption.AllDirectories))
                        Console.WriteLine("file: " + file);
                    break;
                case "wsdecompose":
                    VSServiceProvider.DteInst = IdeStandIn.CreateDte();
                    IdeStandIn.OpenWebSite(VSServiceProvider.DteInst, args[7]);
                    // The arguments are schema, procedure, the relational schema and document id
                    // pair, and the XML schema name; the folder is args[7].
                    done = c.ProceduresFolderProvider.DeployXSRWebService(args[3], args[4], args[5], args[6]);
                    foreach (string file in System.IO.Directory.GetFiles(args[7], "*", System.IO.SearchOption.AllDirectories))
                        Console.WriteLine("file: " + file);
                    break;
                case "wstypes":
                    // Every argument from position 3 on is one SQL type, mapped to both its DADX
                    // and its XSD type name.
                    for (int i = 3; i < args.Length; i++)
                        Console.WriteLine(args[i] + ": DADX " + c.IBMWebServiceConsumer.GetDadxSqlType(args[i]) + ", XSD " + c.IBMWebServiceConsumer.GetXsdType(args[i]));
                    return 0;
                default: Console.Error.WriteLine(Usage); return 2;
            }
            // Verbs that reach this point report done or not done, and "not done" gives exit 1.
            Console.WriteLine(verb + (done ? " done" : " not done"));
            return done ? 0 : 1;
        });
    }

    /// <summary>
    /// The user's part in the provider's dialogs: each is printed and answered with its own OK
    /// button (Yes for a question), so that its OK handler runs; the enable dialog is given the
    /// connection string, a password prompt the password typed on the console. A dialog that stays
    /// open after OK (a wrong password) is cancelled. A message box prints its text.
    /// </summary>
    internal static void AnswerDialogs(string connectionString)
    {
        // The list lives in the handler's closure, so each dialog is printed and answered once
        // even though Idle fires many times while it is open.
        List<Form> answered = new List<Form>();
        // Idle fires while a modal dialog's own message loop waits for input, so the handler sees
        // each dialog after it has been shown.
        Application.Idle += delegate
        {
            // The open forms are copied first, because clicking a button can close a form and
            // change Application.OpenForms during the loop.
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                // Non-modal forms are left alone; only forms shown modally block the provider's
                // call.
                if (!form.Modal || answered.Contains(form))
                    continue;
                answered.Add(form);
                // The private field msgbox_text is read by reflection when a form has one. Forms
                // without it print only their title.
                System.Reflection.FieldInfo text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Console.WriteLine("dialog: " + form.Text + (text != null ? ": " + text.GetValue(form) : ""));
                if (form is EnableWSDialog)
                    ((EnableWSDialog)form).ConnectionString = connectionString;
                if (form is CodegenPromptDlg)
                {
                    Console.Write("password for " + ((CodegenPromptDlg)form).UserID + ": ");
                    // The answer goes into the first text box that masks its characters. At end of
                    // input ReadLine returns null, and the box gets an empty string.
                    AllControls(form).OfType<TextBox>().First(box => box.UseSystemPasswordChar).Text = Console.ReadLine() ?? "";
                }
                // Buttons are searched through nested containers too, since a dialog's buttons
                // often sit inside panels.
                List<Button> buttons = AllControls(form).OfType<Button>().ToList();
                (buttons.Find(b => b.DialogResult == DialogResult.Yes || b.Text.Replace("&", "") == "Yes") ?? form.AcceptButton as Button
                    ?? buttons.Find(b => b.DialogResult == DialogResult.OK || b.Text.Replace("&", "") == "OK")).PerformClick();
                // A DialogResult still at None after the click means the form's handler kept it
                // open, for example after a rejected password. The Cancel button is then clicked
                // so the provider's call can return.
                if (form.DialogResult == DialogResult.None && form.CancelButton is Button)
                {
                    Console.WriteLine("dialog: " + form.Text + " stays open; cancelled");
                    ((Button)form.CancelButton).PerformClick();
                }
            }
        };
    }

    static IEnumerable<Control> AllControls(Control parent)
    {
        // Yields every control under parent depth-first, each child before its own descendants.
        return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(AllControls(child)));
    }

    /// <summary>
    /// The data designers' services: a server type name (TYPENAME or TYPENAME(size)) mapped for a
    /// parameter; the connection string read and rebuilt (key= drops a key); a table filled
    /// through a data adapter with generated insert, update and delete commands, a change written
    /// back and the table read again; a procedure's parameters derived.
    /// </summary>
    static int ProviderServices(VSProvider provider, string[] args)
    {
        return Program.OnConnection(provider, args[2], c =>
        {
            switch (args[1])
            {
                case "datatype":
                    // the connection's type class makes the type, as the designers do
                    VSDataType dt = VSDataType.ClassFactory(args[3]);
                    // An empty size argument is skipped, so a value can still follow as args[5].
                    if (args.Length > 4 && args[4].Length > 0)
                    {
                        // as the type sheet holds them: length with a LOB's unit (K, M, G; B bytes), precision,scale, or a serial's start (N or start=N)
                        string[] size = args[4].Split(',');
                        // unit is whatever follows the leading digits. "32K" gives "K", "10,2"
                        // gives "" from size[0] "10", and "start=5" gives all of "start=5", which
                        // the next check excuses.
                        string unit = size[0].TrimStart("0123456789".ToCharArray());
                        // The unit check ignores case, so "32k" passes; "32X" is refused with exit
                        // 1.
                        if (unit.Length > 0 && !size[0].StartsWith("start=") && Array.IndexOf(new[] { "K", "M", "G", "B" }, unit.ToUpper()) < 0)
                        {
                            Console.WriteLine(args[4] + ": the unit of a length is K, M, G or B");
                            return 1;
                        }
                        // "start=100" gives a serial start of 100; Substring(6) skips the six
                        // characters of "start=".
                        if (size[0].StartsWith("start=")) dt.StartIndexForSerial = int.Parse(size[0].Substring(6));
                        else if (Array.IndexOf(new[] { "SERIAL", "SERIAL8", "BIGSERIAL" }, args[3].ToUpper()) >= 0) dt.StartIndexForSerial = int.Parse(size[0]);
                        else if (size.Length > 1) { dt.Precision = int.Parse(size[0]); dt.Scale = int.Parse(size[1]); }
                        else { dt.Length = int.Parse(size[0].Substring(0, size[0].Length - unit.Length)); if (unit.Length > 0) dt.Unit = unit; }
                    }
                    Console.WriteLine(dt.GetType().Name + ": " + dt.GetFormalDecl(false, false) + ", length valid " + dt.ValidateLength(dt.Length)
                        + ", .NET " + dt._GetVSSystemEquivDataType(dt.Type) + ", provider type " + dt._GetIBMDataDB2EquivalentDtypeEnum(dt.Type));
                    Console.WriteLine("compatible: " + string.Join(", ", new List<object>(dt.CompatibleDataTypes.Keys.Cast<object>()).ConvertAll(k => k.ToString())));
                    if (args.Length > 5)
                    {
                        // A null from ConvertValue means the text is not a value of this type.
                        // Otherwise the value is wrapped in a parameter so ConvertToString can
                        // format it.
                        object converted = dt.ConvertValue(args[5]);
                        Console.WriteLine(args[5] + " -> " + (converted == null ? "not a value of this type" : dt.ConvertToString(new DB2Parameter("p", converted))));
                    }
                    return 0;
                case "typemap":
                    for (int i = 3; i < args.Length; i++)
                    {
                        // Splitting on both parentheses turns "DECIMAL(10,2)" into "DECIMAL",
                        // "10,2" and an empty tail, and "INTEGER" into "INTEGER" alone.
                        string[] type = args[i].Split('(', ')');
                        // A fresh command and parameter for each type keep the previous type's
                        // size or precision from carrying over.
                        VSParameter p = new VSCommand("", CommandType.Text, c).CreateParameter();
                        c.SetParameterTypeFromDatabaseType(type[0], ref p);
                        // A size is a length, or precision,scale as the type sheet holds them.
                        string[] size = type.Length > 1 ? type[1].Split(',') : new string[0];
                        if (size.Length == 2)
                        {
                            // Precision and scale are parsed as bytes, so values above 255 throw;
                            // OnConnection then reports the error and returns exit code 1.
                            p.DbParameterInst.Precision = byte.Parse(size[0]);
                            p.DbParameterInst.Scale = byte.Parse(size[1]);
                        }
                        else
                            p.DbParameterInst.Size = size.Length == 1 ? int.Parse(size[0]) : 0;
                        // The provider and framework type lookups go through Answer, so a name
                        // they refuse prints the refusal message and the line still completes.
                        Console.WriteLine(args[i] + ": " + c.GetDbTypeAsObjectFromDatabaseType(type[0]) + ", DbType " + p.DbParameterInst.DbType
                            + ", cast " + c.GetCastAsStringForType(p) + ", provider type " + Answer(() => c.GetProviderDBType(null, type[0]))
                            + ", framework type " + Answer(() => c.GetFrameworkType(null, type[0])));
                    }
                    return 0;
                case "connstring":
                    VSConnectionStringBuilder builder = c.CreateVSConnectionStringBuilder();
                    System.Data.Common.DbConnectionStringBuilder keys = builder.DbConnectionStringBuilderInst;
                    // The builder starts from the same string that opened the connection.
                    keys.ConnectionString = args[2];
                    for (int i = 3; i < args.Length; i++)
                    {
                        // The key ends at the first "=", so "key=a=b" sets the value "a=b", and
                        // "key=" gives an empty value, which removes the key.
                        string key = args[i].Substring(0, args[i].IndexOf('=')), value = args[i].Substring(key.Length + 1);
                        if (value.Length == 0)
                            keys.Remove(key);
                        else
                            keys[key] = value;
                    }
                    Console.WriteLine("builder: " + builder.GetType().Name);
                    foreach (string key in keys.Keys)
                        Console.WriteLine(key + " = " + keys[key]);
                    Console.WriteLine("connection string: " + keys.ConnectionString);
                    // The rebuilt string is tested as a new connection. The open connection still
                    // uses the original string.
                    return TestConn(provider, keys.ConnectionString);
                case "adapter":
                    // The adapter's SELECT covers every column of schema.table, and
                    // CreateDASetAllCommands generates the insert, update and delete commands from
                    // it.
                    VSDataAdapter adapter = provider.CreateDASetAllCommands(new VSCommand("SELECT * FROM " + args[3] + "." + args[4], CommandType.Text, c));
                    System.Data.Common.DbDataAdapter da = adapter.DbDataAdapterInst;
                    Console.WriteLine("insert: " + da.InsertCommand.CommandText + "\nupdate: " + da.UpdateCommand.CommandText + "\ndelete: " + da.DeleteCommand.CommandText);
                    DataTable table = new DataTable();
                    da.Fill(table);
                    if (args.Length > 5)
                    {
                        // The last argument is read as the key pair, for example "ID=7" giving
                        // "ID" and "7". An insert computes this pair but never uses it.
                        string[] where = args[args.Length - 1].Split('=');
                        // The row is matched by comparing the cell's string form with the key
                        // value. First throws when no row matches.
                        DataRow row = args[5] == "insert" ? table.Rows.Add() : table.Rows.Cast<DataRow>().First(r => Convert.ToString(r[where[0]]) == where[1]);
                        // For a delete, args[6] is "where", so the loop below assigns nothing
                        // after the row is marked deleted.
                        if (args[5] == "delete")
                            row.Delete();
                        // Each col=value pair before "where" is assigned, with the value taken
                        // after the first "=".
                        for (int i = 6; i < args.Length && args[i] != "where"; i++)
                            row[args[i].Split('=')[0]] = args[i].Substring(args[i].IndexOf('=') + 1);
                        // Update runs the generated command for each changed row and returns how
                        // many rows it affected.
                        Console.WriteLine(args[5] + ": " + da.Update(table) + " row(s)");
                        // The table is refilled from scratch, so what is printed is what the
                        // server now holds, not the local copy.
                        table = new DataTable();
                        da.Fill(table);
                    }
                    Console.WriteLine(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(col => col.ColumnName)));
                    foreach (DataRow row in table.Rows)
                        Console.WriteLine(string.Join(" | ", row.ItemArray));
                    return 0;
                case "deriveparams":
                    // The procedure is named as schema.procedure, and the command type tells
                    // DeriveParameters to look it up as a stored procedure.
                    VSCommand call = new VSCommand(args[3] + "." + args[4], CommandType.StoredProcedure, c);
                    // call is passed by ref, so the parameters are read from whatever command
                    // comes back.
                    provider.DeriveParameters(ref call);
                    // Each parameter is cast to DB2Parameter to read its DB2Type, and wrapped
                    // again to ask the connection for its cast.
                    foreach (DB2Parameter p in call.DbCommandInst.Parameters)
                        Console.WriteLine("parameter: " + p.ParameterName + " " + p.Direction + " " + p.DB2Type + ", cast " + c.GetCastAsStringForType(new VSParameter(p)));
                    return 0;
            }
            Console.Error.WriteLine(Usage);
            return 2;
        });
    }

    /// <summary>The function list's first row of the routine by one of the columns (FUNCNAME, SPECIFICNAME, SIGNATURE); null if none.</summary>
    static DataRow FunctionRow(VSConnection c, string schema, string name, params string[] columns)
    {
        // The whole function list is scanned. For each row the columns are tried in the order
        // given, so the first row that matches on any column wins. A column missing from the
        // list's table is skipped rather than indexed.
        foreach (DataRow row in c.FuncFolderProvider.GetDbObject().GetDataTable().Rows)
            foreach (string column in columns)
                if (Convert.ToString(row["FUNCSCHEMA"]).Trim() == schema && row.Table.Columns.Contains(column) && Convert.ToString(row[column]).Trim() == name)
                    return row;
        return null;
    }

    /// <summary>
    /// Opens a DB2Connection on the server that the connection string names, wraps it as the IDE
    /// does and runs a host action on it; a failure is reported as the provider sees it.
    /// </summary>
    internal static int OnConnection(VSProvider provider, string connectionString, Func<VSConnection, int> action)
    {
        // The raw connection belongs to this method. The VSConnection given to the action wraps it
        // and must not be used after the action returns, because the connection is closed in the
        // finally block.
        DB2Connection connection = new DB2Connection(connectionString);
        try
        {
            connection.Open();
            // The action's return value becomes the exit code. Anything it throws is caught below
            // just like an Open failure.
            return action(provider.CreateConnection(connection));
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

    internal static void Report(VSProvider provider, Exception e)
    {
        string dbMessage;
        // The outer exception is printed first, then each inner exception on its own "because"
        // line.
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
        for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
            Console.WriteLine("  because " + inner.GetType().Name + ": " + inner.Message);
        // The database message is printed only when the provider recognizes the exception as a
        // database error.
        if (provider.IsDbException(e, out dbMessage))
            Console.WriteLine("database error: " + dbMessage);
        // The password check is printed for every error, true or false.
        Console.WriteLine("password error: " + provider.IsPasswordError(e));
    }
}
