using System;
using IBM.Data.Tools;
using IBM.Data.Tools.Provider.Common;
using System.Xml.Serialization;

namespace IBM.Data.Tools.Provider.DB2.zSeries
{
    /// <summary>
    /// Serialized as the DATACONNECTION element. Only DBPLATFORMNAME and DBPLATFORMVERSION are
    /// redeclared here; both are derived, and a value read from the file goes to the base.
    /// </summary>
    [XmlRoot("DATACONNECTION", IsNullable = false)]
    public class DataConnZ : DataConnDB2
    {
        private zOptions options;

        /// <summary>
        /// The zSeries specific options of this connection. They are kept as a
        /// public property so that they are serialized together with the connection.
        /// </summary>
		[XmlElement("OS390OPTIONS")]
		public zOptions Options 
        {
            get 
            {
				return options;
            }
            set 
            {
				options = value;
            }
        }
        
        public DataConnZ()
        {
        }

        /// <summary>
        /// Options is created only by this constructor. The parameterless one leaves it null until
        /// the serializer or a caller assigns it.
        /// </summary>
        public DataConnZ(VSConnectionZ vsConnDB2,
            string dbPlatformName,string dbPlatformVersion) : base(vsConnDB2,
            dbPlatformName, dbPlatformVersion)
        {
            Options = new zOptions();
        }

        /// <dev>
        ///         1) Initializes the modelConn with the base connection information, the z/OS
        ///            platform name and the platform version derived from the server version.
        ///         2) Throws ArgumentException if the method is called with Null value for modelConn.
        ///</dev> 
        /// <param name="modelConn"></param>
  public override void InitializeModelConnection (ref db2vcxml.DataConnection modelConn) {
    const string sFnName = "InitializeModelConnection";
    if (modelConn == null) {
      throw new ArgumentException (sFnName);
    }

    base.InitializeModelConnection (ref modelConn);
    modelConn.DbPlatformName = db2vcxml.DbPlatformName.OS390;

		// Only the leading two characters of ServerVersion are tested, so "08" and any later
		// "08..." release both map to V8. An unmatched prefix leaves DbPlatformVersion on
		// modelConn as set by the base.
		if (ServerVersion.StartsWith("08"))
		{
			modelConn.DbPlatformVersion = db2vcxml.DbPlatformVersion.SERIES_ZOS_V8;
      return;
		}
		else if (ServerVersion.StartsWith("09"))
		{
			modelConn.DbPlatformVersion = db2vcxml.DbPlatformVersion.SERIES_ZOS_V9;
      return;
		}
		else if (ServerVersion.StartsWith("07"))
		{
			modelConn.DbPlatformVersion = db2vcxml.DbPlatformVersion.SERIES_ZOS_V7;
      return;
		}
		else if (ServerVersion.StartsWith("06"))
		{
			modelConn.DbPlatformVersion = db2vcxml.DbPlatformVersion.SERIES_ZOS_V6;
      return;
		}
		else return;
  }  // InitializeModelConnection ()

  /// <dev>
        ///         1) Provides the platform version of this connection, derived from the server version.
        ///</dev> 
    [XmlAttribute ("DBPLATFORMVERSION")]
    public override string DbPlatformVersion {
      get {
 			// Keep these prefixes in step with InitializeModelConnection. Here an unmatched
 			// version yields NONE rather than leaving a value unchanged.
 			if (ServerVersion.StartsWith("08"))
			  return (db2vcxml.DbPlatformVersion.SERIES_ZOS_V8.ToString());
			else if (ServerVersion.StartsWith("09"))
				return (db2vcxml.DbPlatformVersion.SERIES_ZOS_V9.ToString());
			else if (ServerVersion.StartsWith("07"))
				return (db2vcxml.DbPlatformVersion.SERIES_ZOS_V7.ToString());
			else if (ServerVersion.StartsWith("06"))
							return (db2vcxml.DbPlatformVersion.SERIES_ZOS_V6.ToString());
				return (db2vcxml.DbPlatformVersion.Unknown.ToString());
      }  // get
      set {
        base.DbPlatformVersion = value;
      }
    }  // DbPlatformVersion ()

        /// <dev>
        ///         1) Populates the XML file with the value of DbPlatformName.
        ///</dev> 
    [XmlAttribute ("DBPLATFORMNAME")]
    public override string DbPlatformName {
      // Always DB2ZOS, whatever platform name was passed to the constructor.
      get {
        return (db2vcxml.DbPlatformName.OS390.ToString());
      }
      set {
        base.DbPlatformName = value;
      }
    }
	}  // class DataConnZ
}  // namespace
