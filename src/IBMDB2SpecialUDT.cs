using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// Special UDT data type class
    /// </summary>
    public class IBMDB2SpecialUDT : IBMDB2Integer
    {
        /// <summary>
        /// Constructor of the class
        /// </summary>
        public IBMDB2SpecialUDT()
        {
            m_type = SQL_TYPE_SPECIAL_USER_DEFINED;
            // The same all-types list is used for both compatibility and promotion, so a special
            // UDT can be matched with any type.
            m_compatibleDataTypes = m_PromotionalDataTypes = MakeTheDtypeCompatibleWithAll();
        }

        /// <summary>
        /// The text is returned unchanged and never converted, so any input is accepted.
        /// </summary>
        public override object ConvertValue(string val)
        {
            return val;
        }

        #region Unique attributes to IBMDB2 data type

        /// <summary>
        /// Method override to get the ID displayed to the user
        /// </summary>
        public override string DisplayID
        {
            get
            {
                // The user is shown the integer type ID in place of the special user-defined type.
                return SQL_TYPE_INTEGER;
            }
        }

        #endregion
    }
}
