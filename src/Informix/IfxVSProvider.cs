/*
 * Adapts the common provider to Informix. Construction sets tracing and the user-ID connection
 * property name, and the validate key identifies the server kind. SignUpFeatureList adds procedure
 * and function features to the base set, and InitializeFeatureList registers every Informix driver
 * type name as unsupported before adding a BYTE mapping to binary.
 */
using System;
using System.Data;
using System.Diagnostics;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Extension.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
  public class IfxVSProvider : IBM.Data.Tools.Provider.Common.VSProvider
  {
    #region Construction
    public IfxVSProvider(): base()
    {
        VSTrace.SetTraceLevel(VSComponent.DB2_PROVIDER, TraceLevel.Info);
        UserIDProperty = "User ID";
    }
    #endregion

    #region public Methods
    public override string GetValidateKey()
    {
      return "Informix";

    }
    /// <summary>
    /// This method sets up the features of the database provider and sets up their initial
    /// support level in the given server.
    /// </summary>
    public override void SignUpFeatureList()
    {
      VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2_PROVIDER).TraceInfo);
      // all base features
      base.SignUpFeatureList();
      base.ListOfFeatures.SetFeature(ProviderFeature.PROC_REF_CURSOR, SupportEnum.Supported);
      base.ListOfFeatures.SetFeature(ProviderFeature.PROC_SIGNAL, SupportEnum.Supported);
      base.ListOfFeatures.SetFeature(ProviderFeature.FUNC_RETURN_ROWTYPE, SupportEnum.Supported);      
      VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2_PROVIDER).TraceInfo);
    }
    #endregion

    #region protected Methods
    protected override void InitializeFeatureList()
    {
            string[] typeNames = Enum.GetNames(Type.GetType("IBM.Data.Informix.IfxType, IBM.Data.Informix, Version=3.50.0.2, Culture=neutral, PublicKeyToken=7c307b91aa13d208"));
            if (typeNames != null)
            {
                foreach (string db2Type in typeNames)
                {
                    ListOfDataTypeFeatures.Add(db2Type, SupportEnum.NotSupported);
                    // The type name's character count is passed as the second argument, so a
                    // four-letter name gives 4.
                    ListOfDataTypeInfoInst.Add(db2Type, new VSDataTypeInfo(ConvertToDbType(db2Type), db2Type.Length));
                }
            }
        
        // Bit data
        base.InitializeFeatureList();
      // BYTE maps to DbType.Binary and to the framework type name "System.Byte[]", which is what
      // typeof(byte[]).ToString() yields.
      ListOfDatabaseTypeToDbTypeInst.Add("BYTE", DbType.Binary);
      ListOfDatabaseTypeToFWTypeInst.Add("BYTE", typeof(System.Byte[]).ToString());

    }
    #endregion
  }
}
