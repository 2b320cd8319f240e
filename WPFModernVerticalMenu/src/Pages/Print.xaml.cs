/*
 * Lists USB-connected photo printers whose state and loaded media can be read, queues image files
 * picked from a dialog or dropped on the page, previews the selected one, and prints each queued
 * file. Closing the printer drop-down records the loaded media size in media and fills the paper,
 * orientation, finish, cut and resolution combos for that printer family. Print_Click fills PrnSet
 * for each file, lets DetermineAndDisplayOrientation choose the orientation and perhaps rotate the
 * file on disk, applies PrnSet through Devmode1.PrintSetting, and prints once per copy. PrintPage
 * draws the file named by photo and uses the shared pagesLeft counter for extra pages.
 */
using ImageMagick;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;
using NLog;
using WPFModernVerticalMenu.Properties;
using System.Runtime;
using System.Windows.Ink;
using System.Threading;



namespace WPFModernVerticalMenu.Pages
{
    /// <summary>
    /// Interaction logic for Print.xaml
    /// </summary>



    public partial class Print : System.Windows.Controls.Page
    {
        /// <summary>
        /// Builds the page: fills the printer combo through MakePortList, shows the starting copy
        /// count of 1, attaches Unloaded to a handler that saves the settings and Loaded to one
        /// that calls UpdateSliderValues, and disables every option control and label until
        /// ComboBox_DropDownClosed sees a real printer chosen.
        /// </summary>
        public Print()
        {

            InitializeComponent();
            UpdateSliderValues();
            this.MakePortList();
            UpdateTextBox();
            


            this.Unloaded += new RoutedEventHandler(Window_Closing);
            this.Loaded += new RoutedEventHandler(Window_Loaded);

            // The option controls start disabled because their combos are still empty, and
            // Print_Click unboxes their selected items, so a printer has to be chosen before they
            // are usable.
            plus.IsEnabled = false;
            minus.IsEnabled = false;
            Resolution.IsEnabled = false;
            Orientation.IsEnabled = false;
            OvercoatFinish.IsEnabled = false;
            PaperSize.IsEnabled = false;
            cut.IsEnabled = false;
            numericTextBox.IsEnabled = false;
            PrinterLabel.IsEnabled = false;
            PaperSizeLabel.IsEnabled = false;
            CopiesLabel.IsEnabled = false;
            OrientationLabel.IsEnabled = false;
            CutLabel.IsEnabled = false;
            OvercoatLabel.IsEnabled = false;


        }
        /// <summary>
        /// Class-wide NLog logger; MakePortList writes per-printer and enumeration failures here.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Full paths queued for printing, in the order the dialog or a drop added them. Either
        /// entry point creates the list on first use, and Clear_Click or a finished print empties
        /// it. A file added twice is printed twice.
        /// </summary>
        private List<string> path;
        /// <summary>
        /// Size text of the media loaded in the chosen printer, such as "6x4" or "Empty". Only
        /// ComboBox_DropDownClosed sets it, and it stays null until a recognised code is read,
        /// which sends DetermineAndDisplayOrientation to its no-media branch.
        /// </summary>
        private string media;
        /// <summary>
        /// Paths from the most recent open-file dialog only; the running queue is path.
        /// </summary>
        private string[] files;
        /// <summary>
        /// Incremented once for every page PrintPage draws.
        /// </summary>
        private int PrnCount;
        /// <summary>
        /// Pages still to draw in the current PrintDocument.Print call. Print_Click sets it to the
        /// paper's MultiCut count before each call and PrintPage counts it down.
        /// </summary>
        private int pagesLeft;
        /// <summary>
        /// Driver settings handed to Devmode1.PrintSetting. As a field its values stay in place
        /// from one file to the next unless Print_Click overwrites them, which it does for paper,
        /// orientation, finish, cut, resolution, ICM method, colour adjustment and the colour
        /// settings.
        /// </summary>
        private Devmode1.PRINT_SETTING PrnSet;
        /// <summary>
        /// Path of the file currently being printed; PrintPage opens this path, so it has to be set
        /// before PrintDocument.Print is called.
        /// </summary>
        private string photo;
        /// <summary>
        /// Copies per file, mirrored in numericTextBox. DownButton_Click keeps it at 1 or more, and
        /// UpButton_Click sets no upper limit.
        /// </summary>
        private int currentValue = 1;



        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            currentValue++;
            UpdateTextBox();
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // The count never falls below 1, so each queued file prints at least once; at 1 the
            // click does nothing.
            if (currentValue > 1)
            {
                currentValue--;
                UpdateTextBox();
            }
        }

        /// <summary>
        /// The box only mirrors currentValue; Print_Click takes the copy count from currentValue.
        /// </summary>
        private void UpdateTextBox()
        {
            numericTextBox.Text = currentValue.ToString();
        }

