/*
 * Runs a hot-folder photo print queue. A grid lists the USB-connected CX, CZ, CY and CX-02W
 * printers that report a usable state, with media, state and counter, rebuilt every second with
 * the ticks kept. Starting makes a hot folder with one subfolder per paper name and watches it;
 * new files restart a two-second timer, and when it fires the files still present are shared
 * round-robin over the ticked printers. Each file's subfolder picks the paper and sets PAPER_SIZE,
 * the image is turned landscape on disk, printed through a PrintDocument whose PrintPage draws it,
 * then moved to the archive folder.
 */
using ImageMagick;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using static Devmode1;

namespace WPFModernVerticalMenu.Pages
{
    public partial class Export
    {
        /// <summary>
        /// Pairs a display text with a number; ToString returns Text, so a list control that shows
        /// items through ToString shows only the text.
        /// </summary>
        public struct ComboItem
        {
            public string Text;
            public int Number;

            public override string ToString()
            {
                return this.Text;
            }

            public ComboItem(string text, int number)
            {
                this.Text = text;
                this.Number = number;
            }
        }

        /// <summary>
        /// The hot folder that the watcher watches and that the per-paper subfolders are made in;
        /// PathTextBox sets it from the path box.
        /// </summary>
        string folderPath;
        /// <summary>
        /// Printer names (Column1) of the ticked grid rows in grid order; SelectedColumn2Values
        /// holds the same rows' media labels at the same indexes, and the print path relies on that
        /// pairing.
        /// </summary>
        public List<string> SelectedColumn1Values;
        public List<string> SelectedColumn2Values;
        FileSystemWatcher watcher;
        /// <summary>
        /// Rows of the printer grid; MakePortList replaces the whole collection on every call, so
        /// references to an older collection go stale.
        /// </summary>
        public ObservableCollection<DataItem> DataItems { get; set; }
        /// <summary>
        /// Gates OnFileCreated, so Created events that arrive while it is false do not restart the
        /// delay timer.
        /// </summary>
        private bool isWatching = false;
        /// <summary>
        /// The base folder loaded from settings, or the Pictures folder; PathTextBox compares the
        /// box text with it.
        /// </summary>
        public string currentPath;
        /// <summary>
        /// Archive folder beside the hot folder; MoveFiles moves each printed file, and each file
        /// declined at start, into it.
        /// </summary>
        public string picturesDone;
        /// <summary>
        /// Latest full listing of the hot folder tree, replaced by each Created event and emptied
        /// once a batch has been taken from it.
        /// </summary>
        private List<string> createdFilePaths = new List<string>();
        /// <summary>
        /// The batch being printed; DistributePrintJob empties it when it is done.
        /// </summary>
        private List<string> filePaths;

        // Refresh grid
        private Timer delayTimer;
        /// <summary>
        /// Milliseconds the watcher waits after the last new file before printing, so a folder
        /// being filled is printed as one batch rather than file by file.
        /// </summary>
        private const double DelayInterval = 2000;

        // New Print
        Devmode1.PRINT_SETTING PrnSet;
        /// <summary>
        /// Paper number chosen by PrinterSupportsPaperSize and read by PrintToPrinter, so the check
        /// must run before each print of the file it matched.
        /// </summary>
        private int PAPER_SIZE;
        private int PrnCount = 0, pagesLeft = 0;
        private string photo;
        private List<string> photos;
        /// <summary>
        /// Cursor into photos for PrintPage; PrintToPrinter resets both before each job, since
        /// PrintPage is called once per page and moves on by one photo each time.
        /// </summary>
        private int photoIndex = 0, totalPhotos = 0;
        private string printerName;
        /// <summary>
        /// Rebuilds the printer list on demand, as the one-second timer also does.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MakePortList();
        }

        /// <summary>
        /// Order matters here: the printer list is built before it becomes the grid source, and the
        /// saved path is put in the box before StartWatching, which reads the box text. The
        /// DispatcherTimer ticks on the UI thread, so RefreshData may touch the grid directly.
        /// </summary>
        public Export()
        {
            InitializeComponent();
            MakePortList();
            Auto.IsChecked = WPFModernVerticalMenu.Properties.Settings.Default.IsAutoChecked;
            dataGrid.ItemsSource = DataItems;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Tick += dispatcherTimer_Tick;
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Start();
            RestorePathText();
            Stop.IsEnabled = false;
            // Watching starts at once only when auto print was left ticked in the saved settings.
            if (Auto.IsChecked == true)
            {
                StartWatching();
            }
        }

        /// <summary>
        /// Flips the box and the row's IsSelected by hand and marks the preview event handled, so
        /// the click is not processed a second time by the check box itself.
        /// </summary>
        private void CheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            checkBox.IsChecked = !checkBox.IsChecked;

            DataItem item = checkBox.DataContext as DataItem;
            if (item != null)
            {
                item.IsSelected = !item.IsSelected;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Persists the box state, so the next time the page is made it is restored and, when
        /// ticked, watching starts at once.
        /// </summary>
        private void Auto_Checked(object sender, RoutedEventArgs e)
        {
            WPFModernVerticalMenu.Properties.Settings.Default.IsAutoChecked = Auto.IsChecked.GetValueOrDefault();
            WPFModernVerticalMenu.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Empties the path box on focus so a new folder can be typed in.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            path.Text = "";
        }

        /// <summary>
        /// Fires once a second from the constructor's timer.
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            RefreshData();
        }

