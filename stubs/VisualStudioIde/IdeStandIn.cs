// Stand-in for the Visual Studio IDE's automation objects (EnvDTE.DTE, its command bars and
// buttons), so that the provider's code that reaches the IDE runs without it. Each object is a
// proxy of its interface that keeps what is set on it: properties, added items and event
// handlers. Execute() on a control raises its Click, as a click in the IDE would.
using System;
using System.Collections.Generic;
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
