namespace IBM.Data.Tools.VSCache
{
    /// <summary>Kinds of the objects that the cache keeps for a connection; the name is the element name of their XML.</summary>
    public enum ObjectType
    {
        WEBSERVICE
    }
}
