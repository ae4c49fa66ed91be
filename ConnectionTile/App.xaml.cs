/*
 * Sets up the app's root frame and offers two static helpers. One reports whether cellular data or
 * Wi-Fi is enabled, as "On" or "Off". The other paints an icon over a solid colour into a 173 by
 * 173 JPEG in isolated storage and returns an isostore URI to that file, for use as a Tile
 * background.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Net.NetworkInformation;

namespace ConnectionTile
{
    public partial class App : Application
    {
        /// <summary>
        /// The Icon that CreateTile previews and pins
        /// </summary>
        public static NewTileIcon SelectedIcon;

        /// <summary>
        /// The frame that the phone navigates
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            // Pages navigated in RootFrame are shown because the frame is made the application's
            // visual root.
            RootVisual = RootFrame;
        }

        /// <summary>
        /// "On" or "Off" for the ConnectionTypes Cellular and WiFi
        /// </summary>
        public static string GetConnectionState(string ConnectionType)
        {
            switch (ConnectionType)
            {
                case "Cellular":
                    return DeviceNetworkInformation.IsCellularDataEnabled ? "On" : "Off";
                case "WiFi":
                    return DeviceNetworkInformation.IsWiFiEnabled ? "On" : "Off";
            }
            // Any other type, including null, falls through to the empty string rather than "On"
            // or "Off".
            return "";
        }

        /// <summary>
        /// Draws the Icon over the Color into a Tile background in /Shared/ShellContent
        /// </summary>
        public static Uri CreateBackgroundImage(BitmapImage Icon, SolidColorBrush Color, string FileName)
        {
            Rectangle Background = new Rectangle();
            // 173 pixels square matches the WriteableBitmap and the saved JPEG, so both layers
            // fill the whole image.
            Background.Height = 173;
            Background.Width = 173;
            Background.Fill = Color;

            System.Windows.Controls.Image IconImage = new System.Windows.Controls.Image();
            IconImage.Height = 173;
            IconImage.Width = 173;


            IconImage.Source = Icon;

            WriteableBitmap wb = new WriteableBitmap(173, 173);
            // A TranslateTransform with no offsets renders each layer at the origin. The
            // background is rendered before the icon, so the icon's transparent parts show the
            // colour beneath.
            Transform tbg = new TranslateTransform();
            wb.Render(Background, tbg);
            wb.Render(IconImage, tbg);
            // Invalidate is called after Render so that the rendered pixels are in the bitmap
            // before it is saved.
            wb.Invalidate();

            // For example, FileName "3" gives "imgTile3.jpg". CreateFile replaces an earlier file
            // of the same name.
            String filename = "imgTile" + FileName + ".jpg";
            using (IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (IsolatedStorageFileStream imageStream = iso.CreateFile("/Shared/ShellContent/" + filename))
                {
                    // Arguments are the target width and height, orientation 0 and quality 100.
                    wb.SaveJpeg(imageStream, 173, 173, 0, 100);
                }
            }


            // The isostore URI names the same file that was just written, so a Tile can use it as
            // its background.
            return new Uri("isostore:/Shared/ShellContent/" + filename, UriKind.Absolute);
        }
    }
}
