/*
 * Lets the user design and pin a Start tile for a connection setting or for a messaging or sharing
 * action. Radio handlers set the ConnectionType string and a default title, and decide whether the
 * live state option is available. The icon panel and color picker feed App.SelectedIcon and the
 * chosen color, which the App class shares. UpdatePreview and CheckWarning keep the preview text
 * and the length warning in step with the title box and checkbox, and PinToStart builds the tile
 * and creates it with a navigation URI that carries the type, a random ID, the title, the icon
 * path and the update flag to MainPage.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace ConnectionTile
{
    public partial class CreateTile : PhoneApplicationPage
    {
        /// <summary>
        /// Tracks whether the color picker is open and is toggled on each tap by ListPicker_Tap; it
        /// starts true so the first tap opens the picker.
        /// </summary>
        public bool isListPickerClosed = true;
        /// <summary>
        /// Holds either an enum name such as "Cellular" or "WiFi" or a plain word such as "SMS";
        /// PinToStart compares it against those strings and sends it to MainPage in the tile URI.
        /// </summary>
        public string ConnectionType;

        public CreateTile()
        {
            InitializeComponent();

            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).Text = AppResources.appBarCreateTile;
            (ApplicationBar.Buttons[1] as ApplicationBarIconButton).Text = AppResources.appBarUploadIcon;


            // Airplane mode stays the type until a radio handler changes it.
            ConnectionType = ConnectionSettingsType.AirplaneMode.ToString();

            //Create ColorList
            List<TileColor> ListPickerList = new List<TileColor>();

            //Add Accent Color
            ListPickerList.Add(new TileColor { Name = AppResources.accentColor, ColorCode = ((Color)Application.Current.Resources["PhoneAccentColor"]).ToString() });
            // Fixed colors follow the accent entry, which must stay at index 0 because PinToStart
            // treats that index specially; each ColorCode is an "#AARRGGBB" string parsed by
            // GetColorFromHexa.
            ListPickerList.Add(new TileColor { Name = AppResources.blue, ColorCode = "#FF1BA1E2" });
            ListPickerList.Add(new TileColor { Name = AppResources.brown, ColorCode = "#FFA05000" });
            ListPickerList.Add(new TileColor { Name = AppResources.green, ColorCode = "#FF339933" });
            ListPickerList.Add(new TileColor { Name = AppResources.lime, ColorCode = "#FFA2C139" });
            ListPickerList.Add(new TileColor { Name = AppResources.magenta, ColorCode = "#FFD80073" });
            ListPickerList.Add(new TileColor { Name = AppResources.mango, ColorCode = "#FFF09609" });
            ListPickerList.Add(new TileColor { Name = AppResources.pink, ColorCode = "#FFE671B8" });
            ListPickerList.Add(new TileColor { Name = AppResources.purple, ColorCode = "#FFA200FF" });
            ListPickerList.Add(new TileColor { Name = AppResources.red, ColorCode = "#FFE51400" });
            ListPickerList.Add(new TileColor { Name = AppResources.teal, ColorCode = "#FF00ABA9" });

            //Bind Items Sources
            lpkColors.ItemsSource = ListPickerList;


            //Create Icons

            //Airplane
            wpnIcons.Children.Add(new NewTileIcon("Images/Airplane/Airplane1.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Airplane/Airplane2.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Airplane/Airplane3.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Airplane/Airplane4.png"));

            //Bluetooth
            wpnIcons.Children.Add(new NewTileIcon("Images/Bluetooth/Bluetooth1.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Bluetooth/Bluetooth2.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Bluetooth/Bluetooth3.png"));

            //Cellular
            wpnIcons.Children.Add(new NewTileIcon("Images/Cellular/Cellular1.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Cellular/Cellular2.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Cellular/Cellular4.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Cellular/Cellular5.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Cellular/Cellular6.png"));

            //WiFi
            wpnIcons.Children.Add(new NewTileIcon("Images/Wifi/Wifi1.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Wifi/Wifi2.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Wifi/Wifi3.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Wifi/Wifi4.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Wifi/Wifi5.png"));

            //Mail
            wpnIcons.Children.Add(new NewTileIcon("Images/Mail/Mail1.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Mail/Mail2.png"));

            //SMS
            wpnIcons.Children.Add(new NewTileIcon("Images/SMS/SMS1.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/SMS/SMS2.png"));

            //Share
            wpnIcons.Children.Add(new NewTileIcon("Images/Share/Share.png"));
            wpnIcons.Children.Add(new NewTileIcon("Images/Share/Facebook.png"));
            // The first child added above, not this last one, becomes the highlighted default and
            // App.SelectedIcon.
            wpnIcons.Children.Add(new NewTileIcon("Images/Share/Twitter.png"));


            //Highlight First Icon
            (wpnIcons.Children.First() as NewTileIcon).Highlight();

            //Set Selected StandardIcon
            App.SelectedIcon = wpnIcons.Children.First() as NewTileIcon;
        }

        #region Pivot

        //Check for Preview Update
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the preview on every pivot change, so it reflects the current icon, title
            // and options.
            UpdatePreview();
        }

        public void UpdatePreview()
        {
            
                // The image always follows App.SelectedIcon; the text is rebuilt only when the
                // live state option is both enabled and checked, and otherwise keeps what the
                // title handlers wrote.
                imgPreview.Source = App.SelectedIcon.Icon;
            if (cbUpdate.IsChecked.Value && cbUpdate.IsEnabled)
            {
                String TilePreviewText = tbxTitle.Text;
                // The separator is added only for a nonempty title, so "Wi-Fi" gives "Wi-Fi: "
                // followed by the state from App.GetConnectionState, while an empty title gives
                // the state alone.
                if(TilePreviewText.Length >= 1)
                    TilePreviewText += ": ";
                tbxPreview.Text = TilePreviewText + App.GetConnectionState(ConnectionType);
            }
            
        }

        private void tbxTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Typing resets the preview to the bare title without the state suffix; UpdatePreview
            // adds the suffix again on the next pivot change.
            tbxPreview.Text = tbxTitle.Text;
            CheckWarning();
        }

        private void CheckWarning()
        {
            // The warning shows only when the live state option is enabled and checked and the
            // preview has 13 or more characters; every other path collapses it, so a preview of
            // "Cellular" (8 characters) hides it.
            if (cbUpdate.IsEnabled)
            {
                if (cbUpdate.IsChecked.Value == true)
                {
                    if (tbxPreview.Text.Length >= 13)
                    {
                        tbxWarning.Visibility = System.Windows.Visibility.Visible;
                        return;
                    }
                }
                   
                //Not
                tbxWarning.Visibility = System.Windows.Visibility.Collapsed;
                
                return;
                    
            }

            tbxWarning.Visibility = System.Windows.Visibility.Collapsed;

        }

        private void MenuPinToStart_Click(object sender, RoutedEventArgs e)
        {
           PinToStart();
        }
        #endregion

        #region Create Tile
        /// <summary>
        /// Collects the icon, color, title and live state option into StandardTileData and pins it;
        /// both the menu item and the pin button call it.
        /// </summary>
        private void PinToStart()
        {
            StandardTileData NewTileData = new StandardTileData();

            // Package icons use the picked color: index 0, the accent entry, uses the icon URI as
            // it is, while any other color passes the icon, that color and a string of the current
            // tick count to App.CreateBackgroundImage. Uploaded photos always go through
            // CreateBackgroundImage with the phone accent brush, whatever color is picked.
            if (!App.SelectedIcon.IsoStore)
            {
                if (lpkColors.SelectedIndex != 0)
                    NewTileData.BackgroundImage = App.CreateBackgroundImage(App.SelectedIcon.Icon, GetColorFromHexa((lpkColors.SelectedItem as TileColor).ColorCode), DateTime.Now.Ticks.ToString());
                else
                    NewTileData.BackgroundImage = App.SelectedIcon.Uri;
            }
            else
            {
                NewTileData.BackgroundImage = App.CreateBackgroundImage(App.SelectedIcon.Icon, Resources["PhoneAccentBrush"] as SolidColorBrush, DateTime.Now.Ticks.ToString());
            }
            
            //Titlename 
            NewTileData.Title = tbxTitle.Text;
            // Kept apart because NewTileData.Title is replaced below when the state is appended.
            String tileName = tbxTitle.Text;

            //Query Selected Connection

            String connectionState = "";
            // Sent as text in the tile URI, so it stays "false" unless the option is both enabled
            // and checked.
            String updateTile = "false";

            if (cbUpdate.IsEnabled == true)
            {
                if (cbUpdate.IsChecked == true)
                {
                    updateTile = "true";

                    // Only Cellular and WiFi produce a state, matching the two radio handlers that
                    // enable the checkbox; any other type leaves connectionState empty. The state
                    // is read from DeviceNetworkInformation at pin time, so Wi-Fi switched on
                    // gives the title "Wi-Fi: On".
                    switch (ConnectionType)
                    {
                        case "Cellular":
                            if (DeviceNetworkInformation.IsCellularDataEnabled)
                                connectionState = "On";
                            else
                                connectionState = "Off";
                            break;
                        case "WiFi":
                            if (DeviceNetworkInformation.IsWiFiEnabled)
                                connectionState = "On";
                            else
                                connectionState = "Off";
                            break;
                    }


                    if (tbxTitle.Text.Length >= 1)
                        tileName += ": ";

                    NewTileData.Title = tileName+connectionState;

                }
            }

            

            try
            {
                Random RandomTileIDCreater = new Random();
                // Random.Next excludes its upper bound, so the ID falls in 0 to 99999.
                int RandomTileID = RandomTileIDCreater.Next(0, 100000);
                // Only the part after the first semicolon of the icon URI is sent as IconPath;
                // with no semicolon IndexOf returns -1 and the whole string is sent. PrePath
                // carries a fixed prefix alongside it.
                String IconPath = App.SelectedIcon.Icon.UriSource.ToString();
                ShellTile.Create(new Uri("/MainPage.xaml?ConnectionType=" + ConnectionType + "&TileID=" + RandomTileID.ToString() + "&Title=" + tbxTitle.Text + "&PrePath=/ConnectionTile;&IconPath=" + IconPath.Substring(IconPath.IndexOf(';') + 1) + "&Update=" + updateTile, UriKind.Relative), NewTileData);
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException from ShellTile.Create is reported as too many tiles
                // of this kind, and no tile is pinned.
                MessageBox.Show("Please unpin a Tile of this kind before you pin a new one!", "Too many tiles", MessageBoxButton.OK);
            }
        }
        #endregion

        #region ButtomSetups

        #region Global

        private void Border_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {

        }

        private void appbarCreate_Click(object sender, EventArgs e)
        {
            // Moves the pivot to its second item.
            pivotMain.SelectedIndex = 1;
        }

        PhotoChooserTask IconSelector;

        private void appbarUpload_Click(object sender, EventArgs e)
        {
            // A new chooser is created and subscribed on each tap, and the field keeps it
            // referenced until Completed runs.
            IconSelector = new PhotoChooserTask();
            IconSelector.Completed += new EventHandler<PhotoResult>(IconSelector_Completed);
            IconSelector.Show();
        }

        void IconSelector_Completed(object sender, PhotoResult e)
        {
            try
            {
                // new Uri throws ArgumentNullException when no file name came back; it is caught
                // below to show the warning.
                NewTileIcon newTileIcon = new NewTileIcon(new Uri(e.OriginalFileName));
                newTileIcon.IsoStore = true;
                // The new icon is highlighted before the previous selection loses its mark and is
                // replaced; IsoStore makes PinToStart composite it on the accent brush.
                newTileIcon.Highlight();
                App.SelectedIcon.UnHighlight();
                App.SelectedIcon = newTileIcon;
                wpnIcons.Children.Add(newTileIcon);
            }
            catch (ArgumentNullException)
            {
                MessageBox.Show(AppResources.WarningPC, AppResources.WarningPCHead, MessageBoxButton.OK);
                return;
            }
        }
        #endregion

        #region Radio
        private void rbAirplane_Checked(object sender, RoutedEventArgs e)
        {
            // ConnectionType is set before the try, so it holds even when a control reference is
            // null and the handler returns early.
            ConnectionType = ConnectionSettingsType.AirplaneMode.ToString();
            try
            {
                tbxTitle.Text = "Airplane Mode";
                cbUpdate.IsEnabled = false;
            }
            catch (NullReferenceException) { return; }
           

        }

        private void rbBluetooth_Checked(object sender, RoutedEventArgs e)
        {
            tbxTitle.Text = "Bluetooth";
            ConnectionType = ConnectionSettingsType.Bluetooth.ToString();
            cbUpdate.IsEnabled = false;
        }

        private void rbCellular_Checked(object sender, RoutedEventArgs e)
        {
            tbxTitle.Text = "Cellular";
            ConnectionType = ConnectionSettingsType.Cellular.ToString();
            // Live state is offered only for Cellular and Wi-Fi, the two types PinToStart can read
            // a state for; every other radio disables it.
            cbUpdate.IsEnabled = true;
        }

        private void rbWifi_Checked(object sender, RoutedEventArgs e)
        {
            tbxTitle.Text = "Wi-Fi";
            // The title "Wi-Fi" differs from the type string "WiFi", which is the value PinToStart
            // matches.
            ConnectionType = ConnectionSettingsType.WiFi.ToString();
            cbUpdate.IsEnabled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Shows the name of the current network interface type in a message box.
            MessageBox.Show(NetworkInterface.NetworkInterfaceType.ToString());
        }
        #endregion

        #region Update Options

        private void cbUpdate_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the box can bring the warning back for a long preview.
            CheckWarning();
        }

        private void cbUpdate_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking hides the warning and strips any state suffix by resetting the preview to
            // the title.
            CheckWarning();
            tbxPreview.Text = tbxTitle.Text;
        }

        private void tbxWarning_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Tapping the warning jumps to the same pivot item as the create button.
            pivotMain.SelectedIndex = 1;
        }
        #endregion

        #region Pin
        private void PinButton_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // Starts the pin animation and pins at once, without waiting for the animation to
            // finish.
            Animation_Pin.Begin();
            PinToStart();
        }
        #endregion

        #endregion

        #region Miscellaneous
        private void rbSMS_Checked(object sender, RoutedEventArgs e)
        {
            // These types are plain strings rather than enum names; they never match the Cellular
            // or WiFi cases, so their tiles carry no state.
            ConnectionType = "SMS";
            tbxTitle.Text = "New Message";
            cbUpdate.IsEnabled = false;
        }

        private void rbEMail_Checked(object sender, RoutedEventArgs e)
        {
            ConnectionType = "EMail";
            tbxTitle.Text = "New E-Mail";
            cbUpdate.IsEnabled = false;
        }

        private void rbStatus_Checked(object sender, RoutedEventArgs e)
        {
            tbxTitle.Text = "Share Status";
            ConnectionType = "Status";
            cbUpdate.IsEnabled = false;
        }

        private void rbLink_Checked(object sender, RoutedEventArgs e)
        {
            tbxTitle.Text = "Share Link";
            ConnectionType = "Link";
            cbUpdate.IsEnabled = false;
        }


        private void RoundButton_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the title fires tbxTitle_TextChanged, which empties the preview and
            // rechecks the warning.
            tbxTitle.Text = "";
        }

        private void ListPicker_Tap(object sender, System.Windows.Input.GestureEventArgs e)
        {
            ListPicker listPicker = sender as ListPicker;

            // The flag alternates on each tap: a tap that finds the picker closed opens it, but
            // only in Normal mode, while a tap that finds it open only resets the flag.
            if (isListPickerClosed)
            {
                if (listPicker.ListPickerMode == ListPickerMode.Normal)
                    listPicker.Open();

                isListPickerClosed = false;
            }
            else
                isListPickerClosed = true;

        }

        #region ColorPicker

        private void lpkColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sample border shows the picked color; SelectedItem is cast to TileColor, so the
            // list may hold only TileColor items.
            border.Background = GetColorFromHexa((lpkColors.SelectedItem as TileColor).ColorCode);
        }

        public static SolidColorBrush GetColorFromHexa(string hexaColor)
        {
            // Reads "#AARRGGBB" as two-digit hex pairs after the "#", so "#FF1BA1E2" gives alpha
            // 255, red 27, green 161 and blue 226; a string shorter than nine characters makes
            // Substring throw.
            return new SolidColorBrush(Color.FromArgb(
                Convert.ToByte(hexaColor.Substring(1, 2), 16),
                Convert.ToByte(hexaColor.Substring(3, 2), 16),
                Convert.ToByte(hexaColor.Substring(5, 2), 16),
                Convert.ToByte(hexaColor.Substring(7, 2), 16)));
        }
        #endregion
        #endregion
    }
}
