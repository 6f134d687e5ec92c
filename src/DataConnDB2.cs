using System;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools;

namespace IBM.Data.Tools.Provider.DB2
{
  using db2vcxml;
  using IBMObjects;

/// <summary>
/// Holds the DB2 connection state that is shared by the platform-specific connection classes and
/// written to XML.
/// </summary>
public class DataConnDB2 : DataConn {
		private int timeout;
		private string currentSchema;
		private string serverTypeVersionStr;


        // Default Constructor
        public DataConnDB2()
        {
        }

        public DataConnDB2(VSConnection vsConn,
            string dbPlatformName, string dbPlatformVersion) : base(vsConn,
            dbPlatformName, dbPlatformVersion)
        {
        }

        /// <summary>
        /// Excluded from XML because it is rebuilt from ServerPlatform and ServerVersion on first
        /// read.
        /// </summary>
        [XmlIgnore]
        public override string ServerTypeVersionStr
        {
          // DML/Progress needs a unique name for every DDL text.  Including extra factors
          //	 like server versions in the unique key means that changes in these values ...
          //		S/W upgrades, Flex scrambles should invalidate the DDL which is in Model..
            get
            {
				// Computed once and cached, so later changes to ServerVersion are not reflected
				// until the field is empty again.
				if (serverTypeVersionStr == null || serverTypeVersionStr.Length == 0)
				{
					string serverVersionM = base.ServerVersion;
					// Drops the text after the last dot as fix-pack detail. For example
					// "08.01.0005" becomes "08.01", giving "<platform>_08.01". A version with no
					// dot is used whole.
					if (serverVersionM.LastIndexOf(".") != -1)
					{
						serverVersionM = serverVersionM.Substring(0, serverVersionM.LastIndexOf("."));
						VSTrace.WriteLineIf(
							VSTrace.GetTraceSwitch(VSComponent.VSDBProviderDB2).TraceError,
							"FixPack info on version stripped:" + serverVersionM);
						VsaiDB2Trace.FncData(12, 1, "FixPack info on version stripped:" + serverVersionM);
					}
					serverTypeVersionStr = base.ServerPlatform + "_" + serverVersionM;
				}
                return (serverTypeVersionStr);
            }  // get

        }  // ServerTypeVersionStr


        /// <dev>
        ///         1) Initializes the modelConn with the base connection information,
        ///            the timeout and the current schema of this connection.
        ///         2) Throws ArgumentException if the method is called with Null value for modelConn.
        ///</dev> 
        ///<param name="modelConn"></param>
        public override void InitializeModelConnection(ref DataConnection modelConn)
        {
			const string sFnName = "InitializeModelConnection";
			if (modelConn == null)
			{
				throw new ArgumentException(sFnName);
			}
			// Base values are set first, so the timeout and schema below override anything the
			// base writes to the same fields.
			base.InitializeModelConnection(ref modelConn);
			modelConn.Timeout = timeout;
			modelConn.CurrentSchema = currentSchema;
        }  // InitializeModelConnection ()

        /// <summary>
        /// A member that holds the current schema value
        /// Reason for adding this member: There is no way to get to
        /// persist authid in .dataconnection files.
        /// </summary>
        /// <value></value>
        [XmlIgnore]
        public string CurrentSchema
        {
            get
            {
				return (currentSchema);
            }  // get
            set
            {
				currentSchema = value;
            }
        }

        /// <summary>
        /// Read/Write timeout value for the connection object.
        /// </summary>
        [XmlAttribute("TIMEOUT", DataType="int")]
        public int Timeout
        {
            get
            {
				return (timeout);
            }  // Timeout.get
            set
            {
				timeout = value;
            }  // Timeout.set
        }  // Timeout




	}  // class DataConnDB2
}  // namespace
