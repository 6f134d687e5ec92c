namespace IBM.Data.Tools.IBMObjects
{
    /// <summary>
    /// What a character parameter of a DB2 for z/OS routine adds to its type: its subtype (FOR
    /// SBCS, MIXED or BIT DATA, or none) and its encoding scheme (the default, EBCDIC or ASCII).
    /// </summary>
    public class OS390ParamOptions
    {
        public bool NoCharSubType { get; set; }
        public bool ForSBCSData { get; set; }
        public bool ForMixedData { get; set; }
        public bool ForBitData { get; set; }
        public bool DefaultSchema { get; set; }
        public bool EBCDICSchema { get; set; }
        public bool ASCIISchema { get; set; }
    }
}
