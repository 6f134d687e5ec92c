/*
 * Adapts the DB2 ADO.NET provider to the VSProvider framework. The SetupParams_ methods fill a
 * VSCommand for the db2eas stored procedures that deploy, replace and remove DADX web services,
 * update a group password, and start or stop the web-service application. Each public SetupParams_
 * method first calls its internal Setup* partner, which adds the input parameters. It then appends
 * the outmsg/outrc outputs (and url for deploy and redeploy), so inputs always come before outputs
 * in the collection. Capability checks test single bits of the flags returned by
 * DB2ConnPool.GetProvFunc. CreateConnection turns an open or closed DB2Connection into a
 * VSConnection through VSConnectionManager, keyed on server type and version.
 * InitializeFeatureList lazily creates the shared static pool and builds the data-type tables from
 * the DB2Type enum. The remaining members build data adapters, classify DB2 exceptions, test
 * connection strings and start external tools from command bar buttons.
 */
namespace IBM.Data.Tools.Provider.DB2
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;

    using IBM.Data.DB2;
    using IBM.Data.Tools;
    using IBM.Data.Tools.Diag;
    using IBM.Data.Tools.DataType.Common;
    using IBM.Data.Tools.Provider.Common;
    using IBM.Data.Tools.Extension.Common;
    using IBM.Data.Tools.Utilities.Common;
    using Microsoft.VisualStudio.CommandBars;
    using System.Collections.Generic;

    public partial class DB2VSProvider : VSProvider
    {
        /// <summary>
        /// Command bar buttons for the tool launchers further down; each starts null.
        /// </summary>
        private CommandBarButton devctrCmdBarButton = null;
        private CommandBarButton ctlctrCmdBarButton = null;
        private CommandBarButton replctrCmdBarButton = null;
        private CommandBarButton cmdctrCmdBarButton = null;
        private CommandBarButton taskctrCmdBarButton = null;
        private CommandBarButton hlthctrCmdBarButton = null;
        private CommandBarButton jrnlctrCmdBarButton = null;
        private CommandBarButton infoctrCmdBarButton = null;
        private CommandBarButton odsBarButton = null;
        private CommandBarButton odaBarButton = null;
        private CommandBarButton idaBarButton = null;
        private CommandBarButton querytunerBarButton = null;

        /// <summary>
        /// Executable paths for the four tool launchers below, all starting as the empty string;
        /// while a path is null or empty, its click handler returns without starting anything.
        /// </summary>
        private string odsPath = "";
        private string odaPath = "";
        private string idaPath = "";
        private string q3ePath = "";
        
        #region SetupParams_
        /// <summary>
        /// Adds the deploy inputs through SetupIBMWSDeploy, then three outputs in this order: url
        /// (512), outmsg (250) and outrc (integer). The outputs are appended even when
        /// SetupIBMWSDeploy returned early over a server name it could not split, and the command
        /// then carries no server or port parameter.
        /// </summary>
        public override void SetupParams_IBMWSDeploy(string dadxFileName, string dadxContent, VSConnection vsConn, ref VSCommand vsCmd)
        {
            SetupIBMWSDeploy(dadxFileName, dadxContent,vsConn, ref vsCmd);
            // The one variable outUrlParam is reused for all three output parameters; each Add
            // stores the current object before the variable is pointed at a new one.
            DB2Parameter outUrlParam = new DB2Parameter("url", DB2Type.VarChar, 512);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outmsg", DB2Type.VarChar, 250);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outrc", DB2Type.Integer);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);
        }
        
        /// <summary>
        /// Sets the procedure name as command text and appends, in order, filename, content,
        /// dbname, uid, pwd, server and port. It does not clear the collection, so any parameters
        /// already on vsCmd stay in front of these.
        /// </summary>
        internal void SetupIBMWSDeploy(string dadxFileName,string  dadxContent,VSConnection vsConn, ref VSCommand vsCmd)
        {
            vsCmd.DbCommandInst.CommandText = "db2eas.createdadxwebservice";
            DB2Parameter filenameParam = new DB2Parameter("filename", DB2Type.VarChar, 100);
            filenameParam.Direction = ParameterDirection.Input;
            // The extension is appended here only, so "orders" becomes "orders.dadx"; the delete
            // and redeploy setups pass the file name unchanged.
            filenameParam.Value = dadxFileName + ".dadx";
            vsCmd.DbCommandInst.Parameters.Add(filenameParam);

            // The content goes as a CLOB sized 1048576, so the whole DADX document travels in a
            // single parameter.
            DB2Parameter contentParam = new DB2Parameter("content", DB2Type.Clob, 1048576);
            contentParam.Direction = ParameterDirection.Input;
            contentParam.Value = dadxContent;
            vsCmd.DbCommandInst.Parameters.Add(contentParam);

            DB2Parameter dbNameParam = new DB2Parameter("dbname", DB2Type.VarChar, 8);
            dbNameParam.Direction = ParameterDirection.Input;
            // Only the LUW and UW platform names keep the alias as typed. For example, "sample" is
            // sent as "SAMPLE" on any other platform name and as "sample" on LUW or UW.
            if ((vsConn.DataConn.DbPlatformName != "LUW") && (vsConn.DataConn.DbPlatformName != "UW"))
            {
                dbNameParam.Value = vsConn.DataConn.DatabaseAliasName.ToUpper();
            }
            else
            {
                dbNameParam.Value = vsConn.DataConn.DatabaseAliasName;
            }

            vsCmd.DbCommandInst.Parameters.Add(dbNameParam);

            DB2Parameter uidParam = new DB2Parameter("uid", DB2Type.VarChar,128);
            uidParam.Direction = ParameterDirection.Input;
            uidParam.Value = vsConn.DataConn.UserName;
            vsCmd.DbCommandInst.Parameters.Add(uidParam);

            // The password is not sent as text. EncryptString fills binpwd through its out
            // argument, and that byte array becomes the VarBinary value.
            DB2Parameter pwdParam = new DB2Parameter("pwd", DB2Type.VarBinary,128);
            pwdParam.Direction = ParameterDirection.Input;
            byte[] binpwd=null;
            VSCryptoUtil.EncryptString(vsConn.DataConn.Password,out binpwd);
            pwdParam.Value = binpwd;
            vsCmd.DbCommandInst.Parameters.Add(pwdParam);

            // With no colon, the whole server name is used and the port is fixed at 50000. For
            // example, "dbhost" gives server "dbhost" and port 50000.
            if (vsConn.DataConn.ServerName.IndexOf(":") < 0)
            {
                DB2Parameter serverParam = new DB2Parameter("server", DB2Type.VarChar, 50);
                serverParam.Direction = ParameterDirection.Input;
                serverParam.Value = vsConn.DataConn.ServerName;
                vsCmd.DbCommandInst.Parameters.Add(serverParam);

                DB2Parameter portParam = new DB2Parameter("port", DB2Type.Integer);
                portParam.Direction = ParameterDirection.Input;
                portParam.Value = 50000;
                vsCmd.DbCommandInst.Parameters.Add(portParam);
            }
            else
            {
                // A name with a colon must split into exactly two parts, and both must pass
                // StringUtil.IsInteger, or the method returns with neither server nor port added.
                // For example, "dbhost:50001" returns early because "dbhost" fails the check, and
                // "a:b:c" returns early because it has three parts.
                string[] serverInfo = vsConn.DataConn.ServerName.Split(new char[]{':'});
                if (serverInfo == null)
                    return;
                else if (serverInfo.Length != 2)
                    return;
                else if (!IBM.Data.Tools.db2vcxml.StringUtil.IsInteger(serverInfo[0]))
                    return;
                else if (!IBM.Data.Tools.db2vcxml.StringUtil.IsInteger(serverInfo[1]))
                    return;
                else
                {
                    DB2Parameter serverParam = new DB2Parameter("server", DB2Type.VarChar,50);
                    serverParam.Direction = ParameterDirection.Input;
                    // The server value is the part before the colon and the port value is the part
                    // after it, still as the string produced by Split.
                    serverParam.Value = serverInfo[0];
                    vsCmd.DbCommandInst.Parameters.Add(serverParam);

                    DB2Parameter portParam = new DB2Parameter("port", DB2Type.Integer);
                    portParam.Direction = ParameterDirection.Input;
                    portParam.Value = serverInfo[1];
                    vsCmd.DbCommandInst.Parameters.Add(portParam);
                }
            }
        }
				
        #endregion SetupParams_
        #region SetupParams_

        /// <summary>
        /// Adds the removal inputs through SetupIBMWSDelete, then only outmsg and outrc. There is
        /// no url output here, unlike deploy and redeploy.
        /// </summary>
        public override void SetupParams_IBMWSDelete(string dadxFileName, string group, VSConnection vsConn, ref VSCommand vsCmd)
        {
            SetupIBMWSDelete(dadxFileName, group, vsConn, ref vsCmd);
            DB2Parameter outUrlParam = new DB2Parameter("outmsg", DB2Type.VarChar, 250);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outrc", DB2Type.Integer);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);
        }
        
        /// <summary>
        /// Names the removal procedure and appends group then filename to the existing collection.
        /// The file name is passed exactly as given, with no ".dadx" suffix added, so the caller
        /// must supply whatever form the stored service is registered under.
        /// </summary>
        internal void SetupIBMWSDelete(string dadxFileName, string group, VSConnection vsConn, ref VSCommand vsCmd)
        {
            vsCmd.DbCommandInst.CommandText = "db2eas.removedadxwebservice";
            DB2Parameter groupParam = new DB2Parameter("group",DB2Type.VarChar, 50);
            groupParam.Direction = ParameterDirection.Input;
            groupParam.Value = group;
            vsCmd.DbCommandInst.Parameters.Add(groupParam);

            DB2Parameter filenameParam = new DB2Parameter("filename",DB2Type.VarChar, 100);
            filenameParam.Direction = ParameterDirection.Input;
            filenameParam.Value = dadxFileName;
            vsCmd.DbCommandInst.Parameters.Add(filenameParam);
        }
        #endregion SetupParams_
        #region SetupParams_

        /// <summary>
        /// Adds the replace inputs through SetupIBMWSRedeploy, then the same three outputs as
        /// deploy, in the same order: url, outmsg, outrc.
        /// </summary>
        public override void SetupParams_IBMWSRedeploy(string dadxFileName, string dadxContent, string group, VSConnection vsConn, ref VSCommand vsCmd)
        {
            SetupIBMWSRedeploy(dadxFileName, dadxContent,group, vsConn, ref vsCmd);
            DB2Parameter outUrlParam = new DB2Parameter("url", DB2Type.VarChar, 512);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outmsg", DB2Type.VarChar, 250);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outrc", DB2Type.Integer);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);
        }
        
        /// <summary>
        /// Names the replace procedure and appends group, filename and content. Unlike deploy, it
        /// sends no connection details (dbname, uid, pwd, server, port) and does not add the
        /// ".dadx" suffix.
        /// </summary>
        internal void SetupIBMWSRedeploy(string dadxFileName,string  dadxContent, string group, VSConnection vsConn, ref VSCommand vsCmd)
        {
            vsCmd.DbCommandInst.CommandText = "db2eas.replacedadxwebservice";
            DB2Parameter groupParam = new DB2Parameter("group", DB2Type.VarChar,50);
            groupParam.Direction = ParameterDirection.Input;
            groupParam.Value = group;
            vsCmd.DbCommandInst.Parameters.Add(groupParam);

            DB2Parameter filenameParam = new DB2Parameter("filename", DB2Type.VarChar, 100);
            filenameParam.Direction = ParameterDirection.Input;
            filenameParam.Value = dadxFileName;
            vsCmd.DbCommandInst.Parameters.Add(filenameParam);

            // Same CLOB size limit as in deploy, so a replacement document is bounded the same way
            // as a first deployment.
            DB2Parameter contentParam = new DB2Parameter("content", DB2Type.Clob, 1048576);
            contentParam.Direction = ParameterDirection.Input;
            contentParam.Value = dadxContent;
            vsCmd.DbCommandInst.Parameters.Add(contentParam);
        }
        #endregion SetupParams_

        #region SetupParams_
        /// <summary>
        /// Adds group and password through SetupIBMWSUpdatePwd, then outmsg and outrc.
        /// </summary>
        public override void SetupParams_IBMWSUpdatePwd(string group, string pwd, VSConnection vsConn, ref VSCommand vsCmd)
        {
            SetupIBMWSUpdatePwd(group, pwd, vsConn, ref vsCmd);
            DB2Parameter outUrlParam = new DB2Parameter("outmsg", DB2Type.VarChar, 250);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outrc", DB2Type.Integer);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);
        }
        
        /// <summary>
        /// Sets no command text, so whatever procedure name vsCmd already carries is the one that
        /// runs. The caller must set CommandText before or after this call.
        /// </summary>
        internal void SetupIBMWSUpdatePwd(string group, string pwd, VSConnection vsConn, ref VSCommand vsCmd)
        {
            DB2Parameter groupParam = new DB2Parameter("group", DB2Type.VarChar, 50);
            groupParam.Direction = ParameterDirection.Input;
            groupParam.Value = group;
            vsCmd.DbCommandInst.Parameters.Add(groupParam);

            // Here the password is sent as plain VarChar text, sized 18, rather than through
            // EncryptString as in deploy.
            DB2Parameter passwordParam = new DB2Parameter("password", DB2Type.VarChar, 18);
            passwordParam.Direction = ParameterDirection.Input;
            passwordParam.Value = pwd;
            vsCmd.DbCommandInst.Parameters.Add(passwordParam);
        }
        #endregion SetupParams_

        #region SetupParams_
        /// <summary>
        /// Clears the parameter collection first, so this can be applied to a command that already
        /// holds parameters from an earlier operation. It then adds appname and operation "stop",
        /// followed by outmsg and outrc.
        /// </summary>
        public override void SetupParams_IBMWSStopApp(ref VSCommand vsCmd)
        {
            vsCmd.DbCommandInst.CommandText="db2eas.app";
            vsCmd.DbCommandInst.Parameters.Clear();
            DB2Parameter appNameParam = new DB2Parameter("appname", DB2Type.VarChar, 128);
            appNameParam.Direction = ParameterDirection.Input;
            appNameParam.Value = "DB2WebServices";

            vsCmd.DbCommandInst.Parameters.Add(appNameParam);

            // Size 5 is the longest operation value used here ("start"); "stop" fits within it.
            DB2Parameter operationParam = new DB2Parameter("operation", DB2Type.VarChar,5);
            operationParam.Direction = ParameterDirection.Input;
            operationParam.Value = "stop";

            vsCmd.DbCommandInst.Parameters.Add(operationParam);

            DB2Parameter outUrlParam = new DB2Parameter("outmsg", DB2Type.VarChar, 250);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outrc", DB2Type.Integer);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);
        }
        #endregion SetupParams_

        #region SetupParams_
        /// <summary>
        /// Same layout as SetupParams_IBMWSStopApp; only the operation value differs. Clearing
        /// first means a command prepared for stop can be reused for start.
        /// </summary>
        public override void SetupParams_IBMWSStartApp(ref VSCommand vsCmd)
        {
            vsCmd.DbCommandInst.CommandText="db2eas.app";
            vsCmd.DbCommandInst.Parameters.Clear();
            DB2Parameter appNameParam = new DB2Parameter("appname", DB2Type.VarChar, 128);
            appNameParam.Direction = ParameterDirection.Input;
            appNameParam.Value = "DB2WebServices";

            vsCmd.DbCommandInst.Parameters.Add(appNameParam);

            DB2Parameter operationParam = new DB2Parameter("operation", DB2Type.VarChar,5);
            operationParam.Direction = ParameterDirection.Input;
            operationParam.Value = "start";

            vsCmd.DbCommandInst.Parameters.Add(operationParam);

            DB2Parameter outUrlParam = new DB2Parameter("outmsg", DB2Type.VarChar, 250);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);

            outUrlParam = new DB2Parameter("outrc", DB2Type.Integer);
            outUrlParam.Direction = ParameterDirection.Output;
            vsCmd.DbCommandInst.Parameters.Add(outUrlParam);
        }
        #endregion SetupParams_

        /// <summary>
        /// Static, so one pool object is shared by every DB2VSProvider instance.
        /// InitializeFeatureList creates it on first use. The capability checks call static
        /// DB2ConnPool methods and do not read this field.
        /// </summary>
        private static DB2ConnPool s_connPool;

        public DB2VSProvider()
            : base()
        {
        }

        #region GetVSValidateKey
        /// <summary>
        /// Fixed key for this provider; it does not depend on the connection or on the pool flags.
        /// </summary>
        public override string GetValidateKey()
        {
            return "DB2";
        }
        #endregion GetVSValidateKey

        #region SignUpFeatureList
        /// <summary>
        /// Lets the base class register its features first, then sets the DB2-specific ones, so
        /// these settings take the last word. Database enumeration is gated on DbDiscoverySupport
        /// (flag value 2), not on DbEnumerationSupport (flag value 1). Full quoting and
        /// create-database-from-connection are set unconditionally.
        /// </summary>
        public override void SignUpFeatureList()
        {	
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceInfo);
            base.SignUpFeatureList();

            if (DbDiscoverySupport() == true)
            {
                ListOfFeatures.SetFeature(ProviderFeature.DbEnumerationSupport, SupportEnum.Supported);
            }

            ListOfFeatures.SetFeature(ProviderFeature.FullQuoteSupport, SupportEnum.Supported);
            ListOfFeatures.SetFeature(ProviderFeature.ConnCreateDatabaseSupport, SupportEnum.Supported);

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceInfo);

        }
        #endregion SignUpFeatureList

        #region DbEnumerationSupported
        /// <summary>
        /// True when bit value 1 is set in the provider flags. For example, flags 5 (binary 0101)
        /// gives 1 &amp; 5 = 1, so true, while flags 6 gives 0, so false. The two trace lines call
        /// GetProvFunc outside the try block, so an exception there propagates instead of yielding
        /// false.
        /// </summary>
        public override bool DbEnumerationSupport()
        {
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());
            VsaiDB2Trace.FncData(13, 1, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());

            bool ret = false;
            try
            {
                if ((1 & (int)DB2ConnPool.GetProvFunc()) == 1)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                // Only this check sets false explicitly in its catch. The other three start at
                // false, so a failure inside their try also returns false.
                ret = false;
            }

            return ret;
        }
        #endregion DbEnumerationSupported

        #region DbDirectConnectSupported
        /// <summary>
        /// True when bit value 8 is set. For example, flags 12 (binary 1100) gives 8 &amp; 12 = 8,
        /// so true, while flags 5 gives 0, so false.
        /// </summary>
        public override bool DbDirectConnectSupport()
        {
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());
            VsaiDB2Trace.FncData(14, 1, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());

            bool ret = false;
            try
            {
                if ((8 & (int)DB2ConnPool.GetProvFunc()) == 8)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
            }

            return ret;
        }
        #endregion DbDirectConnectSupported

        #region DbDiscoverySupport
        /// <summary>
        /// True when bit value 2 is set. For example, flags 6 (binary 0110) gives 2 &amp; 6 = 2, so
        /// true. SignUpFeatureList uses this result to decide the enumeration feature.
        /// </summary>
        public override bool DbDiscoverySupport()
        {
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());
            VsaiDB2Trace.FncData(15, 1, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());

            bool ret = false;
            try
            {
                if ((2 & (int)DB2ConnPool.GetProvFunc()) == 2)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {

            }

            return ret;

        }
        #endregion

        #region  DbCreateDropDbSupported
        /// <summary>
        /// True when bit value 4 is set. For example, flags 5 gives 4 &amp; 5 = 4, so true, and
        /// flags 3 gives 0, so false.
        /// </summary>
        public override bool DbCreateDropDbSupport()
        {
            VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());
            VsaiDB2Trace.FncData(16, 1, "DB2ConnPool.GetProvFunc().ToString():" + DB2ConnPool.GetProvFunc().ToString());

            bool ret = false;
            try
            {
                if ((4 & (int)DB2ConnPool.GetProvFunc()) == 4)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
            }

            return ret;
        }
        #endregion DbCreateDropDbSupported

        #region CreateConnection
        /// <summary>
        /// Requires a non-null DbConnection that is a DB2Connection; otherwise it throws
        /// ArgumentException before anything is opened. It then reads ServerType and ServerVersion,
        /// both of which must be non-empty. It passes them to VSConnectionManager, with this
        /// provider and the original connection, to get the VSConnection. Every failure inside the
        /// try, including the checks thrown there, leaves as a CreateConnectionException that wraps
        /// the cause.
        /// </summary>
        public override VSConnection CreateConnection(DbConnection dbConnection)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceInfo);
            VsaiDB2Trace.FncEntry(17);

            DB2Connection db2Connection = null;
            VSConnection vsConnection = null;
            bool needClose = false;
            if (dbConnection != null)
            {
                db2Connection = dbConnection as DB2Connection;
            }
            else
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSConnection).TraceError, "CreateConnection: DbConnection is null");
                VsaiDB2Trace.FncData(17, 1, "CreateConnection: DbConnection is null");
                throw new ArgumentException("CreateConnection: DbConnection is null");
            }

            if (db2Connection == null)
            {
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "CreateConnection: Could not cast DbConnection to DB2Connection");
                VsaiDB2Trace.FncData(17, 2, "CreateConnection: Could not cast DbConnection to DB2Connection");
                throw new ArgumentException("CreateConnection: Could not cast DbConnection to DB2Connection");
            }
            try
            {
                // Only a closed connection is opened here. needClose is set after Open succeeds,
                // so if Open throws, the finally block does not try to close it. A connection in
                // any other state is used as it is.
                if (db2Connection.State == ConnectionState.Closed)
                {
                    db2Connection.Open();
                    needClose = true;
                }

                string serverType;
                string serverVersion;

                serverType = db2Connection.ServerType;
                serverVersion = db2Connection.ServerVersion;

                // This exception is raised inside the try, so the catch below catches it and
                // throws it again wrapped in a new CreateConnectionException.
                if ((serverType == null) || (serverType.Length == 0))
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "Could not get ServerType from DB2Connection");
                    VsaiDB2Trace.FncData(17, 3, "Could not get ServerType from DB2Connection");
                    throw new CreateConnectionException("Could not get ServerType from DB2Connection");
                }

                if ((serverVersion == null) || (serverVersion.Length == 0))
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "Could not get ServerVersion from DB2Connection");
                    VsaiDB2Trace.FncData(17, 4, "Could not get ServerVersion from DB2Connection");
                    throw new CreateConnectionException("Could not get ServerVersion from DB2Connection");
                }

                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, serverVersion);
                VsaiDB2Trace.FncData(17, 5, serverVersion);
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "server type:" + serverType);
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "server version:" + serverVersion);
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "server type_version:" + serverType + "_" + serverVersion);
                VsaiDB2Trace.FncData(17, 7, "server type:" + serverType);
                VsaiDB2Trace.FncData(17, 8, "server version:" + serverVersion);
                VsaiDB2Trace.FncData(17, 9, "server type_version:" + serverType + "_" + serverVersion);
                //Collect the Values and create the VS Cpnnection object
                //and pass it on to the vsProviderManager
                VSConnectionManager conMgr = VSConnectionManager.GetManager();
                // The manager receives the original DbConnection. If that connection was closed on
                // entry, the finally block closes it again before returning, so the VSConnection
                // gets it back in its original state.
                vsConnection = conMgr.GetConnection(serverType, serverVersion, this,dbConnection);
            }


            catch (Exception exp)
            {
                string expMs = exp.Message;

                // Traces the inner exception and the outer message when there is an inner
                // exception, and the full outer exception otherwise. Either way the original
                // exception becomes the inner exception of the one thrown below.
                if (exp.InnerException == null)
                {
                    VSTrace.WriteExceptionIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, exp);
                    VsaiDB2Trace.FncData(17, 12, exp.ToString());
                }
                else
                {
                    string expInnerMessage = exp.InnerException.Message;

                    VSTrace.WriteExceptionIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, exp.InnerException);
                    VsaiDB2Trace.FncData(17, 10, exp.InnerException.ToString());
                    VsaiDB2Trace.FncData(17, 11,  exp.Message);
                }

                throw new CreateConnectionException("Could not create VSConnection:" + ExtensionName + dbConnection.ToString(), exp);
            }
            finally
            {
                // Restores the caller's connection state: only a connection this method opened is
                // closed. This runs on success and on failure alike.
                if (needClose)
                {
                    db2Connection.Close();
                }
            }

            // Checked after the finally block, so a null result from the manager is reported with
            // the connection already back in its original state.
            if (vsConnection == null)
            {
                string nullInfo = "vsConnection = null";
                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceError, "Could not create VSConnection:" + ExtensionName + dbConnection.ToString() + nullInfo);
                VsaiDB2Trace.FncData(17, 13, "Could not create VSConnection:" + ExtensionName + dbConnection.ToString() + nullInfo);
                throw new CreateConnectionException("Could not create VSConnection:" + ExtensionName + dbConnection.ToString());
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(DB2VSTraceComponent.DB2VSEntry).TraceInfo);
            VsaiDB2Trace.FncRetcode(17, 0);
            return vsConnection;
        }
        #endregion CreateConnection

        #region CreateConnection3
        /// <summary>
        /// Ignores filterInfo and delegates to the one-argument overload. Any exception is caught
        /// and only its message traced, so this overload returns null instead of throwing, and
        /// callers must check for null.
        /// </summary>
        public override VSConnection CreateConnection(DbConnection dbConnection, FilterInfo filterInfo)
        {
            VSConnection newConnection = null;

            VsaiDB2Trace.FncEntry(17);
            try
            {
                newConnection = CreateConnection(dbConnection);
            }
            catch (System.Exception e)
            {
                VsaiDB2Trace.FncData(17, 14, e.Message);
            }

            return newConnection;
        }


        #endregion CreateConnection3

        #region InitializeFeatureList
        /// <summary>
        /// Creates the shared pool on first call, then reads the names of the DB2Type enum. It
        /// registers every name except INVALID as a supported data type with its DbType and name
        /// length. It builds the name-to-enum-value map once, adding spelled-out aliases, and only
        /// then lets the base class run its own initialization.
        /// </summary>
        protected override void InitializeFeatureList()
        {
            string[] type = null;
            Array val = null;
            string databasetype = null;
            if (s_connPool == null)
            {
                s_connPool = new DB2ConnPool();
            }

            // The type is found by assembly-qualified name. If that assembly cannot be resolved,
            // Type.GetType returns null and Enum.GetNames throws ArgumentNullException, which
            // leaves this method.
            type = Enum.GetNames(Type.GetType("IBM.Data.DB2.DB2Type, IBM.Data.DB2, Version=9.0.0.2, Culture=neutral, PublicKeyToken=7c307b91aa13d208"));

            if (type != null)
            {
                foreach (string typeName in type)
                {
                    databasetype = typeName;
                    // The comparison runs on the upper-cased name, so INVALID is skipped whatever
                    // its casing.
                    if (string.Compare(databasetype.ToUpper(), "INVALID") == 0)
                    {
                        continue;
                    }
                    // Keys are upper-cased, so later lookups must use upper-case type names such
                    // as "VARCHAR".
                    ListOfDataTypeFeatures.Add(databasetype.ToUpper(),
                        IBM.Data.Tools.Extension.Common.SupportEnum.Supported);
                    // The second argument is the length of the type name itself. For example,
                    // "VarChar" gives 7 and "Integer" gives 7.
                    ListOfDataTypeInfoInst.Add(databasetype.ToUpper(),
                        new VSDataTypeInfo(ConvertToDbType(typeName),
                        typeName.Length));
                }

                // Enum.GetNames and Enum.GetValues return their entries in the same value order,
                // so position indx in the names array pairs each name with its own value.
                val = Enum.GetValues(Type.GetType("IBM.Data.DB2.DB2Type, IBM.Data.DB2, Version=9.0.0.2, Culture=neutral, PublicKeyToken=7c307b91aa13d208"));
                int indx = 0;

                // The map is filled only while it is empty, so a repeated call leaves it
                // unchanged. Unlike the loop above, this loop does not skip INVALID, so that name
                // is in this map.
                if (ListOfDatabaseTypeToDbTypeAsObjectInst.Count == 0)
                {
                    foreach (object o in val)
                    {
                        ListOfDatabaseTypeToDbTypeAsObjectInst.Add(type[indx].ToUpper(),
                            o);
                        indx++;
                    }

                    // Aliases map the spelled-out SQL names to the same enum value as the short
                    // names. For example, "CHARACTER VARYING" resolves to DB2Type.VarChar, just
                    // like "VARCHAR".
                    ListOfDatabaseTypeToDbTypeAsObjectInst.Add("CHARACTER", DB2Type.Char);
                    ListOfDatabaseTypeToDbTypeAsObjectInst.Add("CHARACTER VARYING", DB2Type.VarChar);
                    ListOfDatabaseTypeToDbTypeAsObjectInst.Add("GRAPHIC VARYING", DB2Type.VarGraphic);
                    ListOfDatabaseTypeToDbTypeAsObjectInst.Add("DOUBLE PRECISION", DB2Type.Double);

                    //adding new extension supported datatype
                    ListOfDatabaseTypeToDbTypeAsObjectInst.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, DB2Type.TimeStampWithTimeZone);

                    // The ContainsKey guard avoids a duplicate-key add if the entries above
                    // already produced this key. Otherwise the boolean type name is mapped to
                    // DB2Type.Char.
                    if (!ListOfDatabaseTypeToDbTypeAsObjectInst.ContainsKey(VSDataType.SQL_TYPE_BOOLEAN))
                    {
                        ListOfDatabaseTypeToDbTypeAsObjectInst.Add(VSDataType.SQL_TYPE_BOOLEAN, DB2Type.Char);
                    }
                }
            }
            // Runs after the DB2 tables are filled, so base initialization sees them.
            base.InitializeFeatureList();
        }
        #endregion InitializeFeatureList

        #region ConvertToDbType
        /// <summary>
        /// Null or empty input gives VarChar. Any other string is parsed as a DB2Type member name,
        /// and a parse failure is rethrown as VSDataTypeException. The returned DbType is the
        /// DbType member with the same underlying number as the parsed DB2Type member; the value is
        /// converted by number, not matched by meaning.
        /// </summary>
        public override DbType ConvertToDbType(string dbType)
        {
            VsaiDB2Trace.FncEntry(18);

            DB2Type ret = DB2Type.VarChar;
            object dbTypeAsObject;
            if ((dbType == null) || (dbType.Length == 0))
            {
                ret = DB2Type.VarChar;
            }
            else
            {
                try
                {
                    // The two-argument Enum.Parse is case-sensitive. So "VarChar" parses but
                    // "varchar" throws and is wrapped below. A numeric string is also accepted as
                    // an enum value.
                    dbTypeAsObject = (Enum.Parse(Assembly.Load("IBM.Data.DB2, Version=9.0.0.2, Culture=neutral, PublicKeyToken=7c307b91aa13d208").GetType("IBM.Data.DB2.DB2Type"), dbType));

                    if (dbTypeAsObject != null)
                    {
                        ret = (DB2Type)dbTypeAsObject;
                    }
                }
                catch (Exception e)
                {
                    throw new VSDataTypeException("Could not ConvertToDb2Type", e);
                }
            }
            VsaiDB2Trace.FncRetcode(18, 0);
            return (DbType)ret;
        }
        #endregion ConvertToDbType

        #region CreateDataAdapter
        /// <summary>
        /// Casts the command to DB2Command, so a VSCommand holding any other command type fails
        /// here with InvalidCastException. The DB2 adapter is wrapped together with this provider.
        /// </summary>
        public override VSDataAdapter CreateDataAdapter(VSCommand vsSelectCommand)
        {
            DbDataAdapter dataAdapter = new DB2DataAdapter((DB2Command)vsSelectCommand.DbCommandInst);
            return new VSDataAdapter(dataAdapter, this);
        }
        #endregion CreateDataAdapter

        #region CreateDASetAllCommands
        /// <summary>
        /// Builds an adapter for the select command, then lets DB2CommandBuilder generate update,
        /// insert and delete statements from it. Generating them queries the select's schema, so
        /// the select command must be usable against its connection at that point.
        /// </summary>
        public override VSDataAdapter CreateDASetAllCommands(VSCommand vsSelectCommand)
        {
            if (vsSelectCommand == null)
            {
                throw new ArgumentException("CreateDASetAllCommands");
            }

            VSDataAdapter vsDataAdapter = CreateDataAdapter(vsSelectCommand);
            DB2CommandBuilder cb = new DB2CommandBuilder((DB2DataAdapter)vsDataAdapter.DbDataAdapterInst);
            vsDataAdapter.DbDataAdapterInst.UpdateCommand = cb.GetUpdateCommand();
            vsDataAdapter.DbDataAdapterInst.InsertCommand = cb.GetInsertCommand();
            vsDataAdapter.DbDataAdapterInst.DeleteCommand = cb.GetDeleteCommand();
            return vsDataAdapter;
        }
        #endregion CreateDASetAllCommands

        #region CreateDASetInsertCommand
        /// <summary>
        /// Same pattern as CreateDASetAllCommands, but only InsertCommand is generated; the update
        /// and delete commands stay unset.
        /// </summary>
        public virtual VSDataAdapter CreateDASetInsertCommand(VSCommand vsSelectCommand)
        {
            if (vsSelectCommand == null)
            {
                throw new ArgumentException("CreateDASetInsertCommand");
            }

            VSDataAdapter vsDataAdapter = CreateDataAdapter(vsSelectCommand);
            DB2CommandBuilder cb = new DB2CommandBuilder((DB2DataAdapter)vsDataAdapter.DbDataAdapterInst);
            vsDataAdapter.DbDataAdapterInst.InsertCommand = cb.GetInsertCommand();
            return vsDataAdapter;
        }
        #endregion CreateDASetInsertCommand

        #region CreateDASetDeleteCommand
        /// <summary>
        /// Only DeleteCommand is generated; insert and update stay unset.
        /// </summary>
        public override VSDataAdapter CreateDASetDeleteCommand(VSCommand vsSelectCommand)
        {
            if (vsSelectCommand == null)
            {
                throw new ArgumentException("CreateDASetDeleteCommand");
            }

            VSDataAdapter vsDataAdapter = CreateDataAdapter(vsSelectCommand);
            DB2CommandBuilder cb = new DB2CommandBuilder((DB2DataAdapter)vsDataAdapter.DbDataAdapterInst);
            vsDataAdapter.DbDataAdapterInst.DeleteCommand = cb.GetDeleteCommand();
            return vsDataAdapter;
        }
        #endregion CreateDASetDeleteCommand

        #region CreateDASetUpdateCommand
        /// <summary>
        /// Only UpdateCommand is generated; insert and delete stay unset.
        /// </summary>
        public virtual VSDataAdapter CreateDASetUpdateCommand(VSCommand vsSelectCommand)
        {
            if (vsSelectCommand == null)
            {
                throw new ArgumentException("CreateDASetUpdateCommand");
            }

            VSDataAdapter vsDataAdapter = CreateDataAdapter(vsSelectCommand);
            DB2CommandBuilder cb = new DB2CommandBuilder((DB2DataAdapter)vsDataAdapter.DbDataAdapterInst);
            vsDataAdapter.DbDataAdapterInst.UpdateCommand = cb.GetUpdateCommand();
            return vsDataAdapter;
        }
        #endregion CreateDASetUpdateCommand

        #region DeriveParameters
        /// <summary>
        /// A null vsCmd or a null inner command throws ArgumentException. Its message names
        /// DeriveResultSets, not this method. An inner command that is not a DB2Command returns
        /// silently with its parameters untouched. Otherwise the DB2 command builder fills the
        /// command's parameter collection from the server, and the ref argument itself is never
        /// reassigned.
        /// </summary>
        public override void DeriveParameters(ref VSCommand vsCmd)
        {
            DB2Command cmd;
            if (vsCmd == null)
            {
                throw new ArgumentException("DeriveResultSets");
            }
            else if (vsCmd.DbCommandInst != null)
            {
                cmd = vsCmd.DbCommandInst as DB2Command;
            }
            else
                throw new ArgumentException("DeriveResultSets");

            if (cmd == null)
                return;

            DB2CommandBuilder.DeriveParameters(cmd);
        }
        #endregion DeriveParameters

        #region CreateDatabase
        /// <summary>
        /// Throws ArgumentException for a null or empty name; a non-empty name returns without any
        /// further action.
        /// </summary>
        public override void CreateDatabase(string dbName)
        {
            if ((dbName == null) || (dbName.Length == 0))
            {
                throw new ArgumentException("CreateDatabase");
            }
        }
        #endregion CreateDatabase

        #region DropDatabase
        /// <summary>
        /// Same validation as CreateDatabase: null or empty throws, and any other name returns
        /// without further action.
        /// </summary>
        public override void DropDatabase(string dbName)
        {
            if ((dbName == null) || (dbName.Length == 0))
            {
                throw new ArgumentException("DropDatabase");
            }
        }
        #endregion DropDatabase

        #region DSIsPasswordError
        /// <summary>
        /// Returns true only for a DB2Exception that has an error entry with native code -30082 and
        /// SQLState "08001" after trimming. Any other exception type gives false, and an exception
        /// raised while inspecting the errors is swallowed, also giving false. For example, errors
        /// (-30081, "08001") and (-30082, "08001 ") match on the second entry.
        /// </summary>
        public override bool IsPasswordError(Exception exp)
        {
            Boolean ret = false;

            /* When we get rc:-30082 sqlstate:08001,r
            * rc:-30082 is generic error, and sqlstate
            * 08001 signify connection not possible.
            * these a re the two strings formed as 
            * a result of error in the database.
            * Whether this has to do with password
            * confuison or connection is not possible
            * should be handled in this function.
            */

            try
            {
                DB2Exception exByPass = exp as DB2Exception;

                if (exByPass != null)
                {
                    //loop thru all the errors
                    for (int i = 0; i < exByPass.Errors.Count; i++)
                    {
                        // Both conditions must hold on the same entry; -30082 paired with another
                        // SQLState does not count.
                        if (exByPass.Errors[i].NativeError == -30082)
                        {
                            if (string.Compare(exByPass.Errors[i].SQLState.Trim(), "08001") == 0)
                            {
                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return ret;
        }
        #endregion DSIsPasswordError

        #region DPIsDatabaseException
        /// <summary>
        /// Any DB2Exception returns true, even one with zero errors, in which case dbMessage stays
        /// null. Non-DB2 exceptions return false with dbMessage null. If reading an entry throws,
        /// the catch leaves ret false while dbMessage keeps the entries appended so far.
        /// </summary>
        public override bool IsDbException(Exception exp, out string dbMessage)
        {
            Boolean ret = false;

            dbMessage = null;

            try
            {
                DB2Exception exByPass = exp as DB2Exception;

                if (exByPass != null)
                {
                    //loop thru all the errors
                    for (int i = 0; i < exByPass.Errors.Count; i++)
                    {
                        // Each entry becomes "index: general-error text: message: native code:
                        // source: SQLState", with no separator between entries. So two errors
                        // produce "0: ...: 08001" directly followed by "1: ...".
                        dbMessage = dbMessage + i.ToString() + ": " + CNLS.loadString("GeneralError") + ": " +
                                    exByPass.Errors[i].Message + ": " + exByPass.Errors[i].NativeError.ToString() + ": " +
                                    exByPass.Errors[i].Source + ": " + exByPass.Errors[i].SQLState;
                    }
                    ret = true;
                }
            }
            catch
            {
            }

            return ret;
        }
        #endregion DPIsDatabaseException

        #region SetQuoteIgnore
        public override void SetQuoteIgnore()
        {
            // Passes 1 to the static DB2ConnPool.SetQuoteIgnore; SetQuoteInclude passes 0 through
            // the same call.
            DB2ConnPool.SetQuoteIgnore(1);
        }
        #endregion SetQuoteIgnore

        #region SetQuoteInclude
        public override void SetQuoteInclude()
        {
            // The counterpart of SetQuoteIgnore: the same static call, with 0.
            DB2ConnPool.SetQuoteIgnore(0);
        }
        #endregion SetQuoteInclude

        # region GetListOfLocalDbs
        
        /// <summary>
        /// Returns a new, empty dictionary on every call, so callers always see no local databases.
        /// </summary>
        public override Dictionary<String,string> GetListOfLocalDbs()
        {
            Dictionary<String,string> list = new Dictionary<String,string>();
            return list;
        }
        #endregion //GetListOfLocalDbs

        #region TestConnection

        /// <summary>
        /// Opens a fresh connection from the string and reports true once Open succeeds, closing it
        /// afterwards. A bad connection string, a failed Open and a failed Close all land in the
        /// catches. There the message goes to errorString and result is forced back to false. On
        /// success errorString stays null.
        /// </summary>
        public override bool TestConn(String connStr, out String errorString)
        {
            errorString = null;
            bool result = false;
            try
            {
                DB2Connection newConn = new DB2Connection(connStr);
                newConn.Open();

                result = true;
                newConn.Close();
            }
            catch(DB2Exception e)
            {
                errorString = e.Message;
                result = false;
            }
            catch(Exception e)
            {
                errorString = e.Message;
                result = false;
            }

            return result;
        }
        #endregion TestConnection

        # region  CreateProviderToolbars
        /// <summary>
        /// Toolbar creation is entirely delegated to AddMenuItem.
        /// </summary>
        public override void CreateProviderToolbars()
        {
            AddMenuItem();
        }

        #endregion  CreateProviderToolbars

        #region Events

        /// <summary>
        /// Runs db2dc.bat with argument "dc", without the shell and without a window. WaitForExit
        /// blocks the calling thread until the batch process ends. Any failure to start shows a
        /// general error box instead of throwing.
        /// </summary>
        public void devctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2dc.bat";
                startInfo.Arguments = "dc";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }

        /// <summary>
        /// Same blocking launch as devctr_Click, but for db2cc.bat with no arguments.
        /// </summary>
        public void ctlctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2cc.bat";
                startInfo.Arguments = "";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }

        /// <summary>
        /// Same blocking launch pattern, for db2rc.bat with no arguments.
        /// </summary>
        public void replctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2rc.bat";
                startInfo.Arguments = "";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }

        /// <summary>
        /// Same blocking launch pattern, for db2ce.bat with no arguments.
        /// </summary>
        public void cmdctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();

                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2ce.bat";
                startInfo.Arguments = "";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }

        /// <summary>
        /// Same blocking launch pattern, for db2tc.bat with no arguments.
        /// </summary>
        public void taskctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2tc.bat";
                startInfo.Arguments = "";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }

        /// <summary>
        /// Same blocking launch pattern, for db2hc.bat with no arguments.
        /// </summary>
        public void hlthctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2hc.bat";
                startInfo.Arguments = "";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }
        /// <summary>
        /// Same blocking launch pattern, for db2journal.bat with no arguments.
        /// </summary>
        public void jrnlctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2journal.bat";
                startInfo.Arguments = "";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }

        /// <summary>
        /// Same blocking launch pattern, for db2ic.bat with no arguments.
        /// </summary>
        public void infoctr_Click(CommandBarButton barButton, ref bool someBool)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = "db2ic.bat";
                startInfo.Arguments = "";
                startInfo.CreateNoWindow = true;
                Process myProcess = Process.Start(startInfo);
                myProcess.WaitForExit();
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }

        /// <summary>
        /// Returns silently while odsPath is empty. Otherwise it starts that executable through
        /// RunOptimTool with its -product argument and does not wait for it.
        /// </summary>
        public void ods_Click(CommandBarButton barButton, ref bool someBool)
        {
            if (string.IsNullOrEmpty(odsPath))
                return;

            RunOptimTool(odsPath, " -product com.ibm.datastudio.developer.product.ide");

        }

        /// <summary>
        /// Same as ods_Click, but uses odaPath with its own -product argument.
        /// </summary>
        public void oda_Click(CommandBarButton barButton, ref bool someBool)
        {
            if (string.IsNullOrEmpty(odaPath))
                return;

            RunOptimTool(odaPath, " -product com.ibm.datastudio.administrator.product.ide");

        }

        /// <summary>
        /// Same as ods_Click, but uses idaPath with its own -product argument.
        /// </summary>
        public void ida_Click(CommandBarButton barButton, ref bool someBool)
        {
            if (string.IsNullOrEmpty(idaPath))
                return;

            RunOptimTool(idaPath, " -product com.ibm.rational.data.architect.product.ide");

        }

        /// <summary>
        /// Same as ods_Click, but uses q3ePath with its own -product argument.
        /// </summary>
        public void querytuner_Click(CommandBarButton barButton, ref bool someBool)
        {
            if (string.IsNullOrEmpty(q3ePath))
                return;

            RunOptimTool(q3ePath, " -product com.ibm.datatools.dsoe.product.ide");

        }
        #endregion

        #region RunOptimTool

        /// <summary>
        /// Starts the executable with the argument string exactly as given, including its leading
        /// space. It does not wait for the process and discards the Process object, so the click
        /// handler returns at once, unlike the blocking batch launchers above. A failure to start
        /// shows the general error box.
        /// </summary>
        public void RunOptimTool(string execPath, string argument)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.FileName = execPath;
                startInfo.Arguments = argument;
                startInfo.CreateNoWindow = true;
                Process.Start(startInfo);
            }
            catch
            {
                MessageBox.Show(CNLS.loadString("GeneralError"), CNLS.loadString("DB2_GENERAL_ERROR"));
            }
        }
        #endregion RunOptimTool
    
    }
}
