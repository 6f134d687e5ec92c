using System.Collections.Generic;
using IBM.Data.Tools.Extension.Common;

namespace IBM.Data.Tools.ModelExtension.Common
{
    /// <summary>What the model side of the IDE (the data source explorer's designers) may do.</summary>
    public enum ModelFeature
    {
        AddMemberToAlteredTable,
        DA_DetermineIPCLPortNumber,
        DropDependantObject,
        DropDependantObjects,
        Server_StoredProcedures,
        Server_Tables,
        Server_UserDefinedFunctions,
        Server_Views,
        WebServices
    }

    /// <summary>The support level of each model feature, kept by its name; a feature never set is supported.</summary>
    public class ModelFeatureList
    {
        private readonly Dictionary<string, SupportEnum> features = new Dictionary<string, SupportEnum>();

        public void SetFeature(ModelFeature feature, SupportEnum support)
        {
            features[feature.ToString()] = support;
        }

        /// <summary>Forgets what was set for the feature of that name.</summary>
        public bool Remove(string featureName)
        {
            return features.Remove(featureName);
        }

        public bool IsFeatureSupported(ModelFeature feature)
        {
            SupportEnum support;
            return !features.TryGetValue(feature.ToString(), out support) || support != SupportEnum.NotSupported;
        }
    }
}
