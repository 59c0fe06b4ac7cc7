/*
 * Stand-in for the Windows Phone runtime's System.Windows: the application with its resources and
 * root visual, the UI thread's deployment, message boxes, and the elements' base classes. There is
 * no renderer: LoadComponent builds a page's elements from its embedded .xaml, setting the plain
 * attribute values that the stand-in controls hold and hooking the page's handlers; markup
 * extensions, attached properties, property elements and anything else are layout or theme and
 * are skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    public class Application
    {
        static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            // The phone creates the application on its UI thread, which from now on runs the
            // dispatcher's queue.
            Current = this;
            Deployment.Current = new Deployment();
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Deployment.Current.Dispatcher));
            // The dark theme's background.
            Resources.Add("PhoneBackgroundColor", Color.FromArgb(0xFF, 0, 0, 0));
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public UIElement RootVisual { get; set; }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var page = (FrameworkElement)component;
            Build(page, Page(resourceLocator.OriginalString).Xaml, page);
        }

        /// <summary>
        /// Finds "/Page.xaml" in the application's assembly, "/Assembly;component/Page.xaml" in
        /// that assembly; null when the phone doesn't hold the assembly.
        /// </summary>
        internal static (Assembly Assembly, XElement Xaml, Type Class) Page(string path)
        {
            var parts = path.TrimStart('/').Split(";component/");
            var assembly = parts.Length == 1 ? Current.GetType().Assembly
                : AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == parts[0]);
            if (assembly == null)
                return default;
            var xaml = XElement.Load(assembly.GetManifestResourceStream(parts[parts.Length - 1]));
            return (assembly, xaml, assembly.GetType((string)xaml.Attribute(Xaml + "Class")));
        }

        static void Build(FrameworkElement target, XElement markup, FrameworkElement page)
        {
            foreach (var attribute in markup.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name == Xaml + "Name")
                    page.Names[target.Name = value] = target;
                if (attribute.Name.Namespace != XNamespace.None || name.Contains('.') || value.StartsWith("{"))
                    continue;
                var handled = target.GetType().GetEvent(name);
                var property = target.GetType().GetProperty(name);
                if (handled != null)
                    handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, page, value));
                else if (property != null && property.CanWrite)
                    property.SetValue(target, property.PropertyType == typeof(object) ? value
                        : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(value));
            }
            foreach (var child in markup.Elements().Where(e => !e.Name.LocalName.Contains('.')))
            {
                var space = child.Name.NamespaceName;
                var type = (space.StartsWith("clr-namespace:") ? space.Substring(14).Split(';')[0] : "System.Windows.Controls") + "." + child.Name.LocalName;
                var element = (FrameworkElement)Activator.CreateInstance(typeof(Application).Assembly.GetType(type));
                Build(element, child, page);
                if (target is Panel panel)
                    panel.Children.Add(element);
                else
                    ((PhoneApplicationPage)target).Content = element;
            }
        }
    }

    /// <summary>
    /// A lookup that misses falls back to the parent's, as a page's resources fall back to the
    /// application's; a key found nowhere gives null.
    /// </summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        internal ResourceDictionary Parent;

        public new object this[object key]
        {
            get { return TryGetValue(key, out var value) ? value : Parent?[key]; }
            set { base[key] = value; }
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; internal set; }

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public static class MessageBox
    {
        public static void Show(string messageBoxText)
        {
            Console.WriteLine("[message box] " + messageBoxText);
        }
    }

    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement
    {
        public Visibility Visibility { get; set; }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>
        /// The page's name scope, filled by LoadComponent.
        /// </summary>
        internal readonly Dictionary<string, FrameworkElement> Names = new Dictionary<string, FrameworkElement>();

        public string Name { get; set; }

        public double Height { get; set; }

        public bool IsEnabled { get; set; } = true;

        public ResourceDictionary Resources { get; } = new ResourceDictionary { Parent = Application.Current?.Resources };

        public object FindName(string name)
        {
            return Names.TryGetValue(name, out var element) ? element : null;
        }
    }
}
