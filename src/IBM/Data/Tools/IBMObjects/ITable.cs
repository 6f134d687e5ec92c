namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// A table of the model.
    /// </summary>
    public interface ITable : IServerCore
    {
        /// <summary>The table's indexes, dropped before the table.</summary>
        System.Collections.Generic.List<IIndex> ListOfIndexes { get; }

        /// <summary>The table's triggers, dropped before the table.</summary>
        System.Collections.Generic.List<ITrigger> ListOfTriggers { get; }
    }
}
