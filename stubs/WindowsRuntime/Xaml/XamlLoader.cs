// Stand-in for the Windows Runtime: the XAML loader behind Application.LoadComponent and ResourceDictionary.Source (builds the tree with System.Xml).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;

namespace Windows.UI.Xaml
{
    /// <summary>
    /// Reads a XAML file of the program's folder (ms-appx:///) and applies it to a component: the
    /// root element is the component itself. Only what the library's XAML files use.
    /// </summary>
    internal sealed class XamlLoader
    {
        private static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>The public types of the Windows.UI.Xaml namespaces, by name.</summary>
        private static readonly Dictionary<string, Type> PresentationTypes = typeof(XamlLoader).Assembly.GetTypes()
            .Where(t => t.IsPublic && t.Namespace != null && t.Namespace.StartsWith("Windows.UI.Xaml"))
            .GroupBy(t => t.Name)
            .ToDictionary(g => g.Key, g => g.First());

        private readonly object component;

        /// <summary>The objects being built, the component first.</summary>
        private readonly List<object> parents = new List<object>();

        private XamlLoader(object component)
        {
            this.component = component;
        }

        public static void Load(object component, Uri resourceLocator)
        {
            string path = Path.Combine(AppContext.BaseDirectory, Uri.UnescapeDataString(resourceLocator.AbsolutePath).TrimStart('/'));
            new XamlLoader(component).Fill(component, XDocument.Load(path).Root);
        }

        /// <summary>A value for a property of the given type (used by bindings); throws if it does not fit.</summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                {
                    throw new InvalidCastException("null for " + type);
                }

