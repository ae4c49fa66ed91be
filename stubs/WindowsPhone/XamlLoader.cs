// Stands in for the phone's XAML reader (Application.LoadComponent): creates a view's elements into its component.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace WindowsPhone
{
    internal class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        readonly object root;

        internal XamlLoader(object root) => this.root = root;

        /// <summary>Attributes set properties or hook the root's handlers; child elements become content, children or items.</summary>
        internal void Fill(object target, XElement element)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace == XNamespace.None))
                Set(target, attribute.Name.LocalName, attribute.Value);
            foreach (var child in element.Elements())
            {
                string[] owner = child.Name.LocalName.Split('.');
                if (owner.Length == 1)
                {
                    AddChild(target, Create(child));
                    continue;
                }
                var member = target.GetType().GetMember(owner[1]).FirstOrDefault();
                foreach (var valueElement in child.Elements())
                {
                    object value = Create(valueElement);
                    if (member == null) // attached property
                        Resolve(child.Name.Namespace + owner[0]).GetMethod("Set" + owner[1]).Invoke(null, [target, value]);
                    else if (Get(target, member) is ResourceDictionary resources)
                        resources[(string)valueElement.Attribute(X + "Key") ?? (string)valueElement.Attribute(X + "Name")] = value;
                    else if (Get(target, member) is IList list)
                        list.Add(value);
                    else
                        SetValue(target, member, value);
                }
            }
        }

        object Create(XElement element)
        {
            object created = Activator.CreateInstance(Resolve(element.Name));
            if (created is RadioButton radio)
                radio.Scope = root;
            if ((string)element.Attribute(X + "Name") is string name)
            {
                ((FrameworkElement)root).NameScope[name] = created;
                if (created is FrameworkElement named)
                    named.Name = name;
            }
            Fill(created, element);
            return created;
        }

        static void AddChild(object parent, object child)
        {
            switch (parent)
            {
                case Panel panel: panel.Children.Add((UIElement)child); break;
                case ItemsControl items: items.Items.Add(child); break;
                case ContentControl content: content.Content = child; break;
                case UserControl user: user.Content = (UIElement)child; break;
                case Border border: border.Child = (UIElement)child; break;
                case Microsoft.Phone.Shell.ApplicationBar bar: bar.Buttons.Add(child); break;
                default: throw new NotSupportedException(parent.GetType().Name + " takes no child " + child.GetType().Name);
            }
        }

        /// <summary>The type of an element: a clr-namespace's in the app or the stand-in, else the presentation namespace's.</summary>
        Type Resolve(XName name)
        {
            string ns = name.NamespaceName;
            if (!ns.StartsWith("clr-namespace:"))
                return typeof(UIElement).Assembly.GetExportedTypes().First(t => t.Name == name.LocalName && t.Namespace.StartsWith("System.Windows"));
            string full = ns.Substring(14).Split(';')[0] + "." + name.LocalName;
            return root.GetType().Assembly.GetType(full) ?? typeof(UIElement).Assembly.GetType(full, true);
        }

        void Set(object target, string name, string text)
        {
            if (target.GetType().GetEvent(name) is EventInfo e)
            {
                e.AddEventHandler(target, Delegate.CreateDelegate(e.EventHandlerType, root, text));
                return;
            }
            var member = target.GetType().GetMember(name).First(m => m is PropertyInfo or FieldInfo);
            if (!text.StartsWith("{")) // markup extensions are not evaluated
                SetValue(target, member, Convert(text, member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType));
        }

        static object Get(object target, MemberInfo member) => member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo)member).GetValue(target);

        static void SetValue(object target, MemberInfo member, object value)
        {
            if (member is PropertyInfo p) p.SetValue(target, value);
            else ((FieldInfo)member).SetValue(target, value);
        }

        static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Uri)) return new Uri(text, UriKind.RelativeOrAbsolute);
            if (type == typeof(ImageSource)) return new BitmapImage(new Uri(text, UriKind.Relative));
            if (type == typeof(Color) || type == typeof(Brush))
            {
                // Only hex text is read, and the digits always count as AARRGGBB: "#FF0000" gives
                // alpha 0 and red 0xFF here, whereas XAML treats six digits as opaque RRGGBB, and
                // a named colour such as Red, which XAML accepts, throws FormatException.
                uint argb = System.Convert.ToUInt32(text.TrimStart('#'), 16);
                var color = Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
                return type == typeof(Color) ? color : new SolidColorBrush(color);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
