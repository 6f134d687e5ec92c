/*
 * Drives the provider's web-service features against temporary server folders. Each test fills the
 * server with the Shop catalog, connects through TestServer, and uses DialogAnswers to answer the
 * modal dialogs a deploy opens, filling fields through a callback before closing them. DADX tests
 * then read the files written under the server folder's webservices directory and the entry kept
 * in the VS cache. ASP.NET tests point the static VSServiceProvider.DteInst at an IDE with a
 * web-site folder open, read the generated code files, and clear DteInst in finally.
 * Model.CacheFolder is set to a fresh folder before DADX deploys, so earlier tests' cache entries
 * are not seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IBM.Data.DB2;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.Informix;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.Task.Common;
using IBM.Data.Tools.VSCache;
using IBM.Data.Tools.WebService.Common;
using VisualStudioIde;
using Xunit;

/// <summary>
/// The user's part in the provider's dialogs (run under xvfb-run): each modal form is answered
/// on Application.Idle, by default with OK (Yes for a message box); message box texts are kept.
/// </summary>
sealed class DialogAnswers : IDisposable
{
    /// <summary>
    /// Texts of the message boxes answered, in the order they were answered. Tests compare the
    /// whole list, so any extra or missing box makes the equality fail.
    /// </summary>
    public readonly List<string> Messages = new List<string>();
    /// <summary>
    /// Forms already answered. Idle fires again and again while a modal form stays open, so without
    /// this list a form would be filled and a message recorded once per idle pass.
    /// </summary>
    readonly List<Form> seen = new List<Form>();
    /// <summary>
    /// Optional callback that fills a non-message dialog before it is closed. When it is null,
    /// dialogs are accepted with the values they already hold.
    /// </summary>
    readonly Action<Form> fill;

    /// <summary>
    /// Answers come only from the Idle event, which fires while a modal ShowDialog runs its message
    /// loop. Application.Idle is static, so the instance must be disposed, or later tests would
    /// still be answered by this callback.
    /// </summary>
    public DialogAnswers(Action<Form> fill = null)
    {
        this.fill = fill;
        Application.Idle += OnIdle;
    }

    void OnIdle(object sender, EventArgs e)
    {
        // Works on a copy of OpenForms, because closing a modal form by setting DialogResult would
        // change the live collection while it is being enumerated.
        foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
        {
            // Non-modal forms are left alone, and each modal form is answered only once.
            if (!form.Modal || seen.Contains(form))
                continue;
            seen.Add(form);
            // A form counts as a message box only if its type has a private instance field named
            // msgbox_text. Its text is recorded instead of calling fill; if no such field exists,
            // every form goes to fill and is answered OK.
            var text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            if (text != null)
                Messages.Add((string)text.GetValue(form));
            else if (fill != null)
                fill(form);
            // Setting DialogResult on a modal form ends its ShowDialog with that value: Yes for
            // message boxes, OK for every other dialog.
            form.DialogResult = text != null ? DialogResult.Yes : DialogResult.OK;
        }
    }

    public void Dispose()
    {
        // Detaches from the static Idle event so this instance no longer answers forms after the
        // test.
        Application.Idle -= OnIdle;
    }
}

/// <summary>DADX web services on the server, ASP.NET services in the web site, type maps.</summary>
[Collection("IDE stand-in")]
public class WebServiceTests
{
    /// <summary>
    /// Catalog the tests share: a table with a view over it, and procedure SHOP.GETORDERS, written
    /// straight into SYSCAT.ROUTINES and SYSCAT.ROUTINEPARMS. Its parameters are CUST at ordinal 1
    /// with ROWTYPE 'P' and N at ordinal 2 with ROWTYPE 'O', both INTEGER; the generated calls and
    /// methods below list them in that order, as in call SHOP.GETORDERS(:CUST, :N).
    /// </summary>
    static readonly string[] Shop =
    {
        "CREATE TABLE SHOP.ORDERS (ORDERNO INTEGER NOT NULL PRIMARY KEY, CUSTID INTEGER, AMOUNT DECIMAL(9,2))",
        "CREATE VIEW SHOP.BIGORDERS AS SELECT ORDERNO, AMOUNT FROM SHOP.ORDERS WHERE AMOUNT > 100",
        "INSERT INTO SYSCAT.ROUTINES (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, OWNER, DEFINER, SPECIFICNAME, ROUTINEID, ORIGIN, PARM_COUNT, LANGUAGE, RESULT_SETS, VALID, TEXT) VALUES ('SHOP', 'GETORDERS', 'P', 'DB2ADMIN', 'DB2ADMIN', 'SQL100101', 1, 'Q', 2, 'SQL', 1, 'Y', 'CREATE PROCEDURE SHOP.GETORDERS (IN CUST INTEGER, OUT N INTEGER) BEGIN END')",
        "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'CUST', 'P', 1, 'SYSIBM', 'INTEGER', 4, 0)",
        "INSERT INTO SYSCAT.ROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'GETORDERS', 'SQL100101', 'N', 'O', 2, 'SYSIBM', 'INTEGER', 4, 0)"
    };

    /// <summary>
    /// Creates a uniquely named folder under the temp path and returns it. The GUID in N format is
    /// 32 hex digits with no hyphens; nothing here deletes the folder.
    /// </summary>
    static string Temp(string prefix)
    {
        string folder = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void DeployRedeployPasswordAppAndDropDadxServices()
    {
        // A fresh cache folder, so the GetVSSpecialServerObject lookup below sees only what this
        // test deployed.
        Model.CacheFolder = Temp("vscache");
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        using (DialogAnswers dialogs = new DialogAnswers(form =>
        {
            // The enable dialog gets this server's connection string, so the deploy writes into
            // the same folder. The service dialog gets a description built from its own service
            // name, which the DADX documentation and the redeploy check expect.
            if (form is EnableWSDialog) ((EnableWSDialog)form).ConnectionString = server.ConnectionString();
            if (form is IBMWebServiceDlg) ((IBMWebServiceDlg)form).WsCtl.WsdlDescr = "orders of " + ((IBMWebServiceDlg)form).WsCtl.WsNameVal;
        }))
        {
            server.Run(Shop);
            VSConnection c = server.Connect();
            // The deploy group takes the server folder's name, and its files are read from
            // webservices/<group> inside that folder.
            string group = Path.GetFileName(server.Folder), folder = Path.Combine(server.Folder, "webservices", group);

            Assert.True(c.TablesFolderProvider.DeployIBMWebService("SHOP", "ORDERS"));
            Assert.True(c.ViewsFolderProvider.DeployIBMWebService("SHOP", "BIGORDERS"));
            // Services are named SCHEMA_OBJECT and listed in the order they were deployed.
            Assert.Equal(new[] { "SHOP_ORDERS", "SHOP_BIGORDERS" }, TestServer.Read(c.WebServiceFolderProvider.GetDataReaderDbObject(), "SVCNAME"));
            string dadx = File.ReadAllText(Path.Combine(folder, "SHOP_ORDERS.dadx"));
            foreach (string operation in new[] { "Select", "Insert", "Update", "Delete" })
                Assert.Contains("<dadx:operation name=\"" + operation + "\">", dadx);
            Assert.Contains("<dadx:documentation>orders of SHOP_ORDERS</dadx:documentation>", dadx);
            // The Insert operation binds each of the three columns as :@ plus the column name, in
            // column order.
            Assert.Contains("VALUES (:@ORDERNO, :@CUSTID, :@AMOUNT)", dadx);
            Assert.Contains("User=db2admin", File.ReadAllText(Path.Combine(folder, "group.ini")));
            // The cached entry of the deployed service carries a test URL built from localhost,
            // the group and the DADX file name.
            string cached = Model.createMaster().GetVSSpecialServerObject(new VSWebService(c), "SHOP_ORDERS");
            Assert.Contains("TestUrl=\"http://localhost/" + group + "/SHOP_ORDERS.dadx/TEST\"", cached);

            // redeploy keeps the service where it is, with the dialog's new description
            Assert.True(c.IBMWebServiceProvider.replaceDeploy("SHOP_ORDERS"));
            // replaceDeploy reopens the service dialog; the same DialogAnswers fills it again, so
            // the description is rebuilt from the same service name.
            Assert.Contains("orders of SHOP_ORDERS", File.ReadAllText(Path.Combine(folder, "SHOP_ORDERS.dadx")));

            // On success these tasks return a message; on failure they throw
            // InvalidOperationException carrying the server's text, as the asserts below check.
            TaskServerDataAccess tasks = new TaskServerDataAccess();
            Assert.Equal("The password of group " + group + " was changed.", tasks.UpdateWebServicePassword(c, group, "newpw"));
            // The group file keeps the new password in the encoded form asserted here, not as the
            // plain text that was passed in.
            Assert.Contains("Password=bmV3cHc=", File.ReadAllText(Path.Combine(folder, "group.ini")));
            Assert.Equal("The group NOSUCH does not exist.", Assert.Throws<InvalidOperationException>(() => tasks.UpdateWebServicePassword(c, "NOSUCH", "x")).Message);
            // The stop writes the state file that is shared under webservices, outside any group;
            // the start that follows leaves the application running for the rest of the test.
            Assert.Equal("The application DB2WebServices was stopped.", tasks.StartStopWebServiceApp(c, false));
            Assert.Equal("stopped", File.ReadAllText(Path.Combine(server.Folder, "webservices", "app.state")));
            Assert.Equal("The application DB2WebServices was started.", tasks.StartStopWebServiceApp(c, true));

            // the server's rules: a missing service, a second deploy of the same name, no DADX
            Assert.Contains("SHOP_NONE.dadx does not exist in group", Assert.Throws<InvalidOperationException>(() => tasks.RemoveWebService(c, group, "SHOP_NONE")).Message);
            // Deploying under a name already present fails, even with the valid DADX read above.
            Assert.Contains("already exists", Assert.Throws<InvalidOperationException>(() => tasks.DeployWebService(c, "SHOP_ORDERS", dadx)).Message);
            Assert.Contains("not a DADX document", Assert.Throws<InvalidOperationException>(() => tasks.DeployWebService(c, "SHOP_X", "<html/>")).Message);

            // drop deletes only the named service's DADX; the other service's file and list entry
            // stay.
            Assert.True(c.IBMWebServiceProvider.drop("SHOP_ORDERS"));
            Assert.False(File.Exists(Path.Combine(folder, "SHOP_ORDERS.dadx")));
            Assert.True(File.Exists(Path.Combine(folder, "SHOP_BIGORDERS.dadx")));
            Assert.Equal(new[] { "SHOP_BIGORDERS" }, TestServer.Read(c.WebServiceFolderProvider.GetDataReaderDbObject(), "SVCNAME"));
            // dropped twice: nothing cached under the name, the code's own message
            Assert.False(c.IBMWebServiceProvider.drop("SHOP_ORDERS"));
            // The list holds a single message, so no step before the second drop, neither the
            // deploys nor the first drop, opened a message box.
            Assert.Equal(new[] { "The web service could not be dropped. " }, dialogs.Messages);
        }
    }

    /// <summary>A DADX deploy with the enable dialog answered; the deployed document read from the server.</summary>
    static string DeployDadx(TestServer server, Func<VSConnection, bool> deploy, string service, params string[] catalog)
    {
        // The handler fills only the enable dialog; every other dialog is accepted as it is, and
        // the handler is detached once the deploy returns.
        using (new DialogAnswers(form => { if (form is EnableWSDialog) ((EnableWSDialog)form).ConnectionString = server.ConnectionString(); }))
        {
            // A fresh cache per deploy, so a service of the same name from another test is not
            // found in the cache.
            Model.CacheFolder = Temp("vscache");
            server.Run(Shop);
            // The extra catalog statements run after Shop, so they can update its rows or add to
            // them.
            server.Run(catalog);
            Assert.True(deploy(server.Connect()));
            // Reads the DADX from the group folder named after the server folder, which is where
            // the deploy writes it.
            return File.ReadAllText(Path.Combine(server.Folder, "webservices", Path.GetFileName(server.Folder), service + ".dadx"));
        }
    }

    [Fact]
    public void DeployProcedureAsDadxCallWithItsResultSet()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            // The procedure's text is replaced so that it declares one dynamic result set returned
            // by a cursor over ORDERNO and AMOUNT; the DADX then describes that result set and its
            // columns.
            string dadx = DeployDadx(server, c => c.ProceduresFolderProvider.DeployIBMWebService("SHOP", "GETORDERS"), "SHOP_GETORDERS",
                "UPDATE SYSCAT.ROUTINES SET TEXT = 'CREATE PROCEDURE SHOP.GETORDERS (IN CUST INTEGER, OUT N INTEGER) DYNAMIC RESULT SETS 1 BEGIN"
                + " DECLARE C1 CURSOR WITH RETURN FOR SELECT ORDERNO, AMOUNT FROM SHOP.ORDERS WHERE CUSTID = CUST; OPEN C1; END' WHERE ROUTINENAME = 'GETORDERS'");
            // The call names every parameter in ordinal order, the OUT parameter N included.
            Assert.Contains("<dadx:SQL_call>call SHOP.GETORDERS(:CUST, :N)</dadx:SQL_call>", dadx);
            Assert.Contains("<dadx:parameter name=\"N\" type=\"xsd:int\" kind=\"out\" />", dadx);
            Assert.Contains("<dadx:result_set name=\"ResultSet11\" metadata=\"ResultSet1\" />", dadx);
            Assert.Contains("<dadx:column name=\"AMOUNT\"", dadx);
        }
    }

    [Fact]
    public void ServiceMissingAnIncludedOperationIsNotDeployed()
    {
        // A fresh cache folder, so an earlier deploy of the same service cannot affect the
        // outcome.
        Model.CacheFolder = Temp("vscache");
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        using (DialogAnswers dialogs = new DialogAnswers(form =>
        {
            if (form is EnableWSDialog) ((EnableWSDialog)form).ConnectionString = server.ConnectionString();
            // the procedure named without its schema: no Select operation can be built for it,
            // while the Insert operation the user adds can
            if (form is IBMWebServiceDlg)
            {
                ((IBMWebServiceDlg)form).WsCtl.SelectStmt = "GETORDERS";
                ((IBMWebServiceDlg)form).WsCtl.InsertStmt = "INSERT INTO SHOP.ORDERS (ORDERNO) VALUES (?)";
                ((IBMWebServiceDlg)form).WsCtl.IncludeInsert = true;
            }
        }))
        {
            server.Run(Shop);
            // The deploy returns false because one included operation cannot be built.
            Assert.False(server.Connect().ProceduresFolderProvider.DeployIBMWebService("SHOP", "GETORDERS"));
            // The message box shows the fixed prefix followed by a single space and nothing more.
            Assert.Equal(new[] { "The web service could not be deployed. " }, dialogs.Messages);
            // No webservices folder exists afterwards, so nothing from the failed deploy was
            // written to the server.
            Assert.False(Directory.Exists(Path.Combine(server.Folder, "webservices")));
        }
    }

    /// <summary>
    /// The third argument to DeployIBMWebService gives the function type from the catalog: S yields
    /// a select over SYSIBM.SYSDUMMY1, T yields a select from TABLE(...) AS T.
    /// </summary>
    [Theory]
    [InlineData("S", "Select SHOP.TAX(:AMT) from SYSIBM.SYSDUMMY1")]
    [InlineData("T", "Select * from TABLE(SHOP.TAX(:AMT)) AS T")]
    public void DeployFunctionAsDadxQuery(string type, string query)
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            // The function row goes to SYSCAT.ROUTINES and its parameters to
            // SYSIBM.SYSROUTINEPARMS. The unnamed row at ordinal 0 with ROWTYPE 'C' sits beside
            // AMT, the only named parameter bound in the query.
            string dadx = DeployDadx(server, c => c.FuncFolderProvider.DeployIBMWebService("SHOP", "TAX", type), "SHOP_TAX",
                "INSERT INTO SYSCAT.ROUTINES (ASSIGN_FUNCTION, RESULT_COLS, ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, OWNER, DEFINER, SPECIFICNAME, ROUTINEID, ORIGIN, FUNCTIONTYPE, PARM_COUNT, LANGUAGE, DETERMINISTIC, FENCED, SQL_DATA_ACCESS, VALID, PARAMETER_STYLE, CREATE_TIME, TEXT, REMARKS) VALUES ('N', 1, 'SHOP', 'TAX', 'F', 'DB2ADMIN', 'DB2ADMIN', 'SQL100102', 2, 'Q', 'S', 1, 'SQL', 'Y', 'N', 'C', 'Y', 'SQL', '2010-01-01 00:00:00', 'CREATE FUNCTION SHOP.TAX (AMT DECIMAL(9,2)) RETURNS DECIMAL(9,2) RETURN AMT * 0.2', 'tax')",
                "INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'F', 'SQL100102', 'AMT', 'P', 1, 'SYSIBM', 'DECIMAL', 9, 2)",
                "INSERT INTO SYSIBM.SYSROUTINEPARMS (ROUTINESCHEMA, ROUTINENAME, ROUTINETYPE, SPECIFICNAME, PARMNAME, ROWTYPE, ORDINAL, TYPESCHEMA, TYPENAME, LENGTH, SCALE) VALUES ('SHOP', 'TAX', 'F', 'SQL100102', NULL, 'C', 0, 'SYSIBM', 'DECIMAL', 9, 2)");
            Assert.Contains("<dadx:SQL_query>" + query + "</dadx:SQL_query>", dadx);
            Assert.Contains("<dadx:parameter name=\"AMT\"", dadx);
        }
    }

    [Fact]
    public void DeployOnServerWithoutWebServicesTakesTheMessagePath()
    {
        Model.CacheFolder = Temp("vscache");
        // The extra WebServices=no line in server.ini makes this server reject the deploy.
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000", "WebServices=no\n"))
        using (DialogAnswers dialogs = new DialogAnswers(form =>
        {
            if (form is EnableWSDialog) ((EnableWSDialog)form).ConnectionString = server.ConnectionString();
        }))
        {
            server.Run(Shop);
            VSConnection c = server.Connect();
            // The deploy fails, and the failure is reported through a message box rather than an
            // exception.
            Assert.False(c.TablesFolderProvider.DeployIBMWebService("SHOP", "ORDERS"));
            string message = Assert.Single(dialogs.Messages);
            // The message is the fixed prefix followed by the server's error, with SQLSTATE 42884
            // and SQL0440N.
            Assert.StartsWith("The web service could not be deployed. ERROR [42884]", message);
            Assert.Contains("SQL0440N", message);
            // Neither the server folder nor the cache keeps anything from the failed deploy.
            Assert.False(Directory.Exists(Path.Combine(server.Folder, "webservices")));
            Assert.Null(Model.createMaster().GetVSSpecialServerObject(new VSWebService(c), "SHOP_ORDERS"));
        }
    }

    [Fact]
    public void AspNetServicesInCSharpAndVbAndXmlDecomposeLandInTheWebSite()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        using (new DialogAnswers())
        {
            server.Run(Shop);
            VSConnection c = server.Connect();
            // The C# site has App_Code/Site.cs and an existing Default.asmx. The VB site has only
            // App_Code/Site.vb and no .asmx, which the DoesNotContain check at the end relies on.
            string cs = Temp("websitecs"), vb = Temp("websitevb");
            Directory.CreateDirectory(Path.Combine(cs, "App_Code"));
            File.WriteAllText(Path.Combine(cs, "App_Code", "Site.cs"), "");
            File.WriteAllText(Path.Combine(cs, "Default.asmx"), "");
            Directory.CreateDirectory(Path.Combine(vb, "App_Code"));
            File.WriteAllText(Path.Combine(vb, "App_Code", "Site.vb"), "");
            try
            {
                // Deploys write into whatever web site DteInst has open, so the static field is
                // set before any MS deploy and cleared in finally.
                VSServiceProvider.DteInst = IdeStandIn.CreateDte();
                EnvDTE.Project site = IdeStandIn.OpenWebSite(VSServiceProvider.DteInst, cs);
                // For a table, the generated class gets Select, Insert, Update and Delete web
                // methods plus the .asmx and Web.config shown below.
                Assert.True(c.TablesFolderProvider.DeployMSWebService("SHOP", "ORDERS"));
                string code = File.ReadAllText(Path.Combine(cs, "App_Code", "SHOP_ORDERS.cs"));
                foreach (string method in new[] { "DataSet Select()", "int Insert(", "int Update(", "int Delete(" })
                    Assert.Contains(method, code);
                Assert.Contains("[WebMethod()]", code);
                Assert.Contains("[WebService()]", code);
                Assert.Contains("Class=\"SHOP_ORDERS.SHOP_ORDERS\"", File.ReadAllText(Path.Combine(cs, "SHOP_ORDERS.asmx")));
                Assert.True(File.Exists(Path.Combine(cs, "Web.config")));
                // The new .asmx must also be listed among the project's items, not just written to
                // disk.
                List<string> items = new List<string>();
                foreach (EnvDTE.ProjectItem item in site.ProjectItems)
                    items.Add(item.Name);
                Assert.Contains("SHOP_ORDERS.asmx", items);

                // The XML decompose deploy takes the document name and schema; its Shred method
                // mirrors the procedure's IN parameter CUST and OUT parameter N.
                Assert.True(c.ProceduresFolderProvider.DeployXSRWebService("SHOP", "GETORDERS", "SHOP^DOC1", "ORDERSCHEMA"));
                code = File.ReadAllText(Path.Combine(cs, "App_Code", "SHOP_GETORDERS.cs"));
                Assert.Contains("public class XML_DECOMPOSEDOCUMENT", code);
                Assert.Contains("DataSet Shred(int CUST_param, out int N_param)", code);

                // A new IDE with the VB site open makes the next deploys generate VB code in that
                // folder.
                VSServiceProvider.DteInst = IdeStandIn.CreateDte();
                IdeStandIn.OpenWebSite(VSServiceProvider.DteInst, vb);
                c.ProceduresFolderProvider.DeployMSWebService("SHOP", "GETORDERS");
                c.ViewsFolderProvider.DeployMSWebService("SHOP", "BIGORDERS");
                Assert.Contains("Language=\"vb\"", File.ReadAllText(Path.Combine(vb, "SHOP_GETORDERS.asmx")));
                string vbCode = File.ReadAllText(Path.Combine(vb, "App_Code", "SHOP_GETORDERS.vb"));
                // Select is bracketed because it is a VB keyword. CUST is passed ByVal and N
                // ByRef, following the procedure's IN and OUT modes.
                Assert.Contains("Public Overridable Function [Select](ByVal CUST_param As Integer, ByRef N_param As Integer) As DataSet", vbCode);
                // The OUT parameter is added with Output direction, and its value is copied back
                // into N_param after the call.
                Assert.Contains("Parameters.Add(\"N\", DB2Type.Integer).Direction = ParameterDirection.Output", vbCode);
                Assert.Contains("N_param = CType(db2DataAdapter1.SelectCommand.Parameters(\"N\").Value,Integer)", vbCode);
                // The view has no parameters, so its Select method takes none.
                Assert.Contains("Function [Select]() As DataSet", File.ReadAllText(Path.Combine(vb, "App_Code", "SHOP_BIGORDERS.vb")));
                // a site with no .asmx yet gets no web-service imports, so no attributes that need them
                Assert.DoesNotContain("WebService(", vbCode);
            }
            finally
            {
                // Cleared even when an assert fails, so the next test does not deploy into this
                // IDE.
                VSServiceProvider.DteInst = null;
            }
        }
    }

    [Fact]
    public void XmlDecomposeServiceTakesItsNameFromTheDialog()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        using (new DialogAnswers(form => { if (form is MSWebServiceDlg) ((MSWebServiceDlg)form).WsNameVal = "SHRED_ORDERS"; }))
        {
            server.Run(Shop);
            string cs = Temp("websitexsr");
            Directory.CreateDirectory(Path.Combine(cs, "App_Code"));
            File.WriteAllText(Path.Combine(cs, "App_Code", "Site.cs"), "");
            try
            {
                VSServiceProvider.DteInst = IdeStandIn.CreateDte();
                IdeStandIn.OpenWebSite(VSServiceProvider.DteInst, cs);
                // The name typed into the dialog, SHRED_ORDERS, replaces SHOP_GETORDERS in both
                // the .cs and the .asmx file names.
                Assert.True(server.Connect().ProceduresFolderProvider.DeployXSRWebService("SHOP", "GETORDERS", "SHOP^DOC1", "ORDERSCHEMA"));
                string code = File.ReadAllText(Path.Combine(cs, "App_Code", "SHRED_ORDERS.cs"));
                Assert.Contains("DataSet Shred(int CUST_param, out int N_param)", code);
                Assert.DoesNotContain("[WebService", code);   // no .asmx yet: no imports, no attributes
                Assert.True(File.Exists(Path.Combine(cs, "SHRED_ORDERS.asmx")));
            }
            finally
            {
                VSServiceProvider.DteInst = null;
            }
        }
    }

    /// <summary>The C# of one generated method of the ASP.NET service generator, for a procedure with the parameters given.</summary>
    static string GeneratedMethod(string method, params DB2Parameter[] parameters)
    {
        // The connection is only constructed and never opened here; the command's name, its type
        // and its parameters are what the generator reads.
        DB2Command command = new DB2Command("SHOP.GETORDERS", new DB2Connection("Database=shop")) { CommandType = System.Data.CommandType.StoredProcedure };
        foreach (DB2Parameter parameter in parameters)
            command.Parameters.Add(parameter);
        System.CodeDom.CodeTypeDeclaration declaration = new System.CodeDom.CodeTypeDeclaration("SHOP_GETORDERS");
        // AddShredMethod ends with the document name and schema, while the other generator methods
        // end with a bool; args[3] is the declaration in both layouts.
        object[] args = method == "AddShredMethod"
            ? new object[] { new DB2DataAdapter(command), "SHOP_GETORDERS", true, declaration, "SHOP^DOC1", "ORDERSCHEMA" }
            : new object[] { new DB2DataAdapter(command), "SHOP_GETORDERS", true, declaration, false };
        // Looks up the generator class by name in the provider's assembly and invokes the named
        // public static method (the target is null); the call must return true.
        Assert.True((bool)typeof(VSConnection).Assembly.GetType("IBM.Data.Tools.WebService.DB2.VSMSWebServiceDB2").GetMethod(method).Invoke(null, args));
        StringWriter code = new StringWriter();
        // Renders the declaration the method filled, args[3], as C# so the test can compare text.
        new Microsoft.CSharp.CSharpCodeProvider().GenerateCodeFromType((System.CodeDom.CodeTypeDeclaration)args[3], code, new System.CodeDom.Compiler.CodeGeneratorOptions());
        return code.ToString();
    }

    [Fact]
    public void ShredMethodOfProcedureWithoutReturnParameter()
    {
        // The procedure's shape with one IN and one OUT parameter; the Shred signature gets an out
        // parameter for N.
        string code = GeneratedMethod("AddShredMethod", new DB2Parameter("CUST", DB2Type.Integer), new DB2Parameter("N", DB2Type.Integer) { Direction = System.Data.ParameterDirection.Output });
        Assert.Contains("DataSet Shred(int CUST_param, out int N_param)", code);
    }

    [Fact]
    public void SelectMethodSetsTheLengthOfAnArrayParameter()
    {
        // an array input is added once, with its value, and then given its length
        string code = GeneratedMethod("AddSelectMethod", new DB2Parameter("CUST", DB2Type.Integer) { ArrayLength = 3 });
        // An ArrayLength of 3 turns the parameter into an Int32[] argument.
        Assert.Contains("DataSet Select(Int32[] CUST_param)", code);
        Assert.Contains("db2DataAdapter1.SelectCommand.Parameters.Add(\"CUST\", DB2Type.Integer).Value = CUST_param;", code);
        Assert.Contains("db2DataAdapter1.SelectCommand.Parameters[\"CUST\"].ArrayLength = 3;", code);
        // Splitting on "Parameters.Add(" gives one more piece than there are occurrences; skipping
        // the first piece must leave exactly one, so the parameter is added only once.
        Assert.Single(code.Split(new[] { "Parameters.Add(" }, StringSplitOptions.None).Skip(1));
    }

    [Fact]
    public void ConsumerTypeMapsAndInformixWrapper()
    {
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            IBMWebServiceConsumer consumer = server.Connect().IBMWebServiceConsumer;
            // Type names are matched without regard to case, as timestamp shows.
            Assert.Equal("xsd:int", consumer.GetXsdType("INTEGER"));
            Assert.Equal("xsd:dateTime", consumer.GetXsdType("timestamp"));
            Assert.Equal("xsd:decimal", consumer.GetXsdType("NUMERIC"));
            // BLOB has no XSD type and gives null, while an empty name gives xsd:String.
            Assert.Null(consumer.GetXsdType("BLOB"));
            Assert.Equal("xsd:String", consumer.GetXsdType(""));
            Assert.Equal("CHAR", consumer.GetDadxSqlType("CHARACTER"));
            // A null type gives VARCHAR in the DADX SQL mapping, and CHARACTER is shortened to
            // CHAR.
            Assert.Equal("VARCHAR", consumer.GetDadxSqlType(null));
        }
        // A server of type IDS/UNIX64 opened through IfxVSProvider; its MS web-service provider is
        // the wrapper type named below.
        using (TestServer ifx = new TestServer("IDS/UNIX64", "11.70.0000"))
        using (new DialogAnswers())
        {
            ifx.Run("CREATE TABLE informix.items (id INTEGER NOT NULL PRIMARY KEY, name VARCHAR(20))");
            VSConnection c = ifx.Connect(new IfxVSProvider());
            Assert.Equal("Informix_DWSWrapper", c.MSWebServiceProvider.GetType().Name);
            string web = Temp("websiteifx");
            Directory.CreateDirectory(Path.Combine(web, "App_Code"));
            File.WriteAllText(Path.Combine(web, "App_Code", "Site.cs"), "");
            try
            {
                VSServiceProvider.DteInst = IdeStandIn.CreateDte();
                IdeStandIn.OpenWebSite(VSServiceProvider.DteInst, web);
                c.ViewsFolderProvider.DeployMSWebService("informix", "items");
                // The generated file is named after the schema and the object, joined by an
                // underscore, and includes an Insert method.
                Assert.Contains("int Insert(", File.ReadAllText(Path.Combine(web, "App_Code", "informix_items.cs")));
            }
            finally
            {
                VSServiceProvider.DteInst = null;
            }
        }
    }
}
