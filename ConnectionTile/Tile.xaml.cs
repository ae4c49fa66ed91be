/*
 * A preset tile button that opens a phone settings page or a compose or share task when tapped,
 * and can pin itself to the start screen. Each instance is built either with a native
 * ConnectionSettingsType or with an action string, and TrueConnection records which constructor
 * ran. Pinning reads the title and update choice from PreDefined's static fields and encodes what
 * MainPage needs into the pinned tile's navigation URI.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using System.Linq;
using Microsoft.Phone.Controls;

namespace ConnectionTile
{
    public partial class Tile : UserControl
    {
        public bool TrueConnection; /// True if the Tile has a native ConnectionSettingsType
        public ConnectionSettingsType ConnectionType;
        /// <summary>
        /// Used both in the pinned URI and, for non-native tiles, to pick the task on tap; native
        /// tiles store the enum's name here.
        /// </summary>
        public string ConnectionTypeString;
        public BitmapImage Icon; /// For Caching purpose
        public string IconPath;
        public int TileId;

        public Tile(int TileId, string Path, ConnectionSettingsType ConnectionType)
        {
            InitializeComponent();
            this.TileId = TileId;
            this.ConnectionType = ConnectionType;
            this.ConnectionTypeString = ConnectionType.ToString();
            IconPath = Path;
            Icon = new BitmapImage(new Uri(Path, UriKind.Relative));
            TrueConnection = true;
            TileImage.Source = Icon;
        }

        public Tile(int TileId, string Path, string ConnectionType)
        {
            InitializeComponent();
            this.TileId = TileId;
            this.ConnectionTypeString = ConnectionType;
            IconPath = Path;
            Icon = new BitmapImage(new Uri(Path, UriKind.Relative));
            TrueConnection = false;
            TileImage.Source = Icon;
        }

        private void GestureListener_Tap(object sender, Microsoft.Phone.Controls.GestureEventArgs e)
        {
            if (TrueConnection) // Native Connection
            {
                ConnectionSettingsTask ConnectionTypeTask = new ConnectionSettingsTask { ConnectionSettingsType = ConnectionType };
                ConnectionTypeTask.Show();
            }
            else // Not Native Connection, we have to use special methods
            {
                // An action string with no matching case makes the tap do nothing.
                switch (ConnectionTypeString)
                {
                    case "SMS":
                        CreateNewSms();
                        break;
                    case "EMail":
                        CreateNewMail();
                        break;
                    case "Status":
                        ShareStatus();
                        break;
                    case "Link":
                        ShareLink();
                        break;
                }
            }
        }
        private void MenuPinToStart_Click(object sender, RoutedEventArgs e)
        {
            // The trailing ampersand stops IDs from matching by prefix, so ID 4 would not match a
            // pin whose URI holds "TileID=41&".
            ShellTile ShellTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=" + TileId.ToString() + "&"));
            if (ShellTile == null) // We don't want to create a tile, which already exists
            {
                StandardTileData MainTileData = new StandardTileData();
                MainTileData.Title = PreDefined.TileTitle;
                // State stays empty for types other than cellular and WiFi, which gives a title
                // ending in ": ".
                string Update = "false";
                string State = "";
                if (PreDefined.Update)
                {
                    Update = "true";
                    // Generate right initial state  
                    switch (ConnectionType)
                    {
                        case ConnectionSettingsType.Cellular:
                            if (Microsoft.Phone.Net.NetworkInformation.DeviceNetworkInformation.IsCellularDataEnabled)
                                State = "On";
                            else
                                State = "Off";
                            break;
                        case ConnectionSettingsType.WiFi:
                            if (Microsoft.Phone.Net.NetworkInformation.DeviceNetworkInformation.IsWiFiEnabled)
                                State = "On";
                            else
                                State = "Off";
                            break;
                    }
                    // With title "WiFi" and WiFi enabled this gives "WiFi: On".
                    MainTileData.Title = PreDefined.TileTitle + ": " + State;
                }
                MainTileData.BackgroundImage = new Uri(IconPath, UriKind.Relative);

                // MainPage depends on this segment order: its tile refresh takes the third
                // '&'-separated piece, drops its first six characters "Title=", and looks for
                // "&Update=true". For the icon "Images/Wifi/Wifi1.png" there is no ';', so IndexOf
                // returns -1 and Substring(0) keeps the whole path.
                ShellTile.Create(new Uri("/MainPage.xaml?ConnectionType=" + ConnectionTypeString + "&TileID=" + TileId.ToString() + "&Title="
                + PreDefined.TileTitle + "&PrePath=/ConnectionTile;" +
                "&IconPath=" + IconPath.Substring(IconPath.IndexOf(';') + 1) + "&Update=" + Update, UriKind.Relative), MainTileData);
            }
        }

        /// <summary>
        /// Each of these only creates and shows a launcher task; unlike MainPage's versions they do
        /// not change any query string.
        /// </summary>
        private void CreateNewSms()
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.Show();
        }

        private void CreateNewMail()
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.Show();
        }

        private void ShareStatus()
        {
            ShareStatusTask shareStatusTask = new ShareStatusTask();
            shareStatusTask.Show();
        }

        private void ShareLink()
        {
            ShareLinkTask shareLinkTask = new ShareLinkTask();
            shareLinkTask.Show();
        }
    }
}