        /// <summary>
        /// Turns the path box text into folderPath and picturesDone. An existing base folder gets
        /// the hot folder and the archive as children, e.g. D:\Photos gives D:\Photos\ plus the hot
        /// folder name and D:\Photos\PhotoArchive, and the box then shows the hot folder.
        /// </summary>
        private void PathTextBox()
        {
            string userInput = path.Text;
            // Handles the saved folder. After it the box names the hot folder, so the test below
            // fails and the else branch runs too, recomputing the same two paths.
            if (Directory.Exists(userInput) && currentPath == path.Text && !path.Text.Contains("CitizenHotFolder"))
            {
                folderPath = System.IO.Path.Combine(path.Text, "CitizenHotFolder");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                picturesDone = System.IO.Path.Combine(path.Text, "PhotoArchive");
                if (!Directory.Exists(picturesDone))
                {
                    Directory.CreateDirectory(picturesDone);
                }
                path.Text = folderPath;
            }
            // Same steps for an existing folder typed in that differs from the saved one.
            if (Directory.Exists(userInput) && currentPath != path.Text && !path.Text.Contains("CitizenHotFolder"))
            {
                folderPath = System.IO.Path.Combine(path.Text, "CitizenHotFolder");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                picturesDone = System.IO.Path.Combine(path.Text, "PhotoArchive");
                if (!Directory.Exists(picturesDone))
                {
                    Directory.CreateDirectory(picturesDone);
                }
                path.Text = folderPath;
            }
            else
            {
                // The text already names the hot folder, or does not exist, so it is used as
                // typed. A hot folder typed in has its archive beside it, where the branches above
                // make it.
                folderPath = path.Text;
                if (Path.GetFileName(path.Text.TrimEnd('\\')) == "CitizenHotFolder")
                {
                    picturesDone = System.IO.Path.Combine(Path.GetDirectoryName(path.Text.TrimEnd('\\')), "PhotoArchive");
                    Directory.CreateDirectory(picturesDone);
                }
            }
        }
        /// <summary>
        /// Stores the base folder, not the hot folder: a path containing the hot folder name is cut
        /// back to its parent, so RestorePathText puts back the folder that PathTextBox expects.
        /// </summary>
        private void SavePathText()
        {
            string folderText = path.Text;
            if (folderText.Contains("CitizenHotFolder"))
            {
                folderText = Path.GetDirectoryName(folderText);
            }
            WPFModernVerticalMenu.Properties.Settings.Default.PathText = folderText;
            WPFModernVerticalMenu.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Falls back to the user's Pictures folder when nothing is saved, and sets both
        /// currentPath and the box, so PathTextBox finds them equal.
        /// </summary>
        private void RestorePathText()
        {
            if (!string.IsNullOrEmpty(WPFModernVerticalMenu.Properties.Settings.Default.PathText))
            {
                currentPath = WPFModernVerticalMenu.Properties.Settings.Default.PathText;
            }
            else
            {
                currentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            path.Text = currentPath;
        }

        //Watcher for print function
        private void InitializeWatcher()
        {
            // Settles folderPath first, since the paper subfolders and the watcher both use it.
            // Then the ticked printers are recorded and, for each, one subfolder per paper name in
            // its table is made; files dropped into these subfolders are matched back to a paper
            // by PrinterSupportsPaperSize.
            PathTextBox();
            SelectedColumn1Values = new List<string>();
            SelectedColumn2Values = new List<string>();

            foreach (DataItem item in dataGrid.ItemsSource)
            {
                // Reset for each row and only used as the table index in the loops below.
                int i = 0;
                if (item.IsSelected)
                {
                    SelectedColumn1Values.Add(item.Column1);
                    SelectedColumn2Values.Add(item.Column2);
                    // The W test keeps CX-02W names out of this branch for their own branch below.
                    // These are separate ifs, not an else-if chain, so one name can match more
                    // than one of them.
                    if (item.Column1.Contains("CX") && !item.Column1.Contains("W"))
                    {
                        // Loads the table for this printer name; the loop below reads PaperSize
                        // and MediaNumMax only after this call.
                        PaperCX02.GetPaperSizeInfo(item.Column1);

                        // Reads up to 64 table entries and stops at the first blank name. Each
                        // paper name gets one folder with its parentheses removed, e.g. "(6x4)"
                        // becomes "6x4". Names containing "PR" or "2" get no folder.
                        for (i = 0; i < PaperCX02.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCX02.PaperSize[i].Name))
                            {
                                string directory = PaperCX02.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                                if (directory.Contains("PR") || directory.Contains("2"))
                                    continue;
                                // Subfolders sit directly under folderPath, so the watcher, which
                                // includes subdirectories, sees files dropped into them.
                                string mediaPath = Path.Combine(folderPath, directory);
                                {
                                    if (!Directory.Exists(mediaPath))
                                    {
                                        Directory.CreateDirectory(mediaPath);
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // Same table walk for CZ printers, with the same names skipped.
                    if (item.Column1.Contains("CZ"))
                    {
                        PaperCZ.GetPaperSizeInfo(item.Column1);
                        for (i = 0; i < PaperCZ.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCZ.PaperSize[i].Name))
                            {
                                string directory = PaperCZ.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                                if (directory.Contains("PR") || directory.Contains("2"))
                                    continue;
                                string mediaPath = Path.Combine(folderPath, directory);
                                if (!Directory.Exists(mediaPath))
                                {
                                    Directory.CreateDirectory(mediaPath);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // Same table walk for CY printers.
                    if (item.Column1.Contains("CY"))
                    {
                        PaperCY02.GetPaperSizeInfo(item.Column1);
                        for (i = 0; i < PaperCY02.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCY02.PaperSize[i].Name))
                            {
                                string directory = PaperCY02.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                                if (directory.Contains("PR") || directory.Contains("2"))
                                    continue;
                                string mediaPath = Path.Combine(folderPath, directory);
                                if (!Directory.Exists(mediaPath))
                                {
                                    Directory.CreateDirectory(mediaPath);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // Unlike the other kinds, only names containing "PR" are skipped here, so
                    // paper names with a "2" do get a folder.
                    if (item.Column1.Contains("CX-02W"))
                    {
                        PaperCX02W.GetPaperSizeInfo(item.Column1);
                        for (i = 0; i < PaperCX02W.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCX02W.PaperSize[i].Name))
                            {
                                string directory = PaperCX02W.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                                if (directory.Contains("PR"))
                                    continue;
                                string mediaPath = Path.Combine(folderPath, directory);
                                if (!Directory.Exists(mediaPath))
                                {
                                    Directory.CreateDirectory(mediaPath);
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // The watcher and timer of an earlier start are released before new ones are made.
            watcher?.Dispose();
            delayTimer?.Dispose();
            // Watches the whole tree so that files dropped into any paper subfolder are seen; only
            // Created is handled, whatever the filter holds.
            watcher = new FileSystemWatcher();
            watcher.Path = folderPath;
            watcher.IncludeSubdirectories = true;
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            watcher.Created += OnFileCreated;
            // Events start now, but OnFileCreated ignores them until StartWatching sets
            // isWatching.
            watcher.EnableRaisingEvents = true;

            // One-shot timer: with AutoReset false it fires once per start, and it is not started
            // here; the first Created event starts it.
            delayTimer = new Timer(DelayInterval);
            delayTimer.AutoReset = false;
            delayTimer.Elapsed += OnTimerElapsed;

        }

        /// <summary>
        /// Runs on a watcher pool thread. Stop then Start restarts the two-second count, so with
        /// three files arriving half a second apart the timer fires two seconds after the third.
        /// Each event lists the whole tree again and replaces createdFilePaths, so the last listing
        /// before the timer fires is the one printed. A new subfolder also raises Created, but
        /// GetFiles lists only files.
        /// </summary>
        private void OnFileCreated(object sender, FileSystemEventArgs e)
        {
            if (isWatching)
            {
                delayTimer.Stop();
                delayTimer.Start();

                //Get current file paths
                createdFilePaths = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories).ToList();
            }
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The timer runs on a pool thread; the grid and the Auto box belong to the UI thread.
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(() => OnTimerElapsed(sender, e)); return; }
            //Snapshot of file paths

            if (createdFilePaths == null || createdFilePaths.Count == 0) return;

            // Copied so that later Created events can refill createdFilePaths while this batch
            // runs. A listing taken while the last batch printed still names its files, which
            // are in the archive now, so only the paths that still exist are kept.
            List<string> listed = createdFilePaths;
            filePaths = listed.Where(File.Exists).ToList();

            // Clear the existing file paths to avoid processing them again. A newer listing that
            // the watcher put in meanwhile is a different list and stays for its own timer.
            listed.Clear();
            if (filePaths.Count == 0) return;

            // The ticks are read at print time, so printers ticked or unticked after Start are
            // honoured; fresh lists also keep DistributePrintJob's removals away from the fields.
            List<string> selectedColumn1Values = new List<string>();
            List<string> selectedColumn2Values = new List<string>();

            foreach (DataItem item in dataGrid.ItemsSource)
            {
                if (item.IsSelected)
                {
                    selectedColumn1Values.Add(item.Column1);
                    selectedColumn2Values.Add(item.Column2);
                }
            }

            // Runs on the UI thread because of the dispatch above, so message boxes from the print
            // path show normally.
            DistributePrintJob(filePaths, selectedColumn1Values, selectedColumn2Values);
        }
        /// <summary>
        /// Saves the base folder, then InitializeWatcher sets folderPath, which the listing below
        /// needs. Files already in the tree are printed at once in auto mode; otherwise the user
        /// reprints them (Yes) or archives them unprinted (No). With no files present, nothing
        /// happens until the watcher sees new ones.
        /// </summary>
        private void StartWatching()
        {
            SavePathText();
            InitializeWatcher();
            Start.IsEnabled = false;
            Stop.IsEnabled = true;
            // Set after the watcher is live; events raised before this point are ignored by
            // OnFileCreated.
            isWatching = true;

            createdFilePaths = new List<string>();
            createdFilePaths = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories).ToList();

            if (Auto.IsChecked == true)
            {
                // Directly process files if autoprint is enabled
                DistributePrintJob(createdFilePaths, SelectedColumn1Values, SelectedColumn2Values);
                createdFilePaths.Clear();
            }
            else
            {
                // Only ask for confirmation if autoprint is not enabled and there are files
                if (createdFilePaths.Count != 0)
                {
                    MessageBoxResult result = MessageBox.Show("You have photos in the folder. Press yes if you want to reprint.", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (result == MessageBoxResult.Yes)
                    {
                        // The ticks are read again after the dialog closes.
                        SelectedColumn1Values = new List<string>();
                        SelectedColumn2Values = new List<string>();

                        foreach (DataItem item in dataGrid.ItemsSource)
                        {
                            if (item.IsSelected)
                            {
                                SelectedColumn1Values.Add(item.Column1);
                                SelectedColumn2Values.Add(item.Column2);
                            }
                        }

                        // Snapshot of file paths
                        filePaths = new List<string>(createdFilePaths);

                        // Clear the existing file paths to avoid processing them again
                        createdFilePaths.Clear();
                        DistributePrintJob(filePaths, SelectedColumn1Values, SelectedColumn2Values);
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        // The No answer moves each listed file to the archive, so the files are
                        // not offered again on the next start.
                        filePaths = new List<string>(createdFilePaths);
                        foreach (var file in filePaths)
                            MoveFiles(file);
                        filePaths.Clear();
                        createdFilePaths.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Turns off events and the gate; the watcher object is kept and disposed on the next
        /// start. The delay timer is not stopped here, and OnTimerElapsed does not check
        /// isWatching, so a batch already counting down still prints.
        /// </summary>
        private void StopWatching()
        {
            watcher.EnableRaisingEvents = false;
            Start.IsEnabled = true;
            Stop.IsEnabled = false;
            isWatching = false;
        }
        /// <summary>
        /// Builds a new DataItems from installed printers whose port name contains "USB", choosing
        /// the kind by name: CX without W, CZ, CY, then CX-02W, each read through its own status
        /// calls. Each kind opens the port for a handle, reads counter, state string and a media
        /// code into MediaBuffer, strips line breaks and maps known codes to labels; unlisted codes
        /// pass through unchanged. A row is added, ticked, only when the label is non-empty and the
        /// state is neither "ERROR" nor empty. Returns the count of USB printers, added or not.
        /// </summary>
        private int MakePortList()
        {
            string PortName;
            string size;
            string menu;
            string remaining;
            string state;

            int count = 0;
            int hnd;

            DataItems = new ObservableCollection<DataItem>();

            // One 256-character buffer is reused by each GetMedia call in the loop.
            StringBuilder MediaBuffer = new StringBuilder(256);

            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                PortName = GetPrinterPort.GetPortName(printerName);
                if (!string.IsNullOrEmpty(PortName))
                {
                    if (PortName.IndexOf("USB") >= 0)
                    {
                        count++;

                        // In this else-if chain a CX-02W name contains both "CX" and "W", so it
                        // fails this test, then CZ and CY, and reaches the last branch.
                        if (printerName.Contains("CX") && !printerName.Contains("W"))
                        {
                            hnd = CsjCx2Status.PortInitialize(PortName);

                            remaining = CsjCx2Status.GetMediaCounter(hnd).ToString();
                            state = Module2.GetStateStr(hnd);
                            CsjCx2Status.GetMedia(hnd, MediaBuffer);
                            string result = MediaBuffer.ToString();
                            result = result.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            switch (result)
                            {
                                case "00200": result = "5x3.5"; break;
                                case "00301": result = "6x4"; break;
                                case "00210": result = "5x7"; break;
                                case "00310": result = "6x8"; break;
                                case "00400": result = "6x9"; break;
                                case "00000": result = "Empty"; break;
                            }
                            // CX rows additionally need a counter other than -1.
                            if ((result != "") && state != "ERROR" && state != "" && remaining != "-1")
                            {
                                DataItems.Add(new DataItem
                                {
                                    Column1 = printerName,
                                    Column2 = result,
                                    Column3 = state,
                                    Column4 = remaining,
                                    IsSelected = true
                                });
                                dataGrid.ItemsSource = DataItems;
                            }
                        }

                        else if (printerName.Contains("CZ"))
                        {
                            hnd = CZ01Stat.PortInitialize(PortName);

                            state = Module3.GetStateStr(hnd);
                            // A CZ printer in error is skipped before its counter and media are
                            // read.
                            if (state == "ERROR")
                                continue;
                            remaining = CZ01Stat.GetMediaCounter(hnd).ToString();
                            CZ01Stat.GetMedia(hnd, MediaBuffer);
                            string result = MediaBuffer.ToString();
                            result = result.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            switch (result)
                            {
                                case "00150": result = "4x6"; break;
                                case "00161": result = "4.5x8"; break;
                                case "00000": result = "Empty"; break;
                            }
                            if ((result != "") && (state != "ERROR" && state != ""))
                            {
                                DataItems.Add(new DataItem
                                {
                                    Column1 = printerName,
                                    Column2 = result,
                                    Column3 = state,
                                    Column4 = remaining,
                                    IsSelected = true
                                });
                                dataGrid.ItemsSource = DataItems;
                            }
                        }

                        else if (printerName.Contains("CY"))
                        {
                            hnd = CyStat.PortInitialize(PortName);
                            remaining = CyStat.GetMediaCounter(hnd).ToString();
                            // The counter shown for CY printers is the value read less 50, e.g.
                            // 300 becomes 250.
                            int remainingCount = int.Parse(remaining);
                            remainingCount = remainingCount - 50;
                            remaining = remainingCount.ToString();
                            state = Module1.GetStateStr(hnd);
                            CyStat.GetMedia(hnd, MediaBuffer);
                            string result = MediaBuffer.ToString();
                            result = result.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            switch (result)
                            {
                                case "00200": result = "5x3.5"; break;
                                case "00301": result = "6x4"; break;
                                case "00210": result = "5x7"; break;
                                // This label carries a leading space, which is why DoublePrint
                                // trims the media before comparing it.
                                case "00310": result = " 6x8"; break;
                                case "00400": result = "6x9"; break;
                                case "00000": result = "Empty"; break;
                            }
                            if ((result != "") && (state != "ERROR" && state != ""))
                            {
                                DataItems.Add(new DataItem
                                {
                                    Column1 = printerName,
                                    Column2 = result,
                                    Column3 = state,
                                    Column4 = remaining,
                                    IsSelected = true
                                });

                                dataGrid.ItemsSource = DataItems;
                            }
                        }
                        else if (printerName.Contains("CX-02W"))
                        {
                            hnd = CX2WStat.PortInitialize(PortName);
                            remaining = CX2WStat.GetMediaCounter(hnd).ToString();
                            state = Module4.GetStateStr(hnd);
                            CX2WStat.GetMedia(hnd, MediaBuffer);
                            string result = MediaBuffer.ToString();
                            result = result.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            switch (result)
                            {
                                case "00500": result = "8x10"; break;
                                case "00510": result = "8x12"; break;
                                case "00600": result = "A4"; break;
                                case "00000": result = "Empty"; break;
                            }
                            if ((result != "") && (state != "ERROR" && state != ""))
                            {
                                DataItems.Add(new DataItem
                                {
                                    Column1 = printerName,
                                    Column2 = result,
                                    Column3 = state,
                                    Column4 = remaining,
                                    IsSelected = true
                                });

                                dataGrid.ItemsSource = DataItems;

                            }
                        }
                    }
                }
                // Set again after each printer, so even with no rows the grid is bound to the new,
                // empty collection.
                dataGrid.ItemsSource = DataItems;
            }
            return count;
        }

        /// <summary>
        /// MakePortList replaces every row with a ticked new one, so the ticks are saved by printer
        /// name before and put back after. A printer that was unticked stays unticked, and one that
        /// newly appears comes back unticked.
        /// </summary>
        private void RefreshData()
        {
            List<string> selectedIds = SaveSelectedIds();
            MakePortList();
            RestoreSelectedIds(selectedIds);
        }

        private List<string> SaveSelectedIds()
        {
            List<string> selectedIds = new List<string>();
            foreach (var item in DataItems)
            {
                if (item.IsSelected) selectedIds.Add(item.Column1);
            }
            return selectedIds;
        }

        /// <summary>
        /// Unticks every row first, then ticks the first row whose name matches each saved name.
        /// </summary>
        private void RestoreSelectedIds(List<string> selectedIds)
        {
            foreach (var item in DataItems)
            {
                item.IsSelected = false;
            }

            foreach (string id in selectedIds)
            {
                var itemToSelect = DataItems.FirstOrDefault(x => x.Column1 == id);
                if (itemToSelect != null)
                {
                    itemToSelect.IsSelected = true;
                }
            }
        }
        //====================================== New Print =======================================================
        public void SetPrintSettingInfo(int paper_size)
        {
            // Fills PrnSet for one job. Orientation is not touched here, so the value set by
            // DetermineOrientation or DetermineAndDisplayOrientation before PrintToPrinter is
            // kept.
            PrnSet.PaperSize = (short)paper_size;   // paper size at setting time
            PrnSet.ICMMethod = 2;   // ICM mode setting (0 = OFF, 1 = CMYK, 2 = WIN)
            PrnSet.Border = 0;      // Setting Borderless print (0 = Border, 1 = Borderless)
            PrnSet.Sharpness = 2;   // Setting Sharpness adjustment (0 = Weak, 1 = Standard, 2 = Strong)
            PrnSet.ColorAdjustment = 0; //Setting Color adjustment (0 = Off, 1 = On)
            PrnSet.AdjGammaR = 0;
            PrnSet.AdjGammaG = 0;
            PrnSet.AdjGammaB = 0;
            PrnSet.AdjBrightnessR = 0;
            PrnSet.AdjBrightnessG = 0;
            PrnSet.AdjBrightnessB = 0;
            PrnSet.AdjContrastR = 0;
            PrnSet.AdjContrastG = 0;
            PrnSet.AdjContrastB = 0;
            PrnSet.AdjChroma = 0;
            PrnSet.OvercoatFinish = 0;  //Setting Overcoat / Finish (0 = Off, 1 = Glossy, 2 = High Glossy)
            PrnSet.PrintRetry = 0;      //Setting Print retry function (0 = no retry, 1 = retry)
        }

        /// <summary>
        /// Starts watching from the button, with the same steps as the constructor's auto start.
        /// </summary>
        private void Start_Click(object sender, RoutedEventArgs e)
        {
            StartWatching();
        }

        private void End_Click(object sender, RoutedEventArgs e)
        {
            StopWatching();
        }
        /// <summary>
        /// Hands files to printers in turn. lastUsedPrinterIndex starts at 0 and moves on by one
        /// after each accepted job, so with printers A and B and three accepted files they go A, B,
        /// A; a pair printed together counts as one job. The printer and media lists are changed in
        /// place, because unsuitable printers are dropped from them, and filePaths is emptied at
        /// the end, so callers get their lists back changed.
        /// </summary>
        private void DistributePrintJob(List<string> filePaths, List<string> selectedColumn1Values, List<string> selectedColumn2Values)
        {
            if (filePaths.Count == 0 || selectedColumn1Values.Count == 0)
            {
                // Silent exit if Autoprint is enabled
                if (Auto.IsChecked == true)
                {
                    return;
                }
                MessageBox.Show("No files or printers to print to.");
                return;
            }

            int lastUsedPrinterIndex = 0;

            for (int fileIndex = 0; fileIndex < filePaths.Count; fileIndex++)
            {
                string filePath = filePaths[fileIndex];
                // selectedColumn2Values holds each printer's media label, in the same order as the
                // printer names.
                string media = selectedColumn2Values[lastUsedPrinterIndex % selectedColumn2Values.Count];

                try
                {
                    // fileIndex is passed by ref so that a paired print can move it past the
                    // second file of the pair.
                    ProcessPrintJob(filePaths, selectedColumn1Values, selectedColumn2Values, ref fileIndex, filePath, media, ref lastUsedPrinterIndex);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    break; // Stop distributing on error.
                }
            }

            // Cleanup
            filePaths.Clear();
        }


        /// <summary>
        /// Tries printers starting at lastUsedPrinterIndex, at most as many times as there were
        /// printers on entry. A refusal drops that printer from both lists inside TryPrintJob, then
        /// the index is moved on and the media label re-read for the next try. If no try succeeds,
        /// the exception below goes up to DistributePrintJob, which shows it and stops the batch.
        /// </summary>
        private void ProcessPrintJob(List<string> filePaths, List<string> selectedColumn1Values, List<string> selectedColumn2Values, ref int fileIndex, string filePath, string media, ref int lastUsedPrinterIndex)
        {
            int totalPrinters = selectedColumn1Values.Count;
            int attempts = 0;

            while (attempts < totalPrinters)
            {
                if (TryPrintJob(selectedColumn1Values, selectedColumn2Values, filePath, media, filePaths, ref fileIndex, ref lastUsedPrinterIndex))
                {
                    lastUsedPrinterIndex = (lastUsedPrinterIndex + 1) % selectedColumn1Values.Count;
                    media = selectedColumn2Values[lastUsedPrinterIndex % selectedColumn2Values.Count];
                    return; // Exit the method if a print job was successfully processed
                }
                else
                {
                    // These Count checks keep the modulo from dividing by zero once every printer
                    // has been dropped.
                    if (selectedColumn1Values.Count > 0)
                    {
                        lastUsedPrinterIndex = (lastUsedPrinterIndex + 1) % selectedColumn1Values.Count;
                    }
                    if (selectedColumn2Values.Count > 0)
                    {
                        media = selectedColumn2Values[lastUsedPrinterIndex % selectedColumn2Values.Count];
                    }
                }
                attempts++;
            }

            throw new Exception("No suitable printer found to handle the print job.");
        }

        /// <summary>
        /// On a fit, prints either the pair or the single file, archives what was printed and
        /// returns true, and the printer stays in the lists. On no fit, the printer is removed from
        /// both lists at the same index, so names and media stay paired, and false is returned.
        /// </summary>
        private bool TryPrintJob(List<string> selectedColumn1Values, List<string> selectedColumn2Values, string filePath, string media, List<string> filePaths, ref int fileIndex, ref int lastUsedPrinterIndex)
        {
            if (selectedColumn1Values.Count == 0) return false;

            string currentPrinterName = selectedColumn1Values[lastUsedPrinterIndex];

            if (PrinterSupportsPaperSize(currentPrinterName, filePath, out string directoryPath, media))
            {
                // Handling potential double print scenario
                if (DoublePrint(currentPrinterName, media, directoryPath) && fileIndex + 1 < filePaths.Count
                    && Path.GetDirectoryName(filePaths[fileIndex + 1]) == Path.GetDirectoryName(filePath))
                {
                    // The file is paired with the next one in the list when both are in the same
                    // folder. Both files are rotated to landscape and overwritten before printing.
                    DetermineOrientation(filePath);
                    string nextFile = filePaths[fileIndex + 1];
                    DetermineOrientation(nextFile);
                    // Example: a CX printer holding "6x9" with files in ...\6x4\a.jpg and
                    // ...\6x4\b.jpg next to each other in the list; both go as one two-page job,
                    // both are archived, and fileIndex moves on so b is not printed again.
                    PrintToPrinter(new List<string> { filePaths[fileIndex], filePaths[fileIndex + 1] }, currentPrinterName);
                    MoveFiles(filePaths[fileIndex]);
                    MoveFiles(filePaths[fileIndex + 1]);
                    fileIndex++; // Skip the next file in the next iteration
                }
                else
                {
                    // A single file is turned by comparing its folder's size with the media label.
                    DetermineAndDisplayOrientation(filePath, media);
                    PrintToPrinter(new List<string> { filePath }, currentPrinterName);
                    MoveFiles(filePath);
                }

                return true; // Indicate that a print job was successfully processed
            }
            else
            {
                selectedColumn1Values.RemoveAt(lastUsedPrinterIndex);
                selectedColumn2Values.RemoveAt(lastUsedPrinterIndex);

                // Adjust the lastUsedPrinterIndex if it exceeds the new collection size
                if (lastUsedPrinterIndex >= selectedColumn1Values.Count)
                {
                    lastUsedPrinterIndex = 0;
                }

                return false; // Indicate that the printer was not suitable for the job
            }
        }

        /// <summary>
        /// Moves each listed file into the archive through MoveFiles.
        /// </summary>
        private void MoveAllFilesToArchive(List<string> filePaths)
        {
            foreach (string file in filePaths)
            {
                MoveFiles(file);
            }
        }

        /// <summary>
        /// True only for a CX or CY printer name holding "6x9" or "6x8" when the file's folder
        /// label is exactly "(6x4)". Trim lets the CY label " 6x8" match. A CX-02W name also
        /// contains "CX", so it passes the name test.
        /// </summary>
        private bool DoublePrint(string printerName, string media, string directoryPath)
        {
            return (printerName.Contains("CX") || printerName.Contains("CY"))
                && (media.Trim() == "6x9" || media.Trim() == "6x8")
                && directoryPath.Trim() == "(6x4)";
        }

        /// <summary>
        /// Moves into picturesDone by file name only, so files of the same name from different
        /// paper subfolders meet in one folder; a clash gets "_" and the local time as
        /// yyyyMMddHHmmss before the extension. picturesDone must already have been set by
        /// PathTextBox.
        /// </summary>
        private void MoveFiles(string file)
        {
            // Get the source and destination file paths
            string fileName = System.IO.Path.GetFileName(file);
            string destFile = System.IO.Path.Combine(picturesDone, fileName);

            // Add a timestamp to the name if the file already exists in the destination directory
            if (File.Exists(destFile))
            {
                string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(file);
                string extension = System.IO.Path.GetExtension(file);
                string newFileName = fileNameWithoutExtension + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + extension;
                destFile = System.IO.Path.Combine(picturesDone, newFileName);
                File.Move(file, destFile);
            }
            else
            {
                File.Move(file, destFile);
            }
        }

        /// <summary>
        /// AutoOrient applies the image's stored orientation; a portrait result is turned 90
        /// degrees and written over the file, so the file on disk is then landscape. A landscape
        /// result is not written back. Orientation is set to 1 in both cases and returned.
        /// </summary>
        public int DetermineOrientation(string imagePath)
        {
            using (MagickImage magickImage = new MagickImage(imagePath))
            {
                magickImage.AutoOrient();
                int width = (int)magickImage.Width;
                int height = (int)magickImage.Height;

                if (width > height)
                {
                    PrnSet.Orientation = 1;
                }
                else
                {
                    magickImage.Rotate(90);
                    magickImage.Write(imagePath);
                    PrnSet.Orientation = 1;
                }
            }
            return PrnSet.Orientation;
        }

        /// <summary>
        /// Reads two numbers from the media label and from the folder label, as
        /// PrinterSupportsPaperSize does. With portrait media (first number smaller), a landscape
        /// folder label gives Orientation 1 and any other gives 2, e.g. "(4x6)" gives 2; media that
        /// is not portrait gives 1. A portrait image is turned and written back as landscape in
        /// each case. If either label has fewer than two numbers, nothing changes and the
        /// Orientation left in PrnSet is returned.
        /// </summary>
        public int DetermineAndDisplayOrientation(string imagePath, string media)
        {
            string directoryPath = Path.GetDirectoryName(imagePath);
            int lastBackslashIndex = directoryPath.LastIndexOf("\\");
            if (lastBackslashIndex != -1)
            {
                directoryPath = "(" + directoryPath.Substring(lastBackslashIndex + 1) + ")";
            }

            // Matches signed whole or decimal numbers, so "4.5x8" gives 4.5 and 8.
            string pattern = @"-?\d+(\.\d+)?";
            MatchCollection mediaMatches = Regex.Matches(media, pattern);
            MatchCollection directoryMatches = Regex.Matches(directoryPath, pattern);

            if (mediaMatches.Count >= 2 && directoryMatches.Count >= 2)
            {
                double mediaX = double.Parse(mediaMatches[0].Value);
                double mediaY = double.Parse(mediaMatches[1].Value);
                double directoryX = double.Parse(directoryMatches[0].Value);
                double directoryY = double.Parse(directoryMatches[1].Value);
                if (mediaX < mediaY)
                {
                    // Example: media "6x9" and folder "(6x4)": 6 < 9 and 6 > 4, so Orientation
                    // becomes 1.
                    if (directoryX > directoryY)
                    {
                        using (MagickImage image = new MagickImage(imagePath))
                        {
                            image.AutoOrient();
                            int width = (int)image.Width;
                            int height = (int)image.Height;

                            if (width > height)
                            {
                                PrnSet.Orientation = 1;
                            }
                            else
                            {
                                image.Rotate(90);
                                image.Write(imagePath);
                                PrnSet.Orientation = 1;
                            }
                        }
                    }
                    else
                    {
                        using (MagickImage image = new MagickImage(imagePath))
                        {
                            image.AutoOrient();
                            int width = (int)image.Width;
                            int height = (int)image.Height;

                            if (width > height)
                            {
                                PrnSet.Orientation = 2;
                            }
                            else
                            {
                                image.Rotate(90);
                                image.Write(imagePath);
                                PrnSet.Orientation = 2;
                            }
                        }
                    }
                }
                else
                {
                    using (MagickImage image = new MagickImage(imagePath))
                    {
                        image.AutoOrient();
                        int width = (int)image.Width;
                        int height = (int)image.Height;

                        if (width > height)
                        {
                            PrnSet.Orientation = 1;
                        }
                        else
                        {
                            image.Rotate(90);
                            image.Write(imagePath);
                            PrnSet.Orientation = 1;
                        }
                    }
                }
            }
            return PrnSet.Orientation;
        }

        /// <summary>
        /// Opens the file for reading with no sharing; an IOException, such as a sharing violation
        /// while another process still writes it, reports the file as in use. A missing file raises
        /// FileNotFoundException, an IOException, so it also reads as in use.
        /// </summary>
        private static bool IsFileInUse(string filePath)
        {
            try
            {
                using (FileStream inputStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// The folder label is the file's parent folder name in parentheses, e.g. ...\6x4\a.jpg
        /// gives "(6x4)", and it is handed back through directoryPath for DoublePrint. The printer
        /// kind is chosen by name as in MakePortList, its paper table loaded, and the first entry
        /// that matches sets PAPER_SIZE, the field PrintToPrinter reads. Here the whole PaperSize
        /// array is scanned, not only up to MediaNumMax.
        /// </summary>
        private bool PrinterSupportsPaperSize(string printerName, string filePath, out string directoryPath, string media)
        {
            int i = 0;

            directoryPath = Path.GetDirectoryName(filePath);
            int lastBackslashIndex = directoryPath.LastIndexOf("\\");
            if (lastBackslashIndex != -1)
            {
                directoryPath = "(" + directoryPath.Substring(lastBackslashIndex + 1) + ")";
            }

            string pattern = @"-?\d+(\.\d+)?";

            MatchCollection mediaMatches = Regex.Matches(media, pattern);
            MatchCollection directoryMatches = Regex.Matches(directoryPath, pattern);

            // Each label needs two numbers. Media "6x9" gives 6 and 9, folder "(6x4)" gives 6 and
            // 4, and the file fits because 9 >= 4. Media such as "Empty" or "A4", with fewer than
            // two numbers, fall to the branch below, which only needs a paper in the printer's
            // table whose name, with its parentheses removed as InitializeWatcher removed them, is
            // the folder name.
            if (mediaMatches.Count > 1 && directoryMatches.Count > 1)
            {
                double mediaWidth = double.Parse(mediaMatches[1].Value);
                double directoryWidth = double.Parse(directoryMatches[1].Value);

                // A match needs the table name to equal the label with its parentheses, plus the
                // size test on the second number of each label.
                if (printerName.Contains("CX") && !printerName.Contains("W"))
                {
                    PaperCX02.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCX02.PaperSize.Length - 1; i++)
                    {
                        if (PaperCX02.PaperSize[i].Name == directoryPath && mediaWidth >= directoryWidth)
                        {
                            PAPER_SIZE = PaperCX02.PaperSize[i].Number;
                            return true;
                        }
                    }
                    directoryPath = "";
                    return false;
                }

                else if (printerName.Contains("CZ"))
                {
                    PaperCZ.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCZ.PaperSize.Length - 1; i++)
                    {
                        if (PaperCZ.PaperSize[i].Name == directoryPath && mediaWidth >= directoryWidth)
                        {
                            PAPER_SIZE = PaperCZ.PaperSize[i].Number;
                            return true;
                        }
                    }
                    return false;
                }

                else if (printerName.Contains("CY"))
                {
                    PaperCY02.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCY02.PaperSize.Length - 1; i++)
                    {
                        if (PaperCY02.PaperSize[i].Name == directoryPath && mediaWidth >= directoryWidth)
                        {
                            PAPER_SIZE = PaperCY02.PaperSize[i].Number;
                            return true;
                        }
                    }
                    return false;
                }
                else if (printerName.Contains("CX-02W"))
                {
                    PaperCX02W.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCX02W.PaperSize.Length - 1; i++)
                    {
                        if (PaperCX02W.PaperSize[i].Name == directoryPath && mediaWidth >= directoryWidth)
                        {
                            PAPER_SIZE = PaperCX02W.PaperSize[i].Number;
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    // Reached when the name matches none of the four kinds.
                    MessageBox.Show("no printer found!");
                    return false;
                }
            }
            else
            {
                if (printerName.Contains("CX") && !printerName.Contains("W"))
                {
                    PaperCX02.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCX02.PaperSize.Length - 1; i++)
                    {
                        // Entries with no name give null through ?., which never equals the
                        // trimmed label, so they are passed over.
                        if (PaperCX02.PaperSize[i].Name?.Replace("(", "").Replace(")", "") == directoryPath.Trim('(', ')'))
                        {
                            PAPER_SIZE = PaperCX02.PaperSize[i].Number;
                            return true;
                        }
                    }
                    directoryPath = "";
                    return false;
                }

                else if (printerName.Contains("CZ"))
                {
                    PaperCZ.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCZ.PaperSize.Length - 1; i++)
                    {
                        if (PaperCZ.PaperSize[i].Name?.Replace("(", "").Replace(")", "") == directoryPath.Trim('(', ')'))
                        {
                            PAPER_SIZE = PaperCZ.PaperSize[i].Number;
                            return true;
                        }
                    }
                    return false;
                }

                else if (printerName.Contains("CY"))
                {
                    PaperCY02.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCY02.PaperSize.Length - 1; i++)
                    {
                        if (PaperCY02.PaperSize[i].Name?.Replace("(", "").Replace(")", "") == directoryPath.Trim('(', ')'))
                        {
                            PAPER_SIZE = PaperCY02.PaperSize[i].Number;
                            return true;
                        }
                    }
                    return false;
                }
                else if (printerName.Contains("CX-02W"))
                {
                    PaperCX02W.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCX02W.PaperSize.Length - 1; i++)
                    {
                        if (PaperCX02W.PaperSize[i].Name?.Replace("(", "").Replace(")", "") == directoryPath.Trim('(', ')'))
                        {
                            PAPER_SIZE = PaperCX02W.PaperSize[i].Number;
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    MessageBox.Show("no printer found!");
                    return false;
                }
            }
        }


        /// <summary>
        /// Stores the photo list and printer in fields because PrintPage reads them. Must run after
        /// PrinterSupportsPaperSize, for PAPER_SIZE, and after an orientation method, for
        /// Orientation, since SetPrintSettingInfo and PrintSetting take both from the fields. An
        /// empty list throws before anything is sent.
        /// </summary>
        public void PrintToPrinter(List<string> photoPaths, string printerName)
        {
            if (photoPaths == null || photoPaths.Count == 0)
            {
                throw new ArgumentException("No photos to print.");
            }

            this.photos = photoPaths;
            this.photoIndex = 0;
            this.totalPhotos = photoPaths.Count;
            this.printerName = printerName; // Store the printer name

            PrintDocument printDocument = new PrintDocument();
            // Each PrintPage call draws one photo, so a list of two gives a two-page job.
            printDocument.PrintPage += new PrintPageEventHandler(this.PrintPage);

            printDocument.PrinterSettings.PrinterName = printerName;

            SetPrintSettingInfo(PAPER_SIZE);

            // Hands the filled PrnSet to PrintSetting together with the document, by ref, before
            // the job is sent.
            PrintSetting(PrnSet, ref printDocument);

            // Send print job. A failed Print() reaches the caller, so the file is not archived:
            // DistributePrintJob shows the error and stops the batch, and the files stay in the
            // hot folder.
            printDocument.Print();
        }

        /// <summary>
        /// Scales each image to cover the whole page and centres it, so overflow on one axis falls
        /// off both edges equally. Example: page 600x400 and image 300x300; fitting the height
        /// gives 400x400, too narrow, so scale 2 gives 600x600, the start (0, -200) halves to (0,
        /// -100), and 100 units are cut at top and bottom.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // A call past the last photo ends the job without drawing.
            if (photoIndex >= totalPhotos)
            {
                e.HasMorePages = false;
            }
            else
            {
                string photoPath = photos[photoIndex];

                // Image.FromFile keeps the file locked until disposed; the using block releases
                // it, so MoveFiles can move the file after printing.
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(photoPath))
                {
                    // Scale to fit the page height
                    float scale = (float)e.PageBounds.Height / image.Height;
                    float scaledWidth = image.Width * scale;
                    float scaledHeight = image.Height * scale;

                    // If the scaled width does not cover the page width, scale to fit the page width instead
                    if (scaledWidth < e.PageBounds.Width)
                    {
                        scale = (float)e.PageBounds.Width / image.Width;
                        scaledWidth = image.Width * scale;
                        scaledHeight = image.Height * scale;
                    }

                    // Calculate the starting point to center the image
                    float startX = (e.PageBounds.Width - scaledWidth);
                    float startY = (e.PageBounds.Height - scaledHeight);

                    // Adjust the center point
                    float centerX = startX / 2;
                    float centerY = startY / 2;

                    // Draw the image centered on the page
                    e.Graphics.DrawImage(image, centerX, centerY, scaledWidth, scaledHeight);
                }

                photoIndex++;

                // More pages are asked for while photos remain, and the document calls PrintPage
                // again for each of them.
                e.HasMorePages = photoIndex < totalPhotos;
            }
        }

    }
}
