/*
 * Extends the iSeries connection with fixed version choices. After the parent setup it rebuilds
 * DataConn from the literal version string "05.04.0000" and uses ProcedureIv54, whatever version
 * the server reports. Feature setup adds the parent's five version-6 entries without checking the
 * version, and the data type table gets VARBINARY back as NotSupported while BIGSERIAL is removed.
 */
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using System.Collections.Generic;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Extension;
using System.Data.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.DB2;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    public class VSConnectionIv54 : VSConnectionI
    {
        public VSConnectionIv54()
            : base() 
        {
        }

        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);

            // The parent runs first, so its version-based choice of DataConn and procedure
            // provider is overwritten below.
            base.InitializeConnection(vsProvider, dbConnection);
            
            // IBMObjects information
            base.DataConn = new DataConnI(this, "AS", "05.04.0000");            
            procFolderProvider = new ProcedureIv54(this);

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);
         
        }

        /// <summary>
        /// These five settings match the parent's cMajor &gt;= 6 block, so they apply here for any
        /// reported server version.
        /// </summary>
        public override void SignUpFeatureList()
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);

            base.SignUpFeatureList();
                        
            // Extra feature that's not there in base
            this.ListOfFeatures.SetFeature(ProviderFeature.AlterDropNonPKColumn, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.AlterRenameColumn, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.GrantTablePrivilege, SupportEnum.Supported);
            this.ListOfFeatures.SetFeature(ProviderFeature.GrantViewPrivilege, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.GrantRoutinePrivilege, SupportEnum.NotSupported);
                                    
            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);
        }


        protected override void InitializeFeatureList()
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);

            base.InitializeFeatureList();

            if (ListOfDataTypeFeatures != null)
            {
                if (ListOfDataTypeFeatures.Count != 0)
                {
                    try
                    {
                        // The parent's InitializeFeatureList removed VARBINARY, so it is added
                        // back marked NotSupported; any exception from Add is swallowed and skips
                        // the BIGSERIAL removal too.
                        ListOfDataTypeFeatures.Add(VSDataType.SQL_TYPE_VARBINARY, SupportEnum.NotSupported);
                        ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BIGSERIAL);
                    }
                    catch { }
                }
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);
        }

    }


}
