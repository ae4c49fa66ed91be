using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Scheduler;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;

namespace ConnectionTile
{
    public partial class MainPage : PhoneApplicationPage
    {
        public IsolatedStorageSettings IsoSettings = IsolatedStorageSettings.ApplicationSettings;
        public string ConnectionTypeString;
        public string Update;

        // Constructor
        public MainPage()
        {
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            if (NavigationContext.QueryString.ContainsKey("ConnectionType"))
            {
                // The query string drives this page: a tile's type is handled once, then replaced
                // with "GoBack" or "GoBackAndUpdate" for the next arrival on this page.
                ConnectionTypeString = NavigationContext.QueryString["ConnectionType"];
                // GoBack is the fallback, so we have to check if the parameter is set to another value
                ConnectionSettingsTask Task = new ConnectionSettingsTask();
                switch (ConnectionTypeString)
                {
                    case "AirplaneMode":
                        Task.ConnectionSettingsType = ConnectionSettingsType.AirplaneMode;
                        break;
                    case "Bluetooth":
                        Task.ConnectionSettingsType = ConnectionSettingsType.Bluetooth;
                        break;
                    case "Cellular":
                        Task.ConnectionSettingsType = ConnectionSettingsType.Cellular;
                        break;
                    case "WiFi":
                        Task.ConnectionSettingsType = ConnectionSettingsType.WiFi;
                        break;
                    case "SMS":
                        CreateNewSms();
                        return;
                    case "EMail":
                        CreateNewMail();
                        return;
                    case "Status":
                        ShareStatus();
                        return;
                    case "Link":
                        ShareLink();
                        return;
                    case "GoBackAndUpdate":
                        // The App was closed while in ConnectionSettings, but we have to update the Tile and GoBack at the end
                        UpdateTile();
                        NavigationService.GoBack();
                        return;
                    case "GoBack":
                        NavigationService.GoBack();
                        return;
                }

                // Important! This prevents going to ConnectionSettings, if the user wants to navigate back
                NavigationContext.QueryString["ConnectionType"] = "GoBack";

                // Convert.ToBoolean accepts only "true"/"false" in any case and throws
                // FormatException for other text. WhatUpdate keeps the type that UpdateTile needs
                // after ConnectionType has been overwritten.
                if (NavigationContext.QueryString.ContainsKey("Update") && Convert.ToBoolean(NavigationContext.QueryString["Update"]))
                {
                    NavigationContext.QueryString["WhatUpdate"] = ConnectionTypeString;
                    NavigationContext.QueryString["ConnectionType"] = "GoBackAndUpdate";
                }                
                // There is no return after Show, so the code below still runs for the settings
                // types.
                Task.Show();
            }
            // InitializeComponent is called here rather than in the constructor, so it runs on
            // every arrival that falls through the switch.
            InitializeComponent();
            if (IsoSettings.Contains("FirstStart"))
            {
                if ((bool)IsoSettings["FirstStart"])
                {
                    // The periodic agent is started only on the first start, or while FirstStart
                    // is still true; after that the flag stays false.
                    Settings.StartPeriodicAgent();
                    IsoSettings["FirstStart"] = false;
                }
            }
            else
            {
                // No Setting. Should only happen after installation
                Settings.StartPeriodicAgent();
                IsoSettings["FirstStart"] = false;
            }
            // Set the Text of the menuitems without hardcoding it
            // Don't know why, but that has to be done here and can't be done in the .xaml
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[0]).Text = AppResources.appbarUnpin;
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[1]).Text = AppResources.appBarSettings;
            ((ApplicationBarMenuItem)ApplicationBar.MenuItems[2]).Text = AppResources.appBarAbout;
            // Enable the AppBar
            ApplicationBar.IsVisible = true;
        }

        /// <summary>
        /// Syntax sugar :) Method to assist in creating a new SMS
        /// </summary>
        private void CreateNewSms()
        {
            // Before we create a new SMS, we have to reset the parameter to not accidently create a new SMS again
            NavigationContext.QueryString["ConnectionType"] = "GoBack";
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.Show();
        }

        /// <summary>
        /// Syntax sugar :) Method to assist in creating a new E-Mail
        /// </summary>
        private void CreateNewMail()
        {
            NavigationContext.QueryString["ConnectionType"] = "GoBack";
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.Show();
        }

        /// <summary>
        /// Syntax sugar :) Method to assist in sharing a status update
        /// </summary>
        private void ShareStatus()
        {
            NavigationContext.QueryString["ConnectionType"] = "GoBack";
            ShareStatusTask shareStatusTask = new ShareStatusTask();
            shareStatusTask.Show();
        }

        /// <summary>
        /// Syntax sugar :) Method to assist in sharing a link through the LinkShareTask
        /// </summary>
        private void ShareLink()
        {
            NavigationContext.QueryString["ConnectionType"] = "GoBack";
            ShareLinkTask shareLinkTask = new ShareLinkTask();
            shareLinkTask.Show();
        }

        /// <summary>
        /// Update Tile after ConnectionSettings-Task
        /// </summary>
        private void UpdateTile()
        {
            // We only need to update Tiles, which are updateable, but we don't know which one it is, the MainPage-Tiles which called the ConnectionSettingsTask can be different
            foreach (ShellTile ShellTile in ShellTile.ActiveTiles)
            {
                // Every pinned tile of that type with &Update=true is refreshed, not only the one
                // that was tapped.
                if (ShellTile.NavigationUri.ToString().Contains("ConnectionType=" + NavigationContext.QueryString["WhatUpdate"]) && ShellTile.NavigationUri.ToString().Contains("&Update=true"))
                {
                    // For a URI built by CreateTile.PinToStart,
                    // "...?ConnectionType=WiFi&TileID=123&Title=Wi-Fi&PrePath=..." gives part [2]
                    // "Title=Wi-Fi", and Substring(6) gives "Wi-Fi".
                    string Title = ShellTile.NavigationUri.ToString().Split('&')[2].Substring(6);
                    string State = App.GetConnectionState(NavigationContext.QueryString["WhatUpdate"]);
                    if (Title.Length >= 1)
                        Title += ": ";
                    StandardTileData NewTileData = new StandardTileData { Title = Title + State };
                    ShellTile.Update(NewTileData);
                }
            }
        }

        private void ApplicationBarMenuItem_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri(string.Format("/About.xaml"), UriKind.Relative));
        }

        private void stackPanel_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            AnimationCreate.Begin();
            NavigationService.Navigate(new Uri(string.Format("/CreateTile.xaml"), UriKind.Relative));
        }
        private void StackPanel_Tap_1(object sender, System.Windows.Input.GestureEventArgs e)
        {
            AnimationSelect.Begin();
            NavigationService.Navigate(new Uri(string.Format("/PreDefined.xaml"), UriKind.Relative));
        }

        private void UnpinAllTiles()
        {
            foreach (ShellTile ShellTile in ShellTile.ActiveTiles)
            {
                try
                {
                    ShellTile.Delete();
                }
                catch (Exception)
                {
                    // The main tile can't be deleted, we just ignore it
                }
            }
        }

        private void appBarUnpin_Click(object sender, EventArgs e)
        {
            MessageBoxResult m = MessageBox.Show(AppResources.messageUnpin, AppResources.messageUnpinHeader, MessageBoxButton.OKCancel);
            if (m == MessageBoxResult.OK)
                UnpinAllTiles();
        }

        private void ApplicationBarMenuItem_Click_1(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri(string.Format("/Settings.xaml"), UriKind.Relative));
        }
        private void ApplicationBarMenuItem_Click_2(object sender, EventArgs e)
        {
            MessageBox.Show("Background Task started!");
            // This runs the scheduled action registered under this name after about 1.5 s. The
            // name must match the one the agent was added with.
            ScheduledActionService.LaunchForTest("TileUpdaterTask", TimeSpan.FromMilliseconds(1500));
        }
    }
}
