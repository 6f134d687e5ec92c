using System.Windows.Forms;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>Shows a DADX web service's fields (WsCtl) for the user to edit before it is deployed.</summary>
    public class IBMWebServiceDlg : Form
    {
        private readonly VSConnection vsConnection;
        private readonly WsCtl wsCtl = new WsCtl();

        public IBMWebServiceDlg(VSConnection vsConnection)
        {
            this.vsConnection = vsConnection;
            Width = 560;
            Height = 640;
            StartPosition = FormStartPosition.CenterParent;
            wsCtl.Dock = DockStyle.Fill;
            Controls.Add(wsCtl);
            Controls.Add(DialogButtons.Create(this));
        }

        /// <summary>The connection whose object is deployed.</summary>
        public VSConnection VsConnInst
        {
            get { return vsConnection; }
        }

        public WsCtl WsCtl
        {
            get { return wsCtl; }
        }
    }

    /// <summary>The OK and Cancel buttons at the bottom of a dialog.</summary>
    internal static class DialogButtons
    {
        internal static Control Create(Form dialog)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Bottom;
            panel.FlowDirection = FlowDirection.RightToLeft;
            panel.Height = 36;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            panel.Controls.Add(cancel);
            panel.Controls.Add(ok);
            dialog.AcceptButton = ok;
            dialog.CancelButton = cancel;
            return panel;
        }
    }
}
