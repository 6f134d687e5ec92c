using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Property
{
    /// <summary>
    /// The base of every property sheet the designers show in the IDE's property grid. The grid
    /// reads the sheet through its type descriptor: the sheet's public properties, with their
    /// DisplayName, Description and Category keys loaded from the string table, hidden or made
    /// read-only by the sheet's PropertyCommands. List choices (PropertyList, PropertyCombo) come
    /// from QueryListBox and dialogs (PropertyButton) from QueryDialog, both asked with the
    /// property's shown name.
    /// </summary>
    public abstract class UIPropertyClass : ICustomTypeDescriptor
    {
        protected VSConnection vsConnInst;
        private readonly PropertyCommandCollection propertyCommands = new PropertyCommandCollection();

        protected UIPropertyClass()
        {
            AddPropertyCommands();
        }

        protected UIPropertyClass(VSConnection vsConn)
        {
            vsConnInst = vsConn;
            AddPropertyCommands();
        }

        [Browsable(false)]
        public VSConnection VsConnInst
        {
            get { return vsConnInst; }
            set { vsConnInst = value; }
        }

        [Browsable(false)]
        public PropertyCommandCollection PropertyCommands
        {
            get { return propertyCommands; }
        }

        /// <summary>Registers how each property shows; the sheets add their commands here.</summary>
        public virtual void AddPropertyCommands()
        {
        }

        /// <summary>The commands a sub-class adds to those of its sheet.</summary>
        protected virtual void AddSubClassPropertyCommands()
        {
        }

        /// <summary>
        /// The choices of the property with this shown name: a ListBox, a string array, or a control
        /// that edits the value; null when it offers none.
        /// </summary>
        public virtual object QueryListBox(string whichProp)
        {
            return CheckWithTheSubClass(whichProp);
        }

        /// <summary>The choices a sub-class offers for properties its sheet does not handle.</summary>
        protected virtual object CheckWithTheSubClass(string whichProp)
        {
            return null;
        }

        /// <summary>The dialog that edits the property with this shown name; null when none.</summary>
        public virtual Form QueryDialog(string whichProp)
        {
            return null;
        }

        #region ICustomTypeDescriptor

        public PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> shown = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, true))
            {
                PropertyCommand command = propertyCommands.Contains(pd.Name) ? propertyCommands[pd.Name] : null;
                PropertyDescriptor sheetProperty = new SheetPropertyDescriptor(pd, command);
                if (Matches(sheetProperty, attributes))
                    shown.Add(sheetProperty);
            }
            return new PropertyDescriptorCollection(shown.ToArray(), true);
        }

        private static bool Matches(PropertyDescriptor pd, Attribute[] filter)
        {
            if (filter == null)
                return true;
            foreach (Attribute wanted in filter)
            {
                if (wanted == null)
                    continue;
                Attribute held = pd.Attributes[wanted.GetType()];
                if (held == null ? !wanted.IsDefaultAttribute() : !wanted.Match(held))
                    return false;
            }
            return true;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion

        /// <summary>
        /// A sheet property as the grid sees it: shown names loaded from the string table, hidden
        /// or read-only as its command and its attributes say.
        /// </summary>
        private class SheetPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor inner;
            private readonly bool readOnly;

            public SheetPropertyDescriptor(PropertyDescriptor inner, PropertyCommand command)
                : base(inner, SheetAttributes(inner, command))
            {
                this.inner = inner;
                readOnly = inner.IsReadOnly || (command != null && command.ReadOnly);
            }

            private static Attribute[] SheetAttributes(PropertyDescriptor inner, PropertyCommand command)
            {
                List<Attribute> list = new List<Attribute>();
                foreach (Attribute a in inner.Attributes)
                {
                    if (a is BrowsableAttribute || a is ReadOnlyAttribute)
                        continue;
                    list.Add(a);
                }
                bool visible = inner.IsBrowsable && (command == null || command.Visible);
                bool ro = inner.IsReadOnly || (command != null && command.ReadOnly);
                list.Add(visible ? BrowsableAttribute.Yes : BrowsableAttribute.No);
                list.Add(ro ? ReadOnlyAttribute.Yes : ReadOnlyAttribute.No);
                return list.ToArray();
            }

            public override string DisplayName
            {
                get { return CNLS.loadString(inner.DisplayName); }
            }

            public override string Description
            {
                get { return string.IsNullOrEmpty(inner.Description) ? inner.Description : CNLS.loadString(inner.Description); }
            }

            public override string Category
            {
                get { return CNLS.loadString(inner.Category); }
            }

            public override Type ComponentType
            {
                get { return inner.ComponentType; }
            }

            public override Type PropertyType
            {
                get { return inner.PropertyType; }
            }

            public override bool IsReadOnly
            {
                get { return readOnly; }
            }

            public override TypeConverter Converter
            {
                get { return inner.Converter; }
            }

            public override object GetEditor(Type editorBaseType)
            {
                return inner.GetEditor(editorBaseType);
            }

            public override object GetValue(object component)
            {
                return inner.GetValue(component);
            }

            public override void SetValue(object component, object value)
            {
                inner.SetValue(component, value);
                OnValueChanged(component, EventArgs.Empty);
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override void ResetValue(object component)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
