using System.Windows.Forms;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// Shows an ASP.NET web service's fields for the user to edit before its code is generated
    /// into the web project: its class name, the statements it includes and whether its methods
    /// may be called from script.
    /// </summary>
    public class MSWebServiceDlg : Form
    {
        private readonly VSConnection vsConnection;
        private readonly WsCtl wsCtl = new WsCtl();
        private readonly Label project = new Label();
        private readonly CheckBox includeAjax = new CheckBox();

        public MSWebServiceDlg(VSConnection vsConnection)
        {
            this.vsConnection = vsConnection;
            Text = "Generate web methods";
            Width = 560;
            Height = 660;
            StartPosition = FormStartPosition.CenterParent;
            wsCtl.Dock = DockStyle.Fill;
            project.Dock = DockStyle.Top;
            includeAjax.Text = "Callable from script (ASP.NET AJAX)";
            includeAjax.Dock = DockStyle.Top;
            Controls.Add(wsCtl);
            Controls.Add(includeAjax);
            Controls.Add(project);
            Controls.Add(DialogButtons.Create(this));
        }

        public VSConnection VsConnInst
        {
            get { return vsConnection; }
        }

        /// <summary>The full name of the web project that the service is generated into.</summary>
        public string SelectedProject
        {
            get { return project.Text; }
            set { project.Text = value; }
        }

        public bool IncludeAjax { get { return includeAjax.Checked; } set { includeAjax.Checked = value; } }
        public string WsNameVal { get { return wsCtl.WsNameVal; } set { wsCtl.WsNameVal = value; } }
        public string SelectStmt { get { return wsCtl.SelectStmt; } set { wsCtl.SelectStmt = value; } }
        public string InsertStmt { get { return wsCtl.InsertStmt; } set { wsCtl.InsertStmt = value; } }
        public string UpdateStmt { get { return wsCtl.UpdateStmt; } set { wsCtl.UpdateStmt = value; } }
        public string DeleteStmt { get { return wsCtl.DeleteStmt; } set { wsCtl.DeleteStmt = value; } }
        public bool IncudeSelect { get { return wsCtl.IncudeSelect; } set { wsCtl.IncudeSelect = value; } }
        public bool IncludeInsert { get { return wsCtl.IncludeInsert; } set { wsCtl.IncludeInsert = value; } }
        public bool IncludeUpdate { get { return wsCtl.IncludeUpdate; } set { wsCtl.IncludeUpdate = value; } }
        public bool IncludeDelete { get { return wsCtl.IncludeDelete; } set { wsCtl.IncludeDelete = value; } }
    }
}
