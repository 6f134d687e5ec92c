/*
 * Shows each row of the given table as a list item with six columns, keeping the DataRow in the
 * item's Tag. The item whose name equals the parameter's current array type is preselected. OK or
 * a double-click runs Accept, which copies the selected row's name, schema and ARRAY_LENGTH into
 * the parameter and closes with OK. Cancel closes through its own DialogResult.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.db2vcmui.gui.ArraySupport
{
    /// <summary>
    /// Picks the user-defined array type of a procedure parameter from the server's array types
    /// (the rows of SYSIBM.SYSDATATYPES: NAME, SCHEMA, SOURCETYPE, LENGTH, SCALE, ARRAY_LENGTH).
    /// OK gives the parameter the picked type, its schema and its number of elements.
    /// </summary>
    public class frmArrayTypes : Form
    {
        private readonly DataTable arrayTypes;
        private readonly ProcedureParam parameter;
        private readonly ListView list;

        public frmArrayTypes(DataTable arrayTypes, ProcedureParam parameter)
        {
            this.arrayTypes = arrayTypes;
            this.parameter = parameter;

            Text = CNLS.loadString("SPPARAM_WGT_ARRAY_TYPE");
            ClientSize = new Size(520, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;

            list = new ListView();
            list.View = System.Windows.Forms.View.Details;
            list.FullRowSelect = true;
            list.MultiSelect = false;
            list.HideSelection = false;
            list.SetBounds(8, 8, 504, 248);
            foreach (string column in new string[] { "NAME", "SCHEMA", "SOURCETYPE", "LENGTH", "SCALE", "ARRAY_LENGTH" })
                list.Columns.Add(column, 82);
            foreach (DataRow row in arrayTypes.Rows)
            {
                ListViewItem item = new ListViewItem(Cell(row, "NAME"));
                foreach (string column in new string[] { "SCHEMA", "SOURCETYPE", "LENGTH", "SCALE", "ARRAY_LENGTH" })
                    item.SubItems.Add(Cell(row, column));
                // Accept reads its values back from this row through Cell, so they are trimmed
                // exactly as shown in the list.
                item.Tag = row;
                // With a null parameter nothing is preselected. The match is an exact,
                // case-sensitive comparison with the trimmed NAME.
                if (parameter != null && item.Text == parameter.GetArrayType())
                    item.Selected = true;
                list.Items.Add(item);
            }
            list.DoubleClick += delegate { Accept(); };

            Button ok = new Button();
            ok.Text = "OK";
            ok.SetBounds(356, 264, 75, 26);
            // OK has no DialogResult of its own, so the dialog closes only when Accept finds a
            // selected item.
            ok.Click += delegate { Accept(); };
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(437, 264, 75, 26);

            Controls.Add(list);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private static string Cell(DataRow row, string column)
        {
            // A missing column or a DBNull reads as an empty string, so a table without, for
            // example, ARRAY_LENGTH still fills the list.
            if (!row.Table.Columns.Contains(column) || row.IsNull(column))
                return "";
            return row[column].ToString().Trim();
        }

        /// <summary>Gives the parameter the selected array type; with none selected the dialog stays.</summary>
        private void Accept()
        {
            DataRow row = null;
            foreach (ListViewItem item in list.Items)
            {
                if (item.Selected)
                {
                    row = (DataRow)item.Tag;
                    break;
                }
            }
            if (row == null)
                return;
            // Without a parameter the dialog still closes with OK, and nothing is written.
            if (parameter != null)
            {
                parameter.SetArrayType(Cell(row, "NAME"));
                parameter.DataTypeSchema = Cell(row, "SCHEMA");
                int elements;
                // TryParse leaves elements at 0 when the text is empty or not a number: "100"
                // gives 100 and "" gives 0.
                int.TryParse(Cell(row, "ARRAY_LENGTH"), out elements);
                parameter.SetArrayElements(elements);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
