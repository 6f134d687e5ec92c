using System.Data;
using System.Windows.Forms;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Widgets
{
    /// <summary>
    /// Where the result sets of a procedure cannot be learnt by calling it, the user describes
    /// them here: a row per column of each result set. The rows are edited in the DataSet the
    /// dialog was given, which the caller keeps.
    /// </summary>
    public class ResultsetDefdlg : Form
    {
        private DataSet resultSets;
        private VSCommand deriveCommand;
        private VSConnection vsConnection;
        private string connectionXml;
        private readonly DataGridView grid = new DataGridView();
        private readonly ComboBox resultSetList = new ComboBox();

        public ResultsetDefdlg()
        {
            grid.Dock = DockStyle.Fill;
            resultSetList.Dock = DockStyle.Top;
            resultSetList.DropDownStyle = ComboBoxStyle.DropDownList;
            resultSetList.SelectedIndexChanged += delegate { grid.DataMember = (string)resultSetList.SelectedItem; };

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 36;
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);

            Controls.Add(grid);
            Controls.Add(resultSetList);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            Width = 640;
            Height = 400;
        }

        /// <summary>
        /// Shows the result sets of the procedure; with none known, one empty result set to fill
        /// in, with the columns a derived one has.
        /// </summary>
        public void Initialize(DataSet resultSets, VSCommand deriveCommand, string schemaName, string procedureName,
                               string specificName, VSConnection vsConnection, string connectionXml)
        {
            this.resultSets = resultSets ?? new DataSet();
            this.deriveCommand = deriveCommand;
            this.vsConnection = vsConnection;
            this.connectionXml = connectionXml;
            Text = schemaName + "." + procedureName + " (" + specificName + ")";

            if (this.resultSets.Tables.Count == 0)
            {
                DataTable table = this.resultSets.Tables.Add("ResultSet1");
                table.Columns.Add("ColumnName", typeof(string));
                table.Columns.Add("DataTypeName", typeof(string));
                table.Columns.Add("ColumnSize", typeof(int));
                table.Columns.Add("NumericPrecision", typeof(short));
                table.Columns.Add("NumericScale", typeof(short));
                table.Columns.Add("AllowDBNull", typeof(bool));
            }
            resultSetList.Items.Clear();
            foreach (DataTable table in this.resultSets.Tables)
                resultSetList.Items.Add(table.TableName);
            grid.DataSource = this.resultSets;
            resultSetList.SelectedIndex = 0;
        }
    }
}
