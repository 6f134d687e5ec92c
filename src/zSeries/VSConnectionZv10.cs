/*
 * Runs database commands and sets up object providers and feature flags for one DB2 for z/OS
 * connection level, building on the inherited Zv9 connection. InitializeConnection calls the base
 * setup first. It then swaps in this level's folder and trigger providers, a new DataConnZ, and
 * feature entries queried from the server. ExecuteCommand either sends OS390OPTIONS configurations
 * to the stored-procedure build handling or runs the command directly, wrapping it in debug-mode
 * SET statements on the command's own transaction.
 */
using System;
using System.Data;

using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using System.Data.Common;


namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Views, functions and triggers get Zv10 providers, while procedures and tables keep Zv9 ones.
    /// </summary>
    public class VSConnectionZv10 : VSConnectionZv9
    {
        #region Public interface

        public VSConnectionZv10()
        {
        }

        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            // The function can be called multiple times when swiching project and etc... Be careful!
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);

            // Runs first so that the provider fields and DataConn assigned below overwrite
            // whatever the base setup stored there.
            base.InitializeConnection(vsProvider, dbConnection);


            viewsFolderProvider = new ViewZv10(this);
            funcFolderProvider = new FunctionZv10(this);;
            procFolderProvider = new ProcedureZv9(this);
            tablesFolderProvider = new TableZv9(this);
            triggerObjectProvider = new TriggerZv10(this);

            // Built with the server version reported by the connection that was passed in.
            this.DataConn = new DataConnZ(this, "DB2", dbConnection.ServerVersion);
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);

            // The time-zone timestamp type reported by the server is offered for this
            // connection; a reported QUERYLEVEL8 switches that feature off.
            if (VSProviderFactory.isZOSFeatureSupported((IBM.Data.DB2.DB2Connection)this.DbConnectionInst, ProviderFeature.RchbasSupported.ToString().ToUpper()))
            {
                ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, SupportEnum.Supported);
            }

            // Both checks cast DbConnectionInst to IBM.Data.DB2.DB2Connection, which throws
            // InvalidCastException if the stored connection is any other type.
            if (VSProviderFactory.isZOSFeatureSupported((IBM.Data.DB2.DB2Connection)this.DbConnectionInst, ProviderFeature.Querylevel8.ToString().ToUpper()))
            {
                ListOfFeatures.SetFeature(ProviderFeature.Querylevel8, SupportEnum.NotSupported);
            }
        }

        /// <summary>
        /// Adds only enter and exit tracing around the base feature list.
        /// </summary>
        protected override void InitializeFeatureList()
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);

            base.InitializeFeatureList();
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.Connection).TraceInfo);


        }

        public override void SignUpFeatureList()
        {
            base.SignUpFeatureList();
        }

        /// <summary>
        /// Returns -1 when the OS390OPTIONS action cannot be determined, 0 from the rest of that
        /// path, or else the value returned by running the command.
        /// </summary>
        protected override int ExecuteCommand(VSCommand vsCmd, string config)
        {
            int result = 0;

            if (config.Contains("OS390OPTIONS"))
            {
                DataSet results = null;
                bool isPlanTableReady = false;
                string sqlCmd = vsCmd.DbCommandInst.CommandText;
                bool is390SP = false;

                // getActionType takes origSqlCmd by reference, so any reassignment it makes stays
                // on this copy and sqlCmd still carries the unchanged text into
                // handle390SPOperations.
                string origSqlCmd = string.Copy(sqlCmd);

                SPBuildOptions bOptions = SPBuildOptions.NONE;

                if (!getActionType(ref origSqlCmd, ref bOptions))
                {
                    return -1;
                }

                is390SP = this.handle390SPOperations(vsCmd, sqlCmd, config, out results, ref isPlanTableReady);

                if (is390SP) return 0;

                // When no stored-procedure operation was handled and no result set came back, the
                // call counts as success.
                if (results == null) return 0;

                string outXml = displayMeaningfulRes(results);

                // A non-empty message extracted from the results is traced and thrown as a plain
                // Exception; otherwise the raw XML is only traced.
                if (db2vcxml.StringUtil.HasValue(outXml))
                {
                  VsaiDB2Trace.FncData(667, 1, outXml);
                  throw new Exception(outXml);
                }

                VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Command).TraceError, results.GetXml());
                VsaiDB2Trace.FncData(667, 2, results.GetXml());
                return 0;
            }

            // These checks guard only the direct-execution path, because the OS390OPTIONS path
            // above has already returned.
            if (vsCmd == null) throw new ArgumentException("ExecuteCommand");

            if (vsCmd.DbCommandInst == null) throw new ArgumentException("ExecuteCommand");

            if (vsCmd.DbCommandInst.CommandText == null) throw new ArgumentException("ExecuteCommand");

            if (vsCmd.DbCommandInst.CommandText.Length == 0) throw new ArgumentException("ExecuteCommand");

            bool isDebugMode = this.isDebugMode(config);

            try
            {
                if (isDebugMode)
                {
                    try
                    {
                        // Runs on the caller's transaction so the setting applies where the
                        // command runs; a failure is traced and the command still executes.
                        VSCommand cmd = this.CreateCommand("SET CURRENT DEBUG MODE ALLOW");
                        cmd.DbCommandInst.CommandType = CommandType.Text;
                        cmd.DbCommandInst.Transaction = vsCmd.DbCommandInst.Transaction;
                        cmd.ExecuteCommand();
                    }
                    catch (VSCommandException vsdbEx)
                    {
                        VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Command).TraceError, vsdbEx.ToString());
                        VsaiDB2Trace.FncData(667, 3, vsdbEx.Message);
                    }
                }

                result = vsCmd.ExecuteCommand();
                return result;
            }
            finally 
            {
                // Runs after every direct execution, whether or not debug mode was enabled and
                // whether or not the command threw; only a VSCommandException from this reset is
                // caught and traced.
                try
                {
                    VSCommand cmd = this.CreateCommand("SET CURRENT DEBUG MODE DISALLOW");
                    cmd.DbCommandInst.CommandType = CommandType.Text;
                    cmd.DbCommandInst.Transaction = vsCmd.DbCommandInst.Transaction;
                    cmd.ExecuteCommand();
                }
                catch (VSCommandException vsdbEx)
                {
                    VSTrace.WriteLineIf(VSTrace.GetTraceSwitch(VSComponent.Command).TraceError, vsdbEx.ToString());
                    VsaiDB2Trace.FncData(667, 4, vsdbEx.Message);
                }
            }
        } 
        #endregion
    }
}
