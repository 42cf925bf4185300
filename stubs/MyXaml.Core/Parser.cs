// Stand-in for the MyXaml.Core markup parser: a small replacement written from its callers.
// Markup: an element names a type; its xmlns is "Namespace, Assembly" (e.g. xmlns="System.Windows.Forms,
// System.Windows.Forms" or xmlns:mk="MK.Windows.Forms, ProtocolBuilderIDE"); the type is looked up in the
// loaded assemblies and the named one. Attributes set properties through their TypeConverters (invariant
// culture: "1000,700", "Fill", "Red"); a value "{name}" is the object registered under name. def:Name="x",
// with xmlns:def="Definition", registers the object as x and sets its Name. Child elements of a Control go
// into its Controls in document order (the last one docks outermost). Elements named Type.Property are skipped.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace MyXaml.Core
{
    /// <summary>Marks a field that InitializeFields fills with the markup object of the same name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MyXamlAutoInitializeAttribute : Attribute
    {
    }

    /// <summary>Builds objects from markup and hands the named ones to marked fields.</summary>
    public class Parser
    {
        const string DefinitionNs = "Definition";
        private static readonly List<Assembly> s_extenders = new List<Assembly>();
        private readonly Dictionary<string, object> m_objects = new Dictionary<string, object>();

        /// <summary>Registers an extender assembly if it can be loaded; without it the parser does the WinForms work itself.</summary>
        public static void AddExtender(string assemblyName, string namespaceName, string className)
        {
            try
            {
                Assembly a = Assembly.Load(assemblyName);
                if (a.GetType(namespaceName + "." + className) != null && !s_extenders.Contains(a))
                    s_extenders.Add(a);
            }
            catch (IOException)
            {
            }
        }

        public void AddReference(string name, object obj)
        {
            m_objects[name] = obj;
        }

        /// <summary>Builds the markup; returns the root for "*", else the object registered under name.</summary>
        public object Instantiate(Stream stream, string name)
        {
            if (stream == null)
                throw new ArgumentNullException("stream", "MyXaml: no markup stream to instantiate '" + name + "' from (missing resource?).");
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            object root = Build(doc.DocumentElement);
            if (name == "*")
                return root;
            object named;
            if (!m_objects.TryGetValue(name, out named))
                throw new ArgumentException("MyXaml: no object named '" + name + "' in the markup.");
            return named;
        }

        /// <summary>Sets every [MyXamlAutoInitialize] field of target whose name is registered.</summary>
        public void InitializeFields(object target)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value;
                    if (f.IsDefined(typeof(MyXamlAutoInitializeAttribute), false) && m_objects.TryGetValue(f.Name, out value))
                        f.SetValue(target, value);
                }
        }

        private object Build(XmlElement element)
        {
            object obj = Activator.CreateInstance(ResolveType(element));
            foreach (XmlAttribute a in element.Attributes)
            {
                if (a.Name == "xmlns" || a.Prefix == "xmlns")
                    continue;
                if (a.NamespaceURI == DefinitionNs && a.LocalName == "Name")
                {
                    m_objects[a.Value] = obj;
                    SetProperty(obj, "Name", a.Value);
                }
                else if (a.NamespaceURI.Length == 0)
                    SetProperty(obj, a.LocalName, a.Value);
            }
            foreach (XmlNode node in element.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null || child.LocalName.Contains("."))
                    continue;
                object c = Build(child);
                if (!(obj is Control) || !(c is Control))
                    throw new NotSupportedException("MyXaml: cannot place <" + child.Name + "> inside <" + element.Name + ">.");
                ((Control)obj).Controls.Add((Control)c);
            }
            return obj;
        }

        private Type ResolveType(XmlElement element)
        {
            string[] map = element.NamespaceURI.Split(',');
            string full = map[0].Trim() + "." + element.LocalName, asm = map.Length > 1 ? map[1].Trim() : null;
            List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            assemblies.AddRange(s_extenders);
            if (asm != null && !assemblies.Exists(a => a.GetName().Name == asm))
                try
                {
                    assemblies.Add(Assembly.Load(asm));
                }
                catch (IOException)
                {
                }
            foreach (Assembly a in assemblies)
                if (asm == null || a.GetName().Name == asm)
                {
                    Type t = a.GetType(full);
                    if (t != null)
                        return t;
                }
            throw new TypeLoadException("MyXaml: unknown type '" + full + "'" + (asm != null ? " in assembly '" + asm + "'" : "") + ".");
        }

        private void SetProperty(object obj, string name, string text)
        {
            PropertyInfo p = obj.GetType().GetProperty(name);
            if (p == null || !p.CanWrite)
                throw new MissingMemberException("MyXaml: " + obj.GetType().Name + " has no settable property '" + name + "'.");
            object value;
            if (text.StartsWith("{") && text.EndsWith("}") && m_objects.TryGetValue(text.Substring(1, text.Length - 2), out value))
                p.SetValue(obj, value, null);
            else
                p.SetValue(obj, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(text), null);
        }
    }
}
