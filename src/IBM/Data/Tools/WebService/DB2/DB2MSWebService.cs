/*
 * Turns a DB2 command into a web service inside the project currently selected in the development
 * environment. DeployMSWebService and DeployXSRWebService find that project and let the user edit
 * the service name and statements in MSWebServiceDlg. They may ask for a password, choose a
 * CodeDOM provider from the file names under App_Code, and pass a DB2DataAdapter to
 * GenerateWebService or GenerateXmlDecomposeWebService. Those methods build one class through
 * AddSelectMethod, AddCommandMethod or AddShredMethod, write the code file, an .asmx with its
 * .resx and a Web.config, add them to the project and open the code file. The static codeLanguage
 * is set by the Generate methods and read by every member builder, so the builders depend on a
 * Generate call having set it first.
 */
namespace IBM.Data.Tools.WebService.DB2
{
    using EnvDTE;
    using IBM.Data.DB2;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Provider.Package.Common;
    using IBM.Data.Tools.Task.Common;
    using IBM.Data.Tools.Utilities.Common;
    using IBM.Data.Tools.WebService.Common;
    using Microsoft.CSharp;
    using Microsoft.VisualBasic;
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using CodeNamespace = System.CodeDom.CodeNamespace;
    using System.Collections;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Deployment side of MSWebService for DB2. The two overrides handle the user interaction,
    /// while the static members do the code generation and need no instance.
    /// </summary>
    internal class VSMSWebServiceDB2 : MSWebService
    {
        /// <summary>
        /// Language name of the latest Generate call, "CSharp" or "Visual Basic". The builders
        /// compare it to "CSharp", ignoring case, to choose between a verbatim @"..." literal and a
        /// plain one and to decide how argument names are formed. Because it is static, it holds
        /// one value for all instances and threads, so two generations running at the same time
        /// would share it.
        /// </summary>
        private static string codeLanguage;

