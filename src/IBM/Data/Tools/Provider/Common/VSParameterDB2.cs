/*
 * Wraps a DB2 provider parameter built from the constructor arguments and exposes IsNullable,
 * Precision and Scale through its own fields; IsNullable starts false.
 */
using System;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.Common
{
    public class VSParameterDB2 : VSParameter
    {
        private bool m_isNullable = false;
        private byte m_precision;
        private byte m_scale;

        public VSParameterDB2(string szName, System.Data.DbType vsType, int size, System.Data.ParameterDirection pdir, bool nullable, byte precision, byte scale, string colName, System.Data.DataRowVersion dRowVersion, Object val)
        {
            // Every constructor argument goes to the DB2Parameter, which is stored in the
            // inherited dbParameter field; the three properties below read and write separate
            // fields.
            IBM.Data.DB2.DB2Parameter par = new IBM.Data.DB2.DB2Parameter(szName, vsType, size, pdir, nullable, precision, scale, colName, dRowVersion, val);
            this.dbParameter = par;
        }

        public bool IsNullable
        {
            get { return m_isNullable; }
            set { m_isNullable = value; }
        }

        public byte Precision
        {
            get { return m_precision; }
            set { m_precision = value; }
        }

        public byte Scale
        {
            get { return m_scale; }
            set { m_scale = value; }
        }

    }
}
