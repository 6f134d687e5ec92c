using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
    /// <summary>
    /// Numeric data type class
    /// </summary>
    public class IBMDB2Numeric : VSDataTypeDB2
    {
        /// <summary>
        /// Constructor of the class
        /// </summary>
        public IBMDB2Numeric()
        {
            // Numeric starts with scale 0 and the default decimal precision, and the length is
            // kept equal to that precision.
            m_type = SQL_TYPE_NUMERIC;
            m_scale = 0;
            m_precision = SQL_DEFAULT_DECIMAL_PRECISION;
            m_length = m_precision;
            m_defaultValue = SQL_DEFAULT_VALUE_DECIMAL;
            // Both list methods clear and refill the base-class lists and hand them back, so each
            // field ends up pointing at the list it already held.
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
        }

        /// <summary>
        /// Method overrided to convert string value into the specific IBMDB2 data type
        /// </summary>
        /// <param name="val">The string value to be converted</param>
        /// <returns>The converted value of the specific IBMDB2 data type, 
        /// or null when convert fails</returns>
        public override object ConvertValue(string val)
        {
            try
            {
                // Convert.ToDecimal uses the current culture, so the accepted decimal separator
                // depends on the machine's settings.
                return Convert.ToDecimal(val);
            }
            catch (Exception)
            {
                // Text that is empty, malformed or too large for decimal gives null instead of
                // throwing, and callers must check for it.
                return null;
            }
        }

        /// <summary>
        /// To re-initialize the list containing all the data types which 
        /// the current data type can promote to
        /// </summary>
        /// <returns>The new data type list</returns>
        public override SortedList ReSetPromotionalDataTypeList()
        {
            // Clearing first means calling this again rebuilds the list without duplicate keys,
            // which SortedList.Add would reject.
            m_PromotionalDataTypes.Clear();
            m_PromotionalDataTypes.Add(SQL_TYPE_DECIMAL, SQL_TYPE_DECIMAL);
            m_PromotionalDataTypes.Add(SQL_TYPE_REAL, SQL_TYPE_REAL);
            m_PromotionalDataTypes.Add(SQL_TYPE_DOUBLE, SQL_TYPE_DOUBLE);
            return m_PromotionalDataTypes;
        }

        /// <summary>
        /// To re-initialize the list containing all the data types which 
        /// are compatible with the current data type
        /// </summary>
        /// <returns>The new data type list</returns>
        public override SortedList ReSetCompatibilityDataTypeList()
        {
            m_compatibleDataTypes.Clear();
            m_compatibleDataTypes.Add(SQL_TYPE_CHARACTER, SQL_TYPE_CHARACTER);
            m_compatibleDataTypes.Add(SQL_TYPE_SMALLINIT, SQL_TYPE_SMALLINIT);
            m_compatibleDataTypes.Add(SQL_TYPE_INTEGER, SQL_TYPE_INTEGER);
            m_compatibleDataTypes.Add(SQL_TYPE_BIGINT, SQL_TYPE_BIGINT);
            m_compatibleDataTypes.Add(SQL_TYPE_DECIMAL, SQL_TYPE_DECIMAL);
            m_compatibleDataTypes.Add(SQL_TYPE_VARCHAR, SQL_TYPE_VARCHAR);
            m_compatibleDataTypes.Add(SQL_TYPE_DOUBLE, SQL_TYPE_DOUBLE);
            m_compatibleDataTypes.Add(SQL_TYPE_REAL, SQL_TYPE_REAL);
            return m_compatibleDataTypes;
        }

        #region Unique attributes to IBMDB2 data type

        /// <summary>
        /// Override to get or set the precision of the current data type
        /// </summary>
        public override int Precision
        {
            get { return m_precision; }
            set
            {
                // Lowering the precision below the current scale also pulls the scale down, so
                // scale never exceeds precision.
                m_precision = value;
                if (m_precision < m_scale)
                    m_scale = m_precision;
            }
        }

        /// <summary>
        /// Override to get or set the scale of the current data type
        /// </summary>
        public override int Scale
        {
            get { return m_scale; }
            set
            {
                // A scale above the precision is clamped to the precision instead of being
                // rejected.
                if (value > m_precision)
                    value = m_precision;

                m_scale = value;
            }
        }

        /// <summary>
        /// Method override returning the formal declaration of the current data type
        /// with the precision and scale information
        /// </summary>
        /// <param name="excludeExtra">Exclude the extra information to the declaration</param>
        /// <param name="includeDefValue">Include the default value to the declaration</param>
        /// <returns>The formal declaration of the specific IBMDB2 data type</returns>
        public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
        {
            // The declaration always includes both precision and scale, for example "NUMERIC ( 5,2
            // )" when the type name is NUMERIC, and excludeExtra has no effect here.
            string formalDecl = Type + " ( " + Precision + "," + Scale + " )";

            if (includeDefValue)
            {
                // The default value is appended as it is, with tab separators.
                formalDecl += "\tDEFAULT\t" + DefaultValue;
            }
            return formalDecl;
        }
        #endregion
    }
}
