/*
 * Models DB2 column data types for a schema tool: each class fixes its type code, default size or
 * precision, default value and maximum length in its constructor. It also fills two inherited
 * sorted lists, one of compatible types and one of promotional types, by calling its overridable
 * reset methods. Each reset method clears and refills the same inherited list and returns it, so
 * the base class must have created both lists before these constructors run. ConvertValue turns
 * literal text into a typed value and yields null when parsing throws. GetFormalDecl renders the
 * type as declaration text from the current precision, scale or length.
 */
using System;
using System.Collections;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.DB2;
using System.Collections.Generic;
using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	/// <summary>
	/// Variable-length character type; its constructor overwrites the values set by the
	/// IBMDB2Character constructor, which runs first.
	/// </summary>
	[ Serializable ]
	public class IBMDB2VarChar : IBMDB2Character
	{
		public IBMDB2VarChar()
		{
            this.m_type = VSDataType.SQL_TYPE_VARCHAR;
            this.m_length = VSDataType.SQL_DEFAULT_VARCHAR_LENGTH;
            this.m_forBitData = VSDataType.SQL_DEFAULT_FORBITDATA_VARCHAR;
            this.m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_VARCHAR;
            this.m_maxLength = VSDataType.MAX_VARCHAR_LENGTH;
            // The reset methods return the field they just refilled, so these assignments keep the
            // same list instances rather than replacing them.
            m_compatibleDataTypes = this.ReSetCompatibilityDataTypeList();
            this.m_PromotionalDataTypes = this.ReSetPromotionalDataTypeList();
		}

        /// <summary>
        /// Each list is keyed and valued by the same type constant, so the SortedList acts as a
        /// sorted set; clearing first keeps repeat calls from throwing on duplicate keys in Add.
        /// </summary>
        public override SortedList ReSetPromotionalDataTypeList()
        {
            this.m_PromotionalDataTypes.Clear();
            this.m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.SQL_TYPE_CLOB);
            this.m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR, VSDataType.SQL_TYPE_VARCHAR);
            this.m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_LONGVARCHAR, VSDataType.SQL_TYPE_LONGVARCHAR);

            return this.m_PromotionalDataTypes;
        }

        /// <summary>
        /// Besides other character types, VARCHAR is listed as compatible with the DATE, TIME and
        /// TIMESTAMP types, including TIMESTAMP WITH TIMEZONE.
        /// </summary>
        public override SortedList ReSetCompatibilityDataTypeList()
        {
            this.m_compatibleDataTypes.Clear();
            this.m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER);
            this.m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_VARCHAR, VSDataType.SQL_TYPE_VARCHAR);
            this.m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_CLOB, VSDataType.SQL_TYPE_CLOB);
            this.m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DATE, VSDataType.SQL_TYPE_DATE);
            this.m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIME, VSDataType.SQL_TYPE_TIME);
            this.m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP, VSDataType.SQL_TYPE_TIMESTAMP);
            this.m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE, VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE);

            return this.m_compatibleDataTypes;
        }
	}

	/// <summary>
	/// Sets only the type code and length; ConvertValue and both reset methods come from
	/// IBMDB2Character because this class does not override them.
	/// </summary>
	[ Serializable ]
	public class IBMDB2Datalink : IBMDB2Character
	{
		public IBMDB2Datalink()
		{
            this.m_type = VSDataType.SQL_TYPE_DATALINK;
            this.m_length = VSDataType.SQL_DEFAULT_DATALINK_LENGTH;
			// Virtual dispatch runs whatever reset methods the base chain supplies, so the lists
			// here match IBMDB2Character's.
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}

	}//	IBMDB2Datalink

	/// <summary>
	/// Fixed-length graphic type whose lists contain only graphic and DBCLOB types.
	/// </summary>
	[ Serializable ]
	public class IBMDB2Graphic : IBMBitClass
	{
		public IBMDB2Graphic()
		{
            this.m_type = VSDataType.SQL_TYPE_GRAPHIC;
            this.m_length = VSDataType.SQL_DEFAULT_GRAPHIC_LENGTH;
            this.m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_GRAPHIC;
            this.m_maxLength = VSDataType.MAX_GRAPHIC_LENGTH;
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}

		/// <summary>
		/// Returns the input string unchanged, so a null input gives null and no parsing takes
		/// place.
		/// </summary>
		public override object ConvertValue( string val )
		{
			try
			{
				return val;
			}
			catch
			{
				return null ;
			}
		}// ConvertValue

		/// <summary>
		/// GRAPHIC may be promoted to itself, VARGRAPHIC, LONG VARGRAPHIC or DBCLOB.
		/// </summary>
		public override SortedList ReSetPromotionalDataTypeList()
		{
			m_PromotionalDataTypes.Clear() ;
			
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_GRAPHIC, VSDataType.SQL_TYPE_GRAPHIC );
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.SQL_TYPE_VARGRAPHIC );
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.SQL_TYPE_LONGVARGRAPHIC );
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_DBCLOB, VSDataType.SQL_TYPE_DBCLOB );

			return m_PromotionalDataTypes ;
		}// ReSetPromotionalDataTypeList

		public override SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear() ;
			
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_GRAPHIC, VSDataType.SQL_TYPE_GRAPHIC );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.SQL_TYPE_VARGRAPHIC );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.SQL_TYPE_LONGVARGRAPHIC );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_DBCLOB, VSDataType.SQL_TYPE_DBCLOB );

			return m_compatibleDataTypes ;
		}// ReSetCompatibilityDataTypeList
	}//	IBMDB2Graphic

	/// <summary>
	/// Derives from IBMDB2Graphic, so that constructor runs first and its virtual reset calls
	/// already dispatch to the overrides in this class.
	/// </summary>
	[ Serializable ]
	public class IBMDB2VarGraphic : IBMDB2Graphic
	{
		public IBMDB2VarGraphic()
		{
            this.m_type = VSDataType.SQL_TYPE_VARGRAPHIC;
            this.m_length = VSDataType.SQL_DEFAULT_VARGRAPHIC_LENGTH;
            this.m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_VARGRAPHIC;
            this.m_maxLength = VSDataType.MAX_VARGRAPHIC_LENGTH;
            // Rebuilds both lists after the base constructor has filled them once; because each
            // reset clears first, no duplicate keys arise.
            m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}// ctor()

		/// <summary>
		/// Unlike GRAPHIC, this list leaves out plain GRAPHIC, which allows only widening to the
		/// longer graphic types.
		/// </summary>
		public override SortedList ReSetPromotionalDataTypeList()
		{
			m_PromotionalDataTypes.Clear() ;
			
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.SQL_TYPE_VARGRAPHIC );
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.SQL_TYPE_LONGVARGRAPHIC );
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_DBCLOB, VSDataType.SQL_TYPE_DBCLOB );

			return m_PromotionalDataTypes ;
		}// ReSetPromotionalDataTypeList

		/// <summary>
		/// Adds CHARACTER and VARCHAR to the graphic family, so this list is wider than the one in
		/// IBMDB2Graphic.
		/// </summary>
		public override SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear() ;
			
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_VARCHAR, VSDataType.SQL_TYPE_VARCHAR );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_GRAPHIC, VSDataType.SQL_TYPE_GRAPHIC );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_VARGRAPHIC, VSDataType.SQL_TYPE_VARGRAPHIC );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_LONGVARGRAPHIC, VSDataType.SQL_TYPE_LONGVARGRAPHIC );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_DBCLOB, VSDataType.SQL_TYPE_DBCLOB );

			return m_compatibleDataTypes ;
		}// ReSetCompatibilityDataTypeList

	}//	IBMDB2VarGraphic	

	/// <summary>
	/// Floating-point type described by precision only; m_length is copied from precision once in
	/// the constructor.
	/// </summary>
	[ Serializable ]
	public class IBMDB2Float : VSDataTypeDB2
	{
		public IBMDB2Float()
		{
            m_type = VSDataType.SQL_TYPE_FLOAT;
			m_precision = VSDataType.SQL_DEFAULT_FLOAT_PRECISION;
            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_FLOAT;
			// This copy is not refreshed later, because the Precision setter below writes only
			// m_precision.
			m_length = m_precision;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}// ctor()

		public override object ConvertValue( string val )
		{
			try
			{
				return System.Convert.ToDouble(val);
			}
			catch
			{
				return null ;
			}
		}// ConvertValue

		public override SortedList ReSetPromotionalDataTypeList()
		{
			m_PromotionalDataTypes.Clear() ;
			
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_FLOAT, VSDataType.SQL_TYPE_FLOAT );

			return m_PromotionalDataTypes ;
		}// ReSetPromotionalDataTypeList

		/// <summary>
		/// Numeric types and CHARACTER and VARCHAR may be assigned to FLOAT; SMALLINIT is the
		/// constant name as declared in VSDataType.
		/// </summary>
		public override SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear() ;
			
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_SMALLINIT, VSDataType.SQL_TYPE_SMALLINIT );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_INTEGER, VSDataType.SQL_TYPE_INTEGER );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_BIGINT, VSDataType.SQL_TYPE_BIGINT );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_DECIMAL, VSDataType.SQL_TYPE_DECIMAL );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_VARCHAR, VSDataType.SQL_TYPE_VARCHAR );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_REAL, VSDataType.SQL_TYPE_REAL );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_FLOAT, VSDataType.SQL_TYPE_FLOAT );

			return m_compatibleDataTypes ;
		}// ReSetCompatibilityDataTypeList


		/// <summary>
		/// Plain pass-through to m_precision with no range check.
		/// </summary>
		public override int Precision
		{
			get
			{
				return m_precision ;
			}
			set
			{
				m_precision = value ;
			}
		}// Precision

		/// <summary>
		/// For example, a Type that renders as FLOAT with Precision 53 gives "FLOAT ( 53 )"; with
		/// includeDefValue it gains a tab, DEFAULT, a tab and the default value.
		/// </summary>
		public override string GetFormalDecl( bool excludeExtra, bool includeDefValue )
		{
			string formalDecl;

			formalDecl = Type + " ( "	+
				Precision	+
				" )";

			if( includeDefValue == true )
			{
				formalDecl = formalDecl + "\tDEFAULT\t" + DefaultValue ;
			}
				
			return formalDecl;
		}// GetFormalDecl
	}//IBMDB2Float

	/// <summary>
	/// Decimal floating-point type; its compatible and promotional lists each hold only DECFLOAT
	/// itself.
	/// </summary>
	[ Serializable ]
	public class IBMDB2DecFloat : VSDataTypeDB2
	{
        /// <summary>
        /// Create a VSDataTypeDB2 object as DECFLOAT date type. 
        /// The type of VSDataTypeDB2 object is SQL_TYPE_DECFLOAT.
        /// </summary>
		public IBMDB2DecFloat()
		{
            m_type = VSDataType.SQL_TYPE_DECFLOAT;
			m_precision = VSDataType.SQL_DEFAULT_DECFLOAT_PRECISION;
            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_DECFLOAT;
			// As in IBMDB2Float, length is set equal to precision only at construction.
			m_length = m_precision;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}// ctor()

		/// <summary>
		/// Parses the text into a double, not a decimal; a parse failure returns null.
		/// </summary>
		public override object ConvertValue( string val )
		{
			try
            {
				return System.Convert.ToDouble(val) ;
			}
			catch
			{
				return null ;
			}
		}// ConvertValue
        
        /// <summary>
        /// Re-set the available promotion data type list.
        /// </summary>
        /// <returns>Promotional data type list.</returns>
	    public override SortedList ReSetPromotionalDataTypeList()
        {
            m_PromotionalDataTypes.Clear();

            m_PromotionalDataTypes.Add(VSDataType.SQL_TYPE_DECFLOAT, VSDataType.SQL_TYPE_DECFLOAT);

            return m_PromotionalDataTypes;
        }// ReSetPromotionalDataTypeList

        /// <summary>
        /// Re-set the compatible data type list.
        /// </summary>
        /// <returns>Compatible data type list.</returns>
		public override SortedList ReSetCompatibilityDataTypeList() 
		{
            m_compatibleDataTypes.Clear();

            m_compatibleDataTypes.Add(VSDataType.SQL_TYPE_DECFLOAT, VSDataType.SQL_TYPE_DECFLOAT);

            return m_compatibleDataTypes;
		}// ReSetCompatibilityDataTypeList

		/// <summary>
		/// Stores the value unchanged and does not touch m_length.
		/// </summary>
		public override int Precision
		{
			get{
				return m_precision;
			}
			set{
				m_precision = value;
			}
		}// Precision

        /// <summary>
        /// To get the formated declaration for DECFLOAT data type object.
        /// </summary>
        /// <param name="excludeExtra"></param>
        /// <param name="includeDefValue"></param>
        /// <returns>The formated declaration which contains the precision and, if requested, the default value.</returns>
		public override string GetFormalDecl( bool excludeExtra, bool includeDefValue )
        {
            // Builds the same text shape as IBMDB2Float, with the DECFLOAT type and its precision.
            string formalDecl;

            formalDecl = Type + " ( " +
                Precision +
                " )";

            if (includeDefValue == true)
            {
                formalDecl = formalDecl + "\tDEFAULT\t" + DefaultValue;
            }

            return formalDecl;
		}// GetFormalDecl()
	}//IBMDB2DecFloat
    
	/// <summary>
	/// Binary type sized by Length and not by precision; its lists hold only VARBINARY.
	/// </summary>
	[ Serializable ]
	public class IBMDB2Varbinary : VSDataTypeDB2
	{
		public IBMDB2Varbinary()
		{
            this.m_type = VSDataType.SQL_TYPE_VARBINARY;
            this.m_length = VSDataType.SQL_DEFAULT_VARBINARY_LENGTH;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}

		/// <summary>
		/// Parses the text as a 32-bit integer, so "12" gives 12, while "1F" or a value beyond the
		/// Int32 range throws and returns null.
		/// </summary>
		public override object ConvertValue( string val )
		{
			try
			{
				return System.Convert.ToInt32(val);
			}
			catch
			{
				return null ;
			}
		}// ConvertValue

		public override SortedList ReSetPromotionalDataTypeList()
		{
			m_PromotionalDataTypes.Clear() ;
			
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_VARBINARY, VSDataType.SQL_TYPE_VARBINARY );

			return m_PromotionalDataTypes ;
		}// ReSetPromotionalDataTypeList

		public override SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear() ;
			
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_VARBINARY, VSDataType.SQL_TYPE_VARBINARY );

			return m_compatibleDataTypes ;
		}// ReSetCompatibilityDataTypeList

		/// <summary>
		/// Reads and writes m_length directly with no check against a maximum.
		/// </summary>
		public override int Length
		{
			get{
				return m_length;
			}
			set{
				m_length = value;
			}
		}// Length

		/// <summary>
		/// Output holds only the type and length, for example "VARBINARY ( 32 )" when Length is 32;
		/// the default value is not appended.
		/// </summary>
		public override string GetFormalDecl( bool excludeExtra, bool includeDefValue )
		{
			string formalDecl = Type + " ( "	+
				Length	+
				" )";

			return formalDecl;
		}// GetFormalDecl
	}


	/// <summary>
	/// Fixed-point type with precision and scale; the property setters keep the scale no larger
	/// than the precision.
	/// </summary>
	[ Serializable ]
	public class IBMDB2Decimal : VSDataTypeDB2
	{
		public IBMDB2Decimal()
		{
            m_type = VSDataType.SQL_TYPE_DECIMAL;
			// Assigning the fields directly skips the clamping done in the setters, so the two
			// defaults must already satisfy scale <= precision.
			m_scale = VSDataType.SQL_DEFAULT_DECIMAL_SCALE;
			m_precision = VSDataType.SQL_DEFAULT_DECIMAL_PRECISION;
			m_length = m_precision;
            m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_DECIMAL;
			m_compatibleDataTypes = ReSetCompatibilityDataTypeList();
            m_PromotionalDataTypes = ReSetPromotionalDataTypeList();
		}// ctor()

		/// <summary>
		/// Convert.ToDecimal keeps the digits exactly, so "12.34" gives 12.34m; text that is not a
		/// number returns null.
		/// </summary>
		public override object ConvertValue( string val )
		{
			try
			{
				return System.Convert.ToDecimal(val);
			}
			catch
			{
				return null ;
			}
		}// ConvertValue

		/// <summary>
		/// DECIMAL may be promoted to REAL or DOUBLE as well as to itself.
		/// </summary>
		public override SortedList ReSetPromotionalDataTypeList()
		{
			m_PromotionalDataTypes.Clear() ;
			
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_DECIMAL, VSDataType.SQL_TYPE_DECIMAL );
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_REAL, VSDataType.SQL_TYPE_REAL );
			m_PromotionalDataTypes.Add( VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE );

			return m_PromotionalDataTypes ;
		}// ReSetPromotionalDataTypeList

		public override SortedList ReSetCompatibilityDataTypeList()
		{
			m_compatibleDataTypes.Clear() ;
			
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_CHARACTER, VSDataType.SQL_TYPE_CHARACTER );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_SMALLINIT, VSDataType.SQL_TYPE_SMALLINIT );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_INTEGER, VSDataType.SQL_TYPE_INTEGER );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_BIGINT, VSDataType.SQL_TYPE_BIGINT );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_DECIMAL, VSDataType.SQL_TYPE_DECIMAL );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_VARCHAR, VSDataType.SQL_TYPE_VARCHAR );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_DOUBLE, VSDataType.SQL_TYPE_DOUBLE );
			m_compatibleDataTypes.Add( VSDataType.SQL_TYPE_REAL, VSDataType.SQL_TYPE_REAL );

			return m_compatibleDataTypes ;
		}// ReSetCompatibilityDataTypeList

		/// <summary>
		/// Lowering precision drags the scale down with it: with precision 10 and scale 5, setting
		/// precision 3 leaves scale 3.
		/// </summary>
		public override int Precision
		{
			get
			{
				return m_precision ;
			}
			set
			{
				m_precision = value ;
				// Checking after the assignment compares against the new precision, so the pair
				// always ends with scale <= precision.
				if( m_precision < m_scale )
				{
					m_scale = m_precision ;
				}
			}
		}// Precision

		/// <summary>
		/// Raising the scale above the precision is capped: with precision 5, setting scale 8
		/// stores 5.
		/// </summary>
		public override int Scale
		{
			get
			{
				return m_scale ;
			}
			set
			{
				// The cap uses the current precision, so set Precision before Scale when changing
				// both, or the scale may be cut short.
				if( value > m_precision )
				{
					value = m_precision ;
				}

				m_scale = value ;
			}
		}// Scale

		/// <summary>
		/// With precision 5 and scale 2 this gives "( 5,2 )" after the type, with no space around
		/// the comma, plus the tab-separated DEFAULT clause when includeDefValue is true.
		/// </summary>
		public override string GetFormalDecl( bool excludeExtra, bool includeDefValue )
		{
			string formalDecl;

			formalDecl = Type + " ( "	+
				Precision	+
				","+
				Scale		+
				" )";

            if (includeDefValue == true)
            {
                formalDecl = formalDecl + "\tDEFAULT\t" + DefaultValue;
            }
		
			return formalDecl;
		}// GetFormalDecl

	}// class IBMDB2Decimal

}
