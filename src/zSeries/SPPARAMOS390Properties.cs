/*
 * Lets a property grid edit two settings of a stored procedure parameter, the character subtype
 * and the encoding scheme, each stored as a group of mutually exclusive boolean flags on
 * m_sp.OS390SPParamProp. Each getter turns its flag group into one string, and each setter clears
 * the group and then sets a single flag. The static constructor fills the option arrays once.
 * CheckWithTheSubClass hands those arrays out by localized display name, and
 * AddSubClassPropertyCommands registers both properties by their names.
 */
using System;
using System.ComponentModel;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    public class SPPARAMOS390Properties : SPParamPropertiesDB2
    {
        /// <summary>
        /// Option lists shared by all instances; CheckWithTheSubClass returns these same arrays,
        /// not copies.
        /// </summary>
        static private String[] subCharDataType;
        static private String[] encodingSchema;

        /// <summary>
        /// Runs once before the type is first used, so the localized strings reflect the resources
        /// loaded at that moment.
        /// </summary>
        static SPPARAMOS390Properties()
        {
            subCharDataType
                = new String[]
                {
                    CNLS.loadString("CHAR_NO_SUBTYPE"),
                    CNLS.loadString("CHAR_FOR_MIXED_DATA"),
                    CNLS.loadString("CHAR_FOR_SBCS_DATA"),
                    CNLS.loadString("CHAR_FOR_BIT_DATA")
                };

            encodingSchema
                = new String[]
                {
                    VSDataType.ENCODING_DEFAULT,
                    VSDataType.ENCODING_EBCDIC,
                    VSDataType.ENCODING_ASCII
                };
        }

        public SPPARAMOS390Properties(VSConnection vsConn)
            : base(vsConn)
        { }

        public SPPARAMOS390Properties(ProcedureParam param)
            : base(param)
        { }

        [Description("SPPARAM_SUB_CHAR_DTYPE_DESC")]
        [DisplayName("SPPARAM_SUB_CHAR_DTYPE")]
        [Category("SPPARAM_WGT_GENERAL")]
        [TypeConverter(typeof(IBM.Data.Tools.Property.PropertyList))]
        public string SubCharDtpe
        {
            get 
            {
                // Flags are tested in a fixed order, so if several are true the first one wins:
                // with ForMixedData and ForBitData both set, the result is CHAR_FOR_MIXED_DATA,
                // and with none set it falls back to CHAR_NO_SUBTYPE.
                if (this.m_sp.OS390SPParamProp.NoCharSubType)
                    return VSDataType.CHAR_NO_SUBTYPE;
		else if (this.m_sp.OS390SPParamProp.ForMixedData)
                    return VSDataType.CHAR_FOR_MIXED_DATA;
                else if (this.m_sp.OS390SPParamProp.ForSBCSData)
                    return VSDataType.CHAR_FOR_SBCS_DATA;
                else if (this.m_sp.OS390SPParamProp.ForBitData)
                    return VSDataType.CHAR_FOR_BIT_DATA;
                else
                    return VSDataType.CHAR_NO_SUBTYPE;
            }

            set
            {
                // A null value is treated as no subtype, which also keeps the Equals calls below
                // from throwing.
                if (value == null)
                    value = VSDataType.CHAR_NO_SUBTYPE;

                // All flags are cleared first, so only the matching flag is left set to true.
                this.m_sp.OS390SPParamProp.NoCharSubType = false;
                this.m_sp.OS390SPParamProp.ForMixedData = false;
                this.m_sp.OS390SPParamProp.ForSBCSData = false;
                this.m_sp.OS390SPParamProp.ForBitData = false;
                // Any string that matches none of the three named subtypes, including
                // CHAR_NO_SUBTYPE itself, ends in the final branch.
                if (value.Equals(VSDataType.CHAR_FOR_SBCS_DATA))
                    this.m_sp.OS390SPParamProp.ForSBCSData = true;
                else if (value.Equals(VSDataType.CHAR_FOR_MIXED_DATA))
                    this.m_sp.OS390SPParamProp.ForMixedData = true;
                else if (value.Equals(VSDataType.CHAR_FOR_BIT_DATA))
                    this.m_sp.OS390SPParamProp.ForBitData = true;
                else
                    this.m_sp.OS390SPParamProp.NoCharSubType = true;
            }
        }

        protected override object CheckWithTheSubClass(String whichProp)
        {
            // whichProp must not be null, since Equals is called on it; any name other than the
            // two display names gets null.
            if (whichProp.Equals
                (CNLS.loadString("SPPARAM_SUB_CHAR_DTYPE")))
                return subCharDataType;

            else if (whichProp.Equals
                (CNLS.loadString("SPPARAM_ENCODING_SCHEMA")))
                return encodingSchema;

            return null;
        }

        protected override void AddSubClassPropertyCommands()
        {
            // The first argument must match the property name exactly, including the spelling
            // SubCharDtpe.
            this.PropertyCommands.Add(new IBM.Data.Tools.Property.PropertyCommand("SubCharDtpe", true, false));
            this.PropertyCommands.Add(new IBM.Data.Tools.Property.PropertyCommand("EncodingSchema", true, false));
        }

        [DisplayName("SPPARAM_ENCODING_SCHEMA")]
        [Description("SPPARAM_ENCODING_SCHEMA_DESC")]
        [TypeConverter(typeof(IBM.Data.Tools.Property.PropertyList))]
        [Category("SPPARAM_WGT_GENERAL")]
        public string EncodingSchema
        {
            get
            {
                // This uses the same first-wins order as SubCharDtpe: DefaultSchema is checked
                // before EBCDICSchema and ASCIISchema, and when no flag is set the result is
                // ENCODING_DEFAULT.
                if (this.m_sp.OS390SPParamProp.DefaultSchema)
                    return VSDataType.ENCODING_DEFAULT;
		else if (this.m_sp.OS390SPParamProp.EBCDICSchema)
                    return VSDataType.ENCODING_EBCDIC;
                else if (this.m_sp.OS390SPParamProp.ASCIISchema)
                    return VSDataType.ENCODING_ASCII;
                else
                    return VSDataType.ENCODING_DEFAULT;
            }

            set
            {
                if (value == null)
                    value = VSDataType.ENCODING_DEFAULT.ToString();

                // Clearing all three flags before setting one leaves exactly one encoding flag
                // true after every assignment.
                this.m_sp.OS390SPParamProp.DefaultSchema = false;
                this.m_sp.OS390SPParamProp.EBCDICSchema = false;
                this.m_sp.OS390SPParamProp.ASCIISchema = false;
                // Unrecognized strings fall through to DefaultSchema.
                if (value.Equals(VSDataType.ENCODING_ASCII))
                    this.m_sp.OS390SPParamProp.ASCIISchema = true;
                else if (value.Equals(VSDataType.ENCODING_EBCDIC))
                    this.m_sp.OS390SPParamProp.EBCDICSchema = true;
                else
                    this.m_sp.OS390SPParamProp.DefaultSchema = true;
            }
        }
    }
}
