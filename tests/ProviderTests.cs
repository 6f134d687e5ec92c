/*
 * Checks the DB2 and Informix providers. Each provider is signed up, then its validate key,
 * feature list and type maps are read. TestConn, the exception helpers and CreateConnection run
 * against temporary server folders built by TestServer, whose server.ini sets the platform, the
 * version and an optional users line. The type maps are asserted only after SignUpFeatureList,
 * while ConvertToDbType and TestConn are called on providers that were never signed up.
 */
using System;
using System.Data;
using IBM.Data.DB2;
using IBM.Data.Tools.DataType.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.Provider.DB2.Informix;
using Xunit;

public class ProviderTests
{
    /// <summary>
    /// Generic so that the caller keeps the concrete provider type and its members; the same
    /// instance is returned once SignUpFeatureList has filled its lists.
    /// </summary>
    static T SignedUp<T>(T provider) where T : VSProvider
    {
        provider.SignUpFeatureList();
        return provider;
    }

    [Fact]
    public void Db2ProviderStartsWithItsFeaturesAndTypes()
    {
        DB2VSProvider provider = SignedUp(new DB2VSProvider());

        Assert.Equal("DB2", provider.GetValidateKey());
        Assert.Equal(SupportEnum.Supported, provider.ListOfFeatures.GetFeature(ProviderFeature.FullQuoteSupport));
        Assert.Equal(SupportEnum.Supported, provider.ListOfFeatures.GetFeature(ProviderFeature.ConnCreateDatabaseSupport));
        // the stand-in client offers no database discovery, so enumeration stays off
        Assert.False(provider.ListOfFeatures.IsFeatureSupported(ProviderFeature.DbEnumerationSupport));
        Assert.True(provider.ListOfDataTypeInfoInst.ContainsKey("VARCHAR"));
        Assert.False(provider.ListOfDataTypeFeatures.ContainsKey("INVALID"));
        // Keys include multi-word spellings such as GRAPHIC VARYING, as well as the VSDataType
        // constant for timestamps with a time zone.
        Assert.Equal(DB2Type.VarGraphic, provider.ListOfDatabaseTypeToDbTypeAsObjectInst["GRAPHIC VARYING"]);
        Assert.Equal(DB2Type.TimeStampWithTimeZone, provider.ListOfDatabaseTypeToDbTypeAsObjectInst[VSDataType.SQL_TYPE_TIMESTAMP_WITH_TIMEZONE]);

        // a second sign-up finds the type map filled and keeps it
        SignedUp(provider);
    }

    [Fact]
    public void Db2ConvertToDbTypeTakesExactEnumNames()
    {
        DB2VSProvider provider = new DB2VSProvider();
        // Matching is by exact DB2Type member name: "Integer" converts, but "INTEGER" throws
        // VSDataTypeException, and the result is the DB2Type value cast to DbType.
        Assert.Equal((DbType)DB2Type.Integer, provider.ConvertToDbType("Integer"));
        Assert.Equal((DbType)DB2Type.VarChar, provider.ConvertToDbType(""));
        Assert.Throws<VSDataTypeException>(() => provider.ConvertToDbType("INTEGER"));
    }

    [Fact]
    public void InformixProviderStartsWithItsFeaturesAndTypes()
    {
        IfxVSProvider provider = SignedUp(new IfxVSProvider());

        Assert.Equal("Informix", provider.GetValidateKey());
        Assert.True(provider.ListOfFeatures.IsFeatureSupported(ProviderFeature.PROC_REF_CURSOR));
        // Serial8 can map to Int64 even though its data type feature entry says NotSupported.
        Assert.Equal(SupportEnum.NotSupported, provider.ListOfDataTypeFeatures["Serial8"]);
        Assert.Equal(DbType.Int64, provider.ListOfDatabaseTypeToDbTypeInst["Serial8"]);
        Assert.Equal(DbType.Binary, provider.ListOfDatabaseTypeToDbTypeInst["BYTE"]);
        Assert.Equal("System.Byte[]", provider.ListOfDatabaseTypeToFWTypeInst["BYTE"]);
    }

    [Fact]
    public void TestConnTellsAServerThatExistsFromOneThatDoesNot()
    {
        DB2VSProvider provider = new DB2VSProvider();
        string error;
        // The server folder's path is the Database value, so appending -missing names a folder
        // that was never created; TestConn then returns false with a message rather than throwing.
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000"))
        {
            Assert.True(provider.TestConn(server.ConnectionString(), out error));
            Assert.Null(error);
            Assert.False(provider.TestConn("Database=" + server.Folder + "-missing;UID=a;PWD=b", out error));
            Assert.False(string.IsNullOrEmpty(error));
        }
    }

    [Fact]
    public void InformixTestConnGivesTheServersMessage()
    {
        IfxVSProvider provider = new IfxVSProvider();
        string error;
        // The users line lists informix with password secret; with the password guess, TestConn
        // returns false and its error carries the server's SQL30082N text.
        using (TestServer server = new TestServer("IDS/UNIX64", "11.70.0000", "User=informix:secret\n"))
        {
            Assert.True(provider.TestConn(server.ConnectionString("informix", "secret"), out error));
            Assert.Null(error);
            Assert.False(provider.TestConn(server.ConnectionString("informix", "guess"), out error));
            Assert.Contains("SQL30082N", error);
        }
    }

    [Fact]
    public void WrongPasswordIsAPasswordErrorAndBadSqlADatabaseError()
    {
        DB2VSProvider provider = new DB2VSProvider();
        using (TestServer server = new TestServer("DB2/LINUXX8664", "09.07.0000", "User=DB2ADMIN:secret\n"))
        {
            // One DB2Exception comes from a rejected login, the other from the misspelled SELEC
            // statement run through TestServer.Run.
            DB2Exception wrongPassword = Assert.Throws<DB2Exception>(() => new DB2Connection(server.ConnectionString("db2admin", "guess")).Open());
            DB2Exception badStatement = Assert.Throws<DB2Exception>(() => server.Run("SELEC 1 FROM SYSIBM.SYSDUMMY1"));
            string message;

            Assert.True(provider.IsPasswordError(wrongPassword));
            Assert.False(provider.IsPasswordError(badStatement));
            Assert.True(provider.IsDbException(badStatement, out message));
            Assert.StartsWith("0: ", message);
            // For an exception that is not a DB2Exception, IsDbException returns false and sets
            // the message to null.
            Assert.False(provider.IsDbException(new InvalidOperationException("x"), out message));
            Assert.Null(message);
        }
    }

    [Fact]
    public void CreateConnectionNeedsADb2ConnectionAndAKnownServer()
    {
        DB2VSProvider provider = SignedUp(new DB2VSProvider());
        Assert.Throws<ArgumentException>(() => provider.CreateConnection(null));
        // The provider does not recognize server type XYZ, so CreateConnection wraps the failure
        // in CreateConnectionException and leaves the connection Closed, while the FilterInfo
        // overload returns null instead of throwing.
        using (TestServer server = new TestServer("XYZ", "01.00.0000"))
        {
            DB2Connection connection = new DB2Connection(server.ConnectionString());
            CreateConnectionException e = Assert.Throws<CreateConnectionException>(() => provider.CreateConnection(connection));
            Assert.Contains("Unknown server", e.InnerException.Message);
            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.Null(provider.CreateConnection(connection, new FilterInfo()));
        }
    }
}
