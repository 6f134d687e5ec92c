// Stand-in for the Visual Studio IDE's automation objects (EnvDTE.DTE, its command bars and
// buttons), so that the provider's code that reaches the IDE runs without it. Each object is a
// proxy of its interface that keeps what is set on it: properties, added items and event
// handlers. Execute() on a control raises its Click, as a click in the IDE would. A web site of a
// folder opens as the solution's project (OpenWebSite), so generated files land in that folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using EnvDTE;

namespace VisualStudioIde
{
    public class IdeStandIn : RealProxy, System.Runtime.Remoting.IRemotingTypeInfo
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        private readonly List<object> items = new List<object>();
        private readonly Dictionary<string, Delegate> events = new Dictionary<string, Delegate>();

        private IdeStandIn(Type type) : base(type)
        {
        }

        /// <summary>A new stand-in IDE.</summary>
        public static DTE CreateDte()
        {
            return (DTE)Create(typeof(DTE));
        }

        /// <summary>
        /// Opens the web site of the folder as a project of the solution, as the IDE lists it:
        /// FullName is the folder in the IDE's form (ending in a backslash), the items are the
        /// folder's files and sub-folders; a file added from disk becomes an item.
        /// </summary>
        public static Project OpenWebSite(DTE dte, string folder)
        {
            folder = Path.GetFullPath(folder).TrimEnd('/', '\\');
            Project project = (Project)Create(typeof(Project));
            Of(project).properties["Name"] = Path.GetFileName(folder);
            Of(project).properties["FullName"] = folder + "\\";
            Of(project).properties["ProjectItems"] = FolderItems(folder);
            Of(dte.Solution.Projects).items.Add(project);
            return project;
        }

        private static ProjectItems FolderItems(string folder)
        {
            ProjectItems items = (ProjectItems)Create(typeof(ProjectItems));
            foreach (string entry in Directory.GetFileSystemEntries(folder))
                Of(items).items.Add(FileItem(entry));
            return items;
        }

        private static ProjectItem FileItem(string path)
        {
            ProjectItem item = (ProjectItem)Create(typeof(ProjectItem));
            Of(item).properties["Name"] = Path.GetFileName(path);
            Of(item).properties["FileNames"] = path;
            Of(item).properties["ProjectItems"] = Directory.Exists(path) ? FolderItems(path) : Create(typeof(ProjectItems));
            return item;
        }

        private static IdeStandIn Of(object proxy)
        {
            return (IdeStandIn)System.Runtime.Remoting.RemotingServices.GetRealProxy(proxy);
        }

        private static object Create(Type type)
        {
            return new IdeStandIn(type).GetTransparentProxy();
        }

        public string TypeName
        {
            get { return GetProxiedType().FullName; }
            set { }
        }

        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInterface;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            object[] args = call.Args;
            object result = null;
            string name = method.Name;

            if (name.StartsWith("set_") && args.Length == 1)
                properties[name.Substring(4)] = args[0];
            else if (name.StartsWith("add_"))
                events[name.Substring(4)] = Delegate.Combine(Handler(name.Substring(4)), (Delegate)args[0]);
            else if (name.StartsWith("remove_"))
                events[name.Substring(7)] = Delegate.Remove(Handler(name.Substring(7)), (Delegate)args[0]);
            else if (name == "get_Item")
                result = Item(args[0]);
            else if (name == "get_Count")
                result = items.Count;
            else if (name == "Add")
            {
                result = Create(method.ReturnType);
                if (args.Length > 0 && args[0] is string)
                    ((IdeStandIn)System.Runtime.Remoting.RemotingServices.GetRealProxy(result)).properties["Name"] = args[0];
                items.Add(result);
            }
            else if (name == "AddFromFile")
            {
                result = FileItem((string)args[0]);
                items.Add(result);
            }
            else if (name == "GetEnumerator")
                result = items.GetEnumerator();
            else if (name == "Execute")
                Raise("Click");
            else if (name.StartsWith("get_"))
                result = Property(name.Substring(4), method.ReturnType);
            else if (method.ReturnType != typeof(void))
                result = method.ReturnType.IsValueType ? Activator.CreateInstance(method.ReturnType) : null;

            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        private Delegate Handler(string eventName)
        {
            Delegate handler;
            events.TryGetValue(eventName, out handler);
            return handler;
        }

        /// <summary>Calls the handlers of the event with this object and a cancel flag.</summary>
        private void Raise(string eventName)
        {
            Delegate handler = Handler(eventName);
            if (handler != null)
                handler.DynamicInvoke(GetTransparentProxy(), false);
        }

        private object Item(object index)
        {
            if (index is int)
                return items[(int)index - 1];
            foreach (object item in items)
            {
                object itemName;
                if (((IdeStandIn)System.Runtime.Remoting.RemotingServices.GetRealProxy(item)).properties.TryGetValue("Name", out itemName) && Equals(itemName, index))
                    return item;
            }
            throw new ArgumentException("No item " + index);
        }

        /// <summary>What was set; else a new object of an interface type, kept for the next read.</summary>
        private object Property(string propertyName, Type type)
        {
            object value;
            if (!properties.TryGetValue(propertyName, out value))
            {
                Type valueType = type == typeof(object) ? ObjectPropertyType(propertyName) : type;
                if (valueType != null && valueType.IsInterface)
                    value = Create(valueType);
                else if (type.IsValueType)
                    value = Activator.CreateInstance(type);
                properties[propertyName] = value;
            }
            return value;
        }

        /// <summary>The interface behind a property that the automation model types as object.</summary>
        private static Type ObjectPropertyType(string propertyName)
        {
            return propertyName == "CommandBars" ? typeof(Microsoft.VisualStudio.CommandBars.CommandBars) : null;
        }
    }
}
