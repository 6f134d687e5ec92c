using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace IBM.Data.Tools.Property
{
    /// <summary>
    /// Converter of a property whose value is one of a list: the grid offers the choices the sheet
    /// gives in QueryListBox for the property's shown name, and takes only those.
    /// </summary>
    public class PropertyList : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Choices(context));
        }

        /// <summary>The choices of the context's property, as strings; none when the sheet offers none.</summary>
        internal static string[] Choices(ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null)
                return new string[0];
            UIPropertyClass sheet = context.Instance as UIPropertyClass;
            if (sheet == null)
                return new string[0];
            return ToStrings(sheet.QueryListBox(context.PropertyDescriptor.DisplayName));
        }

        /// <summary>The items of what QueryListBox returned: a ListBox, an array or another collection.</summary>
        internal static string[] ToStrings(object choices)
        {
            List<string> list = new List<string>();
            IEnumerable items = null;
            if (choices is ListBox)
                items = ((ListBox)choices).Items;
            else if (choices is IEnumerable && !(choices is string))
                items = (IEnumerable)choices;
            if (items != null)
            {
                foreach (object item in items)
                {
                    if (item != null)
                        list.Add(item.ToString());
                }
            }
            return list.ToArray();
        }
    }
}
