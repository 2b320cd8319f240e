/*
 * Holds one row of four text columns and a selection flag as plain settable properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFModernVerticalMenu.Pages
{
    public class DataItem
    {
        public string Column1 { get; set; }
        public string Column2 { get; set; }
        public string Column3 { get; set; }
        public string Column4 { get; set; }

        public bool IsSelected { get; set; }

    }
}
