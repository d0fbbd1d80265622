// Stand-in for the part of Spring.NET that Agile OA calls (Spring.NET is not served here):
// ContextRegistry.GetContext() reads the object definitions in App_Data/objects.xml below the
// application's base folder (the site folder, or a test's output folder). Each <object id type>
// is created once, when first asked for, by its assembly-qualified type name, with
// <constructor-arg> and <property> given as value="..." or ref="other id". An object that is an
// IFactoryObject stands for what its GetObject() returns.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;

namespace Spring.Objects.Factory
{
    /// <summary>
    /// An object definition whose product, not the object itself, is handed out.
    /// </summary>
    public interface IFactoryObject
    {
        object GetObject();
    }
}

namespace Spring.Context
{
    /// <summary>
    /// Named objects built from their definitions.
    /// </summary>
    public interface IApplicationContext
    {
        object GetObject(string name);
    }
}

namespace Spring.Context.Support
{
    using Spring.Objects.Factory;

    /// <summary>
    /// The application's one context.
    /// </summary>
    public static class ContextRegistry
    {
        private static IApplicationContext context;

        public static IApplicationContext GetContext()
        {
            lock (typeof(ContextRegistry))
            {
                if (context == null)
                {
                    context = new XmlApplicationContext(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "objects.xml"));
                }
                return context;
            }
        }
    }

    /// <summary>
    /// A context read from an objects file.
    /// </summary>
    public class XmlApplicationContext : IApplicationContext
    {
        private readonly Dictionary<string, XmlElement> definitions = new Dictionary<string, XmlElement>();
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();

        public string Directory { get; private set; }

        public XmlApplicationContext(string fileName)
        {
            Directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
            XmlDocument document = new XmlDocument();
            document.Load(fileName);
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("object"))
            {
                definitions.Add(element.GetAttribute("id"), element);
            }
        }

        public object GetObject(string name)
        {
            lock (objects)
            {
                object result;
                if (!objects.TryGetValue(name, out result))
                {
                    XmlElement definition;
                    if (!definitions.TryGetValue(name, out definition))
                    {
                        throw new ArgumentException("No object named " + name);
                    }
                    result = Create(definition);
                    objects.Add(name, result);
                }
                return result;
            }
        }

        private object Create(XmlElement definition)
        {
            Type type = Type.GetType(definition.GetAttribute("type"), true);
            var arguments = definition.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "constructor-arg").ToList();
            var constructor = type.GetConstructors().First(c => c.GetParameters().Length == arguments.Count);
            var parameters = constructor.GetParameters();
            object[] values = new object[arguments.Count];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = Value(arguments[i], parameters[i].ParameterType);
            }
            object result = constructor.Invoke(values);
            foreach (XmlElement property in definition.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "property"))
            {
                var info = type.GetProperty(property.GetAttribute("name"));
                info.SetValue(result, Value(property, info.PropertyType), null);
            }
            IFactoryObject factory = result as IFactoryObject;
            return factory != null ? factory.GetObject() : result;
        }

        private object Value(XmlElement element, Type type)
        {
            if (element.HasAttribute("ref"))
            {
                return GetObject(element.GetAttribute("ref"));
            }
            string value = element.GetAttribute("value");
            if (value.StartsWith("~/"))
            {
                value = Path.GetFullPath(Path.Combine(Directory, "..", value.Substring(2)));
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(value);
        }
    }
}