        /// <summary>
        /// Returns the first project that ProjectUtilities.GetSelectedProjects reports; any further
        /// selected projects are not looked at. The three outputs start as null, so the early false
        /// returns leave them that way. An exception anywhere in the lookup also yields false.
        /// </summary>
        public bool GetSelectedProject(out string projectName, out string projectFullName, out Project project)
        {
            bool found;
            ArrayList arrProjects;
            string strProjectMgrs;
            projectName = null;
            projectFullName = null;
            project = null;
            try
            {
                if (!IBM.Data.Tools.db2vcmui.nongui.utilities.ProjectUtilities.GetSelectedProjects(out arrProjects, out strProjectMgrs))
                {
                    return false;
                }
                if ((arrProjects == null) || (arrProjects.Count <= 0))
                {
                    return false;
                }
                IEnumerator enumerator = arrProjects.GetEnumerator();
                if (!enumerator.MoveNext())
                {
                    return false;
                }
                // A failed cast throws before the assignment, so project stays null and the catch
                // returns false.
                project = (Project) enumerator.Current;
                projectFullName = project.FullName;
                projectName = project.Name;
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// The connection goes to MSWebService, and its VsConnInst is what the settings dialog
        /// below is built with.
        /// </summary>
        public VSMSWebServiceDB2(VSConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Deploys a service whose only generated member is a Shred method, which runs command with
        /// the decomposition values from decomposeArguments and xmlSchemaName. Only objectName is
        /// made file-friendly here; schemaName joins the service name as given.
        /// </summary>
        public override bool DeployXSRWebService(string schemaName, string objectName, DbCommand command, string decomposeArguments, string xmlSchemaName)
        {
            bool flag2 = false;
            try
            {
                IBM.Data.Tools.db2vcxml.FileUtil.fixNameToFileFriendlyCodeGen(ref objectName);
                // For schema ADMIN and object SHRED the service name is ADMIN_SHRED. className
                // starts as the same text and is cleaned again before it becomes the default class
                // name in the dialog.
                string serviceName = schemaName + "_" + objectName;
                string className = serviceName;
                IBM.Data.Tools.db2vcxml.FileUtil.fixNameToFileFriendlyCodeGen(ref className);
                Project proj = null;
                string projectName = null;
                string projectFullName = null;
                // From here on flag2 holds the selection result. It is what the method returns on
                // cancel or on a later exception, so those paths report true.
                flag2 = this.GetSelectedProject(out projectName, out projectFullName, out proj);
                if (!flag2)
                {
                    // The message is shown and false goes back to the caller; nothing is
                    // generated.
                    MessageBox.Show(CNLS.loadString("OpenWebSiteMessage"), CNLS.loadString("ErrorMsgWSTitle"));
                    return flag2;
                }
                // The adapter takes the command as its SelectCommand. Everything below reads and
                // changes the statement through adapter.SelectCommand.
                DB2Command selectCommand = command as DB2Command;
                DB2DataAdapter adapter = new DB2DataAdapter(selectCommand);
                // The builder is tied to the adapter through its constructor, and no reference to
                // it is kept. This method derives parameters with the static DeriveParameters
                // instead.
                new DB2CommandBuilder(adapter);
                // The dialog starts with the project path, the suggested class name and the
                // current statement, with the select statement included.
                MSWebServiceDlg dlg = new MSWebServiceDlg(base.VsConnInst);
                dlg.SelectedProject = projectFullName;
                dlg.WsNameVal = className;
                dlg.SelectStmt = adapter.SelectCommand.CommandText;
                dlg.IncudeSelect = true;
                try
                {
                    // Asks the provider to fill the select command's parameter list before the
                    // dialog opens. If that throws, the dialog still opens with the parameters as
                    // they were.
                    DB2CommandBuilder.DeriveParameters(adapter.SelectCommand);
                }
                catch
                {
                }
                // flag2 is true at this point, so cancelling is reported to the caller as success
                // even though nothing is written.
                if (dlg.ShowDialog() == DialogResult.Cancel)
                {
                    return flag2;
                }
                // The class name typed in the dialog replaces the derived one; serviceName stays
                // as built above.
                className = dlg.WsNameVal;
                // The same connection string feeds two objects: a builder used only for key
                // lookups, and a new, unopened connection that the password prompt starts from.
                DB2ConnectionStringBuilder newConnBuilder = new DB2ConnectionStringBuilder(adapter.SelectCommand.Connection.ConnectionString);
                DB2Connection oldConn = new DB2Connection();
                oldConn.ConnectionString = newConnBuilder.ConnectionString;
                try
                {
                    // The prompt appears only when both the "userid" and "user id" keys give
                    // non-empty text and the password is missing or empty; it is seeded with the
                    // "user id" value. Any exception in this block, from a lookup or from the
                    // prompt, shows the IncorrectPwd message, and generation goes on with the
                    // connection already on the command.
                    if ((newConnBuilder["userid"] != null) && (newConnBuilder["userid"].ToString().Length != 0)
                        && (newConnBuilder["user id"] != null) && (newConnBuilder["user id"].ToString().Length != 0)
                        && ((newConnBuilder["password"] == null) || newConnBuilder["password"].ToString().Equals("")))
                    {
                        CodegenPromptDlg dlg2 = new CodegenPromptDlg(oldConn);
                        dlg2.UserID = newConnBuilder["user id"].ToString();
                        if (DialogResult.OK == dlg2.ShowDialog())
                        {
                            // On OK the select command moves to the prompt's connection. The
                            // connection string embedded in the generated code is read from this
                            // connection later, so this is the one that reaches the service.
                            adapter.SelectCommand.Connection = (DB2Connection) dlg2.DbConn;
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(CNLS.loadString("IncorrectPwd"), CNLS.loadString("ErrorMsgWSTitle"));
                }
                try
                {
                    // Unchecking the select option empties the command text.
                    // GenerateXmlDecomposeWebService then adds no Shred method but still writes
                    // the empty class and its files.
                    if (dlg.IncudeSelect)
                    {
                        // Parameters are derived again only when the statement was edited. A
                        // failure is ignored and leaves the previous list in place.
                        if (adapter.SelectCommand.CommandText != dlg.SelectStmt)
                        {
                            adapter.SelectCommand.CommandText = dlg.SelectStmt;
                            DB2CommandBuilder.DeriveParameters(adapter.SelectCommand);
                        }
                    }
                    else
                    {
                        adapter.SelectCommand.CommandText = "";
                    }
                }
                catch
                {
                }
                CodeDomProvider compiler = null;
                string language = null;
                // GetProjectLanguage returns "CSharp", "Visual Basic" or null, and these
                // comparisons are case-sensitive. For null the provider stays null, and the
                // Generate method returns false at its first check.
                language = this.GetProjectLanguage(proj.ProjectItems);
                if (string.Compare(language, "CSharp") == 0)
                {
                    compiler = new CSharpCodeProvider();
                }
                else if (string.Compare(language, "Visual Basic") == 0)
                {
                    compiler = new VBCodeProvider();
                }
                // Passes the unchanged serviceName, the edited className and both decomposition
                // strings to the generator, whose result becomes this method's result.
                flag2 = GenerateXmlDecomposeWebService(serviceName, adapter, compiler, proj, projectFullName, language, className, decomposeArguments, xmlSchemaName);
            }
            catch
            {
            }
            // Any exception thrown above ends here, and the method returns whatever flag2 last
            // held.
            return flag2;
        }

        /// <summary>
        /// Follows the same flow as DeployXSRWebService, with three differences: it also offers
        /// insert, update and delete statements built by the command builder, it cleans schemaName
        /// as well, and it passes the dialog's Ajax choice on to GenerateWebService.
        /// </summary>
        public override bool DeployMSWebService(string schemaName, string objectName, DbCommand command)
        {
            bool flag2 = false;
            try
            {
                IBM.Data.Tools.db2vcxml.FileUtil.fixNameToFileFriendlyCodeGen(ref objectName);
                IBM.Data.Tools.db2vcxml.FileUtil.fixNameToFileFriendlyCodeGen(ref schemaName);
                string serviceName = schemaName + "_" + objectName;
                string className = serviceName;
                IBM.Data.Tools.db2vcxml.FileUtil.fixNameToFileFriendlyCodeGen(ref className);
                Project proj = null;
                string projectName = null;
                string projectFullName = null;
                flag2 = this.GetSelectedProject(out projectName, out projectFullName, out proj);
                if (!flag2)
                {
                    MessageBox.Show(CNLS.loadString("OpenWebSiteMessage"), CNLS.loadString("ErrorMsgWSTitle"));
                    return flag2;
                }
                DB2Command selectCommand = command as DB2Command;
                DB2DataAdapter adapter = new DB2DataAdapter(selectCommand);
                DB2CommandBuilder commandBuilder = new DB2CommandBuilder(adapter);
                // Identifiers in the built statements are wrapped in double quotes; for example, a
                // column NAME appears as "NAME".
                commandBuilder.QuotePrefix = "\"";
                commandBuilder.QuoteSuffix = "\"";
                MSWebServiceDlg dlg = new MSWebServiceDlg(base.VsConnInst);
                dlg.SelectedProject = projectFullName;
                dlg.WsNameVal = className;
                dlg.SelectStmt = adapter.SelectCommand.CommandText;
                dlg.IncudeSelect = true;
                try
                {
                    // GetDeleteCommand(true) names the parameters after the columns. If the
                    // builder cannot form the statement, the exception is swallowed: DeleteCommand
                    // stays null, and the dialog's delete text and flag keep their defaults. The
                    // insert and update blocks below work the same way.
                    adapter.DeleteCommand = commandBuilder.GetDeleteCommand(true);
                    dlg.DeleteStmt = adapter.DeleteCommand.CommandText;
                    dlg.IncludeDelete = true;
                }
                catch
                {
                }
                try
                {
                    adapter.InsertCommand = commandBuilder.GetInsertCommand(true);
                    dlg.InsertStmt = adapter.InsertCommand.CommandText;
                    dlg.IncludeInsert = true;
                }
                catch
                {
                }
                try
                {
                    adapter.UpdateCommand = commandBuilder.GetUpdateCommand(true);
                    dlg.UpdateStmt = adapter.UpdateCommand.CommandText;
                    dlg.IncludeUpdate = true;
                }
                catch
                {
                }
                // This runs after the three builders, which worked from the original select text.
                try
                {
                    DB2CommandBuilder.DeriveParameters(adapter.SelectCommand);
                }
                catch
                {
                }
                if (dlg.ShowDialog() == DialogResult.Cancel)
                {
                    return flag2;
                }
                // The dialog may have changed className, but serviceName still names the generated
                // namespace in GenerateWebService.
                className = dlg.WsNameVal;
                DB2ConnectionStringBuilder newConnBuilder = new DB2ConnectionStringBuilder(adapter.SelectCommand.Connection.ConnectionString);
                DB2Connection oldConn = new DB2Connection();
                oldConn.ConnectionString = newConnBuilder.ConnectionString;
                try
                {
                    if ((newConnBuilder["userid"] != null) && (newConnBuilder["userid"].ToString().Length != 0)
                        && (newConnBuilder["user id"] != null) && (newConnBuilder["user id"].ToString().Length != 0)
                        && ((newConnBuilder["password"] == null) || newConnBuilder["password"].ToString().Equals("")))
                    {
                        CodegenPromptDlg dlg2 = new CodegenPromptDlg(oldConn);
                        dlg2.UserID = newConnBuilder["user id"].ToString();
                        if (DialogResult.OK == dlg2.ShowDialog())
                        {
                            adapter.SelectCommand.Connection = (DB2Connection) dlg2.DbConn;
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(CNLS.loadString("IncorrectPwd"), CNLS.loadString("ErrorMsgWSTitle"));
                }
                try
                {
                    if (dlg.IncudeSelect)
                    {
                        if (adapter.SelectCommand.CommandText != dlg.SelectStmt)
                        {
                            adapter.SelectCommand.CommandText = dlg.SelectStmt;
                            DB2CommandBuilder.DeriveParameters(adapter.SelectCommand);
                        }
                    }
                    else
                    {
                        adapter.SelectCommand.CommandText = "";
                    }
                }
                catch
                {
                }
                // Each statement falls into one of three cases. Included with a built command: the
                // text is replaced, and the parameters re-derived, only if it was edited. Included
                // without a built command: a new command is made from the typed text on the select
                // command's connection. Excluded: the text is emptied. When there is no built
                // command, the excluded case throws on null; the catch ignores it and the command
                // stays null, which GenerateWebService also treats as absent.
                try
                {
                    if (dlg.IncludeInsert)
                    {
                        if (adapter.InsertCommand != null)
                        {
                            if (adapter.InsertCommand.CommandText != dlg.InsertStmt)
                            {
                                adapter.InsertCommand.CommandText = dlg.InsertStmt;
                                DB2CommandBuilder.DeriveParameters(adapter.InsertCommand);
                            }
                        }
                        else
                        {
                            // Sharing the select command's connection means the generated method
                            // embeds the same connection string, including one chosen in the
                            // password prompt.
                            DB2Command insertCommand = new DB2Command(dlg.InsertStmt);
                            insertCommand.Connection = adapter.SelectCommand.Connection;
                            adapter.InsertCommand = insertCommand;
                            DB2CommandBuilder.DeriveParameters(adapter.InsertCommand);
                        }
                    }
                    else
                    {
                        adapter.InsertCommand.CommandText = "";
                    }
                }
                catch
                {
                }
                // Delete follows the same three cases as insert above.
                try
                {
                    if (dlg.IncludeDelete)
                    {
                        if (adapter.DeleteCommand != null)
                        {
                            if (adapter.DeleteCommand.CommandText != dlg.DeleteStmt)
                            {
                                adapter.DeleteCommand.CommandText = dlg.DeleteStmt;
                                DB2CommandBuilder.DeriveParameters(adapter.DeleteCommand);
                            }
                        }
                        else
                        {
                            DB2Command deleteCommand = new DB2Command(dlg.DeleteStmt);
                            deleteCommand.Connection = adapter.SelectCommand.Connection;
                            adapter.DeleteCommand = deleteCommand;
                            DB2CommandBuilder.DeriveParameters(adapter.DeleteCommand);
                        }
                    }
                    else
                    {
                        adapter.DeleteCommand.CommandText = "";
                    }
                }
                catch
                {
                }
                // Update follows the same three cases as insert above.
                try
                {
                    if (dlg.IncludeUpdate)
                    {
                        if (adapter.UpdateCommand != null)
                        {
                            if (adapter.UpdateCommand.CommandText != dlg.UpdateStmt)
                            {
                                adapter.UpdateCommand.CommandText = dlg.UpdateStmt;
                                DB2CommandBuilder.DeriveParameters(adapter.UpdateCommand);
                            }
                        }
                        else
                        {
                            DB2Command updateCommand = new DB2Command(dlg.UpdateStmt);
                            updateCommand.Connection = adapter.SelectCommand.Connection;
                            adapter.UpdateCommand = updateCommand;
                            DB2CommandBuilder.DeriveParameters(adapter.UpdateCommand);
                        }
                    }
                    else
                    {
                        adapter.UpdateCommand.CommandText = "";
                    }
                }
                catch
                {
                }
                CodeDomProvider compiler = null;
                string language = null;
                // Same language choice as in DeployXSRWebService: an undetermined language leaves
                // compiler null, and GenerateWebService returns false.
                language = this.GetProjectLanguage(proj.ProjectItems);
                if (string.Compare(language, "CSharp") == 0)
                {
                    compiler = new CSharpCodeProvider();
                }
                else if (string.Compare(language, "Visual Basic") == 0)
                {
                    compiler = new VBCodeProvider();
                }
                bool includeAjax = false;
                includeAjax = dlg.IncludeAjax;
                // The adapter now carries up to four commands. GenerateWebService emits a method
                // for each one that is non-null and has non-empty text.
                flag2 = GenerateWebService(serviceName, adapter, compiler, proj, projectFullName, language, className, includeAjax);
            }
            catch
            {
            }
            return flag2;
        }

        /// <summary>
        /// Guesses the language from the file names inside a top-level item named App_Code. Names
        /// are matched by substring, so "x.vbs" counts as Visual Basic. The first ".vb" match
        /// returns at once, while a ".cs" match records "CSharp" and leaves only the inner loop.
        /// Without an App_Code item or a matching file the result is null.
        /// </summary>
        private string GetProjectLanguage(ProjectItems items)
        {
            string language = null;
            foreach (ProjectItem item in items)
            {
                if (item.Name == "App_Code")
                {
                    foreach (ProjectItem current in item.ProjectItems)
                    {
                        if (current.Name.IndexOf(".cs") != -1)
                        {
                            language = "CSharp";
                            break;
                        }
                        if (current.Name.IndexOf(".vb") != -1)
                        {
                            return "Visual Basic";
                        }
                    }
                }
            }
            return language;
        }

        /// <summary>
        /// Creates the decomposition service files in a fixed order: set codeLanguage, build the
        /// class, work out the paths, ask before overwriting the code file, then write the code
        /// file, the .asmx and .resx, and Web.config. Files written before an exception stay on
        /// disk, and the method returns false.
        /// </summary>
        public static bool GenerateXmlDecomposeWebService(string serviceName, DB2DataAdapter adapter, CodeDomProvider provider, Project project, string projectPath, string language, string className, string decomposeArguments, string xmlSchemaName)
        {
            // flag4 starts false and turns true once the files are written and opened.
            bool flag4 = false;
            // Set before AddShredMethod runs, because that method reads codeLanguage to choose its
            // string literals.
            codeLanguage = language;
            try
            {
                // A null provider is what the Deploy methods pass when the project language could
                // not be determined.
                if ((adapter == null) || (provider == null))
                {
                    return flag4;
                }
                // The namespace has a fixed name, which AddShredMethod also gives to the class;
                // className is still used for the file names.
                CodeNamespace cnSpace = new CodeNamespace("XML_DECOMPOSEDOCUMENT");
                string asmxFileName = null;
                bool hasWebService = false;
                // Only top-level items are checked, and the first .asmx found wins. hasWebService
                // decides whether web-service attributes and imports are emitted, and asmxFileName
                // is the fallback for locating the site folder.
                foreach (ProjectItem item in project.ProjectItems)
                {
                    if (item.Name.IndexOf(".asmx") != -1)
                    {
                        hasWebService = true;
                        asmxFileName = item.get_FileNames(0);
                        break;
                    }
                }
                provider.CreateCompiler();
                // Sets the layout of the generated code: three-space indent, braces on their own
                // lines, and blank lines between members.
                ICodeGenerator generator = provider.CreateGenerator();
                CodeGeneratorOptions options = new CodeGeneratorOptions();
                options.BlankLinesBetweenMembers = true;
                options.IndentString = "   ";
                options.BracingStyle = "C";
                CodeTypeDeclaration declaration = new CodeTypeDeclaration(className);
                declaration.IsClass = true;
                // No Shred method is built when the select statement is missing or empty.
                if ((adapter.SelectCommand != null) && IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.SelectCommand.CommandText))
                {
                    AddShredMethod(adapter, serviceName, hasWebService, ref declaration, decomposeArguments, xmlSchemaName);
                }
                // This happens after the class was built, so the fallback only affects the file
                // names.
                if (!IBM.Data.Tools.db2vcxml.StringUtil.HasValue(className))
                {
                    className = serviceName;
                }
                if (declaration != null)
                {
                    cnSpace.Types.Add(declaration);
                }
                // The declaration was added just above, so this returns early only when it was
                // null.
                if (cnSpace.Types.Count == 0)
                {
                    return flag4;
                }
                string codeFileName = null;
                string asmxPath = null;
                string webConfigFile = null;
                // The site folder is projectPath up to its last backslash, so "C:\Sites\Web1\"
                // gives "C:\Sites\Web1". Without a backslash, the path of the found .asmx is used
                // instead. When asmxFileName is null that call throws and the method returns
                // false; when neither path has a backslash, nothing is written.
                int num2 = projectPath.LastIndexOf("\\");
                if (num2 == -1)
                {
                    num2 = asmxFileName.LastIndexOf("\\");
                    if (num2 != -1)
                    {
                        projectPath = asmxFileName;
                    }
                }
                if (num2 == -1)
                {
                    return flag4;
                }
                // The code file goes to App_Code under the site folder, for example
                // "C:\Sites\Web1\App_Code\ADMIN_SHRED.cs". The language test here ignores case.
                codeFileName = projectPath.Substring(0, num2);
                if (string.Compare(language, "CSharp", true) == 0)
                {
                    codeFileName = codeFileName + "\\App_Code\\" + className + ".cs";
                }
                else if (string.Compare(language, "Visual Basic", true) == 0)
                {
                    codeFileName = codeFileName + "\\App_Code\\" + className + ".vb";
                }
                // The .asmx and Web.config sit directly in the site folder, next to App_Code.
                asmxPath = projectPath.Substring(0, num2) + "\\" + className + ".asmx";
                webConfigFile = projectPath.Substring(0, num2) + "\\Web.config";
                bool overwrite = true;
                // Only the code file is guarded by a Yes/No question, and answering No returns
                // false before anything is written. The .asmx, .resx and Web.config are
                // overwritten without asking.
                if (File.Exists(codeFileName))
                {
                    if (MessageBox.Show(CNLS.loadString("OverwriteMsg"), CNLS.loadString("GenerateWebMethods"), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        overwrite = false;
                    }
                }
                if (!overwrite)
                {
                    return flag4;
                }
                // CreateText replaces any existing content of the file.
                StreamWriter writer = File.CreateText(codeFileName);
                // For C#, each using directive is written as its own snippet compile unit before
                // the namespace, so it lands at the top of the file. For Visual Basic, the imports
                // are put on the CodeNamespace and written together with it.
                if (string.Compare(language, "CSharp", true) == 0)
                {
                    CodeGeneratorOptions snippetOptions = new CodeGeneratorOptions();
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System;"), writer, snippetOptions);
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Data;"), writer, snippetOptions);
                    if (hasWebService)
                    {
                        generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web.Services;"), writer, snippetOptions);
                        generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web.Services.Protocols;"), writer, snippetOptions);
                        generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web;"), writer, snippetOptions);
                        // This import is always added when the project already has a web service.
                        // It is needed because AddShredMethod then always puts ScriptService on the
                        // class.
                        generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web.Script.Services;"), writer, snippetOptions);
                    }
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using IBM.Data.DB2;"), writer, snippetOptions);
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Data.Common;"), writer, snippetOptions);
                }
                else
                {
                    cnSpace.Imports.Add(new CodeNamespaceImport("System"));
                    cnSpace.Imports.Add(new CodeNamespaceImport("System.Data"));
                    if (hasWebService)
                    {
                        cnSpace.Imports.Add(new CodeNamespaceImport("System.Web.Services"));
                        cnSpace.Imports.Add(new CodeNamespaceImport("System.Web.Services.Protocols"));
                        cnSpace.Imports.Add(new CodeNamespaceImport("System.Web"));
                        cnSpace.Imports.Add(new CodeNamespaceImport("System.Web.Script.Services"));
                    }
                    cnSpace.Imports.Add(new CodeNamespaceImport("IBM.Data.DB2"));
                    cnSpace.Imports.Add(new CodeNamespaceImport("System.Data.Common"));
                }
                // The namespace with its class follows the using lines. The writer is then closed,
                // so the file is complete before it is added to the project.
                generator.GenerateCodeFromNamespace(cnSpace, writer, options);
                writer.Close();
                project.ProjectItems.AddFromFile(codeFileName);
                if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(asmxPath))
                {
                    writer = File.CreateText(asmxPath);
                    if (string.Compare(language, "CSharp", true) == 0)
                    {
                        // WebServiceUtil.asmx takes five values here and the Visual Basic template
                        // takes four. The namespace name fills the positions where
                        // GenerateWebService passes the service name and the class name.
                        writer.Write(string.Format(WebServiceUtil.asmx, new object[] { "c#", className, "cs", "XML_DECOMPOSEDOCUMENT", "XML_DECOMPOSEDOCUMENT" }));
                    }
                    else
                    {
                        writer.Write(string.Format(WebServiceUtil.asmxVb, new object[] { "vb", className, "XML_DECOMPOSEDOCUMENT", "XML_DECOMPOSEDOCUMENT" }));
                    }
                    writer.Flush();
                    writer.Close();
                    // The .resx beside the .asmx gets fixed content from WebServiceUtil.asmxResx.
                    writer = File.CreateText(asmxPath + ".resx");
                    writer.Write(WebServiceUtil.asmxResx);
                    writer.Flush();
                    writer.Close();
                }
                project.ProjectItems.AddFromFile(asmxPath);
                // An existing Web.config is deleted and rewritten, with webConfig1 for C# and
                // webConfig otherwise. A missing one is always created from webConfig, whatever
                // the language.
                if (File.Exists(webConfigFile))
                {
                    File.Delete(webConfigFile);
                    writer = File.CreateText(webConfigFile);
                    if (string.Compare("CSharp", codeLanguage, true) == 0)
                    {
                        writer.Write(string.Format(WebServiceUtil.webConfig1, new object[0]));
                    }
                    else
                    {
                        writer.Write(string.Format(WebServiceUtil.webConfig, new object[0]));
                    }
                    writer.Flush();
                    writer.Close();
                }
                else
                {
                    writer = File.CreateText(webConfigFile);
                    writer.Write(string.Format(WebServiceUtil.webConfig, new object[0]));
                    writer.Flush();
                    writer.Close();
                }
                project.ProjectItems.AddFromFile(webConfigFile);
                VSServiceProvider.DteInst.ItemOperations.OpenFile(codeFileName, "{FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF}");
                flag4 = true;
            }
            catch
            {
                flag4 = false;
            }
            return flag4;
        }

        /// <summary>
        /// Creates the data service files with the same steps and file layout as
        /// GenerateXmlDecomposeWebService. The differences are that the namespace is serviceName,
        /// the class keeps className, and up to four methods are built.
        /// </summary>
        public static bool GenerateWebService(string serviceName, DB2DataAdapter adapter, CodeDomProvider provider, Project project, string projectPath, string language, string className, bool includeAjax)
        {
            bool flag4 = false;
            codeLanguage = language;
            try
            {
                if ((adapter == null) || (provider == null))
                {
                    return flag4;
                }
                string webService = serviceName;
                // For example, service ADMIN_T1 gives namespace ADMIN_T1, while the class name is
                // whatever the dialog left in className.
                CodeNamespace cnSpace = new CodeNamespace(serviceName);
                string asmxFileName = null;
                bool hasWebService = false;
                // As in the decomposition variant, the first top-level .asmx sets hasWebService,
                // which controls the WebMethod attributes, the class attributes and the
                // web-service imports.
                foreach (ProjectItem item in project.ProjectItems)
                {
                    if (item.Name.IndexOf(".asmx") != -1)
                    {
                        hasWebService = true;
                        asmxFileName = item.get_FileNames(0);
                        break;
                    }
                }
                provider.CreateCompiler();
                ICodeGenerator generator = provider.CreateGenerator();
                CodeGeneratorOptions options = new CodeGeneratorOptions();
                options.BlankLinesBetweenMembers = true;
                options.IndentString = "   ";
                options.BracingStyle = "C";
                CodeTypeDeclaration declaration = new CodeTypeDeclaration(className);
                declaration.IsClass = true;
                // The order of these checks fixes the member order in the generated class: Select,
                // Insert, Update, Delete. Each method is added only when its command exists and
                // has text.
                if ((adapter.SelectCommand != null) && IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.SelectCommand.CommandText))
                {
                    AddSelectMethod(adapter, serviceName, hasWebService, ref declaration, includeAjax);
                }
                if ((adapter.InsertCommand != null) && IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.InsertCommand.CommandText))
                {
                    AddCommandMethod(adapter, serviceName, DACommandTypes.INSERT, hasWebService, language, ref declaration);
                }
                if ((adapter.UpdateCommand != null) && IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.UpdateCommand.CommandText))
                {
                    AddCommandMethod(adapter, serviceName, DACommandTypes.UPDATE, hasWebService, language, ref declaration);
                }
                if ((adapter.DeleteCommand != null) && IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.DeleteCommand.CommandText))
                {
                    AddCommandMethod(adapter, serviceName, DACommandTypes.DELETE, hasWebService, language, ref declaration);
                }
                if (!IBM.Data.Tools.db2vcxml.StringUtil.HasValue(className))
                {
                    className = serviceName;
                }
                if (declaration != null)
                {
                    cnSpace.Types.Add(declaration);
                }
                if (cnSpace.Types.Count == 0)
                {
                    return flag4;
                }
                string codeFileName = null;
                string asmxPath = null;
                string webConfigFile = null;
                // The site folder and the three file paths are worked out as in
                // GenerateXmlDecomposeWebService, with the same fallback to the found .asmx.
                int num2 = projectPath.LastIndexOf("\\");
                if (num2 == -1)
                {
                    num2 = asmxFileName.LastIndexOf("\\");
                    if (num2 != -1)
                    {
                        projectPath = asmxFileName;
                    }
                }
                if (num2 == -1)
                {
                    return flag4;
                }
                codeFileName = projectPath.Substring(0, num2);
                if (string.Compare(language, "CSharp", true) == 0)
                {
                    codeFileName = codeFileName + "\\App_Code\\" + className + ".cs";
                }
                else if (string.Compare(language, "Visual Basic", true) == 0)
                {
                    codeFileName = codeFileName + "\\App_Code\\" + className + ".vb";
                }
                asmxPath = projectPath.Substring(0, num2) + "\\" + className + ".asmx";
                webConfigFile = projectPath.Substring(0, num2) + "\\Web.config";
                bool overwrite = true;
                if (File.Exists(codeFileName))
                {
                    if (MessageBox.Show(CNLS.loadString("OverwriteMsg"), CNLS.loadString("GenerateWebMethods"), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        overwrite = false;
                    }
                }
                if (!overwrite)
                {
                    return flag4;
                }
                StreamWriter writer = File.CreateText(codeFileName);
                if (string.Compare(language, "CSharp", true) == 0)
                {
                    CodeGeneratorOptions snippetOptions = new CodeGeneratorOptions();
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System;"), writer, snippetOptions);
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Data;"), writer, snippetOptions);
                    if (hasWebService)
                    {
                        generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web.Services;"), writer, snippetOptions);
                        generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web.Services.Protocols;"), writer, snippetOptions);
                        generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web;"), writer, snippetOptions);
                        // This import is tied to includeAjax, matching AddSelectMethod, which adds
                        // the ScriptService attribute only in that case. When the project has no
                        // .asmx yet, the web-service imports are skipped, and so are the class
                        // attributes.
                        if (includeAjax)
                        {
                            generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Web.Script.Services;"), writer, snippetOptions);
                        }
                    }
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using IBM.Data.DB2;"), writer, snippetOptions);
                    generator.GenerateCodeFromCompileUnit(new CodeSnippetCompileUnit("using System.Data.Common;"), writer, snippetOptions);
                }
                else
                {
                    cnSpace.Imports.Add(new CodeNamespaceImport("System"));
                    cnSpace.Imports.Add(new CodeNamespaceImport("System.Data"));
                    if (hasWebService)
                    {
                        cnSpace.Imports.Add(new CodeNamespaceImport("System.Web.Services"));
                        cnSpace.Imports.Add(new CodeNamespaceImport("System.Web.Services.Protocols"));
                        cnSpace.Imports.Add(new CodeNamespaceImport("System.Web"));
                        if (includeAjax)
                        {
                            cnSpace.Imports.Add(new CodeNamespaceImport("System.Web.Script.Services"));
                        }
                    }
                    cnSpace.Imports.Add(new CodeNamespaceImport("IBM.Data.DB2"));
                    cnSpace.Imports.Add(new CodeNamespaceImport("System.Data.Common"));
                }
                generator.GenerateCodeFromNamespace(cnSpace, writer, options);
                writer.Close();
                project.ProjectItems.AddFromFile(codeFileName);
                if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(asmxPath))
                {
                    writer = File.CreateText(asmxPath);
                    if (string.Compare(language, "CSharp", true) == 0)
                    {
                        // serviceName, held in webService, and className go into the template
                        // after the language values; the C# template also gets the "cs" extension.
                        writer.Write(string.Format(WebServiceUtil.asmx, new object[] { "c#", className, "cs", webService, className }));
                    }
                    else
                    {
                        writer.Write(string.Format(WebServiceUtil.asmxVb, new object[] { "vb", className, webService, className }));
                    }
                    writer.Flush();
                    writer.Close();
                    writer = File.CreateText(asmxPath + ".resx");
                    writer.Write(WebServiceUtil.asmxResx);
                    writer.Flush();
                    writer.Close();
                }
                project.ProjectItems.AddFromFile(asmxPath);
                if (File.Exists(webConfigFile))
                {
                    File.Delete(webConfigFile);
                    writer = File.CreateText(webConfigFile);
                    if (string.Compare("CSharp", codeLanguage, true) == 0)
                    {
                        writer.Write(string.Format(WebServiceUtil.webConfig1, new object[0]));
                    }
                    else
                    {
                        writer.Write(string.Format(WebServiceUtil.webConfig, new object[0]));
                    }
                    writer.Flush();
                    writer.Close();
                }
                else
                {
                    writer = File.CreateText(webConfigFile);
                    writer.Write(string.Format(WebServiceUtil.webConfig, new object[0]));
                    writer.Flush();
                    writer.Close();
                }
                project.ProjectItems.AddFromFile(webConfigFile);
                VSServiceProvider.DteInst.ItemOperations.OpenFile(codeFileName, "{FFFFFFFF-FFFF-FFFF-FFFF-FFFFFFFFFFFF}");
                flag4 = true;
            }
            catch
            {
                flag4 = false;
            }
            return flag4;
        }

        /// <summary>
        /// Opens the service's .asmx page. Project property 17 is read as a base path and "/" plus
        /// the service name plus ".asmx" is appended; for example, base B and ADMIN_T1 give
        /// "B/ADMIN_T1.asmx". Returns true once the start was requested, or when no command object
        /// could be created, and false only if an exception was thrown.
        /// </summary>
        public static bool TestWebService(Project project, string serviceName)
        {
            bool flag = false;
            try
            {
                string webPath = project.Properties.Item(17).Value.ToString();
                TaskServerDataAccess serverAccess = new TaskServerDataAccess();
                string url = webPath + "/" + serviceName + ".asmx";
                // The program at a fixed path is started asynchronously with the URL wrapped in
                // double quotes as a single argument, through the task manager from
                // VSServiceProvider.
                TaskExecuteCommand command = serverAccess.createTaskExecuteCommand(@"C:\Program Files\Internet Explorer\iexplore", "\"" + url + "\"", VSServiceProvider.TaskManagerInst);
                if (command != null)
                {
                    command.RunAsync();
                }
                flag = true;
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// Runs aspnet_compiler synchronously for the project. Returns true after the run, or when
        /// no command was created, and false if anything throws, including when VS80COMNTOOLS is
        /// not set, because GetEnvironmentVariable then returns null.
        /// </summary>
        public static bool CompileWebSite(Project project)
        {
            bool flag = false;
            try
            {
                string environmentVariable = Environment.GetEnvironmentVariable("VS80COMNTOOLS");
                // The variable must split into more than five backslash-separated parts. The first
                // three are joined again and "\VC\aspnet_compiler" is appended: "C:\A\B\C\D\E\"
                // splits into seven parts and yields "C:\A\B\VC\aspnet_compiler".
                string[] collection = environmentVariable.Split(new char[] { '\\' });
                if (collection.Length <= 5)
                {
                    return flag;
                }
                string providerCmd = collection[0] + @"\" + collection[1] + @"\" + collection[2] + @"\VC\aspnet_compiler";
                string webPath = project.Properties.Item(17).Value.ToString();
                // The virtual directory starts at the last "/", slash included, so a base of
                // "B/Web1" gives "/Web1". With no slash the index is -1 and Substring throws.
                int index = webPath.LastIndexOf("/");
                string dirName = webPath.Substring(index, webPath.Length - index);
                string appPath = project.Properties.Item(14).Value.ToString();
                // Trailing backslashes are cut from the physical path (property 14), so the
                // arguments read like -v "/Web1" -p "C:\Sites\Web1".
                string providerArgs = " -v \"" + dirName + "\" -p \"" + appPath.TrimEnd('\\') + "\"";
                TaskServerDataAccess serverAccess = new TaskServerDataAccess();
                TaskExecuteCommand command = serverAccess.createTaskExecuteCommand(providerCmd, providerArgs, VSServiceProvider.TaskManagerInst);
                string commandOutput = null;
                if (command != null)
                {
                    // RunSync waits for the compiler to finish; its output is discarded and does
                    // not affect the result.
                    command.RunSync(out commandOutput);
                }
                flag = true;
            }
            catch
            {
            }
            return flag;
        }

        /// <summary>
        /// Adds an Insert, Update or Delete method that runs the chosen adapter command and returns
        /// its ExecuteNonQuery count as an int. Returns false for NONE, for a command with empty
        /// text, and for any exception, such as a null adapter command read in the switch or a
        /// DB2Type missing from TypeMapping.Mapping. In those cases nothing is added to
        /// declaration.
        /// </summary>
        public static bool BuildCommandMethod(DB2DataAdapter adapter, string serviceName, DACommandTypes commandType, bool addWebMethod, string language, ref CodeTypeDeclaration declaration)
        {
            bool result = false;
            if (commandType == DACommandTypes.NONE)
            {
                return result;
            }
            try
            {
                bool hasCommand = false;
                DB2Command command = null;
                string dbCmdName = null;
                string adapterCmdName = null;
                string methodname = null;
                string connectionString = null;
                // Each case fixes four things: the public method name, the local command variable
                // in the generated code, the adapter property it is assigned to, and the
                // connection string to embed.
                switch (commandType)
                {
                    case DACommandTypes.INSERT:
                        if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.InsertCommand.CommandText))
                        {
                            hasCommand = true;
                            methodname = "Insert";
                            command = adapter.InsertCommand;
                            dbCmdName = "db2InsertCommand1";
                            adapterCmdName = "InsertCommand";
                            connectionString = adapter.InsertCommand.Connection.ConnectionString;
                        }
                        break;

                    case DACommandTypes.UPDATE:
                        if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.UpdateCommand.CommandText))
                        {
                            hasCommand = true;
                            methodname = "Update";
                            command = adapter.UpdateCommand;
                            dbCmdName = "db2UpdateCommand1";
                            adapterCmdName = "UpdateCommand";
                            connectionString = adapter.UpdateCommand.Connection.ConnectionString;
                        }
                        break;

                    case DACommandTypes.DELETE:
                        if (IBM.Data.Tools.db2vcxml.StringUtil.HasValue(adapter.DeleteCommand.CommandText))
                        {
                            hasCommand = true;
                            methodname = "Delete";
                            command = adapter.DeleteCommand;
                            dbCmdName = "db2DeleteCommand1";
                            adapterCmdName = "DeleteCommand";
                            connectionString = adapter.DeleteCommand.Connection.ConnectionString;
                        }
                        break;
                }
                if (!hasCommand)
                {
                    return result;
                }
                CodeMemberMethod method = new CodeMemberMethod();
                // WebMethod is added only when the project already has an .asmx, the same
                // condition under which the Generate method emits the web-service imports.
                if (addWebMethod)
                {
                    CodeAttributeDeclaration webMethod = new CodeAttributeDeclaration("WebMethod");
                    method.CustomAttributes.Add(webMethod);
                }
                method.Name = methodname;
                method.ReturnType = new CodeTypeReference("System.Int32");
                method.Attributes = MemberAttributes.Public;
                // The generated method builds its own connection, adapter and command locals, such
                // as db2Connection1, db2DataAdapter1 and db2UpdateCommand1, so each call of the
                // service creates them anew.
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2Connection), "db2Connection1", new CodeObjectCreateExpression(typeof(DB2Connection), new CodeExpression[0])));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2DataAdapter), "db2DataAdapter1", new CodeObjectCreateExpression(typeof(DB2DataAdapter), new CodeExpression[0])));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2Command), dbCmdName, new CodeObjectCreateExpression(typeof(DB2Command), new CodeExpression[0])));
                // The connection string is copied as it stands into the generated code, between
                // double quotes.
                method.Statements.Add(new CodeSnippetExpression("db2Connection1.ConnectionString = \"" + connectionString + "\""));
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1." + adapterCmdName + " = " + dbCmdName));
                // The command type's enum name is spliced in; for example, Text gives
                // "CommandType.Text".
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1." + adapterCmdName + ".CommandType = CommandType." + command.CommandType));
                string commandText = command.CommandText;
                IBM.Data.Tools.db2vcxml.StringUtil.EscapeDoubleQuotes(ref commandText);
                // After EscapeDoubleQuotes, C# gets a verbatim @"..." literal, so backslashes and
                // line breaks in the SQL stay literal; Visual Basic gets a plain literal.
                if (string.Compare(codeLanguage, "CSharp", true) == 0)
                {
                    method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1." + adapterCmdName + ".CommandText = @\"" + commandText + "\""));
                }
                else
                {
                    method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1." + adapterCmdName + ".CommandText = \"" + commandText + "\""));
                }
                // Every parameter of the command becomes a method argument, typed through
                // TypeMapping.Mapping for its DB2Type. Its name is the parameter name passed
                // through fixNameToFileFriendlyCodeGen, plus "_param". For Visual Basic the first
                // character of the cleaned name is also dropped, so a cleaned name "xID" gives
                // "ID_param".
                foreach (DB2Parameter current in command.Parameters)
                {
                    string parameterName = current.ParameterName;
                    IBM.Data.Tools.db2vcxml.FileUtil.fixNameToFileFriendlyCodeGen(ref parameterName);
                    CodeParameterDeclarationExpression expression;
                    if (string.Compare(codeLanguage, "CSharp", true) == 0)
                    {
                        expression = new CodeParameterDeclarationExpression(TypeMapping.Mapping[current.DB2Type], parameterName + "_param");
                    }
                    else
                    {
                        expression = new CodeParameterDeclarationExpression(TypeMapping.Mapping[current.DB2Type], parameterName.Substring(1) + "_param");
                    }
                    method.Parameters.Add(expression);
                    // The name literal gets no extra quotes when ParameterName already starts with
                    // one. For C#, judged here by the language argument rather than codeLanguage,
                    // it is made verbatim. A parameter NAME of type VarChar yields
                    // db2DataAdapter1.InsertCommand.Parameters.Add(@"NAME",
                    // DB2Type.VarChar).Value, followed by " = " and the argument name.
                    string quote = "\"";
                    if (current.ParameterName.StartsWith("\""))
                    {
                        quote = "";
                    }
                    string prefix = quote;
                    if (string.Compare(language, "CSharp", true) == 0)
                    {
                        prefix = "@" + quote;
                    }
                    string format = "db2DataAdapter1." + adapterCmdName + ".Parameters.Add(" + prefix + "{0}" + quote + ", DB2Type.{1}).Value = {2}";
                    if (string.Compare(codeLanguage, "CSharp", true) == 0)
                    {
                        method.Statements.Add(new CodeSnippetExpression(string.Format(format, current.ParameterName, current.DB2Type, parameterName + "_param")));
                    }
                    else
                    {
                        method.Statements.Add(new CodeSnippetExpression(string.Format(format, current.ParameterName, current.DB2Type, parameterName.Substring(1) + "_param")));
                    }
                }
                // Open is emitted before the try, so a failed open leaves the generated method
                // without reaching the finally. ExecuteNonQuery runs on the local command inside
                // the try.
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1." + adapterCmdName + ".Connection = db2Connection1"));
                method.Statements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("db2Connection1"), "Open", new CodeExpression[0]));
                CodeTryCatchFinallyStatement statement = new CodeTryCatchFinallyStatement();
                // result has no initializer. It is assigned in the try, and because the
                // DB2Exception catch rethrows, every path that reaches the return has gone through
                // that assignment.
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(int), "result"));
                statement.TryStatements.Add(new CodeAssignStatement(new CodeVariableReferenceExpression("result"), new CodeMethodInvokeExpression(new CodeVariableReferenceExpression(dbCmdName), "ExecuteNonQuery", new CodeExpression[0])));
                CodeCatchClause clause = new CodeCatchClause("ex", new CodeTypeReference("DB2Exception"));
                clause.Statements.Add(new CodeThrowExceptionStatement(new CodeVariableReferenceExpression("ex")));
                statement.CatchClauses.Add(clause);
                // The Close in the finally runs whether the call succeeded or threw.
                statement.FinallyStatements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("db2Connection1"), "Close", new CodeExpression[0]));
                method.Statements.Add(statement);
                method.Statements.Add(new CodeMethodReturnStatement(new CodeVariableReferenceExpression("result")));
                declaration.Members.Add(method);
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Wrapper that GenerateWebService calls. Only NONE returns false: BuildCommandMethod
        /// catches its own exceptions and its result is not checked, so true comes back even when
        /// no method was added.
        /// </summary>
        public static bool AddCommandMethod(DB2DataAdapter adapter, string serviceName, DACommandTypes commandType, bool addWebMethod, string language, ref CodeTypeDeclaration declaration)
        {
            bool flag = false;
            if (commandType == DACommandTypes.NONE)
            {
                return flag;
            }
            try
            {
                BuildCommandMethod(adapter, serviceName, commandType, addWebMethod, language, ref declaration);
                flag = true;
            }
            catch
            {
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// The generated code's parameter of the given name, as db2DataAdapter1.SelectCommand.Parameters[name].
        /// </summary>
        private static CodeExpression GeneratedParameter(string name)
        {
            // The name goes in as a primitive string, so the generator quotes and escapes it for
            // the target language; in C# it reads
            // db2DataAdapter1.SelectCommand.Parameters["OUT1"].
            return new CodeIndexerExpression(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.Parameters"), new CodePrimitiveExpression(name));
        }

        /// <summary>
        /// Emits a public Shred method that returns a DataSet filled by the decomposition call. With
        /// addWebMethod it also marks the class with WebService, WebServiceBinding and ScriptService.
        /// The procedure inputs named here are bound to fixed values rather than method arguments.
        /// </summary>
        public static bool AddShredMethod(DB2DataAdapter adapter, string serviceName, bool addWebMethod, ref CodeTypeDeclaration declaration, string decomposeArguments, string xmlSchemaName)
        {
            bool result = false;
            string methodName = null;
            try
            {
                // The incoming class name is replaced, so class and namespace share the fixed name
                // in both languages, while the file names still use className from the caller. The
                // rename stays even if a later step fails.
                declaration.Name = "XML_DECOMPOSEDOCUMENT";
                if (adapter.SelectCommand.CommandType == CommandType.StoredProcedure)
                {
                    // The RETURN parameter is removed before any signature is built, so it never
                    // becomes an out argument of the generated method. The later loops still test
                    // for the name "RETURN". A procedure without one keeps all its parameters.
                    if (adapter.SelectCommand.Parameters.Contains("RETURN"))
                    {
                        DB2Parameter returnParam = adapter.SelectCommand.Parameters["RETURN"];
                        adapter.SelectCommand.Parameters.Remove(returnParam);
                    }
                }
                methodName = "Shred";
                CodeMemberMethod method = new CodeMemberMethod();
                if (addWebMethod)
                {
                    CodeAttributeDeclaration webMethod = new CodeAttributeDeclaration("WebMethod");
                    method.CustomAttributes.Add(webMethod);
                }
                method.Name = methodName;
                // Written as the short name DataSet, which resolves through the System.Data import
                // that the Generate method adds.
                method.ReturnType = new CodeTypeReference("DataSet");
                method.Attributes = MemberAttributes.Public;
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2Connection), "db2Connection1", new CodeObjectCreateExpression(typeof(DB2Connection), new CodeExpression[0])));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2DataAdapter), "db2DataAdapter1", new CodeObjectCreateExpression(typeof(DB2DataAdapter), new CodeExpression[0])));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2Command), "db2SelectCommand1", new CodeObjectCreateExpression(typeof(DB2Command), new CodeExpression[0])));
                // The select command's connection string is copied into the generated code as it
                // stands.
                method.Statements.Add(new CodeSnippetExpression("db2Connection1.ConnectionString = \"" + adapter.SelectCommand.Connection.ConnectionString + "\""));
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand = db2SelectCommand1"));
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.CommandType = CommandType." + adapter.SelectCommand.CommandType));
                string selectStatement = adapter.SelectCommand.CommandText;
                IBM.Data.Tools.db2vcxml.StringUtil.EscapeDoubleQuotes(ref selectStatement);
                if (string.Compare(codeLanguage, "CSharp", true) == 0)
                {
                    method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.CommandText = @\"" + selectStatement + "\""));
                }
                else
                {
                    method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.CommandText = \"" + selectStatement + "\""));
                }
                // Every remaining parameter becomes an argument, including the ones the next loop
                // binds to fixed values. InputOutput becomes ref, Output or ReturnValue becomes
                // out, and "@" is removed from the name, so "@DOC" gives "DOC_param".
                foreach (DB2Parameter dbParam in adapter.SelectCommand.Parameters)
                {
                    CodeParameterDeclarationExpression expression = new CodeParameterDeclarationExpression(TypeMapping.Mapping[dbParam.DB2Type], dbParam.ParameterName.Replace("@", "") + "_param");
                    if (dbParam.Direction == ParameterDirection.InputOutput)
                    {
                        expression.Direction = FieldDirection.Ref;
                    }
                    else if ((dbParam.Direction == ParameterDirection.Output) || (dbParam.Direction == ParameterDirection.ReturnValue))
                    {
                        expression.Direction = FieldDirection.Out;
                    }
                    method.Parameters.Add(expression);
                }
                // decomposeArguments is split at its first "^" on every pass: "SCH^DOC1" gives
                // rSchema "SCH" and documentId "DOC1". Any later carets are dropped, so "A^B^C"
                // gives "A" and "BC". Without a caret, IndexOf returns -1, Substring throws and
                // the method returns false; with no parameters the split never runs.
                foreach (DB2Parameter dbParam in adapter.SelectCommand.Parameters)
                {
                    string rSchema = decomposeArguments.Substring(0, decomposeArguments.IndexOf("^"));
                    string documentId = decomposeArguments.Substring(decomposeArguments.IndexOf("^"), decomposeArguments.Length - decomposeArguments.IndexOf("^"));
                    documentId = documentId.Replace("^", "");
                    string paramName = dbParam.ParameterName.Replace("@", "") + "_param";
                    // For a statement that is not a procedure, every parameter is bound to its
                    // argument under its exact name.
                    if (adapter.SelectCommand.CommandType != CommandType.StoredProcedure)
                    {
                        method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value = {2}", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                    }
                    else if (dbParam.ParameterName != "RETURN")
                    {
                        if (dbParam.Direction != ParameterDirection.Input)
                        {
                            // A parameter that is not Input is added with its direction and without a
                            // value. The provider fills it, and the try block below reads it back.
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Direction = ParameterDirection.{2}", dbParam.ParameterName, dbParam.DB2Type, dbParam.Direction)));
                        }
                        else if (dbParam.ParameterName == "RSCHEMA")
                        {
                            // Input parameters named RSCHEMA, XMLSCHEMANAME and DOCUMENTID get the
                            // matching value written as a string literal; the names must match
                            // exactly, including case. The value is joined into the format string
                            // before string.Format runs.
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value =\"" + rSchema + "\"", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                        }
                        else if (dbParam.ParameterName == "XMLSCHEMANAME")
                        {
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value =\"" + xmlSchemaName + "\"", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                        }
                        else if (dbParam.ParameterName == "DOCUMENTID")
                        {
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value =\"" + documentId + "\"", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                        }
                        else if (dbParam.ParameterName == "VALIDATION")
                        {
                            // VALIDATION is bound to the number 1, and ACTIONFILE, DOCSTORE and
                            // CONTINUE are bound to DBNull.Value.
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value =1", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                        }
                        else if ((dbParam.ParameterName == "ACTIONFILE") || (dbParam.ParameterName == "DOCSTORE") || (dbParam.ParameterName == "CONTINUE"))
                        {
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value =DBNull.Value", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                        }
                        else
                        {
                            // Any other input parameter of the procedure is bound to its method
                            // argument.
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value = {2}", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                        }
                    }
                }
                // No Open is emitted because DbDataAdapter.Fill opens a closed connection itself
                // and closes it again; the finally below also closes it.
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.Connection = db2Connection1"));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DataSet), "ds", new CodeObjectCreateExpression(typeof(DataSet), new CodeExpression[0])));
                CodeTryCatchFinallyStatement statement = new CodeTryCatchFinallyStatement();
                statement.TryStatements.Add(new CodeSnippetExpression("db2DataAdapter1.Fill(ds)"));
                if (adapter.SelectCommand.CommandType == CommandType.StoredProcedure)
                {
                    // After Fill, each InputOutput, Output or ReturnValue parameter is copied into
                    // its ref or out argument. The value is cast to the type name that
                    // VSDataObjectConceptMapper gives for the upper-cased DB2Type name, for
                    // example the key "VARCHAR" for DB2Type.VarChar. The generated parameter is
                    // looked up by its name without "@".
                    foreach (DB2Parameter dbParam in adapter.SelectCommand.Parameters)
                    {
                        if (dbParam.ParameterName == "RETURN")
                        {
                            continue;
                        }
                        if ((dbParam.Direction == ParameterDirection.InputOutput) || (dbParam.Direction == ParameterDirection.Output) || (dbParam.Direction == ParameterDirection.ReturnValue))
                        {
                            string outName = dbParam.ParameterName.Replace("@", "") + "_param";
                            VSDataObjectConceptMapper mapper = new VSDataObjectConceptMapper();
                            object[] values = new object[] { dbParam.DB2Type.ToString().ToUpper() };
                            string frameworkType = (string) mapper.MapValuesToConcept("", "FRAMEWORKDATATYPE", values);
                            statement.TryStatements.Add(new CodeAssignStatement(new CodeVariableReferenceExpression(outName), new CodeCastExpression(frameworkType, new CodePropertyReferenceExpression(GeneratedParameter(dbParam.ParameterName.Replace("@", "")), "Value"))));
                        }
                    }
                }
                // A DB2Exception is rethrown to the caller of the generated method, and the
                // finally closes the connection.
                CodeCatchClause clause = new CodeCatchClause("ex", new CodeTypeReference("DB2Exception"));
                clause.Statements.Add(new CodeThrowExceptionStatement(new CodeVariableReferenceExpression("ex")));
                statement.CatchClauses.Add(clause);
                statement.FinallyStatements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("db2Connection1"), "Close", new CodeExpression[0]));
                method.Statements.Add(statement);
                method.Statements.Add(new CodeMethodReturnStatement(new CodeVariableReferenceExpression("ds")));
                declaration.Members.Add(method);
                // The attributes are added to the class each time this method runs, but, like the
                // web-service imports, only when the project already has a web service.
                if (addWebMethod)
                {
                    CodeAttributeDeclaration declaration2 = new CodeAttributeDeclaration("WebService");
                    declaration.CustomAttributes.Add(declaration2);
                    CodeAttributeDeclaration declaration3 = new CodeAttributeDeclaration("WebServiceBinding");
                    declaration.CustomAttributes.Add(declaration3);
                    CodeAttributeDeclaration declaration4 = new CodeAttributeDeclaration("ScriptService");
                    declaration.CustomAttributes.Add(declaration4);
                }
                // A failure before Members.Add leaves declaration without the method, though a
                // removed RETURN parameter stays removed from the adapter.
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Emits a public Select method that returns a DataSet. Procedure out and in-out parameters
        /// become out and ref arguments, copied back after Fill. With addWebMethod the class is marked
        /// WebService and WebServiceBinding, plus ScriptService when includeAjax is set.
        /// </summary>
        public static bool AddSelectMethod(DB2DataAdapter adapter, string serviceName, bool addWebMethod, ref CodeTypeDeclaration declaration, bool includeAjax)
        {
            bool result = false;
            string methodName = null;
            try
            {
                // RETURN is first looked up by name. If that throws, the fallback removes the
                // first parameter when its direction is ReturnValue; a failure there, such as an
                // empty list, is ignored. A return parameter removed either way stays out of the
                // signature.
                if (adapter.SelectCommand.CommandType == CommandType.StoredProcedure)
                {
                    try
                    {
                        DB2Parameter returnParam = adapter.SelectCommand.Parameters["RETURN"];
                        adapter.SelectCommand.Parameters.Remove(returnParam);
                    }
                    catch
                    {
                        try
                        {
                            DB2Parameter firstParam = adapter.SelectCommand.Parameters[0];
                            if (firstParam.Direction == ParameterDirection.ReturnValue)
                            {
                                adapter.SelectCommand.Parameters.Remove(firstParam);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                methodName = "Select";
                CodeMemberMethod method = new CodeMemberMethod();
                if (addWebMethod)
                {
                    CodeAttributeDeclaration webMethod = new CodeAttributeDeclaration("WebMethod");
                    method.CustomAttributes.Add(webMethod);
                }
                method.Name = methodName;
                method.ReturnType = new CodeTypeReference("DataSet");
                method.Attributes = MemberAttributes.Public;
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2Connection), "db2Connection1", new CodeObjectCreateExpression(typeof(DB2Connection), new CodeExpression[0])));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2DataAdapter), "db2DataAdapter1", new CodeObjectCreateExpression(typeof(DB2DataAdapter), new CodeExpression[0])));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DB2Command), "db2SelectCommand1", new CodeObjectCreateExpression(typeof(DB2Command), new CodeExpression[0])));
                method.Statements.Add(new CodeSnippetExpression("db2Connection1.ConnectionString = \"" + adapter.SelectCommand.Connection.ConnectionString + "\""));
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand = db2SelectCommand1"));
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.CommandType = CommandType." + adapter.SelectCommand.CommandType));
                string selectStatement = adapter.SelectCommand.CommandText;
                IBM.Data.Tools.db2vcxml.StringUtil.EscapeDoubleQuotes(ref selectStatement);
                if (string.Compare(codeLanguage, "CSharp", true) == 0)
                {
                    method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.CommandText = @\"" + selectStatement + "\""));
                }
                else
                {
                    method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.CommandText = \"" + selectStatement + "\""));
                }
                foreach (DB2Parameter dbParam in adapter.SelectCommand.Parameters)
                {
                    // Directions map as in AddShredMethod: InputOutput to ref, Output and
                    // ReturnValue to out, with "@" removed from the name.
                    CodeParameterDeclarationExpression expression = new CodeParameterDeclarationExpression(TypeMapping.Mapping[dbParam.DB2Type], dbParam.ParameterName.Replace("@", "") + "_param");
                    if (dbParam.Direction == ParameterDirection.InputOutput)
                    {
                        expression.Direction = FieldDirection.Ref;
                    }
                    else if ((dbParam.Direction == ParameterDirection.Output) || (dbParam.Direction == ParameterDirection.ReturnValue))
                    {
                        expression.Direction = FieldDirection.Out;
                    }
                    // A parameter with ArrayLength above zero becomes a one-dimensional array
                    // typed by its DbType name; for example, DbType Int32 gives Int32[], which
                    // resolves through the System import.
                    if (dbParam.ArrayLength > 0)
                    {
                        expression.Type.ArrayRank = 1;
                        expression.Type.BaseType = dbParam.DbType.ToString();
                    }
                    method.Parameters.Add(expression);
                }
                // Binding follows the same rules as in AddShredMethod, except that every input
                // parameter of a procedure takes its method argument and none gets a fixed value.
                foreach (DB2Parameter dbParam in adapter.SelectCommand.Parameters)
                {
                    string paramName = dbParam.ParameterName.Replace("@", "") + "_param";
                    if (adapter.SelectCommand.CommandType != CommandType.StoredProcedure)
                    {
                        method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value = {2}", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                    }
                    else if (dbParam.ParameterName != "RETURN")
                    {
                        if (dbParam.Direction != ParameterDirection.Input)
                        {
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Direction = ParameterDirection.{2}", dbParam.ParameterName, dbParam.DB2Type, dbParam.Direction)));
                        }
                        else
                        {
                            method.Statements.Add(new CodeSnippetExpression(string.Format("db2DataAdapter1.SelectCommand.Parameters.Add(\"{0}\", DB2Type.{1}).Value = {2}", dbParam.ParameterName, dbParam.DB2Type, paramName)));
                            // Array inputs also get their length set on the generated parameter,
                            // found by its full name: ArrayLength 5 on "@IDS" gives
                            // db2DataAdapter1.SelectCommand.Parameters["@IDS"].ArrayLength = 5 in
                            // C#.
                            if (dbParam.ArrayLength > 0)
                            {
                                method.Statements.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(GeneratedParameter(dbParam.ParameterName), "ArrayLength"), new CodePrimitiveExpression(dbParam.ArrayLength)));
                            }
                        }
                    }
                }
                // As in AddShredMethod, no explicit Open is emitted, because Fill opens and closes
                // the connection.
                method.Statements.Add(new CodeSnippetExpression("db2DataAdapter1.SelectCommand.Connection = db2Connection1"));
                method.Statements.Add(new CodeVariableDeclarationStatement(typeof(DataSet), "ds", new CodeObjectCreateExpression(typeof(DataSet), new CodeExpression[0])));
                CodeTryCatchFinallyStatement statement = new CodeTryCatchFinallyStatement();
                statement.TryStatements.Add(new CodeSnippetExpression("db2DataAdapter1.Fill(ds)"));
                if (adapter.SelectCommand.CommandType == CommandType.StoredProcedure)
                {
                    // Out and in-out values are copied back after Fill as in AddShredMethod, each
                    // cast to the type the mapper returns for its DB2Type.
                    foreach (DB2Parameter dbParam in adapter.SelectCommand.Parameters)
                    {
                        if (dbParam.ParameterName == "RETURN")
                        {
                            continue;
                        }
                        if ((dbParam.Direction == ParameterDirection.InputOutput) || (dbParam.Direction == ParameterDirection.Output) || (dbParam.Direction == ParameterDirection.ReturnValue))
                        {
                            string outName = dbParam.ParameterName.Replace("@", "") + "_param";
                            VSDataObjectConceptMapper mapper = new VSDataObjectConceptMapper();
                            object[] values = new object[] { dbParam.DB2Type.ToString().ToUpper() };
                            string frameworkType = (string) mapper.MapValuesToConcept("", "FRAMEWORKDATATYPE", values);
                            statement.TryStatements.Add(new CodeAssignStatement(new CodeVariableReferenceExpression(outName), new CodeCastExpression(frameworkType, new CodePropertyReferenceExpression(GeneratedParameter(dbParam.ParameterName.Replace("@", "")), "Value"))));
                        }
                    }
                }
                CodeCatchClause clause = new CodeCatchClause("ex", new CodeTypeReference("DB2Exception"));
                clause.Statements.Add(new CodeThrowExceptionStatement(new CodeVariableReferenceExpression("ex")));
                statement.CatchClauses.Add(clause);
                statement.FinallyStatements.Add(new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("db2Connection1"), "Close", new CodeExpression[0]));
                method.Statements.Add(statement);
                method.Statements.Add(new CodeMethodReturnStatement(new CodeVariableReferenceExpression("ds")));
                declaration.Members.Add(method);
                // The class attributes, like the web-service imports in GenerateWebService, are
                // added only when the project already has a web service; ScriptService only when
                // includeAjax is set too.
                if (addWebMethod)
                {
                    CodeAttributeDeclaration declaration2 = new CodeAttributeDeclaration("WebService");
                    declaration.CustomAttributes.Add(declaration2);
                    CodeAttributeDeclaration declaration3 = new CodeAttributeDeclaration("WebServiceBinding");
                    declaration.CustomAttributes.Add(declaration3);
                    if (includeAjax)
                    {
                        CodeAttributeDeclaration declaration4 = new CodeAttributeDeclaration("ScriptService");
                        declaration.CustomAttributes.Add(declaration4);
                    }
                }
                // result becomes true only after the method was added and the class attributes
                // set. An earlier exception leaves declaration without the method, but the removed
                // return parameter stays removed from the adapter.
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }
    }
}
