namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>A user-defined function that the system supplies (SYSFUN, SYSPROC, …).</summary>
    public class UserDefinedSystemFunction : UserDefinedFunction
    {
        public UserDefinedSystemFunction()
        {
        }
    }
}
