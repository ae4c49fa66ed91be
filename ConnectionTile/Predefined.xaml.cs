/*
 * Lets the user pick a preset tile design and set its title and whether it shows a live on/off
 * state. The constructor fills per-category panels with Tile controls. Pivot changes reset the
 * title box to a default and enable the update checkbox only for cellular and WiFi. The title and
 * update choice are kept in static fields that Tile reads when pinning, so they reflect the latest
 * edit on this page rather than any one Tile.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Net.NetworkInformation;
using System.IO.IsolatedStorage;

namespace ConnectionTile
{
    public partial class PreDefined : PhoneApplicationPage
    {
        /// <summary>
        /// Static, so it keeps the last title across page instances; it stays null until the title
        /// box text first changes.
        /// </summary>
        public static string TileTitle;
        /// <summary>
        /// Read by Tile when pinning; true adds an On/Off state to the pinned title and an
        /// Update=true flag to its URI.
        /// </summary>
        public static bool Update = false;

        public PreDefined()
        {
            InitializeComponent();
            LoadTiles();
        }

        // Add all Tiles to their respective Wrappanels by Code (because we need their ID for later)
        public void LoadTiles()
        {
            // IDs are two digits whose tens digit marks the category, from 1 for airplane to 7 for
            // status. Tile finds an existing pin by matching "TileID=" plus this ID, so each ID
            // must be unique across all categories.
            wpnAirplane.Children.Add(new Tile(10, "Images/Airplane/Airplane1.png", ConnectionSettingsType.AirplaneMode));
            wpnAirplane.Children.Add(new Tile(11, "Images/Airplane/Airplane2.png", ConnectionSettingsType.AirplaneMode));
            wpnAirplane.Children.Add(new Tile(12, "Images/Airplane/Airplane3.png", ConnectionSettingsType.AirplaneMode));
            wpnAirplane.Children.Add(new Tile(13, "Images/Airplane/Airplane4.png", ConnectionSettingsType.AirplaneMode));

            wpnBluetooth.Children.Add(new Tile(20, "Images/Bluetooth/Bluetooth1.png", ConnectionSettingsType.Bluetooth));
            wpnBluetooth.Children.Add(new Tile(21, "Images/Bluetooth/Bluetooth2.png", ConnectionSettingsType.Bluetooth));
            wpnBluetooth.Children.Add(new Tile(22, "Images/Bluetooth/Bluetooth3.png", ConnectionSettingsType.Bluetooth));

            wpnCellular.Children.Add(new Tile(30, "Images/Cellular/Cellular3.png", ConnectionSettingsType.Cellular));
            wpnCellular.Children.Add(new Tile(31, "Images/Cellular/Cellular4.png", ConnectionSettingsType.Cellular));
            wpnCellular.Children.Add(new Tile(32, "Images/Cellular/Cellular2.png", ConnectionSettingsType.Cellular));
            wpnCellular.Children.Add(new Tile(33, "Images/Cellular/Cellular1.png", ConnectionSettingsType.Cellular));
            wpnCellular.Children.Add(new Tile(34, "Images/Cellular/Cellular5.png", ConnectionSettingsType.Cellular));
            wpnCellular.Children.Add(new Tile(35, "Images/Cellular/Cellular6.png", ConnectionSettingsType.Cellular));

            wpnWifi.Children.Add(new Tile(41, "Images/Wifi/Wifi1.png", ConnectionSettingsType.WiFi));
            wpnWifi.Children.Add(new Tile(42, "Images/Wifi/Wifi2.png", ConnectionSettingsType.WiFi));
            wpnWifi.Children.Add(new Tile(43, "Images/Wifi/Wifi3.png", ConnectionSettingsType.WiFi));
            wpnWifi.Children.Add(new Tile(44, "Images/Wifi/Wifi4.png", ConnectionSettingsType.WiFi));
            wpnWifi.Children.Add(new Tile(45, "Images/Wifi/Wifi5.png", ConnectionSettingsType.WiFi));
            wpnWifi.Children.Add(new Tile(46, "Images/Wifi/Wifi6.png", ConnectionSettingsType.WiFi));

            // These use the string constructor, so tapping opens a compose or share task instead
            // of a settings page; the string must match a case in Tile's tap handler.
            wpnSMS.Children.Add(new Tile(51, "Images/SMS/SMS1.png", "SMS"));
            wpnSMS.Children.Add(new Tile(52, "Images/SMS/SMS2.png", "SMS"));

            wpnEMail.Children.Add(new Tile(61, "Images/Mail/Mail1.png", "EMail"));
            wpnEMail.Children.Add(new Tile(62, "Images/Mail/Mail2.png", "EMail"));

            wpnStatus.Children.Add(new Tile(71, "Images/Share/Share.png", "Status"));
            wpnStatus.Children.Add(new Tile(72, "Images/Share/Facebook.png", "Status"));
            wpnStatus.Children.Add(new Tile(73, "Images/Share/Twitter.png", "Status"));
        }

        private void pivotType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Indexes assume the pivot items are declared in this order: airplane, Bluetooth,
            // cellular, WiFi, SMS, e-mail, share. Setting the text also fires
            // tbxTitle_TextChanged, which copies it into TileTitle.
            switch (pivotType.SelectedIndex)
            {
                case 0: // Airplane                   
                    tbxTitle.Text = ConnectionSettingsType.AirplaneMode.ToString();
                    cbUpdate.IsEnabled = false;
                    break;
                case 1: // Bluetooth
                    tbxTitle.Text = ConnectionSettingsType.Bluetooth.ToString();
                    cbUpdate.IsEnabled = false;
                    break;
                case 2: // Cellular
                    tbxTitle.Text = ConnectionSettingsType.Cellular.ToString();
                    // Tile computes an initial On/Off state only for cellular and WiFi, and only
                    // these pivots enable the update option.
                    cbUpdate.IsEnabled = true;
                    break;
                case 3: // Wifi
                    tbxTitle.Text = ConnectionSettingsType.WiFi.ToString();
                    cbUpdate.IsEnabled = true;
                    break;
                case 4: // SMS
                    tbxTitle.Text = "New Message";
                    cbUpdate.IsEnabled = false;
                    break;
                case 5: // E-Mail
                    tbxTitle.Text = "New E-Mail";
                    cbUpdate.IsEnabled = false;
                    break;
                case 6: // Share
                    tbxTitle.Text = "Share Status";
                    cbUpdate.IsEnabled = false;
                    break;
            }
            // Recomputed on every pivot change, so a box left checked on the WiFi pivot yields
            // false after moving to Bluetooth, and true again on return.
            Update = cbUpdate.IsEnabled && cbUpdate.IsChecked.Value;
        }

        private void tbxTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            TileTitle = tbxTitle.Text;
            CheckWarning();
        }

        private void CheckWarning()
        {
            // For example, a 13-character title with the box checked on the WiFi pivot shows the
            // warning, and the same title on the Bluetooth pivot hides it.
            if (cbUpdate.IsEnabled && cbUpdate.IsChecked.Value && tbxTitle.Text.Length >= 13)
                tbxWarning.Visibility = Visibility.Visible;
            else
                tbxWarning.Visibility = Visibility.Collapsed;
        }

        private void cbUpdate_Checked(object sender, RoutedEventArgs e)
        {
            // The warning is rechecked because it depends on the checkbox as well as the title
            // length.
            Update = true;
            CheckWarning();
        }

        private void cbUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            Update = false;
            CheckWarning();
        }
    }
}
