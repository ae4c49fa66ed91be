/*
 * A phone page that only loads its layout from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace ConnectionTile
{
    public partial class AddTile : PhoneApplicationPage
    {
        public AddTile()
        {
            InitializeComponent();
        }
    }
}
