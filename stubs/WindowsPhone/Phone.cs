// Stands in for the phone itself: it installs and runs the app, shows its screens and the Start screen's tiles,
// and takes the user's commands, one a line (see DESIGN.md, "The phone"). stubs/Phone and the tests drive it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace WindowsPhone
{
    public static class Phone
    {
        /// <summary>The user's input (a message box reads its answer from it) and what the phone shows.</summary>
        public static TextReader Input = TextReader.Null;
        public static TextWriter Output = TextWriter.Null;
        static Type appType;
        static Application app; // the running app, or null
        static PhoneTask task;  // the task shown over the app, or null

        class UserError(string message) : Exception(message);

        static PhoneApplicationFrame Frame => (PhoneApplicationFrame)app.RootVisual;
        static PhoneApplicationPage Page => app != null && task == null ? (PhoneApplicationPage)Frame.Content : throw new UserError("no page shows");
        static XElement Manifest => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));

        /// <summary>A fresh install of the app: only its own tile, no settings, tasks or files, Wi-Fi and cellular data on.</summary>
        public static void Install(Type application)
        {
            appType = application;
            app = null;
            task = null;
            ShellTile.Tiles.Clear();
            ShellTile.Tiles.Add(new ShellTile { NavigationUri = new Uri("/", UriKind.Relative), Title = application.Assembly.GetName().Name });
            IsolatedStorageSettings.ApplicationSettings.Clear();
            ScheduledActionService.Actions.Clear();
            ScheduledActionService.Launches.Clear();
            DeviceNetworkInformation.IsWiFiEnabled = DeviceNetworkInformation.IsCellularDataEnabled = true;
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            IsolatedStorageFile.GetUserStoreForApplication().CreateDirectory("Shared/ShellContent");
        }

        public static void Run(TextReader input, TextWriter output)
        {
            Input = input;
            Output = output;
            for (string line; (line = input.ReadLine()) != null;)
            {
                RunLaunches();
                if (line.Trim() != "")
                    Execute(line.Trim());
            }
        }

        internal static void Show(PhoneTask shown) => task = shown;

        static void Execute(string line)
        {
            string[] word = line.Split(' ', 3);
            string Arg(int i) => word.Length > i ? word[i] : throw new UserError("usage: see README.md");
            int Number(int i) => int.TryParse(Arg(i), out int n) ? n : throw new UserError("not a number: " + Arg(i));
            T Find<T>(string reference) where T : class => FindElement(reference) as T ?? throw new UserError(reference + " is no " + typeof(T).Name);
            T At<T>(List<object> list) where T : class => list.ElementAtOrDefault(Number(1)) as T ?? throw new UserError("no " + word[0] + " " + Arg(1));
            Output.WriteLine("> " + line);
            Guard(() =>
            {
                switch (word[0])
                {
                    case "start": Launch(new Uri("/" + Manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage").Value, UriKind.Relative)); break;
                    case "tiles": PrintTiles(); return;
                    case "tile": Launch((ShellTile.Tiles.ElementAtOrDefault(Number(1)) ?? throw new UserError("no tile " + Arg(1))).NavigationUri); break;
                    case "page": PrintScreen(true); return;
                    case "tap": Tap(Find<UIElement>(Arg(1))); break;
                    case "hold": Hold(Find<UIElement>(Arg(1)), Arg(2)); break;
                    case "type": Find<TextBox>(Arg(1)).Text = word.Length > 2 ? word[2] : ""; break;
                    case "check": case "uncheck": Check(Find<ToggleButton>(Arg(1)), word[0] == "check"); break;
                    case "select": Find<Selector>(Arg(1)).SelectedIndex = Number(2); break;
                    case "button": At<ApplicationBarIconButton>(Page.ApplicationBar.Buttons).OnClick(); break;
                    case "menu": At<ApplicationBarMenuItem>(Page.ApplicationBar.MenuItems).OnClick(); break;
                    case "back": Back(); break;
                    case "wifi": DeviceNetworkInformation.IsWiFiEnabled = Arg(1) == "on"; break;
                    case "cellular": DeviceNetworkInformation.IsCellularDataEnabled = Arg(1) == "on"; break;
                    case "pick": Return(task is PhotoChooserTask ? Arg(1) : throw new UserError("no photo chooser shows")); break;
                    case "agents": ScheduledActionService.Actions.OfType<ScheduledTask>().ToList().ForEach(RunAgent); break;
                    case "ok": case "cancel": throw new UserError("no message box shows");
                    default: throw new UserError("unknown command");
                }
                PrintScreen(false);
            });
        }

        /// <summary>Runs an action of the user's; an exception that the app does not handle closes it.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (UserError e)
            {
                Output.WriteLine("can't: " + e.Message);
            }
            catch (Exception e) when (app != null)
            {
                var exception = e is TargetInvocationException { InnerException: { } inner } ? inner : e;
                if (!app.RaiseUnhandledException(exception))
                {
                    Output.WriteLine($"the app closed ({exception.GetType().Name}: {exception.Message})");
                    app = null;
                    task = null;
                    PrintScreen(false);
                }
            }
        }

        static void Launch(Uri uri)
        {
            task = null;
            app = (Application)Activator.CreateInstance(appType);
            Frame.Navigate(uri);
        }

        /// <summary>The back key: from a task back to the app's page, else to the page before, or out of the app from its first page.</summary>
        static void Back()
        {
            if (task != null)
                Return(null);
            else if (Page.NavigationService.Frame.BackStack.Count > 0)
                Frame.GoBack();
            else
                app = null;
        }

        /// <summary>From a task back to the app: its page is navigated to again; the photo chooser completes, with the picked file or none.</summary>
        static void Return(string picked)
        {
            var returning = task;
            task = null;
            Frame.Show((PhoneApplicationPage)Frame.Content);
            (returning as PhotoChooserTask)?.OnCompleted(new PhotoResult { OriginalFileName = picked, TaskResult = picked == null ? TaskResult.Cancel : TaskResult.OK });
        }

        static void Check(ToggleButton toggle, bool isChecked)
        {
            if (!toggle.IsEnabled)
                throw new UserError("it is disabled");
            toggle.IsChecked = isChecked;
        }

        /// <summary>A tap bubbles up from the element through its parents; the first button on the way is clicked.</summary>
        static void Tap(UIElement target)
        {
            bool clicked = false;
            foreach (var element in Enumerable.Reverse(PathTo(Page, target)))
            {
                if (!clicked && element is ButtonBase button)
                {
                    clicked = true;
                    if (button.IsEnabled)
                        button.OnClick();
                }
                element.OnTap();
                GestureService.GetGestureListener(element)?.OnTap(element);
            }
        }

        static void Hold(UIElement target, string header)
        {
            var menu = Enumerable.Reverse(PathTo(Page, target)).Select(ContextMenuService.GetContextMenu).FirstOrDefault(m => m != null) ?? throw new UserError("no context menu");
            (menu.Items.OfType<MenuItem>().FirstOrDefault(i => i.Header as string == header) ?? throw new UserError("no menu item " + header)).OnClick();
        }

        static UIElement FindElement(string reference)
        {
            var elements = Elements(Page).ToList();
            return (reference.StartsWith('#') && int.TryParse(reference.Substring(1), out int n) ? elements.ElementAtOrDefault(n)
                    : elements.FirstOrDefault(e => e is FrameworkElement f && f.Name == reference)) ?? throw new UserError("no element " + reference);
        }

        internal static IEnumerable<UIElement> Children(UIElement element) => (element switch
        {
            Panel panel => panel.Children,
            Border border => [border.Child],
            UserControl user => [user.Content],
            ContentControl content => [content.Content as UIElement],
            Pivot pivot => [pivot.SelectedItem as UIElement], // a pivot shows its selected item
            ItemsControl items => items.Items.OfType<UIElement>(),
            _ => []
        }).Where(c => c != null);

        /// <summary>The elements below one, in the order of the page's listing.</summary>
        internal static IEnumerable<UIElement> Elements(UIElement element) => Children(element).SelectMany(c => Elements(c).Prepend(c));

        static List<UIElement> PathTo(UIElement from, UIElement target)
        {
            if (from == target)
                return [from];
            var path = Children(from).Select(c => PathTo(c, target)).FirstOrDefault(p => p != null);
            path?.Insert(0, from);
            return path;
        }

        static void PrintTiles()
        {
            for (int i = 0; i < ShellTile.Tiles.Count; i++)
                Output.WriteLine($"tile {i}: \"{ShellTile.Tiles[i].Title}\" background {ShellTile.Tiles[i].BackgroundImage} uri {ShellTile.Tiles[i].NavigationUri}");
        }

        static void PrintScreen(bool details)
        {
            if (task != null)
            {
                Output.WriteLine("screen: " + task.GetType().Name + string.Concat(task.GetType().GetFields().Select(f => $" {f.Name}=\"{f.GetValue(task)}\""))
                    + (task is ConnectionSettingsTask ? $" (Wi-Fi {OnOff(DeviceNetworkInformation.IsWiFiEnabled)}, cellular data {OnOff(DeviceNetworkInformation.IsCellularDataEnabled)})" : ""));
                return;
            }
            Output.WriteLine("screen: " + (app == null ? "Start" : Page.GetType().Name));
            if (!details || app == null)
                return;
            var elements = Elements(Page).ToList();
            foreach (var element in elements)
                Output.WriteLine($"{new string(' ', 2 * PathTo(Page, element).Count - 2)}#{elements.IndexOf(element)} {Describe(element)}");
            if (Page.ApplicationBar is { IsVisible: true } bar)
            {
                for (int i = 0; i < bar.Buttons.Count; i++)
                    Output.WriteLine($"button {i} \"{((ApplicationBarIconButton)bar.Buttons[i]).Text}\"");
                for (int i = 0; i < bar.MenuItems.Count; i++)
                    Output.WriteLine($"menu {i} \"{((ApplicationBarMenuItem)bar.MenuItems[i]).Text}\"");
            }
        }

        static string OnOff(bool on) => on ? "On" : "Off";

        static string Describe(UIElement element)
        {
            string text = element.GetType().Name + (element is FrameworkElement { Name: { } name } ? " " + name : "") + element switch
            {
                TextBlock block => $" \"{block.Text}\"",
                TextBox box => $" \"{box.Text}\"",
                ToggleButton toggle => $" {toggle.Content as string} IsChecked={toggle.IsChecked}",
                ButtonBase button => $" {button.Content as string}",
                PivotItem item => $" \"{item.Header}\"",
                Selector selector => $" SelectedIndex={selector.SelectedIndex}" + string.Concat((selector.ItemsSource?.Cast<object>() ?? selector.Items.Where(i => i is not UIElement))
                    .Select((item, i) => $" [{i} {(selector.DisplayMemberPath == null ? item : item.GetType().GetProperty(selector.DisplayMemberPath).GetValue(item))}]")),
                Image image => " " + (image.Source as BitmapImage)?.UriSource,
                _ => ""
            };
            if (((element as Panel)?.Background ?? (element as Border)?.Background) is SolidColorBrush brush)
                text += " background " + brush.Color;
            if (element is Control { IsEnabled: false })
                text += " disabled";
            return text + (element.Visibility == Visibility.Collapsed ? " collapsed" : "");
        }

        /// <summary>Runs the app's periodic tasks that LaunchForTest asked for, each once its delay is over.</summary>
        static void RunLaunches()
        {
            foreach (var launch in ScheduledActionService.Launches.ToList())
            {
                // Before each command, the phone waits out the delay of every pending launch, so
                // input stalls until all of them are due; a real phone keeps taking input and runs
                // the agent in the background once its time comes.
                var wait = launch.Due - DateTime.Now;
                if (wait > TimeSpan.Zero)
                    Thread.Sleep(wait);
                ScheduledActionService.Launches.Remove(launch);
                if (ScheduledActionService.Find(launch.Name) is ScheduledTask scheduled)
                    RunAgent(scheduled);
            }
        }

        /// <summary>Creates the agent that the manifest names for the task and calls its OnInvoke, with an Application present as on the phone.</summary>
        static void RunAgent(ScheduledTask scheduled)
        {
            if (Application.Current == null)
                new Application();
            var entry = Manifest.Descendants().First(e => e.Name.LocalName == "BackgroundServiceAgent" && (string)e.Attribute("Name") == scheduled.Name);
            var agent = (ScheduledTaskAgent)Activator.CreateInstance(Assembly.Load((string)entry.Attribute("Source")).GetType((string)entry.Attribute("Type"), true));
            // The agent runs in the app's own process and shares its static state, such as
            // IsolatedStorageSettings.ApplicationSettings; on the phone, a background agent runs
            // in a process of its own.
            agent.Invoke(scheduled);
            Output.WriteLine($"agent {scheduled.Name} ran{(agent.Completed ? "" : ", did not call NotifyComplete")}");
        }
    }
}
