/*
 * Exposes the z/OS-specific character subtype and encoding scheme of a UDF parameter as string
 * properties for a property grid, backed by boolean flags on m_sp.OS390SPParamProp. Each getter
 * turns the first true flag in its group into a VSDataType string, and each setter clears its
 * whole group before setting a single flag. CheckWithTheSubClass supplies the dropdown choices for
 * the PropertyList converter, and AddSubClassPropertyCommands registers both properties by name.
 */
using System;
using System.ComponentModel;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
	/// <summary>
	/// Summary description for UDFPARAMOS390Properties.
	/// </summary>
	public class UDFPARAMOS390Properties : UDFParamPropertiesDB2
	{
		// OS390 UDF Parameter specific values
		static string[] m_charSubType = {		CNLS.loadString("CHAR_NO_SUBTYPE"),
												 CNLS.loadString("CHAR_FOR_MIXED_DATA"),
												 CNLS.loadString("CHAR_FOR_SBCS_DATA"),
												 CNLS.loadString("CHAR_FOR_BIT_DATA") };

		/// <summary>
		/// Encoding choices are the VSDataType constants themselves, listed in the order default,
		/// EBCDIC, ASCII.
		/// </summary>
		static string[] m_larSchema = { VSDataType.ENCODING_DEFAULT,
										VSDataType.ENCODING_EBCDIC,
										VSDataType.ENCODING_ASCII };

		/// <summary>
		/// Both constructors only forward to the base class; m_sp, used by every accessor here, is
		/// not declared in this class.
		/// </summary>
		public UDFPARAMOS390Properties( VSConnection vsConn ): base(vsConn)
		{
		}

		public UDFPARAMOS390Properties( ProcedureParam param): base(param)
		{
		}

		#region Subtypes
		//***************************************************
		//*                  SUBTYPES                       *
		//***************************************************
		[Description("UDFPARAM_CHAR_SUBTYPE_DESC")]
		[Category("UDFPARAM_WGT_GENERAL")]
		[DisplayName("UDFPARAM_CHAR_SUBTYPE")]
		[TypeConverter(typeof(PropertyList))]
		public string SubCharDtpe
		{
			get
			{
				// Flags are tested in a fixed order and the first true one wins, so if
				// ForMixedData and ForBitData were both true the result is mixed data; with no
				// flag set it falls back to no subtype.
				if ( m_sp.OS390SPParamProp.NoCharSubType )
					return VSDataType.CHAR_NO_SUBTYPE;
				else if ( m_sp.OS390SPParamProp.ForMixedData )
					return VSDataType.CHAR_FOR_MIXED_DATA;
				else if ( m_sp.OS390SPParamProp.ForSBCSData )
					return VSDataType.CHAR_FOR_SBCS_DATA;
				else if ( m_sp.OS390SPParamProp.ForBitData )
					return VSDataType.CHAR_FOR_BIT_DATA;
				else return VSDataType.CHAR_NO_SUBTYPE;
			}
			set
			{
				// Mapping null to no subtype keeps the Equals calls below from running on a null
				// value.
				if ( value == null )
					value = VSDataType.CHAR_NO_SUBTYPE;
				// All flags are cleared first, so only the matching flag is left set to true. An
				// unrecognized string is treated as no subtype.
				m_sp.OS390SPParamProp.NoCharSubType = false;
				m_sp.OS390SPParamProp.ForMixedData = false;
				m_sp.OS390SPParamProp.ForSBCSData = false;
				m_sp.OS390SPParamProp.ForBitData = false;
				if ( value.Equals(VSDataType.CHAR_NO_SUBTYPE) )
					m_sp.OS390SPParamProp.NoCharSubType = true;
				else if ( value.Equals(VSDataType.CHAR_FOR_MIXED_DATA) )
					m_sp.OS390SPParamProp.ForMixedData = true;
				else if ( value.Equals(VSDataType.CHAR_FOR_SBCS_DATA) )
					m_sp.OS390SPParamProp.ForSBCSData = true;
				else if ( value.Equals(VSDataType.CHAR_FOR_BIT_DATA) )
					m_sp.OS390SPParamProp.ForBitData = true;
				else
					m_sp.OS390SPParamProp.NoCharSubType = true;
			}
		}
		#endregion 

		protected override object CheckWithTheSubClass(string whichProp)
		{
			// whichProp is compared with the localized display names, so a match depends on CNLS
			// returning the same text used as the DisplayName; any other property name yields
			// null.
			if (whichProp.Equals( CNLS.loadString("UDFPARAM_CHAR_SUBTYPE")))
				return m_charSubType;
			if (whichProp.Equals(CNLS.loadString("UDFPARAM_ENCODING_SCHEMA")))
				return m_larSchema;
			else
				return null;
		}

		protected override void AddSubClassPropertyCommands()
		{
			// The strings must match the C# property names exactly, since they name SubCharDtpe
			// and EncodingSchema.
			PropertyCommands.Add( new PropertyCommand("SubCharDtpe", true, false) );
			PropertyCommands.Add( new PropertyCommand("EncodingSchema", true, false) );
		}

		#region LanguageSchema

		//*****************************************************
		//*               ENCODING SCHEMA                     *
		//*****************************************************
		[Category("UDFPARAM_WGT_GENERAL")]
		[Description("UDFPARAM_ENCODING_SCHEMA_DESC")]
		[TypeConverter(typeof(PropertyList))]
		[DisplayName("UDFPARAM_ENCODING_SCHEMA")]
		public string EncodingSchema
		{
			get
			{   
				// Same first-true-wins order as the subtype getter, and default is returned when
				// no flag is set.
				if (m_sp.OS390SPParamProp.DefaultSchema)
					return VSDataType.ENCODING_DEFAULT;
				else if (m_sp.OS390SPParamProp.EBCDICSchema)
					return VSDataType.ENCODING_EBCDIC;
				else if (m_sp.OS390SPParamProp.ASCIISchema)
					return VSDataType.ENCODING_ASCII;
				else return VSDataType.ENCODING_DEFAULT;
			}
			set
			{
				if (value == null)
					value = VSDataType.ENCODING_DEFAULT.ToString();
				// Clearing all three flags first leaves exactly one set: EBCDIC and ASCII are
				// matched explicitly, and any other string, including the default constant or an
				// unrecognized value, sets DefaultSchema.
				m_sp.OS390SPParamProp.DefaultSchema = false;
				m_sp.OS390SPParamProp.EBCDICSchema = false;
				m_sp.OS390SPParamProp.ASCIISchema = false;
				if (value.Equals(VSDataType.ENCODING_EBCDIC))
					m_sp.OS390SPParamProp.EBCDICSchema = true;
				else if (value.Equals(VSDataType.ENCODING_ASCII))
					m_sp.OS390SPParamProp.ASCIISchema = true;			
				else
					m_sp.OS390SPParamProp.DefaultSchema = true;
			}
		}
		#endregion 
	}
}
