/*
 * Checks model objects that need no server: how Column renders its SQL type, how Procedure loads
 * its fields from an XML row and writes changes back, how Trigger treats a provider default body,
 * and two helpers for quoting and XML loading.
 */
using System.Xml;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using Xunit;

/// <summary>The model's own rules: column data types, the procedure's XML, trigger defaults.</summary>
public class ModelTests
{
    [Fact]
    public void ColumnDataTypeCarriesLengthScaleBitDataAndLobUnit()
    {
        Column varchar = new Column { TypeName = "VARCHAR", Length = 20, ForBitData = true };
        Assert.Equal("VARCHAR(20) FOR BIT DATA", varchar.GetDataTypeString(null, false));

        Column dec = new Column { TypeName = "DECIMAL", Length = 9, Scale = 2 };
        // Length and scale become precision and scale, joined by a comma and a space.
        Assert.Equal("DECIMAL(9, 2)", dec.GetDataTypeString(null, false));

        Column blob = new Column { TypeName = "BLOB", Length = 2, Units = CNLS.loadString("MEGA_BYTES") };
        // The unit decides the suffix: the mega-byte unit adds M after the length, and the byte
        // unit adds nothing.
        Assert.Equal("BLOB(2M)", blob.GetDataTypeString(null, false));
        blob.Units = CNLS.loadString("BYTES");
        Assert.Equal("BLOB(2)", blob.GetDataTypeString(null, false));
    }

    [Fact]
    public void ProcedureReadsItsCatalogRowAndWritesItBackChanged()
    {
        Procedure sp = new Procedure();
        sp.SetXML("<NewDataSet><SP><PROCSCHEMA>S1 </PROCSCHEMA><PROCNAME>P1</PROCNAME>" +
                  "<SPECIFICNAME>SQL1</SPECIFICNAME><RESULT_SETS>2</RESULT_SETS><LANGUAGE>SQL</LANGUAGE></SP></NewDataSet>");
        // The trailing space in the PROCSCHEMA value is trimmed.
        Assert.Equal("S1", sp.SchemaName);
        Assert.Equal("P1", sp.Name);
        Assert.Equal("SQL1", sp.GetSpecificName());
        Assert.Equal(2, sp.GetResultSetCount());

        sp.Name = "P2";
        XmlDocument doc = new XmlDocument();
        // GetXML reflects the changed name while keeping fields read earlier, such as LANGUAGE.
        doc.LoadXml(sp.GetXML());
        Assert.Equal("P2", doc.SelectSingleNode("/NewDataSet/SP/PROCNAME").InnerText);
        Assert.Equal("SQL", doc.SelectSingleNode("/NewDataSet/SP/LANGUAGE").InnerText);

        // A Procedure that was never given XML still writes the NewDataSet/SP shape.
        Procedure fresh = new Procedure { Name = "Q" };
        doc.LoadXml(fresh.GetXML());
        Assert.Equal("Q", doc.SelectSingleNode("/NewDataSet/SP/PROCNAME").InnerText);
    }

    [Fact]
    public void TriggerTakesTheProviderDefaultBodyOnlyWhenItHasNone()
    {
        Trigger trigger = new Trigger();
        trigger.SetProviderDefaultActionText("BEGIN ATOMIC\nEND");
        Assert.Equal("BEGIN ATOMIC\nEND", trigger.GetTriggerText());

        // Once a body is set, a later default leaves it unchanged.
        trigger.SetTriggerText("SET X = 1");
        trigger.SetProviderDefaultActionText("BEGIN ATOMIC\nEND");
        Assert.Equal("SET X = 1", trigger.GetTriggerText());
    }

    [Fact]
    public void QuotesAreEscapedForGeneratedCodeAndBadXmlIsRefused()
    {
        string text = "SELECT \"A\" FROM T";
        IBM.Data.Tools.db2vcxml.StringUtil.EscapeDoubleQuotes(ref text);
        Assert.Equal("SELECT \"\"A\"\" FROM T", text);

        XmlDocument doc;
        // An unclosed element makes TryLoadXml return false instead of throwing.
        Assert.False(IBM.Data.Tools.db2vcxml.XmlUtil.TryLoadXml("<a>", out doc));
        Assert.True(IBM.Data.Tools.db2vcxml.XmlUtil.TryLoadXml("<a><b>x</b></a>", out doc));
        Assert.Equal("x", IBM.Data.Tools.db2vcxml.XmlUtil.GetValue(doc, "/a/b"));
    }
}
