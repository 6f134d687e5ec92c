using System;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcxml;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// DataConnIfx provides a DataConn class for Informix
    /// </summary>
    public class DataConnIfx : DataConn
    {
        /// <summary>
        /// Timeout of the connection
        /// </summary>
        private int m_Timeout;
        /// <summary>
        /// Current Schema for the connection
        /// </summary>
        private string m_CurrentSchema;


        public DataConnIfx()
        	:base()        	
        {
        }

        public DataConnIfx(VSConnection vsConn, string dbPlatformName, string dbPlatformVersion)
        	:base(vsConn, dbPlatformName, dbPlatformVersion)
        {
        }

        /// <summary>   
        /// Initializes the model connection
        /// </summary>
        /// <param name="modelConn"> Model connection as defined by model_exchange.xml</param>
        public override void InitializeModelConnection(ref IBM.Data.Tools.db2vcxml.DataConnection modelConn)
        {
            // A null connection is rejected before the base class sees it.
            if (modelConn == null)
                throw new ArgumentException("InitializeModelConnection");

            // The base call runs first so that the platform name, timeout and schema set below
            // replace whatever it assigned.
            base.InitializeModelConnection(ref modelConn);

            modelConn.DbPlatformName = IBM.Data.Tools.db2vcxml.DbPlatformName.DBPLATFORM_INFORMIX;
            modelConn.Timeout = this.m_Timeout;
            // CurrentSchema is never serialized, so after XML loading it is null and null is
            // passed to the model unless set again.
            modelConn.CurrentSchema = m_CurrentSchema;
        }

        /// <summary>
        /// timeout of the DataConn
        /// </summary>
        [XmlAttribute("TIMEOUT", DataType = "int")]
        public int Timeout
        {
            get
            {
                return this.m_Timeout;
            }

            set
            {
                this.m_Timeout = value;
            }
        }

        /// <summary>
        /// Current Schema this DataConn
        /// </summary>
        [XmlIgnore]
        public string CurrentSchema
        {
            get
            {
                return this.m_CurrentSchema;
            }

            set
            {
                this.m_CurrentSchema = value;
            }
        }

        /// <summary>
        /// Reading always gives the Informix platform name whatever was assigned; the setter only
        /// forwards the value to the base property, so the XML attribute is always written as
        /// Informix.
        /// </summary>
        [XmlAttribute("DBPLATFORMNAME")]
        public override string DbPlatformName
        {
            get
            {
                return IBM.Data.Tools.db2vcxml.DbPlatformName.DBPLATFORM_INFORMIX.ToString();
            }
            set
            {
                base.DbPlatformName = value;
            }
        }
	}
}
