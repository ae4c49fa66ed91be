// Stands in for the phone's SDK: Silverlight's System.Windows core types, as far as the app uses them.
using System;
using System.Collections.Generic;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { OK, Cancel }

    public class RoutedEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject;
        public bool Handled;
    }

    public class DependencyObject
    {
        internal readonly Dictionary<string, object> Attached = new();
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility;
        public event EventHandler<Input.GestureEventArgs> Tap;
        internal void OnTap() => Tap?.Invoke(this, new Input.GestureEventArgs());
    }

    public class FrameworkElement : UIElement
    {
        public string Name;
        public double Width, Height;
        public ResourceDictionary Resources = new();
        internal Dictionary<string, object> NameScope = new();

        public object FindName(string name) => NameScope.GetValueOrDefault(name);
    }

    /// <summary>Keyed resources; a key that an element's dictionary lacks is looked up in the application's (the phone's theme).</summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : Application.Current?.Resources is { } app && app != this ? app[key] : null;
            set => base[key] = value;
        }
    }

    public class Application
    {
        public static Application Current { get; private set; }
        public ResourceDictionary Resources = new();
        public UIElement RootVisual;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public Application()
        {
            Current = this;
            // The phone's theme: its accent colour
            var accent = Media.Color.FromArgb(0xFF, 0x00, 0x50, 0xEF);
            Resources["PhoneAccentColor"] = accent;
            Resources["PhoneAccentBrush"] = new Media.SolidColorBrush(accent);
        }

        /// <summary>Reads the view that the Uri names (/Assembly;component/Name.xaml, embedded in the component's assembly) into the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            using var stream = component.GetType().Assembly.GetManifestResourceStream(path.Substring(path.IndexOf(";component/") + 11));
            new WindowsPhone.XamlLoader(component).Fill(component, Xml.Linq.XElement.Load(stream));
        }

        internal bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = exception };
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    public class Deployment
    {
        public static readonly Deployment Current = new();
        public readonly Threading.Dispatcher Dispatcher = new();
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        /// <summary>Shows the message on the phone and takes the user's answer, the next line of input: "ok" or "cancel".</summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            WindowsPhone.Phone.Output.WriteLine($"message box: {caption}{(caption == "" ? "" : " - ")}{messageBoxText} [{(button == MessageBoxButton.OK ? "ok" : "ok/cancel")}]");
            string answer = WindowsPhone.Phone.Input.ReadLine()?.Trim();
            WindowsPhone.Phone.Output.WriteLine("> " + answer);
            return answer == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>
        /// Runs the action at once on the calling thread, before BeginInvoke returns, unlike
        /// Silverlight's Dispatcher, which queues it to run later on the UI thread and returns a
        /// DispatcherOperation.
        /// </summary>
        public void BeginInvoke(Action a) => a();
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString = new Dictionary<string, string>();
    }

    public class NavigationService
    {
        internal Microsoft.Phone.Controls.PhoneApplicationFrame Frame;
        public bool Navigate(Uri source) => Frame.Navigate(source);
        public void GoBack() => Frame.GoBack();
    }
}
