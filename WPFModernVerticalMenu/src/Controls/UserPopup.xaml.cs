using System.Windows;
using System.Windows.Controls;

namespace WPFModernVerticalMenu.Controls
{
    /// <summary>
    /// Interaction logic for UserPopup.xaml
    /// </summary>
    public partial class UserPopup : UserControl
    {
        /// <summary>
        /// The layout and text come from UserPopup.xaml; this only loads it.
        /// </summary>
        public UserPopup()
        {
            InitializeComponent();
        }
    }
}
