/*
 * Code-behind for the Info page; construction only loads its XAML-defined content.
 */
namespace WPFModernVerticalMenu.Pages;

public partial class Info
{
    #region Methods

    #region Constructor

    public Info()
    {
        // Builds the elements declared in the page's XAML markup.
        InitializeComponent();
    }

    #endregion

    #endregion
}
