/*
 * A selectable icon image that can be built from a relative path, a URI or a ready bitmap. Tapping
 * it removes the highlight from the icon held in App.SelectedIcon, puts the accent background on
 * itself and records itself there, so the highlight follows the last tapped icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace ConnectionTile
{
    public partial class NewTileIcon : UserControl
    {
        public BitmapImage Icon;
        public Uri Uri;
        public bool IsoStore; /// True if the Icon is a picture of the user's

        public NewTileIcon()
        {
            InitializeComponent();
        }

        public NewTileIcon(string Path) : this(new Uri(Path, UriKind.Relative))
        {
        }

        public NewTileIcon(Uri Uri)
        {
            InitializeComponent();
            this.Uri = Uri;
            Icon = new BitmapImage(Uri);
            IconImage.Source = Icon;
        }

        public NewTileIcon(BitmapImage bitmap)
        {
            InitializeComponent();
            // Built from a bitmap, the control leaves Uri unset.
            Icon = bitmap;
            IconImage.Source = bitmap;
        }

        private void LayoutRoot_Tap(object sender, GestureEventArgs e)
        {
            // App.SelectedIcon must already hold an icon before any tap, since it is unhighlighted
            // without a null check.
            App.SelectedIcon.UnHighlight();
            Highlight();
            App.SelectedIcon = this;
        }

        /// <summary>
        ///  Method to highlight _this_ Icon with the PhoneAccentBrush
        /// </summary>
        public void Highlight()
        {
            LayoutRoot.Background = Application.Current.Resources["PhoneAccentBrush"] as SolidColorBrush;
        }
        
        /// <summary>
        /// Method to unhighlight _this_ Icon
        /// </summary>
        public void UnHighlight()
        {
            LayoutRoot.Background = null;
        }
    }
}
