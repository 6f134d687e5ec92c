/*
 * Configures a DB2 connection for iSeries servers. InitializeConnection runs the base setup,
 * parses the server version into cMajor, and installs iSeries object providers, switching the data
 * connection and procedure provider at major version 6. SignUpFeatureList then marks features
 * supported or not, adding entries when cMajor is at least 6 and when XMLEnabled is set; it
 * therefore depends on InitializeConnection having set cMajor. InitializeFeatureList fills the
 * equivalent-type table used for ALTER COLUMN TYPE and strips types from ListOfDataTypeFeatures.
 * GenerateScript returns resource templates for new procedures and UDFs.
 */
using System;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using System.Collections.Generic;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Extension;
using System.Data.Common;
using System.Text;
using IBM.Data.Tools.Extension.Common;


namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    public class VSConnectionI : VSConnectionDB2
    {
        /// <summary>
        /// Server major version from InitializeConnection; it stays 0 until then, which
        /// SignUpFeatureList treats as below 6.
        /// </summary>
        private int cMajor;

        public VSConnectionI()
        {
        }

        public override void InitializeConnection(VSProvider vsProvider, DbConnection dbConnection)
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);
            
            // The base setup runs first, so each assignment below replaces any value the base put
            // in the same field.
            base.InitializeConnection(vsProvider, dbConnection);
                        
            int fixpack=0;              
            // Only the major part is used afterwards; the second output lands in a local and is
            // dropped.
            UIUtilities.getDBMajorMinorVersion(dbConnection.ServerVersion, out cMajor, out fixpack);
            
            // IBMObjects information
            if (cMajor < 6)
            {
                // Below major version 6 the DataConn from the base setup is kept and procedures
                // use ProcedureI.
                procFolderProvider = new ProcedureI(this);
            }
            else
            {
                // From version 6 on, DataConn is rebuilt from the "AS" tag and the trimmed server
                // version string, and procedures use ProcedureIv54.
                base.DataConn = new DataConnI(this, "AS", dbConnection.ServerVersion.Trim());
                procFolderProvider = new ProcedureIv54(this);
            }

            // The remaining providers are the same for every server version, and each receives
            // this connection.
            tablesFolderProvider = new TableI(this);
            viewsFolderProvider = new ViewI(this);
            funcFolderProvider = new FunctionI(this);
            indexObjectProvider = new IndexI(this);
            triggerObjectProvider = new TriggerI(this);
            primaryKeysObjectProvider = new PrimaryKeyI(this);
            uniqueKeysObjectProvider = new UniqueKeyI(this);
            foreignKeysObjectProvider = new ForeignKeyI(this);
            constraintsObjectProvider = new ConstraintI(this);
            VsDataTypeInst = new VSDataTypeI(this);
            privilegeUserObjectProvider = new PrivilegeUserI(this);
            privilegeGroupObjectProvider = new PrivilegeGroupI(this);
            privilegeTableObjectProvider = new VSPrivilegeTableI(this);
            privilegeViewObjectProvider = new VSPrivilegeViewI(this);
            privilegeRoutineObjectProvider = new VSPrivilegeRoutineI(this);
            schemaObjectProvider = new SchemaI(this);
        

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);
        }

        /// <summary>
        /// Starts from the base feature list and overrides entries in order; the XML block runs
        /// after the unconditional entries and sets trigger and function editing again, and Schema
        /// is set last of all.
        /// </summary>
        public override void SignUpFeatureList()
        {
            base.SignUpFeatureList();

            // Extra feature that's not there in base
            this.ListOfFeatures.SetFeature(ProviderFeature.RenameIndex, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.RenameConstraint, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.RenameForeignKey, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.RenamePrimaryKey, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.EditConP, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.EditIndexP, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.RenameUniqueKey, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.RenameCheckConstraint, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.RenameCheckConstraint, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.EditTriggerP, SupportEnum.Supported);
            this.ListOfFeatures.SetFeature(ProviderFeature.EditProcedureP, SupportEnum.Supported);
            this.ListOfFeatures.SetFeature(ProviderFeature.EditFunctionP, SupportEnum.Supported);
            this.ListOfFeatures.SetFeature(ProviderFeature.ViewPrivileges, SupportEnum.Supported);
            this.ListOfFeatures.SetFeature(ProviderFeature.EditViewP, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.UserPrivileges, SupportEnum.Supported);
            this.ListOfFeatures.SetFeature(ProviderFeature.GroupPrivileges, SupportEnum.Supported);
            this.ListOfFeatures.SetFeature(ProviderFeature.AlterColumnDefault, SupportEnum.NotSupported);
            this.ListOfFeatures.SetFeature(ProviderFeature.AlterColumnNullable, SupportEnum.NotSupported);

            // Applies only when InitializeConnection found major version 6 or later;
            // VSConnectionIv54 sets these same five values without the check.
            if (cMajor >= 6)
            {
                this.ListOfFeatures.SetFeature(ProviderFeature.AlterDropNonPKColumn, SupportEnum.NotSupported);
                this.ListOfFeatures.SetFeature(ProviderFeature.AlterRenameColumn, SupportEnum.NotSupported);
                this.ListOfFeatures.SetFeature(ProviderFeature.GrantTablePrivilege, SupportEnum.Supported);
                this.ListOfFeatures.SetFeature(ProviderFeature.GrantViewPrivilege, SupportEnum.NotSupported);
                this.ListOfFeatures.SetFeature(ProviderFeature.GrantRoutinePrivilege, SupportEnum.NotSupported);
            }

            // With XML enabled, trigger and function editing end up NotSupported despite the
            // Supported values set above.
            if (XMLEnabled)
            {
                ListOfFeatures.SetFeature(ProviderFeature.EditTriggerP, SupportEnum.NotSupported);
                ListOfFeatures.SetFeature(ProviderFeature.EditFunctionP, SupportEnum.NotSupported);
            }

            else
            {
                // Without XML, the three edit features are set Supported again and any XML data
                // type entry is dropped.
                this.ListOfFeatures.SetFeature(ProviderFeature.EditTriggerP, SupportEnum.Supported);
                this.ListOfFeatures.SetFeature(ProviderFeature.EditProcedureP, SupportEnum.Supported);
                this.ListOfFeatures.SetFeature(ProviderFeature.EditFunctionP, SupportEnum.Supported);

                if (ListOfDataTypeFeatures.ContainsKey("XML"))
                    ListOfDataTypeFeatures.Remove("XML");
            }

            // Coming last, this leaves Schema NotSupported in every branch.
            this.ListOfFeatures.SetFeature(ProviderFeature.Schema, SupportEnum.NotSupported);


        }
                
        /// <summary>
        /// Each equivalence list is added only if its key is absent, so a list already stored under
        /// that key by the base call is kept unchanged.
        /// </summary>
        protected override void InitializeFeatureList()
        {
            VSTrace.EnterIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);
       
            base.InitializeFeatureList();

            // Build the Equivalent type list. Will be used for "ALTER COLUMN TYPE ".
            List<string> lstType = new List<string>();

            // SQL_TYPE_SMALLINIT maps only to itself.
            lstType.Add(VSDataType.SQL_TYPE_SMALLINIT);

            if (!this.ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_SMALLINIT))
                this.ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_SMALLINIT , lstType);

            List<string> lstIntegerType = new List<string>();

            // INTEGER, DECIMAL and FLOAT each map to the same three types; only FLOAT's list
            // starts with FLOAT.
            lstIntegerType.Add(VSDataType.SQL_TYPE_INTEGER);
            lstIntegerType.Add(VSDataType.SQL_TYPE_DECIMAL);
            lstIntegerType.Add(VSDataType.SQL_TYPE_FLOAT);

            if (!this.ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_INTEGER))
                this.ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_INTEGER, lstIntegerType);

            List<string> lstDecimalType = new List<string>();

            lstDecimalType.Add(VSDataType.SQL_TYPE_INTEGER);
            lstDecimalType.Add(VSDataType.SQL_TYPE_DECIMAL);
            lstDecimalType.Add(VSDataType.SQL_TYPE_FLOAT);

            if (!this.ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_DECIMAL))
                this.ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_DECIMAL, lstDecimalType);

            List<string> lstFloatType = new List<string>();

            lstFloatType.Add(VSDataType.SQL_TYPE_FLOAT);
            lstFloatType.Add(VSDataType.SQL_TYPE_INTEGER);
            lstFloatType.Add(VSDataType.SQL_TYPE_DECIMAL);

            if (!this.ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_FLOAT))
                this.ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_FLOAT, lstFloatType);

            List<string> lstVarcharType = new List<string>();

            // VARCHAR maps to the three numeric types plus itself.
            lstVarcharType.Add(VSDataType.SQL_TYPE_INTEGER);
            lstVarcharType.Add(VSDataType.SQL_TYPE_DECIMAL);
            lstVarcharType.Add(VSDataType.SQL_TYPE_FLOAT);
            lstVarcharType.Add(VSDataType.SQL_TYPE_VARCHAR);

            if (!this.ListOfEquivalentTypes.ContainsKey(VSDataType.SQL_TYPE_VARCHAR))
                this.ListOfEquivalentTypes.Add(VSDataType.SQL_TYPE_VARCHAR, lstVarcharType);

            // A null or empty table is left alone; the removals only run on a filled one.
            if (ListOfDataTypeFeatures != null)
            {
                if (ListOfDataTypeFeatures.Count != 0)
                {
                    // The empty catch swallows any exception from Remove, which also stops the
                    // removals after the failing one.
                    try
                    {
                        
                        // Afterwards none of these type names has an entry in
                        // ListOfDataTypeFeatures; some are given as VSDataType constants and the
                        // rest as plain strings.
                        ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_BINARY);
                        ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_LONGVARBINARY);
                        ListOfDataTypeFeatures.Remove(VSDataType.SQL_TYPE_VARBINARY);
                        ListOfDataTypeFeatures.Remove("TIMESTAMPWITHTIMEZONE");
                        ListOfDataTypeFeatures.Remove("SERIAL");
                        ListOfDataTypeFeatures.Remove("INT8");
                        ListOfDataTypeFeatures.Remove("SERIAL8");
                        ListOfDataTypeFeatures.Remove("MONEY");
                        ListOfDataTypeFeatures.Remove("DATETIME");
                        ListOfDataTypeFeatures.Remove("TEXT");
                        ListOfDataTypeFeatures.Remove("BYTE");
                        ListOfDataTypeFeatures.Remove("CHAR1");
                        ListOfDataTypeFeatures.Remove("SMALLFLOAT");
                        ListOfDataTypeFeatures.Remove("NULL");
                        ListOfDataTypeFeatures.Remove("INTERVALYEARMONTH");
                        ListOfDataTypeFeatures.Remove("INTERVALDAYFRACTION");
                        ListOfDataTypeFeatures.Remove("NCHAR");
                        ListOfDataTypeFeatures.Remove("NVARCHAR");
                        ListOfDataTypeFeatures.Remove("SET");
                        ListOfDataTypeFeatures.Remove("MULTISET");
                        ListOfDataTypeFeatures.Remove("LIST");
                        ListOfDataTypeFeatures.Remove("ROW");
                        ListOfDataTypeFeatures.Remove("SQLUDTVAR");
                        ListOfDataTypeFeatures.Remove("SQLUDTFIXED");
                        ListOfDataTypeFeatures.Remove("SMARTLOBLOCATOR");
                        ListOfDataTypeFeatures.Remove("BOOLEAN");
                        ListOfDataTypeFeatures.Remove("OTHER");                                                
                    }
                    catch { }
                }
            }

            VSTrace.ExitIf(VSTrace.GetTraceSwitch(VSComponent.DB2Common).TraceInfo);
        }

        /// <summary>
        /// NEWPROCEDURE and NEWUDF return iSeries templates from the resource table; null or any
        /// other script type goes to the base implementation.
        /// </summary>
        public override string GenerateScript(string scriptType)
        {
            if (scriptType != null)
            {
                switch (scriptType)
                {
                    case "NEWPROCEDURE":
                        return getResourceString("ISeriesProc");                        
                    case "NEWUDF":
                        return getResourceString("ISeriesUDF");                        
                }
            }

            return base.GenerateScript(scriptType);
        }

        private static string getResourceString(string szKey)
        {            
            // ResourceManager.GetString returns null when the key is not in the resource table.
            return Resource.ResourceManager.GetString(szKey);
        }

    }


}
