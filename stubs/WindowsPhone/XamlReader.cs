// Stand-in for the phone's runtime (Silverlight): builds an embedded XAML file onto its root
// object, as Application.LoadComponent does on the phone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    internal class XamlReader
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] sDefaultNamespaces = {
            "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives",
            "System.Windows.Shapes", "System.Windows.Media" };

        private object mRoot;
        private Dictionary<string, object> mNameScope;

        private XamlReader(object root, Dictionary<string, object> nameScope)
        {
            mRoot = root;
            mNameScope = nameScope;
        }

        internal static void Load(object root, XElement element)
        {
            XamlReader reader = new XamlReader(root, new Dictionary<string, object>());
            FrameworkElement fe = root as FrameworkElement;
            if (fe != null) fe.NameScope = reader.mNameScope;
            reader.Fill(root, element, new List<object>());
        }

        internal static Type ResolveType(XName name)
        {
            string ns = name.NamespaceName;
            IEnumerable<string> names = ns.StartsWith("clr-namespace:")
                ? new[] { ns.Substring(14).Split(';')[0] }
                : sDefaultNamespaces;
            foreach (string n in names)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType(n + "." + name.LocalName);
                    if (t != null) return t;
                }
            }
            throw new InvalidOperationException("XAML: unknown type " + name);
        }

        /// <summary>
        /// Attribute text as the property's type: numbers, bools, enums, Thickness, GridLength,
        /// brushes by colour name or #AARRGGBB, font families, types, URIs.
        /// </summary>
        internal static object ConvertText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return Enum.Parse(type, text, true);
            if (type == typeof(bool)) return bool.Parse(text);
            if (type == typeof(int)) return int.Parse(text, inv);
            if (type == typeof(double)) return double.Parse(text, inv);
            if (type == typeof(Thickness))
            {
                double[] v = text.Split(',').Select(s => double.Parse(s, inv)).ToArray();
                return v.Length == 1 ? new Thickness(v[0]) : new Thickness(v[0], v[1], v[2], v[3]);
            }
            if (type == typeof(GridLength))
            {
                if (text == "Auto") return new GridLength(1, GridUnitType.Auto);
                if (text.EndsWith("*")) return new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), inv), GridUnitType.Star);
                return new GridLength(double.Parse(text, inv), GridUnitType.Pixel);
            }
            if (type == typeof(Brush) || type == typeof(SolidColorBrush)) return new SolidColorBrush(Color.Parse(text));
            if (type == typeof(Type)) return ResolveType(XName.Get(text, "http://schemas.microsoft.com/winfx/2006/xaml/presentation"));
            if (type == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            return Activator.CreateInstance(type, text);
        }

        private object Create(XElement element, List<object> ancestors)
        {
            Type type = ResolveType(element.Name);
            if (type == typeof(DataTemplate))
            {
                XElement content = element.Elements().First();
                List<object> context = new List<object>(ancestors);
                object root = mRoot;
                DataTemplate template = new DataTemplate();
                template.Factory = () =>
                {
                    XamlReader reader = new XamlReader(root, new Dictionary<string, object>());
                    return (DependencyObject)reader.Create(content, context);
                };
                return template;
            }
            object obj = Activator.CreateInstance(type);
            Fill(obj, element, ancestors);
            return obj;
        }

        private void Fill(object obj, XElement element, List<object> ancestors)
        {
            Type type = obj.GetType();
            foreach (XAttribute attr in element.Attributes())
            {
                if (attr.IsNamespaceDeclaration) continue;
                string name = attr.Name.LocalName;
                if (attr.Name.NamespaceName == XamlNamespace)
                {
                    if (name == "Name")
                    {
                        type.GetProperty("Name").SetValue(obj, attr.Value);
                        mNameScope[attr.Value] = obj;
                    }
                    continue;
                }
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    // Attached property, such as Grid.Row or shell:SystemTray.IsVisible.
                    XNamespace ns = attr.Name.Namespace == XNamespace.None ? element.GetDefaultNamespace() : attr.Name.Namespace;
                    Type owner = ResolveType(ns + name.Substring(0, dot));
                    DependencyProperty dp = (DependencyProperty)owner.GetField(name.Substring(dot + 1) + "Property").GetValue(null);
                    ((DependencyObject)obj).SetValue(dp, ConvertText(attr.Value, dp.PropertyType));
                    continue;
                }
                EventInfo ev = type.GetEvent(name);
                if (ev != null)
                {
                    MethodInfo handler = mRoot.GetType().GetMethod(attr.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, mRoot, handler));
                    continue;
                }
                PropertyInfo property = type.GetProperty(name);
                if (property == null) throw new InvalidOperationException("XAML: " + type.Name + " has no " + name);
                object value = Extension(attr.Value, ancestors);
                if (value is Binding)
                {
                    ((FrameworkElement)obj).SetBinding(property, (Binding)value);
                }
                else
                {
                    property.SetValue(obj, value is string ? ConvertText((string)value, property.PropertyType) : value);
                }
            }

            List<object> inner = new List<object>(ancestors);
            inner.Add(obj);
            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    // Property element, such as Grid.RowDefinitions or ListBox.ItemTemplate.
                    PropertyInfo property = type.GetProperty(name.Substring(dot + 1));
                    object current = property.GetValue(obj);
                    foreach (XElement item in child.Elements())
                    {
                        object value = Create(item, inner);
                        if (current is IDictionary)
                        {
                            ((IDictionary)current).Add(item.Attribute(XName.Get("Key", XamlNamespace)).Value, value);
                        }
                        else if (current is IList && !property.PropertyType.IsInstanceOfType(value))
                        {
                            ((IList)current).Add(value);
                        }
                        else
                        {
                            property.SetValue(obj, value);
                        }
                    }
                }
                else
                {
                    AddContent(obj, Create(child, inner));
                }
            }
        }

        private static void AddContent(object parent, object child)
        {
            // Only these five kinds of parent take child elements here, while on the phone any
            // class with a declared content property takes them, such as the items of an
            // ItemsControl or the inlines of a TextBlock.
            if (parent is Panel) ((Panel)parent).Children.Add((UIElement)child);
            else if (parent is Pivot) ((Pivot)parent).Items.Add((UIElement)child);
            else if (parent is ContentControl) ((ContentControl)parent).Content = child;
            else if (parent is Border) ((Border)parent).Child = (UIElement)child;
            else if (parent is Style) ((Style)parent).Setters.Add((Setter)child);
            else throw new InvalidOperationException("XAML: " + parent.GetType().Name + " takes no content");
        }

        /// <summary>
        /// {StaticResource Key} looked up through the resources above, then the application's;
        /// {Binding Path, Converter=..., ConverterParameter=...}; other text is returned as it is.
        /// </summary>
        private object Extension(string text, List<object> ancestors)
        {
            // Any text that starts with { is read as an extension here, while phone XAML treats a
            // leading {} as an escape and keeps the rest as literal text.
            if (!text.StartsWith("{")) return text;
            string body = text.Substring(1, text.Length - 2).Trim();
            int space = body.IndexOf(' ');
            string kind = space < 0 ? body : body.Substring(0, space);
            List<string> parts = SplitArguments(space < 0 ? "" : body.Substring(space + 1));
            if (kind == "StaticResource")
            {
                string key = parts[0];
                for (int i = ancestors.Count - 1; i >= 0; i--)
                {
                    FrameworkElement fe = ancestors[i] as FrameworkElement;
                    if (fe != null && fe.Resources.ContainsKey(key)) return fe.Resources[key];
                }
                if (mRoot is FrameworkElement && ((FrameworkElement)mRoot).Resources.ContainsKey(key)) return ((FrameworkElement)mRoot).Resources[key];
                return Application.Current.Resources[key];
            }
            if (kind == "Binding")
            {
                Binding binding = new Binding();
                foreach (string part in parts)
                {
                    int eq = part.IndexOf('=');
                    string name = eq < 0 ? "Path" : part.Substring(0, eq).Trim();
                    string value = eq < 0 ? part : part.Substring(eq + 1).Trim();
                    // Only Path, Converter and ConverterParameter are read, and other settings
                    // such as Mode or ElementName are passed over without error, while on the
                    // phone they change how the binding works.
                    if (name == "Path") binding.Path = value;
                    else if (name == "Converter") binding.Converter = (IValueConverter)Extension(value, ancestors);
                    else if (name == "ConverterParameter") binding.ConverterParameter = value;
                }
                return binding;
            }
            // Extensions other than StaticResource and Binding fail here, while phone XAML also
            // reads TemplateBinding and x:Null, among others.
            throw new InvalidOperationException("XAML: unknown markup extension " + kind);
        }

        private static List<string> SplitArguments(string text)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] == ',' && depth == 0))
                {
                    string part = text.Substring(start, i - start).Trim();
                    if (part.Length > 0) parts.Add(part);
                    start = i + 1;
                }
                else if (text[i] == '{') depth++;
                else if (text[i] == '}') depth--;
            }
            return parts;
        }
    }
}
