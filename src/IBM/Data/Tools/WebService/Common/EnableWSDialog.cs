using System.Windows.Forms;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// Asks, before the first deploy, for the connection string with which the server's
    /// web-service runtime is enabled.
    /// </summary>
    public class EnableWSDialog : Form
    {
        private readonly TextBox connectionString = new TextBox();

        public EnableWSDialog()
        {
            Text = "Enable web services";
            Width = 480;
            Height = 130;
            StartPosition = FormStartPosition.CenterParent;
            Label caption = new Label();
            caption.Text = "Connection string";
            caption.Dock = DockStyle.Top;
            connectionString.Dock = DockStyle.Top;
            Controls.Add(connectionString);
            Controls.Add(caption);
            Controls.Add(DialogButtons.Create(this));
        }

        public string ConnectionString
        {
            get { return connectionString.Text; }
            set { connectionString.Text = value; }
        }
    }
}
