/*
 * Builds a scrolling two-column table of captions and fields for the service's name, description
 * and WSDL folder. For each of the four statements it adds an include check box, a multiline
 * statement box and a description box, and it ends with a test-client check box. The public
 * properties read and write the controls' Text and Checked directly, so a value set before the
 * control is shown is what the user sees and edits. The statement controls sit in three parallel
 * arrays indexed by the Select to Delete constants.
 */
using System.Windows.Forms;

namespace IBM.Data.Tools.WebService.Common
{
    /// <summary>
    /// The fields of a DADX web service that the user edits before it is deployed: its name,
    /// description and WSDL folder, and the select, insert, update and delete statements, each
    /// with a description and whether the service includes it.
    /// </summary>
    public class WsCtl : UserControl
    {
        private readonly TextBox wsName = new TextBox();
        private readonly TextBox wsdlDescr = new TextBox();
        private readonly TextBox wsdlLocation = new TextBox();
        private readonly CheckBox openTestClient = new CheckBox();
        /// <summary>
        /// The constructor fills all three arrays, and index i in each belongs to the same
        /// statement: 0 is select and 3 is delete.
        /// </summary>
        private readonly CheckBox[] include = new CheckBox[4];
        private readonly TextBox[] statement = new TextBox[4];
        private readonly TextBox[] description = new TextBox[4];
        /// <summary>
        /// These indexes must match the order of the names array in the constructor, because that
        /// loop labels each control by its position.
        /// </summary>
        private const int Select = 0, Insert = 1, Update = 2, Delete = 3;

        public WsCtl()
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.Dock = DockStyle.Fill;
            table.ColumnCount = 2;
            table.AutoScroll = true;
            // The caption column is fixed at 130 pixels and the field column takes the rest of the
            // width.
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(table, "Name", wsName);
            AddRow(table, "Description", wsdlDescr);
            AddRow(table, "WSDL folder", wsdlLocation);
            string[] names = { "Select", "Insert", "Update", "Delete" };
            // Each pass adds one full-width check box row and then two caption-and-field rows, so
            // the four passes add twelve rows.
            for (int i = 0; i < 4; i++)
            {
                include[i] = new CheckBox();
                include[i].Text = "Include " + names[i];
                include[i].AutoSize = true;
                statement[i] = new TextBox();
                statement[i].Multiline = true;
                statement[i].Height = 48;
                description[i] = new TextBox();
                table.Controls.Add(include[i]);
                // Spanning both columns keeps the check box alone on its row. Without it, the next
                // caption would land in the second cell, and every later caption and field would
                // shift by one column.
                table.SetColumnSpan(include[i], 2);
                AddRow(table, names[i] + " statement", statement[i]);
                AddRow(table, names[i] + " description", description[i]);
            }
            openTestClient.Text = "Open the test client";
            openTestClient.AutoSize = true;
            table.Controls.Add(openTestClient);
            table.SetColumnSpan(openTestClient, 2);
            Controls.Add(table);
        }

        /// <summary>
        /// The panel fills its two columns in order, so each call fills exactly one row as long as
        /// every earlier row is complete.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, string label, Control field)
        {
            Label caption = new Label();
            caption.Text = label;
            caption.AutoSize = true;
            // The field fills its cell, so it widens with the percentage column.
            field.Dock = DockStyle.Fill;
            table.Controls.Add(caption);
            table.Controls.Add(field);
        }

        /// <summary>
        /// No copy of any value is kept: each property reads or writes the live control, so a set
        /// value can still be changed by the user before it is read.
        /// </summary>
        public string WsNameVal { get { return wsName.Text; } set { wsName.Text = value; } }
        public string WsdlDescr { get { return wsdlDescr.Text; } set { wsdlDescr.Text = value; } }
        public string WsdlLocation { get { return wsdlLocation.Text; } set { wsdlLocation.Text = value; } }
        public bool OpenTestClient { get { return openTestClient.Checked; } set { openTestClient.Checked = value; } }

        public string SelectStmt { get { return statement[Select].Text; } set { statement[Select].Text = value; } }
        public string InsertStmt { get { return statement[Insert].Text; } set { statement[Insert].Text = value; } }
        public string UpdateStmt { get { return statement[Update].Text; } set { statement[Update].Text = value; } }
        public string DeleteStmt { get { return statement[Delete].Text; } set { statement[Delete].Text = value; } }

        public string SelectStmtDescr { get { return description[Select].Text; } set { description[Select].Text = value; } }
        public string InsertStmtDescr { get { return description[Insert].Text; } set { description[Insert].Text = value; } }
        public string UpdateStmtDescr { get { return description[Update].Text; } set { description[Update].Text = value; } }
        public string DeleteStmtDescr { get { return description[Delete].Text; } set { description[Delete].Text = value; } }

        public bool IncudeSelect { get { return include[Select].Checked; } set { include[Select].Checked = value; } }
        public bool IncludeInsert { get { return include[Insert].Checked; } set { include[Insert].Checked = value; } }
        public bool IncludeUpdate { get { return include[Update].Checked; } set { include[Update].Checked = value; } }
        public bool IncludeDelete { get { return include[Delete].Checked; } set { include[Delete].Checked = value; } }
    }
}
