/*
 * Exercises the data type model of both server families with xUnit. Each test builds a type object
 * from a name with a family's factory, or asks a family object directly, and checks several
 * things: the resolved type name, value conversion to and from text, formal declaration text,
 * limits on length, scale and CCSID length, compatibility and promotion lists, .NET and DB2Type
 * mappings, attribute comparison and XML output. The Db2 and Ifx helpers create a new family
 * object on every call, so tests share no type instances. Constructing a family with a connection
 * also changes which family the static ClassFactory serves, so that test depends on the order of
 * its two constructions.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.Informix;
using Xunit;

public class DataTypeTests
{
    /// <summary>
    /// Each call builds a new DB2 family object and lets its factory turn the name into a type
    /// object; Ifx does the same for Informix. The name may be an alias, padded with spaces or in
    /// lower case, as the theories below show.
    /// </summary>
    static VSDataType Db2(string type) { return new VSDataTypeDB2()._ClassFactory(type); }
    static VSDataType Ifx(string type) { return new VSDataTypeIfx()._ClassFactory(type); }

    /// <summary>
    /// Wraps the value in a DB2Parameter named p and asks the type to render it. For example,
    /// INTEGER with 42 gives "42", and DBNull gives null.
    /// </summary>
    static string Text(VSDataType type, object value)
    {
        return type.ConvertToString(new DB2Parameter("p", value));
    }

    /// <summary>
    /// Names are trimmed and upper-cased, and aliases resolve to the canonical name. Binary aliases
    /// map to a character type with ForBitData set, a null name falls back to VARCHAR, and an
    /// unknown name such as mytype is kept, upper-cased.
    /// </summary>
    [Theory]
    [InlineData(" character varying ", "VARCHAR", false)]
    [InlineData("CHAR", "CHARACTER", false)]
    [InlineData("BINARY", "CHARACTER", true)]
    [InlineData("LONGVARBINARY", "LONG VARCHAR", true)]
    [InlineData("LONGVAR", "LONG VARCHAR", false)]
    [InlineData("TIMESTMP", "TIMESTAMP", false)]
    [InlineData("dec", "DECIMAL", false)]
    [InlineData("double precision", "DOUBLE", false)]
    [InlineData(null, "VARCHAR", false)]
    [InlineData("mytype", "MYTYPE", false)]
    public void Db2TypeComesFromItsNameOrAlias(string name, string type, bool forBitData)
    {
        VSDataType made = Db2(name);
        Assert.Equal(type, made.Type);
        Assert.Equal(forBitData, made.ForBitData);
    }

    /// <summary>
    /// Informix names yield their own subclasses, e.g. serial gives IBMIfxSerial. CHAR VARYING
    /// shares the DB2 VarChar class, and an unknown name such as opaque stays a plain VSDataTypeIfx
    /// with its name upper-cased.
    /// </summary>
    [Theory]
    [InlineData("serial", typeof(IBMIfxSerial), "SERIAL")]
    [InlineData("DOUBLE PRECISION", typeof(IBMIfxDoublePrecision), "DOUBLE PRECISION")]
    [InlineData("BLOB", typeof(IBM.Data.Tools.Provider.DB2.Informix.IBMDB2Blob), "BLOB")]
    [InlineData("CHAR VARYING", typeof(IBMDB2VarChar), "VARCHAR")]
    [InlineData("opaque", typeof(VSDataTypeIfx), "OPAQUE")]
    public void InformixTypeComesFromItsNameOrAlias(string name, Type cls, string type)
    {
        VSDataType made = Ifx(name);
        Assert.IsType(cls, made);
        Assert.Equal(type, made.Type);
    }

    /// <summary>
    /// Constructing a family with a connection, even a null one, sets which factory the static
    /// VSDataType.ClassFactory uses. SERIAL resolves to the Informix class first, then to a plain
    /// DB2 type once a DB2 family has been constructed.
    /// </summary>
    [Fact]
    public void TheConnectionsTypeObjectServesTheFactory()
    {
        new VSDataTypeIfx((VSConnection)null);
        Assert.IsType<IBMIfxSerial>(VSDataType.ClassFactory("SERIAL"));
        new VSDataTypeDB2((VSConnection)null);
        Assert.IsType<VSDataTypeDB2>(VSDataType.ClassFactory("SERIAL"));
        // The table of all type instances includes TIMESTAMP WITH TIME ZONE after these
        // constructions.
        Assert.True(VSDataType.getAllInstancesOfTheDataTypesAsArray().ContainsKey("TIMESTAMP WITH TIME ZONE"));
    }

    [Fact]
    public void TypedTextBecomesAValueAndBack()
    {
        // Text is parsed according to the type: INTEGER gives an int, SMALLINT a short, TIME a
        // TimeSpan and MONEY a decimal. BINARY gives the UTF-8 bytes of the text, C3 A9 for é.
        Assert.Equal(42, Db2("INTEGER").ConvertValue("42"));
        Assert.Equal((short)7, Db2("SMALLINT").ConvertValue("7"));
        Assert.Equal(new TimeSpan(10, 30, 0), Db2("TIME").ConvertValue("10:30"));
        Assert.Equal(12.5m, Ifx("MONEY").ConvertValue("12.5"));
        Assert.Equal(new byte[] { 0xC3, 0xA9 }, (byte[])Db2("BINARY").ConvertValue("é"));
        Assert.Equal("abc", Db2("VARCHAR").ConvertValue("abc"));

        // For BLOB, converting text to a value and back through a parameter returns the same text.
        VSDataType blob = Db2("BLOB");
        Assert.Equal("AB", Text(blob, blob.ConvertValue("AB")));
        Assert.Equal("42", Text(Db2("INTEGER"), 42));
        Assert.Null(Text(Db2("INTEGER"), DBNull.Value));
    }

    /// <summary>
    /// Text that does not fit the type gives null rather than throwing. The cases are non-digits,
    /// 40000 beyond the SMALLINT range, a trailing x, hour 25, and ff for VARBINARY.
    /// </summary>
    [Theory]
    [InlineData("INTEGER", "abc")]
    [InlineData("SMALLINT", "40000")]
    [InlineData("DECIMAL", "1.5x")]
    [InlineData("TIME", "25:00")]
    [InlineData("VARBINARY", "ff")]
    public void WrongTextForATypeGivesNoValue(string type, string text)
    {
        Assert.Null(Db2(type).ConvertValue(text));
    }

    /// <summary>
    /// GetFormalDecl's first flag drops FOR BIT DATA. Its second flag adds the default part: a tab,
    /// DEFAULT, a tab and 0 for DECIMAL, and the start value for SERIAL.
    /// </summary>
    [Fact]
    public void FormalDeclarationFollowsEachType()
    {
        VSDataType dec = Db2("DEC");
        dec.Precision = 10;
        dec.Scale = 2;
        // Precision and scale print as ( 10,2 ), with exactly the spacing these assertions fix.
        Assert.Equal("DECIMAL ( 10,2 )", dec.GetFormalDecl(false, false));
        Assert.Equal("DECIMAL ( 10,2 )\tDEFAULT\t0", dec.GetFormalDecl(false, true));

        // A BLOB length carries its unit letter, so length 2 with unit K reads 2K, while the unit
        // Bytes adds nothing. Both declarations end with a trailing space.
        VSDataType blob = Db2("BLOB");
        blob.Length = 2;
        blob.Unit = "K";
        Assert.Equal("BLOB ( 2K ) ", blob.GetFormalDecl(false, false));
        blob.Unit = "Bytes";
        Assert.Equal("BLOB ( 2 ) ", blob.GetFormalDecl(false, false));

        VSDataType binary = Db2("BINARY");
        binary.Length = 16;
        Assert.Equal("CHARACTER ( 16 ) FOR BIT DATA", binary.GetFormalDecl(false, false));
        Assert.Equal("CHARACTER ( 16 )", binary.GetFormalDecl(true, false));
        // A VARCHAR with both ForBitData and ASCIISchema appends FOR BIT DATA and then CCSID
        // ASCII. A FLOAT with no precision set declares 53.
        VSDataType varchar = Db2("VARCHAR");
        varchar.Length = 20;
        varchar.ForBitData = true;
        varchar.ASCIISchema = true;
        Assert.Equal("VARCHAR ( 20 ) FOR BIT DATA CCSID ASCII", varchar.GetFormalDecl(false, false));
        Assert.Equal("FLOAT ( 53 )", Db2("FLOAT").GetFormalDecl(false, false));

        // Informix declarations: SERIAL shows its start index, TEXT its storage after IN, and
        // NVARCHAR its length and reserve as ( 20,5 ).
        VSDataType serial = Ifx("SERIAL");
        serial.StartIndexForSerial = 100;
        Assert.Equal("SERIAL ( 100 )", serial.GetFormalDecl(false, true));
        VSDataType text = Ifx("TEXT");
        text.StorageForTextByte = "blobspace1";
        Assert.Equal("TEXT IN blobspace1", text.GetFormalDecl(false, false));
        VSDataType nvarchar = Ifx("NVARCHAR");
        nvarchar.Length = 20;
        nvarchar.ReserveForNVarchar = 5;
        Assert.Equal("NVARCHAR ( 20,5 )", nvarchar.GetFormalDecl(false, false));
    }

    /// <summary>
    /// 254 is within CHARACTER's maximum and 255 is not, while INTEGER accepts a length as large as
    /// 100000.
    /// </summary>
    [Theory]
    [InlineData("CHARACTER", 254, true)]
    [InlineData("CHARACTER", 255, false)]
    [InlineData("INTEGER", 100000, true)]
    public void LengthStaysWithinTheTypesMaximum(string type, int length, bool valid)
    {
        Assert.Equal(valid, Db2(type).ValidateLength(length));
    }

    /// <summary>
    /// Setting Scale above Precision clamps it to Precision, so 8 becomes 5. Lowering Precision
    /// later pulls Scale down with it, to 3. A CCSIDLength above MAX_CCSID_LENGTH is clamped to
    /// that constant.
    /// </summary>
    [Fact]
    public void ScaleNeverExceedsPrecision()
    {
        foreach (VSDataType type in new[] { Db2("DECIMAL"), Db2("NUMERIC"), Ifx("MONEY") })
        {
            type.Precision = 5;
            type.Scale = 8;
            Assert.Equal(5, type.Scale);
            type.Precision = 3;
            Assert.Equal(3, type.Scale);
        }
        VSDataType ccsid = Db2("VARCHAR");
        ccsid.CCSIDLength = 70000;
        Assert.Equal(VSDataType.MAX_CCSID_LENGTH, ccsid.CCSIDLength);
    }

    /// <summary>
    /// SMALLINT promotes to DOUBLE, and DATE accepts TIMESTAMP without promoting to it. BLOB has
    /// exactly one promotion, SPECIAL USER DEFINED has 19 and displays as INTEGER, and SERIAL is
    /// compatible only with itself.
    /// </summary>
    [Fact]
    public void TypesListWhatTheyAcceptAndWidenTo()
    {
        VSDataType smallint = Db2("SMALLINT");
        Assert.True(smallint.PromotionalDataTypes.ContainsKey("DOUBLE"));
        Assert.True(smallint.CompatibleDataTypes.ContainsKey("CHARACTER"));
        VSDataType date = Db2("DATE");
        Assert.True(date.CompatibleDataTypes.ContainsKey("TIMESTAMP"));
        Assert.False(date.PromotionalDataTypes.ContainsKey("TIMESTAMP"));
        Assert.Single(Db2("BLOB").PromotionalDataTypes);
        Assert.Equal(19, Db2("SPECIAL USER DEFINED").PromotionalDataTypes.Count);
        Assert.Equal("INTEGER", Db2("SPECIAL USER DEFINED").DisplayID);
        Assert.Equal(new object[] { "SERIAL" }, Ifx("SERIAL").CompatibleDataTypes.GetKeyList());
    }

    /// <summary>
    /// The .NET equivalent and its display text depend on the family; Informix maps SERIAL8 to
    /// long, and BOOLEAN to short displayed as boolean. Lower-case names such as time are accepted.
    /// </summary>
    [Theory]
    [InlineData(false, "time", typeof(TimeSpan), "TimeSpan")]
    [InlineData(false, "TIMESTAMP WITH TIME ZONE", typeof(DateTimeOffset), "DateTimeOffset")]
    [InlineData(false, "BLOB", typeof(byte[]), "Byte[]")]
    [InlineData(false, "decimal", typeof(decimal), "Decimal")]
    [InlineData(true, "SERIAL8", typeof(long), "long")]
    [InlineData(true, "BOOLEAN", typeof(short), "boolean")]
    public void TypesMapToDotNetTypes(bool informix, string name, Type type, string text)
    {
        VSDataType family = informix ? (VSDataType)new VSDataTypeIfx() : new VSDataTypeDB2();
        Assert.Equal(type, family._GetVSSystemEquivDataType(name));
        Assert.Equal(text, family._GetVSSystemEquivDataTypeToString(name));
    }

    [Fact]
    public void DotNetTypesMapBackToServerTypes()
    {
        VSDataTypeDB2 db2 = new VSDataTypeDB2();
        // System type names map back to server names, and an unknown name falls back to VARCHAR.
        // _DotNetClassFactory returns a keyed list of candidates. For example, decimal gives only
        // DECIMAL with precision 31, and System.Guid gives several. For Informix, System.Int64
        // gives BIGINT, INT8 and SERIAL8 in that order. The CLR name check accepts int32 but not
        // Guid.
        Assert.Equal("BIGINT", db2._GetDB2TOVSSystemEquivDataType("System.Int64"));
        Assert.Equal("VARCHAR", db2._GetDB2TOVSSystemEquivDataType("NoSuchType"));
        Assert.Equal(new object[] { "DECIMAL" }, db2._DotNetClassFactory("decimal").GetKeyList());
        Assert.Equal(31, ((VSDataType)db2._DotNetClassFactory("decimal")["DECIMAL"]).Precision);
        Assert.True(db2._DotNetClassFactory("System.Guid").Count > 1);
        Assert.True(db2._IsValidCLRDataType("int32"));
        Assert.False(db2._IsValidCLRDataType("Guid"));
        Assert.Equal(new object[] { "BIGINT", "INT8", "SERIAL8" }, new VSDataTypeIfx()._DotNetClassFactory("System.Int64").GetKeyList());
    }

    /// <summary>
    /// Names, aliases and FOR BIT DATA suffixes pick the DB2Type. DEC gives Numeric, CHAR(n) FOR
    /// BIT DATA gives Binary, VARCHAR(n) FOR BIT DATA gives VarBinary, and an unknown name gives
    /// Char. Informix maps SERIAL8 to BigInt, money to Decimal and BOOLEAN to SmallInt.
    /// </summary>
    [Theory]
    [InlineData(false, "varchar", DB2Type.VarChar)]
    [InlineData(false, "DEC", DB2Type.Numeric)]
    [InlineData(false, "LONG VARCHAR FOR BIT DATA", DB2Type.LongVarBinary)]
    [InlineData(false, "CHAR(10) FOR BIT DATA", DB2Type.Binary)]
    [InlineData(false, "VARCHAR(10) FOR BIT DATA", DB2Type.VarBinary)]
    [InlineData(false, "ANYTHING", DB2Type.Char)]
    [InlineData(true, "SERIAL8", DB2Type.BigInt)]
    [InlineData(true, "money", DB2Type.Decimal)]
    [InlineData(true, "BOOLEAN", DB2Type.SmallInt)]
    public void TypeNamesMapToDb2Type(bool informix, string name, DB2Type db2Type)
    {
        VSDataType family = informix ? (VSDataType)new VSDataTypeIfx() : new VSDataTypeDB2();
        Assert.Equal(db2Type, family._GetIBMDataDB2EquivalentDtypeEnum(name));
    }

    /// <summary>
    /// Going back from DB2Type, Real gives FLOAT and Cursor falls back to VARCHAR.
    /// </summary>
    [Theory]
    [InlineData(DB2Type.Integer, "INTEGER")]
    [InlineData(DB2Type.Xml, "XML")]
    [InlineData(DB2Type.DecimalFloat, "DECFLOAT")]
    [InlineData(DB2Type.Real, "FLOAT")]
    [InlineData(DB2Type.Cursor, "VARCHAR")]
    public void Db2TypeMapsBackToATypeName(DB2Type db2Type, string name)
    {
        Assert.Equal(name, new VSDataTypeDB2()._GetDB2TypeFromIBMDataDB2DtypeEnum(db2Type));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FreshTypesCompareByTheirAttributes(bool informix)
    {
        VSDataType family = informix ? (VSDataType)new VSDataTypeIfx() : new VSDataTypeDB2();
        VSDataType one = family._ClassFactory("DECIMAL"), other = family._ClassFactory("DECIMAL");
        Assert.Null(one.DataTypeSchema);
        // Two fresh DECIMALs with a null schema compare equal. The comparison is false in both
        // directions once only one side has a schema, and still false once the schemas match but
        // the precision differs.
        Assert.True(family._AreTypesTheSame(one, other));
        other.DataTypeSchema = "SYSIBM";
        Assert.False(family._AreTypesTheSame(one, other));
        Assert.False(family._AreTypesTheSame(other, one));
        one.DataTypeSchema = "SYSIBM";
        one.Precision = 10;
        Assert.False(family._AreTypesTheSame(one, other));
    }

    [Fact]
    public void TypeIsWrittenAsXml()
    {
        VSDataType dec = Db2("DECIMAL");
        dec.Precision = 10;
        dec.Scale = 2;
        XmlDocument doc = new XmlDocument();
        XmlNode root = doc.AppendChild(doc.CreateElement("COLUMN"));
        // ToXML appends a DB2_DATA_TYPE_SPECIFICS element under the given node, writing each value
        // as text, so a bool reads False.
        dec.ToXML(root);
        XmlNode specifics = root.SelectSingleNode("DB2_DATA_TYPE_SPECIFICS");
        Assert.Equal("DECIMAL", specifics.SelectSingleNode("TYPENAME").InnerText);
        Assert.Equal("10", specifics.SelectSingleNode("PRECISION").InnerText);
        Assert.Equal("2", specifics.SelectSingleNode("SCALE").InnerText);
        Assert.Equal("False", specifics.SelectSingleNode("FOR_BIT_DATA").InnerText);

        VSDataType serial = Ifx("SERIAL");
        serial.StartIndexForSerial = 100;
        StringWriter text = new StringWriter();
        // GetXML writes the same element to a writer, starting with TYPENAME; a SERIAL adds
        // STARTINDEX with its start value.
        serial.GetXML(new XmlTextWriter(text));
        Assert.StartsWith("<DB2_DATA_TYPE_SPECIFICS><TYPENAME>SERIAL</TYPENAME>", text.ToString());
        Assert.Contains("<STARTINDEX>100</STARTINDEX>", text.ToString());
    }
}