        /// <summary>
        /// Appends to the printer combo each installed printer whose port name contains "USB",
        /// whose family is recognised from its name, and whose status module reports a state that
        /// is neither empty nor "ERROR" together with non-empty media text. It returns the number
        /// of USB printers seen, counted before the state check, so the result can exceed the
        /// number added. ComboBox_DropDownOpened clears the combo before calling, because this
        /// method only appends.
        /// </summary>
        private int MakePortList()
        {
            int count = 0;

            try
            {
                // An exception while enumerating lands in the outer catch; one from a single
                // printer lands in the inner catch.
                foreach (string printerName in PrinterSettings.InstalledPrinters)
                {
                    // A failure for one printer is logged and the loop carries on with the next,
                    // so one failing driver does not hide the rest.
                    try
                    {
                        string portName = GetPrinterPort.GetPortName(printerName);

                        // Only printers whose port name contains "USB" (case-sensitive) are
                        // considered and counted.
                        if (!string.IsNullOrEmpty(portName) && portName.Contains("USB"))
                        {
                            count++;

                            // Buffer of 256 characters that the family's GetMedia call fills with
                            // the media code text.
                            StringBuilder mediaBuffer = new StringBuilder(256);
                            string state;

                            // The family is chosen by substrings of the printer name, and the
                            // first match wins. A name with "CX" and no "W" goes here, so a name
                            // containing "CX-02W" has a W and falls through to the last branch
                            // unless it also contains "CZ" or "CY".
                            if (printerName.Contains("CX") && !printerName.Contains("W"))
                            {
                                // Each family uses its own status class to open the port and its
                                // own module to turn the returned handle into a state string.
                                int hnd = CsjCx2Status.PortInitialize(portName);
                                state = Module2.GetStateStr(hnd);

                                CsjCx2Status.GetMedia(hnd, mediaBuffer);

                                // Carriage returns and line feeds are stripped so the code
                                // compares exactly; for example "00301" followed by a line break
                                // becomes "00301".
                                string mediaString = mediaBuffer.ToString().Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                                // The switch only replaces known codes with size text. A code
                                // outside the table stays as read, so it still counts as non-empty
                                // in the check below.
                                switch (mediaString)
                                {
                                    case "00200":
                                        mediaString = "5x3.5";
                                        break;
                                    case "00301":
                                        mediaString = "6x4";
                                        break;
                                    case "00210":
                                        mediaString = "5x7";
                                        break;
                                    case "00310":
                                        mediaString = "6x8";
                                        break;
                                    case "00400":
                                        mediaString = "6x9";
                                        break;
                                    case "00000":
                                        mediaString = "Empty";
                                        break;
                                }

                                // The printer is listed when the media text is non-empty and the
                                // state is neither empty nor "ERROR"; an "Empty" media slot still
                                // passes.
                                if (!string.IsNullOrEmpty(mediaString) && state != "ERROR" && !string.IsNullOrEmpty(state))
                                {
                                    ComboBox.Items.Add(printerName);
                                }
                            }
                            else if (printerName.Contains("CZ"))
                            {
                                int hnd = CZ01Stat.PortInitialize(portName);
                                state = Module3.GetStateStr(hnd);

                                // In this family a printer reporting "ERROR" is skipped before its
                                // media is read, and continue moves on to the next installed
                                // printer.
                                if (state == "ERROR") continue; // 상태가 에러면 무시
                                CZ01Stat.GetMedia(hnd, mediaBuffer);

                                string mediaString = mediaBuffer.ToString().Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                                // This family knows two size codes plus the empty code.
                                switch (mediaString)
                                {
                                    case "00150":
                                        mediaString = "4x6";
                                        break;
                                    case "00161":
                                        mediaString = "4.5x8";
                                        break;
                                    case "00000":
                                        mediaString = "Empty";
                                        break;
                                }

                                if (!string.IsNullOrEmpty(mediaString) && state != "ERROR" && !string.IsNullOrEmpty(state))
                                {
                                    ComboBox.Items.Add(printerName);
                                }
                            }
                            else if (printerName.Contains("CY"))
                            {
                                // The CY family maps the same media codes as the CX branch above.
                                int hnd = CyStat.PortInitialize(portName);
                                state = Module1.GetStateStr(hnd);

                                CyStat.GetMedia(hnd, mediaBuffer);

                                string mediaString = mediaBuffer.ToString().Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                                switch (mediaString)
                                {
                                    case "00200":
                                        mediaString = "5x3.5";
                                        break;
                                    case "00301":
                                        mediaString = "6x4";
                                        break;
                                    case "00210":
                                        mediaString = "5x7";
                                        break;
                                    case "00310":
                                        mediaString = "6x8";
                                        break;
                                    case "00400":
                                        mediaString = "6x9";
                                        break;
                                    case "00000":
                                        mediaString = "Empty";
                                        break;
                                }

                                if (!string.IsNullOrEmpty(mediaString) && state != "ERROR" && !string.IsNullOrEmpty(state))
                                {
                                    ComboBox.Items.Add(printerName);
                                }
                            }
                            else if (printerName.Contains("CX-02W"))
                            {
                                int hnd = CX2WStat.PortInitialize(portName);
                                state = Module4.GetStateStr(hnd);

                                CX2WStat.GetMedia(hnd, mediaBuffer);

                                string mediaString = mediaBuffer.ToString().Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                                switch (mediaString)
                                {
                                    case "00500":
                                        mediaString = "8x10";
                                        break;
                                    case "00510":
                                        mediaString = "8x12";
                                        break;
                                    case "00600":
                                        mediaString = "A4";
                                        break;
                                    case "00000":
                                        mediaString = "Empty";
                                        break;
                                }

                                if (!string.IsNullOrEmpty(mediaString) && state != "ERROR" && !string.IsNullOrEmpty(state))
                                {
                                    ComboBox.Items.Add(printerName);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged with the printer name. If the spooler service is
                        // also stopped, the user is told once; the flag keeps later failing
                        // printers in the same pass from showing the same box.
                        Logger.Error(ex, $"Error processing printer {printerName}. Port name or initialization failed.");

                        if (!IsSpoolerRunning())
                        {
                            if (!isSpoolerWarningDisplayed)
                            {
                                MessageBox.Show("Print Spooler service is not running. Please start the service.");
                                isSpoolerWarningDisplayed = true;
                            }
                        }
                    }
                }

                // Resetting the flag after a completed pass lets the warning appear again on the
                // next enumeration, for example the next time the printer drop-down opens.
                isSpoolerWarningDisplayed = false;
            }
            catch (Exception ex)
            {
                // When enumeration itself fails the flag is left set, so further failing
                // enumerations stay silent until one pass completes and resets it.
                Logger.Error(ex, "Error enumerating installed printers.");

                if (!IsSpoolerRunning() && !isSpoolerWarningDisplayed)
                {
                    MessageBox.Show("Print Spooler service is not running. Please start the service.");
                    isSpoolerWarningDisplayed = true;
                }
            }

            return count;
        }

        /// <summary>
        /// Shared by both catch blocks of MakePortList so the spooler warning shows at most once
        /// until a pass over the printers completes.
        /// </summary>
        bool isSpoolerWarningDisplayed = false;


        /// <summary>
        /// Queries the Windows service named "Spooler" and returns true only when its status is
        /// Running; a service that is starting, stopping or paused counts as not running.
        /// </summary>
        private bool IsSpoolerRunning()
        {
            using ServiceController sc = new ServiceController("Spooler");
            return sc.Status == ServiceControllerStatus.Running;
        }



        /// <summary>
        /// Opens a multi-select file dialog and appends each chosen file's full path both to the
        /// visible list and to the path queue, keeping the two in the same order. Cancelling leaves
        /// everything unchanged. The Hide element is made visible once a file is added, and
        /// Clear_Click hides it again.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (path == null) path = new List<string>();

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Multiselect = true;
            // The filter limits the dialog to the same seventeen image extensions that
            // Rectangle_Drop accepts.
            openFileDialog.Filter = "*.emf; *.wmf; *.jpg; *.jpeg; *.jfif; *.jpe; *.png; *.bmp; *.dib; *.rle; *.gif; *.emz; *.wmz; *.tif; *.tiff; *.svg; *.ico)|*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff;*.svg;*.ico";

            // ShowDialog returns false or null when the dialog is cancelled; only true continues.
            bool? dialogOK = openFileDialog.ShowDialog();
            if (dialogOK == true)
            {
                files = openFileDialog.FileNames;

                for (int i = 0; i < files.Length; i++)
                {
                    // GetFullPath gives one absolute form of the path, which the list box, the
                    // queue and the later absolute BitmapImage Uri all share.
                    string fullPath = System.IO.Path.GetFullPath(files[i]);

                    UploadingFileList.Items.Add(fullPath);
                    path.Add(fullPath);

                    Hide.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Shows a preview of the clicked queue entry inside Panel1, scaled to fit with its aspect
        /// ratio kept and placed by a top-left margin. Both branches, chosen by whether the paper
        /// text is "4x6", load and place the image with the same steps.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;
            // SelectedItem is null after the list is cleared, and that ends the handler without
            // touching the preview.
            string filePath = listBox.SelectedItem?.ToString();

            if (!string.IsNullOrEmpty(filePath))
            {
                if (PaperSize.Text == "4x6")
                {

                    try
                    {
                        // Dropping the old source and forcing a collection frees the previous
                        // bitmap before the next one is decoded.
                        if (imgDisplay.Source != null)
                        {
                            imgDisplay.Source = null;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        BitmapImage newImage = new BitmapImage();

                        newImage.BeginInit();
                        newImage.UriSource = new Uri(filePath, UriKind.Absolute);
                        // OnLoad decodes the whole file during EndInit and does not keep it open,
                        // so DetermineAndDisplayOrientation can later overwrite the same path
                        // while it is being previewed.
                        newImage.CacheOption = BitmapCacheOption.OnLoad;
                        newImage.EndInit();

                        imgDisplay.Source = newImage;
                        // The fit starts at full panel width: with a 400x300 panel and a 2000x1000
                        // image, scale is 0.2 and height 200, which fits, so the margin is 0 on
                        // the left and 50 at the top.
                        imgDisplay.Width = Panel1.ActualWidth;


                        float scale = (float)Panel1.ActualWidth / newImage.PixelWidth;
                        imgDisplay.Height = (int)(newImage.PixelHeight * scale);

                        // Too tall at full width, so the height is fitted instead: a 1000x2000
                        // image first gets height 800 in a 400x300 panel, then height 300, scale
                        // 0.15 and width 150, giving a left margin of 125 and a top margin of 0.
                        if (imgDisplay.Height > Panel1.ActualHeight)
                        {
                            imgDisplay.Height = Panel1.ActualHeight;
                            scale = (float)Panel1.ActualHeight / newImage.PixelHeight;
                            imgDisplay.Width = (int)(newImage.PixelWidth * scale);
                        }

                        float boxHeight = (float)Panel1.ActualHeight - (float)imgDisplay.Height;
                        float boxWidth = (float)Panel1.ActualWidth - (float)imgDisplay.Width;

                        // Half of each leftover dimension becomes the left and top margin; the
                        // right and bottom margins stay 0.
                        imgDisplay.Margin = new Thickness(boxWidth / 2, boxHeight / 2, 0, 0);


                    }
                    catch (FileNotFoundException ex)
                    {
                        // A missing file or an unreadable image reports its message, and the
                        // preview stays without the previous picture.
                        MessageBox.Show("File not found: " + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("An error occurred: " + ex.Message);
                    }
                }
                else
                {
                    // Used for every other paper text, including an empty one before any printer
                    // has been chosen.
                    try
                    {
                        if (imgDisplay.Source != null)
                        {
                            imgDisplay.Source = null;
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        BitmapImage newImage = new BitmapImage();

                        newImage.BeginInit();
                        newImage.UriSource = new Uri(filePath, UriKind.Absolute);
                        newImage.CacheOption = BitmapCacheOption.OnLoad;
                        newImage.EndInit();

                        imgDisplay.Source = newImage;


                        imgDisplay.Width = Panel1.ActualWidth;
                        float scale = (float)Panel1.ActualWidth / newImage.PixelWidth;
                        imgDisplay.Height = (int)(newImage.PixelHeight * scale);

                        if (imgDisplay.Height > Panel1.ActualHeight)
                        {
                            imgDisplay.Height = Panel1.ActualHeight;
                            scale = (float)Panel1.ActualHeight / newImage.PixelHeight;
                            imgDisplay.Width = (int)(newImage.PixelWidth * scale);
                        }

                        float boxHeight = (float)Panel1.ActualHeight - (float)imgDisplay.Height;
                        float boxWidth = (float)Panel1.ActualWidth - (float)imgDisplay.Width;

                        imgDisplay.Margin = new Thickness(boxWidth / 2, boxHeight / 2, 0, 0);


                    }
                    catch (FileNotFoundException ex)
                    {
                        MessageBox.Show("File not found: " + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("An error occurred: " + ex.Message);
                    }
                }
            }
        }




        /// <summary>
        /// Queues files dropped on the page the way the dialog does, but checks each extension
        /// itself against the list below. Each rejected file shows its own message box and is
        /// skipped, so dropping three text files shows three boxes while any images in the same
        /// drop are still queued. Drops that carry no file list are ignored.
        /// </summary>
        private void Rectangle_Drop(object sender, System.Windows.DragEventArgs e)
        {
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                if (path == null)
                {
                    path = new List<string>();
                }

                string[] allowedExtensions = { ".emf", ".wmf", ".jpg", ".jpeg", ".jfif", ".jpe", ".png", ".bmp", ".dib", ".rle", ".gif", ".emz", ".wmz", ".tif", ".tiff", ".svg", ".ico" };
                // For the FileDrop format the data is an array of the dropped paths.
                string[] droppedFilePaths = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);

                foreach (string filePath in droppedFilePaths)
                {
                    // ToLower makes ".JPG" match ".jpg"; a path with no extension gives an empty
                    // string and is rejected.
                    string extension = System.IO.Path.GetExtension(filePath).ToLower();

                    if (!allowedExtensions.Contains(extension))
                    {
                        System.Windows.MessageBox.Show("You can only drop images");
                        continue;
                    }

                    string fullPath = System.IO.Path.GetFullPath(filePath);

                    UploadingFileList.Items.Add(fullPath);
                    path.Add(fullPath);

                    Hide.Visibility = Visibility.Visible;
                }
            }
        }



        /// <summary>
        /// Empties the visible queue, the preview and the path list together so they stay in step.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            UploadingFileList.Items.Clear();
            imgDisplay.Source = null;
            Hide.Visibility = Visibility.Hidden;
            // path is still null if nothing was ever added, hence the null-conditional call;
            // otherwise the list object is kept for reuse.
            path?.Clear();
        }



        /// <summary>
        /// Prints every queued file to the printer named in ComboBox. For each file it reads the
        /// option combos into PrnSet, lets DetermineAndDisplayOrientation settle the orientation,
        /// copies the colour settings in, applies PrnSet to the document through
        /// Devmode1.PrintSetting, and then calls Print once per copy. A failed Print call shows its
        /// message and the loop moves on to the next copy. With no files or no printer chosen it
        /// only shows a prompt.
        /// </summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            Devmode1.ExDevModeTopSearch(ComboBox.Text);

            // "Please Select Printer" is the placeholder that ComboBox_SelectionChanged and
            // ComboBox_DropDownClosed put in the combo when no printer is selected.
            if (path != null && path.Count > 0 && ComboBox.Text != "Please Select Printer")
            {
                PrintDocument printdocument = new PrintDocument();
                // One PrintDocument serves every file and copy; PrintPage draws whatever the photo
                // field names at the moment each page is requested.
                printdocument.PrintPage += new PrintPageEventHandler(PrintPage);

                printdocument.PrinterSettings.PrinterName = ComboBox.Text;
                // The cut counts are read for the chosen printer, in the order its paper combo lists.
                PaperCY02.GetPaperSizeInfo(ComboBox.Text);

                // With the PrintDialog setting off, StandardPrintController prints without the
                // progress dialog that PrintDocument shows by default.
                if (!WPFModernVerticalMenu.Properties.Settings.Default.PrintDialog)
                {
                    printdocument.PrintController = new StandardPrintController();
                }

                foreach (string filePath in path)
                {
                    // photo is set first because both the orientation step and PrintPage work on
                    // this path.
                    photo = filePath;

                    // These casts unbox ComboItem values and need each combo to hold a selection,
                    // which ComboBox_DropDownClosed provides; a null SelectedItem would throw
                    // here.
                    PrnSet.PaperSize = (short)((ComboItem)PaperSize.SelectedItem).Number;

                    // Orientation is reloaded from the combo for every file, so the value chosen
                    // for the previous photo does not carry over.
                    PrnSet.Orientation = (short)((ComboItem)Orientation.SelectedItem).Number;
                    // The method stores its result in PrnSet.Orientation, which PrintSetting reads
                    // below; it may also rotate and rewrite the file at photo.
                    DetermineAndDisplayOrientation(photo);

                    PrnSet.OvercoatFinish = ((ComboItem)OvercoatFinish.SelectedItem).Number;

                    PrnSet.Cut2inch = ((ComboItem)cut.SelectedItem).Number;

                    // The Resolution combo numbers map to driver values: 0 gives 300 by 300, 1
                    // gives 300 by 600, and 2 or any other number gives 600 by 600, matching the
                    // combo labels.
                    int selectedResolutionIndex = ((ComboItem)Resolution.SelectedItem).Number;

                    if (selectedResolutionIndex == 0)
                    {
                        PrnSet.PrintQuality = 300;
                        PrnSet.YResolution = 300;
                    }
                    else if (selectedResolutionIndex == 1)
                    {
                        PrnSet.PrintQuality = 300;
                        PrnSet.YResolution = 600;
                    }
                    else
                    {
                        PrnSet.PrintQuality = 600;
                        PrnSet.YResolution = 600;
                    }

                    if (WPFModernVerticalMenu.Properties.Settings.Default.EnableICCProfiles)
                    {
                        PrnSet.ICMMethod = 2;
                    }
                    else
                    {
                        PrnSet.ICMMethod = 1;
                    }


                    PrnSet.ColorAdjustment = 1;

                    // The colour values are copied just before PrintSetting, so the values in
                    // Settings at the moment of printing are the ones that reach the document.
                    SetPrintSettingInfo();
                    Devmode1.PrintSetting(PrnSet, ref printdocument);

                    // Each copy is a separate Print call; with 3 copies and a MultiCut of 2, each
                    // file produces three jobs of two pages each.
                    for (int i = 0; i < currentValue; i++)
                    {
                        // pagesLeft is refilled before every call from the PaperCY02 entry at the
                        // chosen paper's index, because PrintPage leaves it at 0 or below after
                        // the last page.
                        pagesLeft = PaperCY02.PaperSize[PaperSize.SelectedIndex].MultiCut;
                        try
                        {
                            printdocument.Print();
                        }
                        catch (Exception exception)
                        {
                            System.Windows.MessageBox.Show(exception.Message);
                        }
                    }
                }
                // Invoking the clear button through its automation peer raises its Click as a user
                // press would.
                ButtonAutomationPeer peer = new ButtonAutomationPeer(clear);
                IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                invokeProv.Invoke();

                // The queue, preview and path list end empty; files rotated on disk during
                // printing keep their new orientation.
                UploadingFileList.Items.Clear();
                imgDisplay.Source = null;
                Hide.Visibility = Visibility.Hidden;
                path.Clear();
            }
            else
            {
                System.Windows.MessageBox.Show("Choose files and Printer first");
            }
        }

        /// <summary>
        /// Copies the eleven saved colour values (gamma, brightness and contrast for each channel,
        /// plus chroma and sharpness) into PrnSet unchanged; Button_Click_1 resets them all to 0.
        /// </summary>
        public void SetPrintSettingInfo()
        {

            PrnSet.AdjGammaR = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaR;
            PrnSet.AdjGammaG = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaG;
            PrnSet.AdjGammaB = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaB;

            PrnSet.AdjBrightnessR = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessR;
            PrnSet.AdjBrightnessG = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessG;
            PrnSet.AdjBrightnessB = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessB;

            PrnSet.AdjContrastR = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastR;
            PrnSet.AdjContrastG = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastG;
            PrnSet.AdjContrastB = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastB;
            PrnSet.AdjChroma = WPFModernVerticalMenu.Properties.Settings.Default.AdjChroma;
            PrnSet.Sharpness = WPFModernVerticalMenu.Properties.Settings.Default.Sharpness;

        }

        /// <summary>
        /// Matches an optional minus sign, digits and an optional decimal part, so "4.5x8" yields
        /// "4.5" and "8", "A4" yields only "4", and "Empty" yields nothing.
        /// </summary>
        private string pattern = @"-?\d+(\.\d+)?";

        /// <summary>
        /// Picks the driver orientation for one photo from the loaded media, the chosen paper and
        /// the photo's shape. It reads PrnSet.Orientation as set from the Orientation combo (3
        /// Auto, 1 Landscape, 2 Portrait) and may replace it. It also rotates a photo that is not
        /// wider than tall by 90 degrees and saves it back to imagePath. If media or the paper text
        /// holds fewer than two numbers, for example "Empty", nothing changes and Auto (3) stays in
        /// PrnSet. Returns the resulting orientation.
        /// </summary>
        public int DetermineAndDisplayOrientation(string imagePath)
        {
            // Up to three attempts. A MagickBlobErrorException while reading or writing waits two
            // seconds and retries, and the third one is rethrown to the caller; any other
            // exception leaves at once.
            int retryCount = 0;

            while (retryCount < 3)
            {
                try
                {
                    if (media != null)
                    {

                        MatchCollection mediaMatches = Regex.Matches(media, pattern);
                        MatchCollection paperMatches = Regex.Matches(PaperSize.Text, pattern);

                        if (mediaMatches.Count >= 2 && paperMatches.Count >= 2)
                        {

                            // The first number is taken as the width and the second as the height,
                            // so "6x4" is 6 wide and 4 high.
                            double mediaWidth = Double.Parse(mediaMatches[0].Value);
                            double mediaHeight = Double.Parse(mediaMatches[1].Value);
                            double paperWidth = Double.Parse(paperMatches[0].Value);
                            double paperHeight = Double.Parse(paperMatches[1].Value);

                            // Media taller than wide, such as "5x7", "4x6" or "4.5x8", goes here
                            // and the paper text decides the mapping; media such as "6x4" or
                            // "5x3.5" goes to the last branch, as do equal sides.
                            if (mediaWidth < mediaHeight)
                            {
                                // Paper wider than tall, for example a paper text of "6x4" on
                                // "5x7" media. A wide photo turns Auto into Landscape and keeps
                                // explicit choices. A tall photo is rotated 90 degrees first, then
                                // Auto becomes Landscape and the explicit choices swap.
                                if (paperWidth > paperHeight)
                                {
                                    // The file at imagePath is overwritten by the Write calls below
                                    // whenever the image is rotated, so the caller's photo on disk
                                    // changes and PrintPage later reads the rotated pixels from
                                    // the same path.
                                    using (MagickImage image = new MagickImage(imagePath))
                                    {
                                        // AutoOrient applies the EXIF orientation tag before
                                        // measuring, so a photo stored sideways is judged by how
                                        // it appears, and those upright pixels are what Write
                                        // saves after rotation.
                                        image.AutoOrient();

                                        int originalImageWidth = (int)image.Width;
                                        int originalImageHeight = (int)image.Height;

                                        // Strictly wider than tall; a square photo counts as tall
                                        // and is rotated.
                                        if (originalImageWidth > originalImageHeight)
                                        {
                                            if (PrnSet.Orientation == 3)
                                            {
                                                PrnSet.Orientation = 1;
                                            }
                                            else if (PrnSet.Orientation == 1)
                                            {
                                                PrnSet.Orientation = 1;
                                            }
                                            else if (PrnSet.Orientation == 2)
                                            {
                                                PrnSet.Orientation = 2;
                                            }
                                        }
                                        else
                                        {
                                            // Worked case: a 2000x3000 photo becomes 3000x2000 and
                                            // overwrites the file, then Auto (3) becomes Landscape
                                            // (1).
                                            image.Rotate(90);
                                            image.Write(imagePath);

                                            if (PrnSet.Orientation == 3)
                                            {
                                                PrnSet.Orientation = 1;
                                            }
                                            else if (PrnSet.Orientation == 2)
                                            {
                                                PrnSet.Orientation = 1;
                                            }
                                            else if (PrnSet.Orientation == 1)
                                            {
                                                PrnSet.Orientation = 2;
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // Paper not wider than tall on tall media. Auto and Landscape
                                    // both become Portrait and Portrait becomes Landscape; a tall
                                    // or square photo is rotated and written first, and the
                                    // mapping is the same either way.
                                    using (MagickImage image = new MagickImage(imagePath))
                                    {
                                        image.AutoOrient();

                                        int originalImageWidth = (int)image.Width;
                                        int originalImageHeight = (int)image.Height;

                                        if (originalImageWidth > originalImageHeight)
                                        {
                                            if (PrnSet.Orientation == 3)
                                            {
                                                PrnSet.Orientation = 2;
                                            }
                                            else if (PrnSet.Orientation == 1)
                                            {
                                                PrnSet.Orientation = 2;
                                            }
                                            else if (PrnSet.Orientation == 2)
                                            {
                                                PrnSet.Orientation = 1;
                                            }
                                        }
                                        else
                                        {
                                            image.Rotate(90);
                                            image.Write(imagePath);

                                            if (PrnSet.Orientation == 3)
                                            {
                                                PrnSet.Orientation = 2;
                                            }
                                            else if (PrnSet.Orientation == 1)
                                            {
                                                PrnSet.Orientation = 2;
                                            }
                                            else if (PrnSet.Orientation == 2)
                                            {
                                                PrnSet.Orientation = 1;
                                            }

                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Media not taller than wide, such as "6x4". Auto becomes
                                // Landscape and explicit choices are kept, whether or not a tall
                                // or square photo was rotated and written first.
                                using (MagickImage image = new MagickImage(imagePath))
                                {
                                    image.AutoOrient();

                                    int originalImageWidth = (int)image.Width;
                                    int originalImageHeight = (int)image.Height;

                                    if (originalImageWidth > originalImageHeight)
                                    {
                                        if (PrnSet.Orientation == 3)
                                        {
                                            PrnSet.Orientation = 1;
                                        }
                                        else if (PrnSet.Orientation == 1)
                                        {
                                            PrnSet.Orientation = 1;
                                        }
                                        else if (PrnSet.Orientation == 2)
                                        {
                                            PrnSet.Orientation = 2;
                                        }
                                    }
                                    else
                                    {
                                        image.Rotate(90);
                                        image.Write(imagePath);

                                        if (PrnSet.Orientation == 3)
                                        {
                                            PrnSet.Orientation = 1;
                                        }
                                        else if (PrnSet.Orientation == 1)
                                        {
                                            PrnSet.Orientation = 1;
                                        }
                                        else if (PrnSet.Orientation == 2)
                                        {
                                            PrnSet.Orientation = 2;
                                        }

                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // With no media recorded the file is not rotated or written. A wide photo
                        // turns Auto or Landscape into Portrait and Portrait into Landscape; a
                        // tall or square photo turns Auto into Landscape and keeps explicit
                        // choices.
                        using (MagickImage image = new MagickImage(imagePath))
                        {
                            image.AutoOrient();

                            int originalImageWidth = (int)image.Width;
                            int originalImageHeight = (int)image.Height;

                            if (originalImageWidth > originalImageHeight)
                            {
                                if (PrnSet.Orientation == 3)
                                {
                                    PrnSet.Orientation = 2;
                                }
                                else if (PrnSet.Orientation == 1)
                                {
                                    PrnSet.Orientation = 2;
                                }
                                else if (PrnSet.Orientation == 2)
                                {
                                    PrnSet.Orientation = 1;
                                }
                            }
                            else
                            {


                                if (PrnSet.Orientation == 3)
                                {
                                    PrnSet.Orientation = 1;
                                }
                                else if (PrnSet.Orientation == 1)
                                {
                                    PrnSet.Orientation = 1;
                                }
                                else if (PrnSet.Orientation == 2)
                                {
                                    PrnSet.Orientation = 2;
                                }

                            }
                        }
                    }
                }
                catch (MagickBlobErrorException)
                {
                    // Handle the specific exception and retry
                    retryCount++;

                    if (retryCount >= 3)
                    {
                        // Re-throw the exception after exceeding the maximum number of retries
                        throw;
                    }

                    // Wait for some time before retrying
                    System.Threading.Thread.Sleep(2000);

                    continue;
                }
                // Reached after a pass without a blob error, which ends the retry loop.
                break;
            }

            // Returns whatever PrnSet.Orientation now holds, which can still be 3 when no branch
            // changed it.
            return PrnSet.Orientation;
        }



        /// <summary>
        /// Draws the file named by photo so that it covers the whole page with its aspect ratio
        /// kept: it scales to the page height, and if that leaves the sides short it scales to the
        /// page width instead. Whatever overhangs the page falls outside it and is cut off evenly
        /// on both sides.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Image.FromFile keeps the file open until disposal; the using block releases it
            // before the next file may be rotated and rewritten.
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(photo))
            {
                // 이미지를 페이지의 높이에 맞추기 위한 스케일 비율 계산
                float ratio = (float)e.PageBounds.Height / image.Height;
                float imageWidth = image.Width * ratio;
                float imageHeight = image.Height * ratio;

                // 이미지의 가로 길이가 페이지의 가로 길이보다 작으면
                // 페이지의 가로 길이에 맞추기 위한 스케일 비율 재계산
                if (imageWidth < e.PageBounds.Width)
                {
                    ratio = (float)e.PageBounds.Width / image.Width;
                    imageWidth = image.Width * ratio;
                    imageHeight = image.Height * ratio;
                }

                // 이미지의 여백 계산
                float remainingWidth = e.PageBounds.Width - imageWidth;
                float remainingHeight = e.PageBounds.Height - imageHeight;

                // 이미지를 페이지의 가운데 위치시키기 위한 여백 계산
                float centerX = remainingWidth / 2f;
                float centerY = remainingHeight / 2f;

                // Example: a 400x600 page and a 3000x2000 photo give ratio 0.3, a 900x600 image
                // and offsets of -250 and 0, so 250 units are cut from each side.
                e.Graphics.DrawImage(image, centerX, centerY, imageWidth, imageHeight);

                // pagesLeft is shared across PrintPage calls; with 2 left before this page, the
                // count drops to 1 and one more page is requested.
                pagesLeft -= 1;

                // A MultiCut of 0 or 1 makes pagesLeft reach 0 or less after the first page, so
                // each Print call draws a single page.
                if (pagesLeft > 0)
                {
                    e.HasMorePages = true;
                }
                else
                {
                    e.HasMorePages = false;
                }

                // Counts every page drawn since the page object was created.
                PrnCount++;

                image.Dispose();
            }
        }

        /// <summary>
        /// Runs whenever the printer choice changes, including when clearing the list drops the
        /// selection. The dependent combos are emptied here and are refilled only by
        /// ComboBox_DropDownClosed for the new printer.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBox.SelectedItem == null)
            {
                // With nothing selected the combo shows the placeholder text, which Print_Click
                // and ComboBox_DropDownClosed test for.
                ComboBox.Text = "Please Select Printer";
            }

            PaperSize.Items.Clear();
            Resolution.Items.Clear();
            Orientation.Items.Clear();
            OvercoatFinish.Items.Clear();
            cut.Items.Clear();

        }

        /// <summary>
        /// When a real printer is shown, this enables the option controls, reads the printer's
        /// loaded media into the media field and fills the orientation, finish, paper, cut and
        /// resolution combos for its family, chosen by the same name tests as MakePortList. Paper
        /// entries come from the family's paper class after it fills its PaperSize table for the
        /// named printer. When the text is empty or the placeholder, nothing is enabled or filled.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (ComboBox.Items.Count > 0 && !string.IsNullOrEmpty(ComboBox.Text) && ComboBox.Text != "Please Select Printer")
            {
                plus.IsEnabled = true;
                minus.IsEnabled = true;
                Resolution.IsEnabled = true;
                Orientation.IsEnabled = true;
                OvercoatFinish.IsEnabled = true;
                PaperSize.IsEnabled = true;
                cut.IsEnabled = true;
                numericTextBox.IsEnabled = true;
                PrinterLabel.IsEnabled = true;
                PaperSizeLabel.IsEnabled = true;
                CopiesLabel.IsEnabled = true;
                OrientationLabel.IsEnabled = true;
                CutLabel.IsEnabled = true;
                OvercoatLabel.IsEnabled = true;

                int i = 0;

                // The port is looked up again from the printer name rather than carried over from
                // MakePortList.
                string portName = GetPrinterPort.GetPortName(ComboBox.Text);

                if (ComboBox.Text.Contains("CX") && !ComboBox.Text.Contains("W"))
                {
                    StringBuilder mediaBuffer = new StringBuilder(256);
                    int hnd = CsjCx2Status.PortInitialize(portName);

                    CsjCx2Status.GetMedia(hnd, mediaBuffer);
                    string mediaCode = mediaBuffer.ToString();
                    // Line breaks are removed here. If no case matches, media keeps the value from
                    // an earlier selection.
                    mediaCode = mediaCode.Replace("\r", "").Replace("\n", "");

                    switch (mediaCode)
                    {
                        case "00200":
                            {
                                media = "5x3.5";
                                break;
                            }
                        case "00301":
                            {
                                media = "6x4";
                                break;
                            }
                        case "00210":
                            {
                                media = "5x7";
                                break;
                            }
                        case "00310":
                            {
                                media = "6x8";
                                break;
                            }
                        case "00400":
                            {
                                media = "6x9";
                                break;
                            }
                        case "00000":
                            {
                                media = "Empty";
                                break;
                            }

                    }

                    // The numbers 3, 1 and 2 are what DetermineAndDisplayOrientation tests as
                    // Auto, Landscape and Portrait; Auto is the default.
                    Orientation.Items.Add(new ComboItem("Auto", 3));
                    Orientation.Items.Add(new ComboItem("Landscape", 1));
                    Orientation.Items.Add(new ComboItem("Portrait", 2));
                    Orientation.SelectedIndex = 0;
                    // This family and CX-02W offer four finishes numbered 0 to 3; CZ and CY offer
                    // only 0 and 1.
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.Items.Add(new ComboItem("Fine", 2));
                    OvercoatFinish.Items.Add(new ComboItem("Luster", 3));
                    OvercoatFinish.SelectedIndex = 0;

                    PaperCX02.GetPaperSizeInfo(ComboBox.Text);

                    i = 0;

                    // Reads at most 64 paper entries and stops at the first empty name.
                    // Parentheses are removed from the display text, and the driver number travels
                    // in ComboItem.Number.
                    while (i < PaperCX02.MediaNumMax)
                    {
                        if (!string.IsNullOrEmpty(PaperCX02.PaperSize[i].Name))
                        {
                            string name = PaperCX02.PaperSize[i].Name.Replace("(", "");
                            name = name.Replace(")", "");

                            PaperSize.Items.Add(new ComboItem(name, PaperCX02.PaperSize[i].Number));
                        }
                        else
                        {
                            break;
                        }

                        i++;
                    }

                    // The third paper entry is preselected for this family; the other families
                    // start at the first.
                    PaperSize.SelectedIndex = 2;

                    // The cut numbers 0 and 1 go to PrnSet.Cut2inch in Print_Click.
                    cut.Items.Add(new ComboItem("Off", 0));
                    cut.Items.Add(new ComboItem("On", 1));
                    cut.SelectedIndex = 0;

                    // The resolution numbers are indexes that Print_Click turns into dpi pairs,
                    // not dpi values themselves.
                    Resolution.Items.Add(new ComboItem("300x300dpi", 0));
                    Resolution.Items.Add(new ComboItem("300x600dpi", 1));
                    Resolution.Items.Add(new ComboItem("600x600dpi", 2));
                    Resolution.SelectedIndex = 0;
                }
                else if (ComboBox.Text.Contains("CZ"))
                {
                    StringBuilder mediaBuffer = new StringBuilder(256);
                    int hnd = CZ01Stat.PortInitialize(portName);

                    CZ01Stat.GetMedia(hnd, mediaBuffer);
                    string mediaCode = mediaBuffer.ToString();
                    mediaCode = mediaCode.Replace("\r", "").Replace("\n", "");

                    switch (mediaCode)
                    {
                        case "00150":
                            {
                                media = "4x6";
                                break;
                            }
                        case "00161":
                            {
                                media = "4.5x8";
                                break;
                            }
                        case "00000":
                            {
                                media = "Empty";
                                break;
                            }

                    }

                    Orientation.Items.Add(new ComboItem("Auto", 3));
                    Orientation.Items.Add(new ComboItem("Landscape", 1));
                    Orientation.Items.Add(new ComboItem("Portrait", 2));
                    Orientation.SelectedIndex = 0;
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.SelectedIndex = 0;

                    PaperCZ.GetPaperSizeInfo(ComboBox.Text);

                    i = 0;

                    while (i < PaperCZ.MediaNumMax)
                    {
                        if (!string.IsNullOrEmpty(PaperCZ.PaperSize[i].Name))
                        {
                            string name = PaperCZ.PaperSize[i].Name.Replace("(", "");
                            name = name.Replace(")", "");

                            PaperSize.Items.Add(new ComboItem(name, PaperCZ.PaperSize[i].Number));
                        }
                        else
                        {
                            break;
                        }

                        i++;
                    }

                    PaperSize.SelectedIndex = 0;
                    // For this family the cut combo is filled but disabled, so it stays at Off (0)
                    // while this printer is chosen.
                    cut.IsEnabled = false;
                    cut.Items.Add(new ComboItem("Off", 0));
                    cut.Items.Add(new ComboItem("On", 1));
                    cut.SelectedIndex = 0;

                    Resolution.Items.Add(new ComboItem("300x300dpi", 0));
                    Resolution.Items.Add(new ComboItem("300x600dpi", 1));
                    Resolution.Items.Add(new ComboItem("600x600dpi", 2));
                    Resolution.SelectedIndex = 0;
                }
                else if (ComboBox.Text.Contains("CY"))
                {                  
                    StringBuilder mediaBuffer = new StringBuilder(256);
                    int hnd = CyStat.PortInitialize(portName);

                    CyStat.GetMedia(hnd, mediaBuffer);
                    string mediaCode = mediaBuffer.ToString();
                    mediaCode = mediaCode.Replace("\r", "").Replace("\n", "");

                    switch (mediaCode)
                    {
                        case "00200":
                            {
                                media = "5x3.5";
                                break;
                            }
                        case "00301":
                            {
                                media = "6x4";
                                break;
                            }
                        case "00210":
                            {
                                media = "5x7";
                                break;
                            }
                        case "00310":
                            {
                                media = " 6x8";
                                break;
                            }
                        case "00400":
                            {
                                media = "6x9";
                                break;
                            }
                        case "00000":
                            {
                                media = "Empty";
                                break;
                            }

                    }

                    Orientation.Items.Add(new ComboItem("Auto", 3));
                    Orientation.Items.Add(new ComboItem("Landscape", 1));
                    Orientation.Items.Add(new ComboItem("Portrait", 2));
                    Orientation.SelectedIndex = 0;
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.SelectedIndex = 0;

                    PaperCY02.GetPaperSizeInfo(ComboBox.Text);

                    i = 0;

                    while (i < PaperCY02.MediaNumMax)
                    {
                        if (!string.IsNullOrEmpty(PaperCY02.PaperSize[i].Name))
                        {
                            string name = PaperCY02.PaperSize[i].Name.Replace("(", "");
                            name = name.Replace(")", "");

                            PaperSize.Items.Add(new ComboItem(name, PaperCY02.PaperSize[i].Number));
                        }
                        else
                        {
                            break;
                        }

                        i++;
                    }

                    PaperSize.SelectedIndex = 0;
                    cut.Items.Add(new ComboItem("Off", 0));
                    cut.Items.Add(new ComboItem("On", 1));
                    cut.SelectedIndex = 0;

                    Resolution.Items.Add(new ComboItem("300x300dpi", 0));
                    Resolution.Items.Add(new ComboItem("300x600dpi", 1));
                    Resolution.Items.Add(new ComboItem("600x600dpi", 2));
                    Resolution.SelectedIndex = 0;
                }
                else if (ComboBox.Text.Contains("CX-02W"))
                {
                    StringBuilder mediaBuffer = new StringBuilder(256);
                    int hnd = CX2WStat.PortInitialize(portName);
                    CX2WStat.GetMedia(hnd, mediaBuffer);
                    string mediaCode = mediaBuffer.ToString();
                    mediaCode = mediaCode.Replace("\r", "").Replace("\n", "");

                    switch (mediaCode)
                    {
                        case "00500":
                            {
                                media = "8x10";
                                break;
                            }
                        case "00510":
                            {
                                media = "8x12";
                                break;
                            }
                        case "00600":
                            {
                                media = "A4";
                                break;
                            }
                        case "00000":
                            {
                                media = "Empty";
                                break;
                            }

                    }

                    Orientation.Items.Add(new ComboItem("Auto", 3));
                    Orientation.Items.Add(new ComboItem("Landscape", 1));
                    Orientation.Items.Add(new ComboItem("Portrait", 2));
                    Orientation.SelectedIndex = 0;
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.Items.Add(new ComboItem("Fine", 2));
                    OvercoatFinish.Items.Add(new ComboItem("Luster", 3));
                    OvercoatFinish.SelectedIndex = 0;

                    PaperCX02W.GetPaperSizeInfo(ComboBox.Text);

                    i = 0;

                    while (i < PaperCX02W.MediaNumMax)
                    {
                        if (!string.IsNullOrEmpty(PaperCX02W.PaperSize[i].Name))
                        {
                            string name = PaperCX02W.PaperSize[i].Name.Replace("(", "");
                            name = name.Replace(")", "");

                            PaperSize.Items.Add(new ComboItem(name, PaperCX02W.PaperSize[i].Number));
                        }
                        else
                        {
                            break;
                        }

                        i++;
                    }

                    PaperSize.SelectedIndex = 0;

                    cut.Items.Add(new ComboItem("OFF", 0));
                    cut.Items.Add(new ComboItem("ON", 1));
                    cut.SelectedIndex = 0;

                    Resolution.Items.Add(new ComboItem("300x300dpi", 0));
                    Resolution.Items.Add(new ComboItem("300x600dpi", 1));
                    Resolution.Items.Add(new ComboItem("600x600dpi", 2));
                    Resolution.SelectedIndex = 0;

                }
            }
            else
            {
                // Closing the drop-down without a printer only restores the placeholder; controls
                // enabled by an earlier choice keep their state.
                if (ComboBox.SelectedItem == null)
                {
                    ComboBox.Text = "Please Select Printer";
                }

            }
        }

        /// <summary>
        /// Attached to the page's Unloaded event in the constructor, so the settings are saved
        /// whenever the page is unloaded.
        /// </summary>
        private void Window_Closing(object sender, RoutedEventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Attached to the page's Loaded event in the constructor, so it runs each time the page is
        /// loaded again.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateSliderValues();
        }

        /// <summary>
        /// Persists the application settings, including the colour values SetPrintSettingInfo
        /// reads, through Settings.Default.Save so later runs load them.
        /// </summary>
        private void SaveSettings()
        {
            // Save settings to memory

            WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaR = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaR;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaG = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaG;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaB = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaB;

            WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessR = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessR;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessG = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessG;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessB = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessB;

            WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastR = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastR;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastG = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastG;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastB = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastB;

            WPFModernVerticalMenu.Properties.Settings.Default.AdjChroma = WPFModernVerticalMenu.Properties.Settings.Default.AdjChroma;
            WPFModernVerticalMenu.Properties.Settings.Default.Sharpness = WPFModernVerticalMenu.Properties.Settings.Default.Sharpness;

            WPFModernVerticalMenu.Properties.Settings.Default.Save(); // Make sure to save the changes
        }

        private void UpdateSliderValues()
        {
            // Load saved values from memory
            int savedAdjGammaR = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaR;
            int savedAdjBrightnessR = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessR;
            int savedAdjContrastR = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastR;
            int savedAdjChroma = WPFModernVerticalMenu.Properties.Settings.Default.AdjChroma;
            int savedSharpness = WPFModernVerticalMenu.Properties.Settings.Default.Sharpness;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Resets all eleven colour settings to 0 and saves them at once, so the next print sends
        /// zeros for gamma, brightness, contrast, chroma and sharpness.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaR = 0;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaG = 0;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaB = 0;

            WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessR = 0;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessG = 0;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessB = 0;

            WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastR = 0;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastG = 0;
            WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastB = 0;

            WPFModernVerticalMenu.Properties.Settings.Default.AdjChroma = 0;
            WPFModernVerticalMenu.Properties.Settings.Default.Sharpness = 0;

            WPFModernVerticalMenu.Properties.Settings.Default.Save(); // Make sure to save the changes
            UpdateSliderValues();
        }

        /// <summary>
        /// Rebuilds the printer list each time the drop-down opens, so the list shows printers
        /// connected, removed or changed in state since it was last built; clearing first keeps
        /// entries from being appended twice.
        /// </summary>
        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox.Items.Clear();
            MakePortList();
        }

        /// <summary>
        /// Pairs the text shown in a combo with the number sent to the driver. ToString returns the
        /// text, so the combo displays it and its Text property reads back that text, which
        /// ListBox_SelectionChanged compares against "4x6" and DetermineAndDisplayOrientation
        /// parses for its size numbers.
        /// </summary>
        public struct ComboItem
        {
            public string Text;
            public int Number;

            public override string ToString()
            {
                return Text;
            }

            public ComboItem(string text, int number)
            {
                Text = text;
                Number = number;
            }
        }
    }
}
