using System;
using System.ComponentModel;
using System.Globalization;

namespace IBM.Data.Tools.Property
{
    /// <summary>
    /// Converter of a property that is set through a dialog (its editor is a
    /// Widgets.PropertyButton): the grid shows the value as text but takes no typed value.
    /// </summary>
    public class PropertyButton : StringConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            throw GetConvertFromException(value);
        }
    }
}
