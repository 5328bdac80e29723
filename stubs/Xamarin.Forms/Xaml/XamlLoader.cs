// Stand-in for Xamarin.Forms.Xaml: loads a page's embedded .xaml at run time into the object that InitializeComponent passes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const string FormsNamespace = "http://xamarin.com/schemas/2014/forms";
        static readonly ConcurrentDictionary<Type, XElement> Documents = new ConcurrentDictionary<Type, XElement>();
        static readonly ConcurrentDictionary<string, Type> Types = new ConcurrentDictionary<string, Type>();
        internal static readonly ConditionalWeakTable<object, Dictionary<string, object>> Names = new ConditionalWeakTable<object, Dictionary<string, object>>();

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var root = Documents.GetOrAdd(callingType, Find);
            new Loader(view).Fill(view, root, new List<ResourceDictionary>());
            return view;
        }

        static XElement Find(Type type)
        {
            var assembly = type.Assembly;
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.Ordinal)))
            {
                using var stream = assembly.GetManifestResourceStream(name);
                var root = XDocument.Load(stream).Root;
                if ((string)root.Attribute(X + "Class") == type.FullName)
                {
                    return root;
                }
            }
            throw new InvalidOperationException("No embedded XAML for " + type.FullName);
        }

        class Loader
        {
            readonly object _root;
            readonly Dictionary<string, object> _names;

            public Loader(object root)
            {
                _root = root;
                _names = Names.GetOrCreateValue(root);
            }

            public void Fill(object target, XElement element, List<ResourceDictionary> scopes)
            {
                scopes = new List<ResourceDictionary>(scopes);
                var children = element.Elements().OrderBy(e => e.Name.LocalName.EndsWith(".Resources") ? 0 : 1).ToList();
                foreach (var property in children.Where(e => e.Name.LocalName.EndsWith(".Resources")))
                {
                    var dictionary = (ResourceDictionary)Create(property.Elements().First(), scopes);
                    Property(target.GetType(), "Resources").SetValue(target, dictionary);
                    scopes.Add(dictionary);
                }
                if (target is VisualElement visual)
                {
                    var style = element.Attribute("Style") is XAttribute explicitStyle
                        ? (Style)Value(explicitStyle.Value, typeof(Style), element, scopes)
                        : Lookup(target.GetType().FullName, scopes, false) as Style;
                    visual.Style = style;
                }
                foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.LocalName != "Style"))
                {
                    if (attribute.Name == X + "Name")
                    {
                        _names[attribute.Value] = target;
                        ((Element)target).StyleId = attribute.Value;
                    }
                    else if (attribute.Name.Namespace == XNamespace.None)
                    {
                        Set(target, attribute.Name.LocalName, attribute.Value, element, scopes);
                    }
                }
                foreach (var child in children.Where(e => !e.Name.LocalName.EndsWith(".Resources")))
                {
                    var name = child.Name.LocalName;
                    if (name.Contains('.'))
                    {
                        var property = Property(target.GetType(), name.Substring(name.IndexOf('.') + 1));
                        foreach (var value in child.Elements().Select(e => Create(e, scopes)).ToList())
                        {
                            Assign(target, property, value);
                        }
                    }
                    else
                    {
                        var content = target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
                        Assign(target, Property(target.GetType(), content.Name), Create(child, scopes));
                    }
                }
                if (!element.HasElements && !string.IsNullOrWhiteSpace(element.Value) && target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true) is ContentPropertyAttribute text)
                {
                    Set(target, text.Name, element.Value.Trim(), element, scopes);
                }
            }

            static void Assign(object target, PropertyInfo property, object value)
            {
                if (!property.PropertyType.IsInstanceOfType(value) && property.GetValue(target) is IList list)
                {
                    list.Add(value);
                }
                else
                {
                    property.SetValue(target, value);
                }
            }

            object Create(XElement element, List<ResourceDictionary> scopes)
            {
                if (element.Name == X + "String")
                {
                    return element.Value;
                }
                var type = Resolve(element.Name.NamespaceName, element.Name.LocalName);
                if (type == typeof(DataTemplate))
                {
                    var content = element.Elements().First();
                    return new DataTemplate(() => Create(content, scopes));
                }
                if (type == typeof(Style))
                {
                    var style = new Style(Resolve(element, (string)element.Attribute("TargetType")));
                    if (element.Attribute("BasedOn") is XAttribute basedOn)
                    {
                        style.BasedOn = (Style)Value(basedOn.Value, typeof(Style), element, scopes);
                    }
                    foreach (var setter in element.Elements())
                    {
                        var name = (string)setter.Attribute("Property");
                        var propertyType = Property(style.TargetType, name)?.PropertyType ?? typeof(string);
                        style.Setters.Add(new Setter { Property = name, Value = Value((string)setter.Attribute("Value"), propertyType, setter, scopes) });
                    }
                    return style;
                }
                if (type == typeof(ResourceDictionary))
                {
                    var dictionary = new ResourceDictionary();
                    scopes = new List<ResourceDictionary>(scopes) { dictionary };
                    foreach (var item in element.Elements())
                    {
                        var value = Create(item, scopes);
                        dictionary[(string)item.Attribute(X + "Key") ?? ((Style)value).TargetType.FullName] = value;
                    }
                    return dictionary;
                }
                var instance = Activator.CreateInstance(type);
                Fill(instance, element, scopes);
                return instance;
            }

            void Set(object target, string name, string text, XElement element, List<ResourceDictionary> scopes)
            {
                if (name.Contains('.'))
                {
                    var owner = Resolve(element.GetDefaultNamespace().NamespaceName, name.Substring(0, name.IndexOf('.')));
                    var setter = owner.GetMethod("Set" + name.Substring(name.IndexOf('.') + 1), BindingFlags.Public | BindingFlags.Static);
                    setter?.Invoke(null, new[] { target, Value(text, setter.GetParameters()[1].ParameterType, element, scopes) });
                    return;
                }
                var type = target.GetType();
                if (type.GetEvent(name) is EventInfo e)
                {
                    var method = _root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, _root, method));
                    return;
                }
                var property = Property(type, name) ?? throw new MissingMemberException(type.FullName, name);
                var value = Value(text, property.PropertyType, element, scopes);
                if (value is BindingPath path)
                {
                    ((BindableObject)target).SetBinding(property, path.Path);
                }
                else
                {
                    property.SetValue(target, value);
                }
            }

            object Value(string text, Type type, XElement element, List<ResourceDictionary> scopes)
            {
                if (text.StartsWith("{") && text.EndsWith("}"))
                {
                    var parts = text.Trim('{', '}').Trim().Split(' ', 2);
                    var argument = parts.Length > 1 ? parts[1].Trim() : "";
                    // Only StaticResource, Binding and x:Static are recognised in this stub; other
                    // markup such as {DynamicResource} or {x:Reference} falls through to Convert
                    // as plain text, whereas Xamarin.Forms evaluates those extensions.
                    switch (parts[0])
                    {
                        case "StaticResource":
                            return Lookup(argument, scopes, true);
                        case "Binding":
                            // This stub keeps only the binding path; Xamarin.Forms also parses
                            // Mode, Converter, StringFormat and the other Binding arguments, which
                            // here stay inside the path text.
                            return new BindingPath { Path = argument.StartsWith("Path=") ? argument.Substring(5) : argument };
                        case "x:Static":
                            var dot = argument.LastIndexOf('.');
                            var owner = Resolve(element, argument.Substring(0, dot));
                            var member = argument.Substring(dot + 1);
                            return owner.GetProperty(member, BindingFlags.Public | BindingFlags.Static)?.GetValue(null)
                                ?? owner.GetField(member, BindingFlags.Public | BindingFlags.Static).GetValue(null);
                    }
                }
                return Convert(text, type);
            }

            static object Lookup(string key, List<ResourceDictionary> scopes, bool required)
            {
                foreach (var scope in Enumerable.Reverse(scopes).Append(Application.Current?.Resources).Where(s => s != null))
                {
                    if (scope.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }
                // A missing required key throws KeyNotFoundException in this stub, while
                // Xamarin.Forms reports a missing StaticResource as a XamlParseException.
                return required ? throw new KeyNotFoundException("StaticResource not found for key " + key) : null;
            }

            static Type Resolve(XElement element, string prefixed)
            {
                var colon = prefixed.IndexOf(':');
                var ns = colon < 0 ? element.GetDefaultNamespace() : element.GetNamespaceOfPrefix(prefixed.Substring(0, colon));
                return Resolve(ns.NamespaceName, prefixed.Substring(colon + 1));
            }

            static Type Resolve(string xmlns, string name) => Types.GetOrAdd(xmlns + "|" + name, _ =>
            {
                var clr = xmlns == FormsNamespace ? "Xamarin.Forms" : xmlns.Split(';')[0].Replace("clr-namespace:", "");
                var assembly = xmlns.Split(';').FirstOrDefault(p => p.StartsWith("assembly="))?.Substring(9);
                if (assembly != null)
                {
                    try
                    {
                        Assembly.Load(assembly);
                    }
                    catch (Exception)
                    {
                    }
                }
                return AssemblyLoadContext.GetLoadContext(typeof(Element).Assembly).Assemblies.Select(a => a.GetType(clr + "." + name)).FirstOrDefault(t => t != null)
                    ?? throw new TypeLoadException($"Type {name} not found in xmlns {xmlns}");
            });
        }

        internal static PropertyInfo Property(Type type, string name) =>
            type == null ? null : type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? Property(type.BaseType, name);

        internal static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(double) && char.IsLetter(text[0]) && Enum.TryParse<NamedSize>(text, out var named))
            {
                // Named font sizes come from a fixed table in this stub, indexed by the enum value
                // (Micro gives 10, Large gives 22); Xamarin.Forms asks the platform through
                // Device.GetNamedSize, so real sizes differ by device.
                return new[] { 14.0, 10, 14, 17, 22 }[(int)named];
            }
            if (type == typeof(Color))
            {
                return text.StartsWith("#") ? Color.FromHex(text) : Color.FromName(text);
            }
            if (type == typeof(ImageSource))
            {
                return (ImageSource)text;
            }
            var numbers = text.Split(',').Select(p => p.Trim()).Select(p => p == "AutoSize" ? -1 : double.Parse(p, CultureInfo.InvariantCulture)).ToArray;
            if (type == typeof(Thickness))
            {
                var n = numbers();
                return n.Length == 1 ? new Thickness(n[0], n[0], n[0], n[0]) : n.Length == 2 ? new Thickness(n[0], n[1], n[0], n[1]) : new Thickness(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(Rectangle))
            {
                var n = numbers();
                return new Rectangle(n[0], n[1], n[2], n[3]);
            }
            if (type == typeof(GridLength))
            {
                return text == "Auto" ? GridLength.Auto : text.EndsWith("*") ? new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star) : new GridLength(numbers()[0]);
            }
            var member = type.GetField(text, BindingFlags.Public | BindingFlags.Static);
            if (member != null)
            {
                return member.GetValue(null);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        class BindingPath
        {
            public string Path;
        }
    }

    public static class NameScopeExtensions
    {
        /// <summary>
        /// Only an object passed to LoadFromXaml has a name table in this stub, so any other
        /// element gives default; Xamarin.Forms searches the element's name scope and throws
        /// InvalidOperationException when the element has none.
        /// </summary>
        public static T FindByName<T>(this Element element, string name) =>
            Extensions.Names.TryGetValue(element, out var names) && names.TryGetValue(name, out var found) ? (T)found : default;
    }
}
