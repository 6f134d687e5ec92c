/*
 * Models a DB2 character column type and builds its SQL declaration text. The constructor sets
 * character-type defaults. GetFormalDecl joins type, length, extra parts and an optional DEFAULT
 * clause. The property setters keep two groups of flags mutually exclusive: the encoding schema
 * (ASCII, EBCDIC, or default when neither is set) and the character subtype (SBCS, mixed, bit or
 * CCSID), where turning one on clears the others.
 */
using System;

using IBM.Data.Tools.DataType.Common;

namespace IBM.Data.Tools.Provider.DB2
{
	public class IBMBitClass : VSDataTypeDB2
	{
		public IBMBitClass()
		{
			m_type = VSDataType.SQL_TYPE_CHARACTER;
			m_length = VSDataType.SQL_DEFAULT_CHARACTER_LENGTH;
			// This goes through the ForBitData setter, so a true default also clears the schema
			// flags and the other subtypes.
			ForBitData = VSDataType.SQL_DEFAULT_FORBITDATA_CHAR;
			DefaultSchema = true;
			m_defaultValue = VSDataType.SQL_DEFAULT_VALUE_CHARACTER;
			CCSIDLength = VSDataType.SQL_NOT_APPLICABLE;
		}

		#region Utility Functions
		//This function return the CLR value from the string
		public override object ConvertValue(string val)
		{
			return val;
		}

		public override string GetFormalDecl (bool excludeExtra, bool includeDefValue)
		{
			string strTypeDecl = null;
			// For example, a Type of CHAR and a Length of 10 give "CHAR ( 10 )", before the extra
			// parts are added.
			strTypeDecl = Type + " ( " + Length + " )";
			strTypeDecl += GetTheExtraDeclParts (excludeExtra);

			if (includeDefValue)
			{
				strTypeDecl = strTypeDecl + "\tDEFAULT\t" + DefaultValue;
			}

			return strTypeDecl;
		}
		#endregion

		#region Specific Why CLASS Properties

		public override bool DefaultSchema
		{
			get
			{
				// The default schema is not stored; it is true exactly when neither ASCII nor
				// EBCDIC is set.
				if (!ASCIISchema && !EBCDICSchema)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			set
			{
				// Assigning false changes nothing.
				if (value)
				{
					ASCIISchema = false;
					EBCDICSchema = false;
				}
			}
		}

		public override bool ASCIISchema
		{
			get
			{
				return m_ASCIISchema;
			}

			set
			{
				m_ASCIISchema = value;
				if (value)
				{
					// Clearing the other flag cannot recurse back, because a false assignment does
					// not cascade.
					EBCDICSchema = false;
				}
			}
		}

		public override bool EBCDICSchema
		{
			get
			{
				return m_EBCDICSchema;
			}

			set
			{
				m_EBCDICSchema = value;
				if (value)
				{
					ASCIISchema = false;
				}
			}
		}

		public override bool ForSBCSData
		{
			get
			{
				return m_forSBCSData;
			}

			set
			{
				m_forSBCSData = value;
				if (value)
				{
					ForMixedData = false;
					ForBitData = false;
					CCSID = false;
				}
			}
		}

		public override bool ForMixedData
		{
			get
			{
				return m_forMixedData;
			}

			set
			{
				m_forMixedData = value;
				if (value)
				{
					ForSBCSData = false;
					ForBitData = false;
					CCSID = false;
				}
			}
		}

		public override bool ForBitData
		{
			get
			{
				return m_forBitData;
			}

			set
			{
				m_forBitData = value;
				if (value)
				{
					// Bit data forces the default schema, clearing both ASCII and EBCDIC.
					DefaultSchema = true;
					ForSBCSData = false;
					ForMixedData = false;
					CCSID = false;
				}
			}
		}

		public override bool NoCharSubType
		{
			get
			{
				if (!m_forSBCSData && !m_forMixedData && !m_forBitData && !m_CCSID)
					return true;
				else
					return false;
			}

			set
			{
				if (value)
				{
					ForSBCSData = false;
					ForMixedData = false;
					ForBitData = false;
					CCSID = false;
				}
			}
		}

		public override bool CCSID
		{
			get
			{
				return m_CCSID;
			}

			set
			{
				m_CCSID = value;

				if (value)
				{
					ForBitData = false;
					ForMixedData = false;
					ForBitData = false;
					ForSBCSData = false;
					NoCharSubType = false;

					// Turning CCSID on gives a not-applicable length the minimum as its starting
					// value.
					if (CCSIDLength == VSDataType.SQL_NOT_APPLICABLE)
					{
						CCSIDLength = VSDataType.MIN_CCSID_LENGTH;
					}
				}
				else
				{
					// Turning CCSID off writes the field directly and skips the clamping setter.
					m_CCSIDLength = VSDataType.MIN_CCSID_LENGTH;
				}
			}
		}

		public override int CCSIDLength
		{
			get
			{
				return m_CCSIDLength;
			}

			set
			{
				// Out-of-range values are clamped to MIN_CCSID_LENGTH..MAX_CCSID_LENGTH rather
				// than rejected.
				if (value < VSDataType.MIN_CCSID_LENGTH)
				{
					value = VSDataType.MIN_CCSID_LENGTH;
				}
				else
				{
					if (value > VSDataType.MAX_CCSID_LENGTH)
					{
						value = VSDataType.MAX_CCSID_LENGTH;
					}
				}
				m_CCSIDLength = value;
			}
		}
		#endregion
	}
}
