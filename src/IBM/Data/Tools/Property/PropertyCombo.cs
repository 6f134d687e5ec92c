using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using IBM.Data.Tools.GUI.Widgets;

namespace IBM.Data.Tools.Property
{
    /// <summary>
    /// Drop-down editor of a property: the sheet's QueryListBox for the property's shown name gives
    /// a list (ListBox or strings) to pick from, or a TextEditorWidget to write the value in. The
    /// grid drops it down through its IWindowsFormsEditorService; the picked item, or the edited
    /// text, is the new value. With nothing offered, or nothing picked, the value stays.
    /// </summary>
    public class PropertyCombo : UITypeEditor
    {
        private IWindowsFormsEditorService editorService;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || provider == null || context.PropertyDescriptor == null)
                return value;
            UIPropertyClass sheet = context.Instance as UIPropertyClass;
            editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (sheet == null || editorService == null)
                return value;

            object choices = sheet.QueryListBox(context.PropertyDescriptor.DisplayName);
            TextEditorWidget textEditor = choices as TextEditorWidget;
            if (textEditor != null)
            {
                textEditor.EditedText = value == null ? "" : value.ToString();
                editorService.DropDownControl(textEditor);
                return textEditor.EditedText;
            }

            ListBox listBox = choices as ListBox;
            if (listBox == null)
            {
                string[] items = PropertyList.ToStrings(choices);
                if (items.Length == 0)
                    return value;
                listBox = new ListBox();
                listBox.Items.AddRange(items);
            }
            if (listBox.Items.Count == 0)
                return value;

            listBox.SelectionMode = SelectionMode.One;
            listBox.BorderStyle = BorderStyle.None;
            if (value != null)
                listBox.SelectedIndex = IndexOf(listBox, value.ToString());
            listBox.Click += CloseDropDown;
            editorService.DropDownControl(listBox);
            listBox.Click -= CloseDropDown;

            if (listBox.SelectedItem == null)
                return value;
            return listBox.SelectedItem.ToString();
        }

        private static int IndexOf(ListBox listBox, string value)
        {
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                if (string.Equals(listBox.Items[i].ToString(), value, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        private void CloseDropDown(object sender, EventArgs e)
        {
            if (editorService != null)
                editorService.CloseDropDown();
        }
    }
}