                return null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type == typeof(string))
            {
                return value.ToString();
            }

            if (value is string)
            {
                return ConvertText((string)value, type);
            }

            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }

        /// <summary>Attribute text as a value of the given type.</summary>
        internal static object ConvertText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }

            if (type == typeof(double))
            {
                return double.Parse(text, CultureInfo.InvariantCulture);
            }

            if (type == typeof(Thickness))
            {
                double[] v = text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                // Only one or four numbers are handled here. Two numbers, which Windows Runtime
                // XAML reads as left-and-right then top-and-bottom, throw an index error in this
                // stub.
                return v.Length == 1 ? new Thickness(v[0]) : new Thickness(v[0], v[1], v[2], v[3]);
            }

            if (type == typeof(GridLength))
            {
                if (text == "Auto")
                {
                    return GridLength.Auto;
                }

                if (text == "*")
                {
                    return new GridLength(1, GridUnitType.Star);
                }

                // A weighted star such as "2*" fails to parse in this stub, whereas Windows
                // Runtime XAML reads it as two shares of the star space. Only "Auto", a bare "*"
                // and pixel numbers are handled.
                return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
            }

            if (type == typeof(Color))
            {
                return ParseColor(text);
            }

            if (type == typeof(ImageSource))
            {
                return new BitmapImage(new Uri(text));
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>A public instance property, the most derived one if a class hides another.</summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null)
                {
                    return property;
                }
            }

            return null;
        }

        /// <summary>The static field or property "NameProperty" of the type or a base type.</summary>
        private static DependencyProperty FindDependencyProperty(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name + "Property", flags);
                PropertyInfo property = t.GetProperty(name + "Property", flags);
                object value = field != null ? field.GetValue(null) : property != null ? property.GetValue(null) : null;
                if (value is DependencyProperty)
                {
                    return (DependencyProperty)value;
                }
            }

            return null;
        }

        private static Color ParseColor(string text)
        {
            // The text is always read as eight-digit ARGB hex. "#FF0000" therefore gets alpha 0
            // here, while Windows Runtime XAML reads six digits as an opaque colour. Named colours
            // such as "Red" throw a format error in this stub but are accepted by Windows Runtime.
            uint value = uint.Parse(text.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }

        private static Type ResolveType(XNamespace ns, string name)
        {
            Type type = null;
            if (ns == Presentation)
            {
                PresentationTypes.TryGetValue(name, out type);
            }
            else if (ns.NamespaceName.StartsWith("using:"))
            {
                string fullName = ns.NamespaceName.Substring(6) + "." + name;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = type ?? assembly.GetType(fullName);
                }
            }

            if (type == null)
            {
                throw new InvalidOperationException("Unknown XAML type " + ns + ":" + name);
            }

            return type;
        }

        private static string ContentPropertyName(Type type)
        {
            ContentPropertyAttribute attribute = type.GetCustomAttribute<ContentPropertyAttribute>(true);
            if (attribute != null)
            {
                return attribute.Name;
            }

            return null;
        }

        private static bool CanSet(PropertyInfo property)
        {
            return property.GetSetMethod() != null;
        }

        /// <summary>Applies an element's attributes and content to the object.</summary>
        private void Fill(object target, XElement element)
        {
            parents.Add(target);
            foreach (XAttribute attribute in element.Attributes())
            {
                SetAttribute(target, attribute);
            }

            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    SetPropertyElement(target, name.Substring(dot + 1), child);
                }
                else
                {
                    AddContent(target, child);
                }
            }

            parents.RemoveAt(parents.Count - 1);
        }

        private object Create(XElement element)
        {
            object item = Activator.CreateInstance(ResolveType(element.Name.Namespace, element.Name.LocalName));
            Fill(item, element);
            return item;
        }

        private void SetAttribute(object target, XAttribute attribute)
        {
            string name = attribute.Name.LocalName;
            if (attribute.Name == X + "Name")
            {
                RegisterName(target, attribute.Value);
                PropertyInfo property = FindProperty(target.GetType(), "Name");
                if (property != null && CanSet(property))
                {
                    property.SetValue(target, attribute.Value);
                }
            }
            else if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None)
            {
                // x:Class, x:Key (read by the dictionary that holds the element), design-time attributes.
            }
            else if (name.IndexOf('.') > 0)
            {
                int dot = name.IndexOf('.');
                SetMember(target, ResolveType(Presentation, name.Substring(0, dot)), name.Substring(dot + 1), attribute.Value);
            }
            else if (target.GetType().GetEvent(name) != null)
            {
                EventInfo e = target.GetType().GetEvent(name);
                e.AddEventHandler(target, CreateHandler(e.EventHandlerType, attribute.Value));
            }
            else
            {
                SetMember(target, null, name, attribute.Value);
            }
        }

        /// <summary>A delegate to the component's method of that name (private ones too).</summary>
        private Delegate CreateHandler(Type delegateType, string methodName)
        {
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    return Delegate.CreateDelegate(delegateType, component, method);
                }
            }

            throw new InvalidOperationException("No method " + methodName + " on " + component.GetType());
        }

        private void RegisterName(object target, string name)
        {
            FrameworkElement scope = component as FrameworkElement;
            if (scope != null)
            {
                if (scope.NameScope == null)
                {
                    scope.NameScope = new Dictionary<string, object>();
                }

                scope.NameScope[name] = target;
            }
        }

        /// <summary>Sets a property (or, with attachedOwner, an attached property) from attribute text.</summary>
        private void SetMember(object target, Type attachedOwner, string name, string text)
        {
            Type owner = attachedOwner ?? target.GetType();
            if (text.StartsWith("{Binding"))
            {
                DependencyProperty dp = FindDependencyProperty(owner, name);
                if (target is FrameworkElement && dp != null)
                {
                    ((FrameworkElement)target).SetBinding(dp, ParseBinding(text));
                }

                return;
            }

            PropertyInfo property = attachedOwner == null ? FindProperty(owner, name) : null;
            if (property != null && CanSet(property))
            {
                property.SetValue(target, Value(text, property.PropertyType));
            }
            else
            {
                SetDependencyProperty(target, owner, name, text);
            }
        }

        private void SetDependencyProperty(object target, Type owner, string name, string text)
        {
            DependencyProperty dp = FindDependencyProperty(owner, name);
            if (dp == null || !(target is DependencyObject))
            {
                throw new InvalidOperationException("Unknown XAML member " + owner.Name + "." + name + " on " + target.GetType());
            }

            ((DependencyObject)target).SetValue(dp, Value(text, dp.PropertyType));
        }

        /// <summary>Attribute text as a value: markup extensions evaluated, else converted to the type.</summary>
        private object Value(string text, Type type)
        {
            if (text.StartsWith("{StaticResource "))
            {
                return FindResource(text.Substring(16, text.Length - 17).Trim());
            }

            if (type == typeof(Type))
            {
                return ResolveType(Presentation, text);
            }

            if (type == typeof(DependencyProperty))
            {
                // Setter.Property: "Name" of the style's target type.
                Style style = parents.OfType<Style>().LastOrDefault();
                return style == null ? null : FindDependencyProperty(style.TargetType, text);
            }

            return ConvertText(text, type);
        }

        /// <summary>Looks in the dictionaries being built, then in the application's resources.</summary>
        private object FindResource(string key)
        {
            object value;
            for (int i = parents.Count - 1; i >= 0; i--)
            {
                ResourceDictionary dictionary = parents[i] as ResourceDictionary;
                if (dictionary == null && parents[i] is FrameworkElement)
                {
                    dictionary = ((FrameworkElement)parents[i]).Resources;
                }

                if (dictionary != null && dictionary.TryGetValue(key, out value))
                {
                    return value;
                }
            }

            // A key found nowhere yields null in this stub, whereas Windows Runtime XAML fails the
            // load with a parse error for an unresolved StaticResource.
            Application.Current.Resources.TryGetValue(key, out value);
            return value;
        }

        /// <summary>{Binding Path}, with Mode=TwoWay or Converter={StaticResource c} after the path.</summary>
        private Binding ParseBinding(string text)
        {
            Binding binding = new Binding();
            string body = text.Substring(8, text.Length - 9);
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            for (int i = 0; i < body.Length; i++)
            {
                if (body[i] == '{')
                {
                    depth++;
                }
                else if (body[i] == '}')
                {
                    depth--;
                }
                else if (body[i] == ',' && depth == 0)
                {
                    parts.Add(body.Substring(start, i - start));
                    start = i + 1;
                }
            }

            parts.Add(body.Substring(start));

            foreach (string part in parts)
            {
                int equals = part.IndexOf('=');
                string key = equals < 0 ? "Path" : part.Substring(0, equals).Trim();
                string value = part.Substring(equals + 1).Trim();
                switch (key)
                {
                    case "Path":
                        binding.Path = new PropertyPath(value);
                        break;
                    case "Mode":
                        binding.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), value);
                        break;
                    case "Converter":
                        binding.Converter = (IValueConverter)Value(value, typeof(IValueConverter));
                        break;
                    default:
                        // Only Path, Mode and Converter are read. Members that Windows Runtime
                        // bindings accept, such as ElementName or ConverterParameter, throw in
                        // this stub.
                        throw new InvalidOperationException("Unknown binding member " + key);
                }
            }

            return binding;
        }

        /// <summary>A property element: one value set, or values added to the property's collection.</summary>
        private void SetPropertyElement(object target, string name, XElement element)
        {
            List<XElement> children = element.Elements().ToList();
            PropertyInfo property = FindProperty(target.GetType(), name);
            if (children.Count == 1 && CanSet(property) && property.PropertyType.IsAssignableFrom(ResolveType(children[0].Name.Namespace, children[0].Name.LocalName)))
            {
                property.SetValue(target, Create(children[0]));
            }
            else
            {
                foreach (XElement child in children)
                {
                    AddTo(property.GetValue(target), child);
                }
            }
        }

        /// <summary>Content: set to the content property, or added to it when it is a collection.</summary>
        private void AddContent(object target, XElement element)
        {
            if (target is ResourceDictionary)
            {
                AddTo(target, element);
                return;
            }

            string name = ContentPropertyName(target.GetType());
            PropertyInfo property = name == null ? null : FindProperty(target.GetType(), name);
            if (property == null)
            {
                throw new InvalidOperationException(target.GetType() + " takes no content");
            }

            if (CanSet(property) && property.PropertyType.IsAssignableFrom(ResolveType(element.Name.Namespace, element.Name.LocalName)))
            {
                property.SetValue(target, Create(element));
            }
            else
            {
                AddTo(property.GetValue(target), element);
            }
        }

        /// <summary>Adds to a list, or to a dictionary by x:Key (else x:Name).</summary>
        private void AddTo(object collection, XElement element)
        {
            object item = Create(element);
            ResourceDictionary dictionary = collection as ResourceDictionary;
            if (dictionary != null)
            {
                object key = (string)element.Attribute(X + "Key") ?? (string)element.Attribute(X + "Name");
                dictionary[key] = item;
            }
            else
            {
                ((IList)collection).Add(item);
            }
        }
    }
}
