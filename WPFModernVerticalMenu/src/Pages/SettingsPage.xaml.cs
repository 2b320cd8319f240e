/*
 * Backs a settings page that copies application settings into its controls and writes each change
 * straight back to the persisted settings store. The constructor restores the toggles, the delay
 * slider and both combo boxes. It then subscribes the ICC and close-message handlers, so restoring
 * their state does not trigger saves. The Loaded handler restores the image-adjustment sliders.
 * Slider changes refresh the value text boxes and then parse those boxes into settings, and the
 * Unloaded handler parses and saves them once more. When hot folder autostart is on, the default
 * home screen combo is pinned to its HotFolder entry and locked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WPFModernVerticalMenu.Pages
{
    public partial class SettingsPage : Page
    {
        private Export exportPage;
        /// <summary>
        /// Last whole-number slider readings, refreshed together by UpdateSliderValueText.
        /// </summary>
        private int valueGamma;
        private int valueBrightness;
        private int valueContrast;
        private int valueChroma;
        private int valueSharpness;
        public SettingsPage()
        {
            InitializeComponent();

            LoadLastSelectedIndex();
            toggleHotFolderAutostart.IsChecked = Properties.Settings.Default.IsAutoChecked;
            // The stored delay is in milliseconds with a 1000 ms floor, while the slider shows the
            // extra seconds: 3500 becomes (3500 - 1000) / 1000.0 = 2.5.
            DelaySlider.Value = (Properties.Settings.Default.FileDropDelay - 1000) / 1000.0;
            toggleMessageOnClose.IsChecked = Properties.Settings.Default.ShowMessageOnClose;
            togglePrintDialog.IsChecked = Properties.Settings.Default.PrintDialog;
            toggleICCProfiles.IsChecked = Properties.Settings.Default.EnableICCProfiles;
            // These handlers are attached only after IsChecked has been restored, so the restore
            // above raises no save.
            toggleICCProfiles.Checked += ToggleICCProfiles_Checked;
            toggleICCProfiles.Unchecked += ToggleICCProfiles_Unchecked;
            toggleMessageOnClose.Checked += ToggleMessageOnClose_Checked;
            toggleMessageOnClose.Unchecked += ToggleMessageOnClose_Unchecked;
            cmbExistingPrint.SelectedIndex = Properties.Settings.Default.IndexExiting;
            // Unloaded persists the adjustment values and Loaded restores them into the sliders.
            this.Unloaded += Window_Closing;
            this.Loaded += Window_Loaded;
            // The autostart lock is applied last, after the combo's saved index has been loaded,
            // so autostart can override that index with HotFolder.
            UpdateComboBoxState(Properties.Settings.Default.IsAutoChecked);
        }

        /// <summary>
        /// Shared by the adjustment sliders. The text boxes must be refreshed before Save runs,
        /// because Save parses them rather than reading the sliders. In the reverse order the
        /// previous values would be stored.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSliderValueText();
            Save();
            int sharpness = (int)SharpnessSlider.Value;
            string sharpnessText;
            // Positions 0 to 10 map to labels with 2 as the neutral point: 0 and 1 give the blur
            // labels, 2 gives Normal, and 5 gives "3" (position minus 2). Any other position shows
            // Unknown.
            switch (sharpness)
            {
                case 0:
                    sharpnessText = "Blured -2";
                    break;
                case 1:
                    sharpnessText = "Blured -1";
                    break;
                case 2:
                    sharpnessText = "Normal";
                    break;
                case 3:
                    sharpnessText = "1";
                    break;
                case 4:
                    sharpnessText = "2";
                    break;
                case 5:
                    sharpnessText = "3";
                    break;
                case 6:
                    sharpnessText = "4";
                    break;
                case 7:
                    sharpnessText = "5";
                    break;
                case 8:
                    sharpnessText = "6";
                    break;
                case 9:
                    sharpnessText = "7";
                    break;
                case 10:
                    sharpnessText = "8";
                    break;
                default:
                    sharpnessText = "Unknown";
                    break;
            }
            SharpnessTextBox.Text = sharpnessText;
        }
        private void DelaySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips changes raised before the page is loaded, so the value restored in the
            // constructor is not written back.
            if (this.IsLoaded)
            {
                // This is the inverse of the constructor's conversion: slider 2.5 becomes 2500 +
                // 1000 = 3500 ms. The cast truncates fractional milliseconds.
                Properties.Settings.Default.FileDropDelay = (int)(DelaySlider.Value * 1000) + 1000;
                Properties.Settings.Default.Save();
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Saves the delay again whether or not the page is loaded, then confirms with a
            // message box.
            Properties.Settings.Default.FileDropDelay = (int)(DelaySlider.Value * 1000) + 1000;
            Properties.Settings.Default.Save();
            MessageBox.Show("Settings saved successfully.");
        }

        /// <summary>
        /// Truncates each slider value to int and shows it. These text boxes are the source that
        /// Save and the unload handlers parse from.
        /// </summary>
        private void UpdateSliderValueText()
        {
            valueGamma = (int)GammaSlider.Value;
            valueBrightness = (int)BrightnessSlider.Value;
            valueContrast = (int)contrastSlider.Value;
            valueChroma = (int)ChromaSlider.Value;
            valueSharpness = (int)SharpnessSlider.Value;
            SharpnessValueText.Text = valueSharpness.ToString();
            GammaValueText.Text = valueGamma.ToString();
            BrightnessValueText.Text = valueBrightness.ToString();
            ContrastValueText.Text = valueContrast.ToString();
            ChromaValueText.Text = valueChroma.ToString();
        }

        /// <summary>
        /// Persists the flag, selects HotFolder and locks the home screen combo.
        /// UpdateComboBoxState selects HotFolder again as part of applying the locked styling.
        /// </summary>
        private void ToggleHotFolderAutostart_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsAutoChecked = true;
            Properties.Settings.Default.Save();
            SetDefaultHomePageToHotFolder();
            UpdateComboBoxState(true);
        }
        private void LoadLastSelectedIndex()
        {
            int lastSelectedIndex = Properties.Settings.Default.LastSelectedIndex;
            // A stored index of -1, or one at or past the item count, falls back to the first
            // entry.
            if (lastSelectedIndex >= 0 && lastSelectedIndex < cmbDefaultHomeScreen.Items.Count)
            {
                cmbDefaultHomeScreen.SelectedIndex = lastSelectedIndex;
            }
            else
            {
                cmbDefaultHomeScreen.SelectedIndex = 0; // Default selection
            }
        }

        /// <summary>
        /// Unlocks the combo but keeps the HotFolder selection that was made while it was locked.
        /// </summary>
        private void ToggleHotFolderAutostart_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.IsAutoChecked = false;
            Properties.Settings.Default.Save();
            UpdateComboBoxState(false);
        }

        private void SetDefaultHomePageToHotFolder()
        {
            // Finds the first item whose Content text is exactly HotFolder and persists its index.
            // If no item matches, the selection and the settings stay as they were.
            for (int i = 0; i < cmbDefaultHomeScreen.Items.Count; i++)
            {
                if (cmbDefaultHomeScreen.Items[i] is ComboBoxItem item && item.Content.ToString() == "HotFolder")
                {
                    cmbDefaultHomeScreen.SelectedIndex = i;
                    Properties.Settings.Default.LastSelectedIndex = i;
                    Properties.Settings.Default.Save();
                    break;
                }
            }
        }

        /// <summary>
        /// Disabling the combo does not restyle it, so the colours are set by hand: gray when
        /// locked, black on white when editable. The foreach casts every item to ComboBoxItem.
        /// </summary>
        private void UpdateComboBoxState(bool isAutoChecked)
        {
            cmbDefaultHomeScreen.IsEnabled = !isAutoChecked;
            if (isAutoChecked)
            {
                SetDefaultHomePageToHotFolder();
                cmbDefaultHomeScreen.Foreground = new SolidColorBrush(Colors.Gray);
                cmbDefaultHomeScreen.Background = new SolidColorBrush(Colors.LightGray);
                foreach (ComboBoxItem item in cmbDefaultHomeScreen.Items)
                {
                    item.Foreground = new SolidColorBrush(Colors.Gray);
                }
            }
            else
            {
                cmbDefaultHomeScreen.Foreground = new SolidColorBrush(Colors.Black);
                cmbDefaultHomeScreen.Background = new SolidColorBrush(Colors.White);
                foreach (ComboBoxItem item in cmbDefaultHomeScreen.Items)
                {
                    item.Foreground = new SolidColorBrush(Colors.Black);
                }
            }
        }

        /// <summary>
        /// Each toggle handler writes one boolean setting and saves immediately, so these settings
        /// need no separate save step.
        /// </summary>
        private void ToggleICCProfiles_Checked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.EnableICCProfiles = true;
            Properties.Settings.Default.Save();
        }

        private void ToggleICCProfiles_Unchecked(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.EnableICCProfiles = false;
            Properties.Settings.Default.Save();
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
        /// Stores whatever index is selected, including -1 when the selection is cleared.
        /// LoadLastSelectedIndex turns -1 back into 0.
        /// </summary>
        private void cmbDefaultHomeScreen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Properties.Settings.Default.LastSelectedIndex = cmbDefaultHomeScreen.SelectedIndex;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// The choice is stored by position, so the meaning of a stored index depends on the order
        /// of the combo's items.
        /// </summary>
        private void cmbExistingPrint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Properties.Settings.Default.IndexExiting = cmbExistingPrint.SelectedIndex;
            Properties.Settings.Default.Save();

        }

        /// <summary>
        /// Runs on Unloaded. Gamma, brightness and contrast each have one slider, so the same value
        /// goes to the R, G and B settings. A text box that does not parse as an integer throws,
        /// the exception is caught and shown, and nothing after the failing line is assigned or
        /// saved.
        /// </summary>
        private void Window_Closing(object sender, RoutedEventArgs e)
        {
            try
            { 
    
                Properties.Settings.Default.AdjGammaR = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjGammaG = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjGammaB = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjBrightnessR = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjBrightnessG = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjBrightnessB = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjContrastR = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjContrastG = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjContrastB = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjChroma = int.Parse(ChromaValueText.Text);
                Properties.Settings.Default.Sharpness = int.Parse(SharpnessValueText.Text);
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving settings: " + ex.Message);
            }
        }
        /// <summary>
        /// Only the R channel settings are read back, since every save path writes identical R, G
        /// and B values. Refreshing the text afterwards keeps the boxes in step even when a
        /// slider's value did not change.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int savedGammaR = Properties.Settings.Default.AdjGammaR;
            int savedBrightnessR = Properties.Settings.Default.AdjBrightnessR;
            int savedContrastR = Properties.Settings.Default.AdjContrastR;
            int savedChroma = Properties.Settings.Default.AdjChroma;
            int savedSharpness = Properties.Settings.Default.Sharpness;

            GammaSlider.Value = savedGammaR;
            BrightnessSlider.Value = savedBrightnessR;
            contrastSlider.Value = savedContrastR;
            ChromaSlider.Value = savedChroma;
            SharpnessSlider.Value = savedSharpness;
            UpdateSliderValueText();
        }
        /// <summary>
        /// Runs on every adjustment slider change and follows the same parse-and-store sequence as
        /// the unload handler. A parse failure shows a message and stops the remaining assignments
        /// and the save.
        /// </summary>
        private void Save()
        {
            try
            {
                Properties.Settings.Default.AdjGammaR = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjGammaG = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjGammaB = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjBrightnessR = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjBrightnessG = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjBrightnessB = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjContrastR = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjContrastG = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjContrastB = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjChroma = int.Parse(ChromaValueText.Text);
                Properties.Settings.Default.Sharpness = int.Parse(SharpnessValueText.Text);
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving settings: " + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same parse-and-store sequence and failure handling as Window_Closing.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Properties.Settings.Default.AdjGammaR = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjGammaG = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjGammaB = int.Parse(GammaValueText.Text);
                Properties.Settings.Default.AdjBrightnessR = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjBrightnessG = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjBrightnessB = int.Parse(BrightnessValueText.Text);
                Properties.Settings.Default.AdjContrastR = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjContrastG = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjContrastB = int.Parse(ContrastValueText.Text);
                Properties.Settings.Default.AdjChroma = int.Parse(ChromaValueText.Text);
                Properties.Settings.Default.Sharpness = int.Parse(SharpnessValueText.Text);
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving settings: " + ex.Message);
            }
        }

        /// <summary>
        /// Resets to neutral: zero for gamma, brightness, contrast and chroma, and 2 for sharpness,
        /// the position labelled Normal.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            GammaSlider.Value = 0;
            BrightnessSlider.Value = 0;
            contrastSlider.Value = 0;
            ChromaSlider.Value = 0;
            SharpnessSlider.Value = 2;
            UpdateSliderValueText();

        }
    }
}
