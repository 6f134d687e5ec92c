using System;
using System.Data.Common;
using System.Windows.Forms;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// Asks for the password of a connection that has none, because the generated code needs it.
    /// OK opens a copy of the connection with the password; if that fails the dialog shows why
    /// and stays open. DbConn is then the connection with the password.
    /// </summary>
    public class CodegenPromptDlg : Form
    {
        private readonly DbConnection connection;
        private readonly TextBox userId = new TextBox();
        private readonly TextBox password = new TextBox();
        private readonly Label error = new Label();
        private DbConnection dbConn;

        public CodegenPromptDlg(DbConnection connection)
        {
            this.connection = connection;
            Text = "Password";
            Width = 360;
            Height = 200;
            StartPosition = FormStartPosition.CenterParent;
            password.UseSystemPasswordChar = true;
            error.Dock = DockStyle.Top;
            error.AutoSize = false;
            error.Height = 32;
            Controls.Add(error);
            AddField("Password", password);
            AddField("User ID", userId);
            Controls.Add(DialogButtons.Create(this));
            ((Button)AcceptButton).Click += OnOk;
        }

        private void AddField(string label, TextBox field)
        {
            field.Dock = DockStyle.Top;
            Label caption = new Label();
            caption.Text = label;
            caption.Dock = DockStyle.Top;
            Controls.Add(field);
            Controls.Add(caption);
        }

        public string UserID
        {
            get { return userId.Text; }
            set { userId.Text = value; }
        }

        /// <summary>The connection with the password, once OK succeeded; null before.</summary>
        public DbConnection DbConn
        {
            get { return dbConn; }
        }

        private void OnOk(object sender, EventArgs e)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connection.ConnectionString;
            builder["User ID"] = userId.Text;
            builder["Password"] = password.Text;
            DbConnection withPassword = (DbConnection)Activator.CreateInstance(connection.GetType());
            withPassword.ConnectionString = builder.ConnectionString;
            try
            {
                withPassword.Open();
                withPassword.Close();
                dbConn = withPassword;
            }
            catch (Exception ex)
            {
                error.Text = ex.Message;
                DialogResult = DialogResult.None;
            }
        }
    }
}
