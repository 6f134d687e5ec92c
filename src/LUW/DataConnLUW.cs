/*
 * Describes a connection to a DB2 server on the Linux, UNIX and Windows platform, for XML
 * serialization as a DATACONNECTION element. The platform name is always reported as UW. The
 * platform version comes from the leading characters of ServerVersion rather than from any stored
 * value. InitializeModelConnection fills the base model connection first and then overwrites its
 * platform name and version.
 */
using System;
using System.Xml;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.LUW
{
  [System.Xml.Serialization.XmlRoot("DATACONNECTION", IsNullable = false)]
  public class DataConnLUW : DataConnDB2
  {
    public DataConnLUW(VSConnectionLUW vsConnDB2, string dbPlatformName, string dbPlatformVersion)
      :base(vsConnDB2, dbPlatformName, dbPlatformVersion)
    {
    }
    public DataConnLUW()
    {
    }
    public override void InitializeModelConnection(ref IBM.Data.Tools.db2vcxml.DataConnection modelConn)
    {
      if (modelConn == null)
      {
        // A null model connection is rejected before the base class is called, so the base never
        // sees null.
        throw new ArgumentException ("InitializeModelConnection");
      }
      {
        // Runs first so the platform fields set below replace whatever the base wrote. If
        // ServerVersion starts with "10", no branch matches and the version stays as the base set
        // it.
        base.InitializeModelConnection (ref modelConn);

        modelConn.DbPlatformName = IBM.Data.Tools.db2vcxml.DbPlatformName.UW;

        if (ServerVersion.StartsWith("09"))
        {
          modelConn.DbPlatformVersion = IBM.Data.Tools.db2vcxml.DbPlatformVersion.V9;
        }
        else if (ServerVersion.StartsWith("08"))
        {
          modelConn.DbPlatformVersion = IBM.Data.Tools.db2vcxml.DbPlatformVersion.V8;
        }
        else if (ServerVersion.StartsWith("07"))
        {
          modelConn.DbPlatformVersion = IBM.Data.Tools.db2vcxml.DbPlatformVersion.V7;
        }
      }
    }
    [System.Xml.Serialization.XmlAttribute("DBPLATFORMVERSION")]
    public override string DbPlatformVersion
    {
      set
      {
        base.DbPlatformVersion = value;
      }
      // Computed on each read from ServerVersion, so the setter's value has no effect here. For
      // example, "09.07" gives V9, "08.02" gives V8, and any other prefix, "07" included, gives
      // Unknown.
      get
      {
        return ServerVersion.StartsWith("09") ? IBM.Data.Tools.db2vcxml.DbPlatformVersion.V9.ToString() :
                  (ServerVersion.StartsWith("08") ? IBM.Data.Tools.db2vcxml.DbPlatformVersion.V8.ToString() : IBM.Data.Tools.db2vcxml.DbPlatformVersion.Unknown.ToString());
      }
    }
    [System.Xml.Serialization.XmlAttribute("DBPLATFORMNAME")]
    public override string DbPlatformName
    {
      // Fixed to UW whatever value was last set.
      get
      {
        return IBM.Data.Tools.db2vcxml.DbPlatformName.UW.ToString();
      }
      set
      {
        base.DbPlatformName = value;
      }
    }
  }
}
