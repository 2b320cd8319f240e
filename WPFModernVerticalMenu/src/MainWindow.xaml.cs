using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WPFModernVerticalMenu.Pages;

namespace WPFModernVerticalMenu
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One instance of each of these three pages is kept for the window's lifetime, so their
        /// state survives menu switches. Home, settings and info are loaded from their URIs instead
        /// and come back fresh each time.
        /// </summary>
        private Pages.Export exportPage;
        private Pages.Panorama panoramaPage;
        private Pages.Print printPage;

        private bool isDragging = false;
        private Point offset;

        public MainWindow()
        {
            InitializeComponent();

            // These must exist before the page is chosen below, because NavigateToSelectedPage
            // compares the frame content against them.
            exportPage = new Pages.Export();
            panoramaPage = new Pages.Panorama();
            printPage = new Pages.Print();


            // Set the default frame content to the Export page
            fContainer.Content = exportPage;

            // Load the last selected index when initializing the window
            LoadLastSelectedIndex();

            // Setting IsChecked here already raises the Checked or Unchecked handlers wired in
            // XAML, which write the same value back and save it.
            toggleMessageOnClose.IsChecked = Properties.Settings.Default.ShowMessageOnClose;
            togglePrintDialog.IsChecked = Properties.Settings.Default.PrintDialog;

            toggleMessageOnClose.Checked += ToggleMessageOnClose_Checked;
            toggleMessageOnClose.Unchecked += ToggleMessageOnClose_Unchecked;

            // Sets ComboBox Settings into last window session before close
            cmbExistingPrint.SelectedIndex = Properties.Settings.Default.IndexExiting;
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            settingsPopup.IsOpen = true; // Open Settings Popup
        }
      

        private void cmbExistingPrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Properties.Settings.Default.IndexExiting = cmbExistingPrint.SelectedIndex;
            Properties.Settings.Default.Save();
        }

        private void TogglePrintDialog_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.PrintDialog = true;
            Properties.Settings.Default.Save();
        }

        private void TogglePrintDialog_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.PrintDialog = false;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The saved start page is applied only when IsAutoChecked is false. Otherwise the frame
        /// keeps the Export page set in the constructor and the combo stays unselected.
        /// </summary>
        private void LoadLastSelectedIndex()
        {
            // Retrieve the index from settings and apply it before frame load
            if (!Properties.Settings.Default.IsAutoChecked)
            {
                int lastIndex = Properties.Settings.Default.LastSelectedIndex;
                // The valid range is 0 to 3, one per ComboBoxItem (Home, Print, HotFolder,
                // Panorama).
                if (lastIndex >= 0 && lastIndex < cmbDefaultHomeScreen.Items.Count)
                {
                    // This assignment already raises cmbDefaultHomeScreen_SelectionChanged, so
                    // navigation happens there as well as on the next line, and the index is saved
                    // again.
                    cmbDefaultHomeScreen.SelectedIndex = lastIndex;
                    NavigateToSelectedPage();
                }
                else
                {
                    // Going from no selection to 0 raises SelectionChanged, which saves 0 and
                    // opens Home.
                    cmbDefaultHomeScreen.SelectedIndex = 0; // default safe index
                }
            }
        }
        /// <summary>
        /// This also runs when LoadLastSelectedIndex sets the index during startup, not only on
        /// user choice.
        /// </summary>
        private void cmbDefaultHomeScreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Save the selection
            Properties.Settings.Default.LastSelectedIndex = cmbDefaultHomeScreen.SelectedIndex;
            Properties.Settings.Default.Save();

            NavigateToSelectedPage();
        }

        private void NavigateToSelectedPage()
        {
            if (cmbDefaultHomeScreen.SelectedItem is ComboBoxItem selectedItem)
            {
                // The cases must match the ComboBoxItem Content strings exactly. Any other text
                // leaves the frame unchanged.
                string pageName = selectedItem.Content.ToString();

                switch (pageName)
                {
                    case "Home":
                        fContainer.Navigate(new Uri("Pages/Home.xaml", UriKind.Relative));
                        break;
                    case "Print":
                        // The reference check avoids reassigning the page already shown.
                        if (fContainer.Content != printPage)
                            fContainer.Content = printPage; 
                        break;
                    case "HotFolder":
                        if (fContainer.Content != exportPage)
                            fContainer.Content = exportPage; // Set to Export page if not already set
                        break;
                    case "Panorama":
                        if (fContainer.Content != panoramaPage)
                            fContainer.Content = panoramaPage;
                        break;
                }
            }
           
        }

        private void BG_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unchecking Tg_Btn runs the HideStackPanel storyboard, so any click on the background
            // collapses the menu.
            Tg_Btn.IsChecked = false;
        }

        #region Toggle Buttons Pop-up
        // Event handler for mouse enter event of the button
        private void btnHome_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover label only appears while Tg_Btn is unchecked. A null IsChecked also shows
            // nothing.
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnHome;
                Popup.Placement = PlacementMode.Right;
                Popup.IsOpen = true; // Open the Popup when hovering over the button
                Header.PopupText.Text = "Home";
                Header.PopupText.FontSize = 16;
                Header.PopupText.FontWeight = FontWeights.Bold;
            }
        }

        // Event handler for mouse leave event of the button
        private void btnHome_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false; // Close the Popup when the mouse pointer leaves the button
        }

        private void btnPrint_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnPrint;
                Popup.Placement = PlacementMode.Right;
                Popup.IsOpen = true; // Open the Popup when hovering over the button
                Header.PopupText.Text = "Print";
                Header.PopupText.FontSize = 16;
                Header.PopupText.FontWeight = FontWeights.Bold;
            }
        }

        // Event handler for mouse leave event of the button
        private void btnPrint_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false; // Close the Popup when the mouse pointer leaves the button
        }

        private void btnExport_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnExport;
                Popup.Placement = PlacementMode.Right;
                Popup.IsOpen = true; // Open the Popup when hovering over the button
                Header.PopupText.Text = "HotFolder";
                Header.PopupText.FontSize = 16;
                Header.PopupText.FontWeight = FontWeights.Bold;
            }
        }

        // Event handler for mouse leave event of the button
        private void btnExport_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false; // Close the Popup when the mouse pointer leaves the button
        }

        private void btnSettings1_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnSettings1;
                Popup.Placement = PlacementMode.Right;
                Popup.IsOpen = true; // Open the Popup when hovering over the button
                Header.PopupText.Text = "Settings";
                Header.PopupText.FontSize = 16;
                Header.PopupText.FontWeight = FontWeights.Bold;
            }
        }

        // Event handler for mouse leave event of the button
        private void btnSettings1_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false; // Close the Popup when the mouse pointer leaves the button
        }

        private void btnPanorama_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Tg_Btn.IsChecked == false)
            {
                Popup.PlacementTarget = btnPanorama;
                Popup.Placement = PlacementMode.Right;
                Popup.IsOpen = true; // Open the Popup when hovering over the button
                Header.PopupText.Text = "Panorama Print";
                Header.PopupText.FontSize = 16;
                Header.PopupText.FontWeight = FontWeights.Bold;
            }
        }

        // Event handler for mouse leave event of the button
        private void btnPanorama_MouseLeave(object sender, MouseEventArgs e)
        {
            Popup.Visibility = Visibility.Hidden;
            Popup.IsOpen = false; // Close the Popup when the mouse pointer leaves the button
        }
        #endregion

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                isDragging = true;
                // The grab point is stored in window coordinates. For example, grabbing at (100,
                // 20) and moving the cursor to screen (600, 300) puts the window at Left 500, Top
                // 280, keeping that point under the cursor.
                offset = e.GetPosition(this);
                // Capturing the mouse keeps MouseMove and the button-up arriving even when the
                // cursor outruns the window during a fast drag.
                CaptureMouse();
            }
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                var mousePos = PointToScreen(e.GetPosition(this));
                Left = mousePos.X - offset.X;
                Top = mousePos.Y - offset.Y;
            }
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // The flag is cleared before releasing capture so no further move repositions the
                // window.
                isDragging = false;
                ReleaseMouseCapture();
            }
        }

        private void ToggleMessageOnClose_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.ShowMessageOnClose = true;
            Properties.Settings.Default.Save();
        }

        private void ToggleMessageOnClose_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.ShowMessageOnClose = false;
            Properties.Settings.Default.Save();
        }

        // Handle close button click
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The saved setting is read, so a change made on the Settings page applies at once.
            if (Properties.Settings.Default.ShowMessageOnClose)
            {
                // Use MessageBox to confirm close
                var result = MessageBox.Show(
                    "Are you sure you want to close?",
                    "Confirmation",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question
                );

                // Check if the user clicked "No"
                if (result == MessageBoxResult.No)
                {
                    // Return early to cancel the closing process
                    return;
                }
            }

            // Close the window if the user clicks "Yes" or if the setting is off
            this.Close();
        }

        // Handle restore button click
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Any state other than Normal, including Minimized, goes back to Normal.
            if (WindowState == WindowState.Normal)
                WindowState = WindowState.Maximized;
            else
                WindowState = WindowState.Normal;
        }
        // Event handler for the settings popup close button
        private void CloseSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            // Closing the popup does not touch settings. Each control has already saved its own
            // value on change.
            settingsPopup.IsOpen = false; // Close the settings popup
        }
        // Handle minimize button click
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            // Use a relative URI that matches the folder structure
            fContainer.Navigate(new Uri("Pages/Home.xaml", UriKind.RelativeOrAbsolute));
        }
        private void btnSettings1_Click(object sender, RoutedEventArgs e)
        {
            // Use a relative URI that matches the folder structure
            fContainer.Navigate(new Uri("Pages/SettingsPage.xaml", UriKind.RelativeOrAbsolute));
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            // Navigate to the Info page
            fContainer.Navigate(new Uri("Pages/Info.xaml", UriKind.RelativeOrAbsolute));
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The existing instance is reused rather than creating a new page, so work in progress
            // on the Export page is kept.
            if (!fContainer.Content.Equals(exportPage))
            {
                // Set fContainer content to the existing Export page instance
                fContainer.Content = exportPage;
            }

        }
        


        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if(!fContainer.Content.Equals(printPage))
                fContainer.Content = printPage; // Set to Print page if not already set
        }

        private void btnPanorama_Click(object sender, RoutedEventArgs e)
        {
            if (!fContainer.Content.Equals(panoramaPage))
            {
                // Set fContainer content to the existing Panorama page instance
                fContainer.Content = panoramaPage;
            }
        }       
    }
}
