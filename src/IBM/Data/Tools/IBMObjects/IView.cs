using System.Collections.Generic;

namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A view of the model.
    /// </summary>
    public interface IView : IServerCore
    {
        string GetDefinitionText();

        string GetCheckOption();

        List<ITrigger> ListOfTriggers { get; set; }
    }
}
