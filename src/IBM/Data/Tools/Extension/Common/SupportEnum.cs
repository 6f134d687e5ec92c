namespace IBM.Data.Tools.Extension.Common
{
    /// <summary>How far a server supports a feature or a data type.</summary>
    public enum SupportEnum
    {
        NotSupported,
        Supported,
        Preview,
        Both
    }
}
