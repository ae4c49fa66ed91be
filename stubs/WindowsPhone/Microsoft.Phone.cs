// Stands in for the phone's SDK: Microsoft.Phone's pages, frame, Pivot, tiles, tasks, scheduler and network
// state, the Windows Phone Toolkit's controls, and IsolatedStorageSettings, as far as the app uses them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UserControl
    {
        public Shell.ApplicationBar ApplicationBar;
        public NavigationService NavigationService;
        public NavigationContext NavigationContext;

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }
    }

    /// <summary>Maps /Name.xaml?query to the page whose view is Name.xaml and keeps the pages behind it.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        internal readonly Stack<PhoneApplicationPage> BackStack = new();

        /// <summary>
        /// The new page is created, shown and told OnNavigatedTo before Navigate returns; the
        /// phone's navigation is asynchronous, so there these steps come after the call.
        /// </summary>
        public bool Navigate(Uri source)
        {
            string[] parts = source.OriginalString.Split('?', 2);
            var assembly = Application.Current.GetType().Assembly;
            string view = assembly.GetManifestResourceNames().First(n => n.Equals(parts[0].TrimStart('/'), StringComparison.OrdinalIgnoreCase));
            string type = XElement.Load(assembly.GetManifestResourceStream(view)).Attribute(WindowsPhone.XamlLoader.X + "Class").Value;
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(type));
            page.NavigationService = new NavigationService { Frame = this };
            page.NavigationContext = new NavigationContext();
            foreach (string pair in parts.Length > 1 ? parts[1].Split('&') : [])
                page.NavigationContext.QueryString[Uri.UnescapeDataString(pair.Split('=')[0])] = Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1));
            if (Content is PhoneApplicationPage current)
                BackStack.Push(current);
            Show(page);
            return true;
        }

        public void GoBack()
        {
            if (BackStack.Count == 0)
                throw new InvalidOperationException("The back stack is empty");
            Show(BackStack.Pop());
        }

        internal void Show(PhoneApplicationPage page)
        {
            Content = page;
            // The event arguments carry no Uri or NavigationMode here, unlike the phone's, which
            // tell the page its Uri and whether the navigation is new, back or a refresh.
            page.OnNavigatedTo(new NavigationEventArgs());
            // Loaded: a Pivot selects its first item
            foreach (var pivot in WindowsPhone.Phone.Elements(page).OfType<Pivot>().Where(p => p.SelectedIndex < 0 && p.Items.Count > 0))
                pivot.SelectedIndex = 0;
        }
    }

    public class Pivot : Selector { }

    public class PivotItem : ContentControl
    {
        public object Header;
    }

    public class WrapPanel : Panel { }

    public enum ListPickerMode { Normal, Expanded, Full }

    /// <summary>Selects its first entry when it gets items.</summary>
    public class ListPicker : Selector
    {
        public ListPickerMode ListPickerMode;
        /// <summary>
        /// Opens nothing and always returns true; the Toolkit's ListPicker expands, or opens its
        /// full-screen list.
        /// </summary>
        public bool Open() => true;

        protected override void OnItemsSourceChanged()
        {
            if (SelectedIndex < 0 && ItemsSource.Cast<object>().Any())
                SelectedIndex = 0;
        }
    }

    public class GestureEventArgs : RoutedEventArgs { }

    public class GestureListener
    {
        public event EventHandler<GestureEventArgs> Tap;
        internal void OnTap(object sender) => Tap?.Invoke(sender, new GestureEventArgs());
    }

    public static class GestureService
    {
        public static GestureListener GetGestureListener(DependencyObject obj) => obj.Attached.GetValueOrDefault("GestureListener") as GestureListener;
        public static void SetGestureListener(DependencyObject obj, GestureListener value) => obj.Attached["GestureListener"] = value;
    }

    public class ContextMenu : ItemsControl { }

    public class MenuItem : Control
    {
        public object Header;
        public event EventHandler<RoutedEventArgs> Click;
        internal void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public static class ContextMenuService
    {
        public static ContextMenu GetContextMenu(DependencyObject obj) => obj.Attached.GetValueOrDefault("ContextMenu") as ContextMenu;
        public static void SetContextMenu(DependencyObject obj, ContextMenu value) => obj.Attached["ContextMenu"] = value;
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public readonly List<object> Buttons = new(), MenuItems = new();
        public bool IsVisible = true;
    }

    public class ApplicationBarIconButton
    {
        public string Text;
        public event EventHandler Click;
        internal void OnClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class ApplicationBarMenuItem
    {
        public string Text;
        public event EventHandler Click;
        internal void OnClick() => Click?.Invoke(this, EventArgs.Empty);
    }

    public abstract class ShellTileData
    {
        public string Title;
        public Uri BackgroundImage;
    }

    public class StandardTileData : ShellTileData { }

    /// <summary>The Start screen's tiles: first the app's own (NavigationUri "/"), which can't be deleted.</summary>
    public class ShellTile
    {
        internal static readonly List<ShellTile> Tiles = new();
        public static IEnumerable<ShellTile> ActiveTiles => Tiles.ToList();
        public Uri NavigationUri { get; internal set; }
        internal string Title;
        internal Uri BackgroundImage;

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            if (Tiles.Any(t => t.NavigationUri.OriginalString == navigationUri.OriginalString))
                throw new InvalidOperationException("A tile with that NavigationUri exists");
            var tile = new ShellTile { NavigationUri = navigationUri };
            // The app keeps running on its page after this; on the phone, creating a secondary
            // tile leaves the app for the Start screen.
            tile.Update(initialData);
            Tiles.Add(tile);
        }

        public void Update(ShellTileData data)
        {
            Title = data.Title ?? Title;
            BackgroundImage = data.BackgroundImage ?? BackgroundImage;
        }

        public void Delete()
        {
            if (this == Tiles[0])
                throw new InvalidOperationException("The app's own tile can't be deleted");
            Tiles.Remove(this);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum ConnectionSettingsType { WiFi, Bluetooth, Cellular, AirplaneMode }
    public enum TaskResult { OK, Cancel }

    /// <summary>A task's Show() hands the screen to the phone, which shows the task and its fields.</summary>
    public abstract class PhoneTask
    {
        public void Show() => WindowsPhone.Phone.Show(this);
    }

    public class ConnectionSettingsTask : PhoneTask
    {
        public ConnectionSettingsType ConnectionSettingsType;
    }

    public class SmsComposeTask : PhoneTask { }
    public class ShareStatusTask : PhoneTask { }
    public class ShareLinkTask : PhoneTask { }
    public class MarketplaceReviewTask : PhoneTask { }

    public class EmailComposeTask : PhoneTask
    {
        public string To, Subject;
    }

    public class PhotoResult : EventArgs
    {
        public string OriginalFileName;
        public TaskResult TaskResult;
    }

    public class PhotoChooserTask : PhoneTask
    {
        public event EventHandler<PhotoResult> Completed;
        internal void OnCompleted(PhotoResult result) => Completed?.Invoke(this, result);
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Wireless80211, MobileBroadbandGsm }

    /// <summary>The state that the user sets in the connection settings screen.</summary>
    public static class DeviceNetworkInformation
    {
        public static bool IsCellularDataEnabled { get; internal set; }
        public static bool IsWiFiEnabled { get; internal set; }
    }

    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType => DeviceNetworkInformation.IsWiFiEnabled ? NetworkInterfaceType.Wireless80211
            : DeviceNetworkInformation.IsCellularDataEnabled ? NetworkInterfaceType.MobileBroadbandGsm : NetworkInterfaceType.None;
    }
}

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledAction
    {
        public string Name { get; }
        public string Description;
        protected ScheduledAction(string name) => Name = name;
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name) { }
    }

    public class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public abstract class ScheduledTaskAgent
    {
        internal bool Completed;
        protected abstract void OnInvoke(ScheduledTask task);
        protected void NotifyComplete() => Completed = true;
        internal void Invoke(ScheduledTask task) => OnInvoke(task);
    }

    /// <summary>Keeps the app's scheduled tasks; LaunchForTest has the phone run one once after its delay.</summary>
    public static class ScheduledActionService
    {
        internal static readonly List<ScheduledAction> Actions = new();
        internal static readonly List<(string Name, DateTime Due)> Launches = new();

        public static void Add(ScheduledAction action)
        {
            if (Find(action.Name) != null)
                throw new InvalidOperationException("A task of that name exists");
            Actions.Add(action);
        }

        public static ScheduledAction Find(string name) => Actions.FirstOrDefault(a => a.Name == name);
        /// <summary>
        /// A name with no action is ignored here; the phone's ScheduledActionService.Remove throws
        /// InvalidOperationException for it.
        /// </summary>
        public static void Remove(string name) => Actions.Remove(Find(name));
        public static void LaunchForTest(string name, TimeSpan delay) => Launches.Add((name, DateTime.Now + delay));
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>The app's settings, kept for its install.</summary>
    public sealed class IsolatedStorageSettings : Dictionary<string, object>
    {
        public static readonly IsolatedStorageSettings ApplicationSettings = new();
        public bool Contains(string key) => ContainsKey(key);
    }
}
