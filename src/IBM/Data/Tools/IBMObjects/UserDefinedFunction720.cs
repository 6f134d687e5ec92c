namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A user-defined function of DB2 9.7 on, which may belong to a module.</summary>
    public class UserDefinedFunction720 : UserDefinedFunction
    {
        private string moduleName = "";

        public UserDefinedFunction720()
        {
        }

        public string GetModuleName() { return moduleName; }
        public void SetModuleName(string value) { moduleName = value; }
    }
}
