using System;
using System.ComponentModel.Design.Serialization;

using System.Xml;
using System.Xml.Serialization;

using IBM.Data.DB2;

using Microsoft.VisualStudio.Data;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.Provider.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.DB2.iSeries
{
    /// <summary>
    /// XML serializable Connection Object
    /// </summary>
    [XmlRootAttribute("DATACONNECTION", IsNullable = false)]
    public class DataConnI : DataConnDB2
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="vsConnDB2">Connection</param> 
        /// <param name="dbPlatformName">Database platform name</param>
        /// <param name="dbPlatformVersion">Database platform version</param>
        public DataConnI(VSConnectionI vsConnDB2, string dbPlatformName, string dbPlatformVersion)
            : base(vsConnDB2, dbPlatformName, dbPlatformVersion)
        {
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DataConnI() : base() 
        {          
        }        

        /// <summary>
        /// Returns the native target platform version
        ///	</summary>
        /// <returns>
        ///	the native target platform version
        /// </returns>
        [XmlAttribute("DBPLATFORMVERSION")]
        public override string DbPlatformVersion
        {
            get
            {
                // A server version beginning with "05" maps to the older platform enumeration
                // value; every other version maps to the newer one.
                if (ServerVersion.StartsWith("05"))
                    return db2vcxml.DbPlatformVersion.I5_276.ToString();

                return db2vcxml.DbPlatformVersion.I_5_1.ToString();
            }
            set
            {
                base.DbPlatformVersion = value;
            }
        }

        /// <summary>
        /// Returns the native target platform name
        ///	</summary>
        /// <returns>
        ///	the native target platform name
        /// </returns>
        [XmlAttribute("DBPLATFORMNAME")]
        public override string DbPlatformName
        {
            get
            {
                return db2vcxml.DbPlatformName.AS400.ToString();
            }
            set
            {
                base.DbPlatformName = value;
            }
        }

        /// <summary>
        /// Initialize model connection for iSeries
        /// </summary>
        /// <param name="modelConn">Model Connection</param>
        public override void InitializeModelConnection(ref db2vcxml.DataConnection modelConn)
        {
            // A null model connection is rejected with an exception rather than being ignored.
            if (modelConn != null) 
            {
                // The base initialization runs first, and the platform name and version are then
                // overwritten with the values for this platform.
                base.InitializeModelConnection(ref modelConn);
            
                //Update the modelConnection DbPlatformName connection
                modelConn.DbPlatformName = db2vcxml.DbPlatformName.AS400;

                // The platform version is changed only for "05" servers; for all others, the value
                // set by the base call is kept.
                if (ServerVersion.StartsWith("05"))
                {
                    modelConn.DbPlatformVersion = db2vcxml.DbPlatformVersion.I5_276;
                }
                return;
            }
            throw new ArgumentException("InitializeModelConnection");
        }    
    }
}
