using System.Collections;
using System.Collections.Generic;

namespace IBM.Data.Tools.Property
{
    /// <summary>
    /// How a sheet shows one of its properties: whether the grid lists it and whether the user may
    /// change it. The sheet's attributes still apply: a Browsable(false) property stays hidden and
    /// a ReadOnly(true) property stays read-only whatever its command says.
    /// </summary>
    public class PropertyCommand
    {
        private string name;
        private bool visible;
        private bool readOnly;

        public PropertyCommand(string name, bool visible, bool readOnly)
        {
            this.name = name;
            this.visible = visible;
            this.readOnly = readOnly;
        }

        /// <summary>The C# name of the property.</summary>
        public string Name
        {
            get { return name; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }
    }

    /// <summary>
    /// The commands of a sheet, one per property name. Adding a command for a name that has one
    /// replaces it, so a later Add changes how the property shows.
    /// </summary>
    public class PropertyCommandCollection : IEnumerable<PropertyCommand>
    {
        private readonly List<PropertyCommand> commands = new List<PropertyCommand>();

        public void Add(PropertyCommand command)
        {
            int i = IndexOf(command.Name);
            if (i >= 0)
                commands[i] = command;
            else
                commands.Add(command);
        }

        /// <summary>The command of the property; a name with none throws KeyNotFoundException.</summary>
        public PropertyCommand this[string name]
        {
            get
            {
                int i = IndexOf(name);
                if (i < 0)
                    throw new KeyNotFoundException(name);
                return commands[i];
            }
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public int Count
        {
            get { return commands.Count; }
        }

        public void Clear()
        {
            commands.Clear();
        }

        private int IndexOf(string name)
        {
            for (int i = 0; i < commands.Count; i++)
            {
                if (commands[i].Name == name)
                    return i;
            }
            return -1;
        }

        public IEnumerator<PropertyCommand> GetEnumerator()
        {
            return commands.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return commands.GetEnumerator();
        }
    }
}
