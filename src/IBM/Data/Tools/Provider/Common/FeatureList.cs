/*
 * Holds one support level per provider feature; a lookup of a feature that was never set falls
 * back to NotSupported.
 */
using System.Collections.Generic;
using IBM.Data.Tools.Extension.Common;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The support level of each feature; a feature never set is not supported.</summary>
    public class FeatureList
    {
        private readonly Dictionary<ProviderFeature, SupportEnum> features = new Dictionary<ProviderFeature, SupportEnum>();

        public void SetFeature(ProviderFeature feature, SupportEnum support)
        {
            features[feature] = support;
        }

        public void CopyFrom(FeatureList other)
        {
            // Merges instead of replacing: the other list's entries overwrite matching features
            // here, and features found only in this list keep their levels.
            foreach (KeyValuePair<ProviderFeature, SupportEnum> feature in other.features)
                features[feature.Key] = feature.Value;
        }

        public SupportEnum GetFeature(ProviderFeature feature)
        {
            SupportEnum support;
            return features.TryGetValue(feature, out support) ? support : SupportEnum.NotSupported;
        }

        public bool IsFeatureSupported(ProviderFeature feature)
        {
            // Every level other than NotSupported counts as supported.
            return GetFeature(feature) != SupportEnum.NotSupported;
        }
    }
}
