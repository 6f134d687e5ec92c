using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Property;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Provider.Common
{
    /// <summary>The provider of the views of a connection.</summary>
    public class VSView : VSProviderObjectBase<IView>
    {
        public VSView(VSConnection vsConnection) : base(vsConnection, "VIEW")
        {
        }

        /// <summary>Deploys a web service that reads the object, through the connection's MS web service provider.</summary>
        public virtual bool DeployMSWebService(string schemaName, string objectName)
        {
            return false;
        }

        /// <summary>Deploys a web service that reads the object, through the connection's IBM web service provider.</summary>
        public virtual bool DeployIBMWebService(string schemaName, string objectName)
        {
            return false;
        }

        /// <summary>
        /// The view's statement: its definition text, the full CREATE VIEW statement as the
        /// catalog keeps it, or a CREATE VIEW of the view's name over a bare query.
        /// </summary>
        public override string GetCreateDDL(IView dbObject)
        {
            View view = dbObject as View;
            if (view == null)
                return null;
            string text = view.GetDefinitionText() == null ? "" : view.GetDefinitionText().Trim();
            if (!text.StartsWith("CREATE", StringComparison.OrdinalIgnoreCase))
                text = "CREATE VIEW " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(view.SchemaName, view.Name, null) +
                    " AS " + text + (StringUtil.HasValue(view.GetCheckOption()) ? " WITH " + view.GetCheckOption().Trim() + " CHECK OPTION" : "");
            return text;
        }

        /// <summary>DROP VIEW, ended by the statement separator so that the statements that follow it in a script (a new CREATE VIEW) stand apart.</summary>
        public override string GetDropDDL(IView dbObject)
        {
            Core view = dbObject as Core;
            return view == null ? null : "DROP VIEW " + IBM.Data.Tools.db2vcmui.nongui.utilities.NameFormatter.FormatQualifiedName(((ServerCore)view).SchemaName, view.Name, null) +
                "\r\n" + Core.StatementSeparator;
        }

        /// <summary>The view's source text (its CREATE VIEW statement) as the designer shows it.</summary>
        public virtual string GetSource(IView dbObject)
        {
            return null;
        }
    }
}
