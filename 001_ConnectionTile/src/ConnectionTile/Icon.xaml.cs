using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace ConnectionTile
{
    public partial class Icon : UserControl
    {
        public BitmapImage Image;

        public Icon()
        {
            InitializeComponent();
        }

        public Icon(BitmapImage bitmap)
        {
            InitializeComponent();
            Image = bitmap;
            IconImage.Source = bitmap;
            BitmapImage bi = new BitmapImage();
            bi.UriSource = new Uri("/ConnectionTile;component/Images/Wifi/Wifi1.png", UriKind.Relative);
            IconImage.Source = bi;
        }

        private void LayoutRoot_Tap(object sender, GestureEventArgs e)
        {
            App.SelectedIcon.UnHighlight();
            Highlight();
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
