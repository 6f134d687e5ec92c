/*
 * Models the Informix MONEY column type. It parses values as decimals and keeps scale no larger
 * than precision. It writes "Type ( p,s )" only when precision is at least 1. Both lists hold only
 * MONEY.
 */
using System;
using System.Collections;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
	public class IBMIfxMoney : VSDataTypeIfx
	{
		public IBMIfxMoney ()
			: base ()
		{
			m_type = VSDataType.SQL_TYPE_MONEY;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
			m_PromotionalDataTypes= ReSetPromotionalDataTypeList();
		}

		public override SortedList ReSetPromotionalDataTypeList ()
		{
			this.m_PromotionalDataTypes.Clear();
			this.m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_MONEY , VSDataType.SQL_TYPE_MONEY );
			return this.m_PromotionalDataTypes;
		}
		
		public override SortedList ReSetCompatibilityDataTypeList ()
		{
			this.m_compatibleDataTypes.Clear();
			this.m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_MONEY , VSDataType.SQL_TYPE_MONEY );
			return this.m_compatibleDataTypes;
		}

		public override object ConvertValue(string val)
		{
			try
			{
                // "12.50" gives 12.50m. Text that will not parse gives null from the catch rather
                // than an exception.
                return Convert.ToDecimal(val);
			}
			catch(Exception )
			{
				return null;
			}
		}

		

		public override int Precision
		{
			get
			{
				return m_precision;
			}
			set
			{
				m_precision = value;

				// Lowering precision drags scale down with it. For example, with scale 4, setting
				// precision to 2 leaves scale at 2.
				if( m_precision < m_scale )
				{
					m_scale = m_precision;
				}
			}
		}
	
		public override int Scale
		{
			get
			{
				return m_scale;
			}
			set
			{
				// A scale above the current precision is clamped. With precision 16, setting scale
				// 20 stores 16. Because of this, precision should be set before scale.
				if( value > m_precision )
					value = m_precision;
				m_scale = value;
			}
		}
		
		public override string GetFormalDecl(bool excludeExtra, bool includeDefValue)
		{
			string strSQL;
			// Precision 16 and scale 2 give Type plus " ( 16,2 )". Precision 0 gives the bare
			// type, and the scale is dropped.
			if( Precision >= 1 )
				strSQL = Type + " ( "+
					   Precision + ","+
					   Scale + " )" ;				
			else
				strSQL = Type ;
			if( !includeDefValue )
				return strSQL;
			return strSQL + "\tDEFAULT\t" + DefaultValue;
		}
		
	}
}
