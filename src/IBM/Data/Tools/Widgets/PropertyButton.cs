using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using IBM.Data.Tools.Property;

namespace IBM.Data.Tools.Widgets
{
    /// <summary>
    /// The "..." button of a property that a dialog edits: the sheet's QueryDialog for the
    /// property's shown name gives the dialog, the grid shows it, and the value is read back from
    /// the sheet afterwards (the dialog edits the sheet's object). With no dialog the value stays.
    /// </summary>
    public class PropertyButton : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || context.PropertyDescriptor == null)
                return value;
            UIPropertyClass sheet = context.Instance as UIPropertyClass;
            if (sheet == null)
                return value;
            Form dialog = sheet.QueryDialog(context.PropertyDescriptor.DisplayName);
            if (dialog == null)
                return value;

            IWindowsFormsEditorService editorService = provider == null ? null
                : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            DialogResult result = editorService != null ? editorService.ShowDialog(dialog) : dialog.ShowDialog();
            dialog.Dispose();
            if (result != DialogResult.OK)
                return value;
            return context.PropertyDescriptor.GetValue(sheet);
        }
    }
}
