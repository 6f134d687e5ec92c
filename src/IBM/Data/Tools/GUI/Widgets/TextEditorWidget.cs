using System.Drawing;
using System.Windows.Forms;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.GUI.Widgets
{
    /// <summary>
    /// A multi-line text box dropped down under a property (a column's formula) to write a longer
    /// value in; PropertyCombo gives it the value and takes the edited text back.
    /// </summary>
    public class TextEditorWidget : UserControl
    {
        private readonly TextBox textBox;
        private UIPropertyClass containedProperties;

        public TextEditorWidget()
        {
            textBox = new TextBox();
            textBox.Multiline = true;
            textBox.AcceptsReturn = true;
            textBox.ScrollBars = ScrollBars.Both;
            textBox.WordWrap = false;
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
            Size = new Size(300, 120);
        }

        /// <summary>The sheet whose property is edited.</summary>
        public UIPropertyClass ContainedProperties
        {
            get { return containedProperties; }
            set { containedProperties = value; }
        }

        public string EditedText
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
