/*
 * Runs a hot-folder print station. It lists installed printers on ports whose names contain "USB"
 * and whose names contain "CX", "CZ", "CY" or "CX-02W", and prints image files that are dropped
 * into size-named subfolders of a watched folder. A one-second DispatcherTimer rebuilds the
 * printer table through MakePortList. While watching, a System.Timers timer calls
 * ScanDirectoryAsync, which queues new images in createdFilePaths and passes them to ProcessFiles.
 * ProcessFiles holds a one-slot semaphore, records each file in processedFiles, spreads the files
 * over ready printers in DistributePrintJob, and then moves the printed files into a dated
 * archive. Every print runs PrinterSupportsPaperSize, then an orientation step, then
 * PrintToPrinter, and these share the PAPER_SIZE and PrnSet fields, so that order must hold.
 */
using ImageMagick;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace WPFModernVerticalMenu.Pages
{
    public partial class Export : Page
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        //Collections
        public ObservableCollection<DataItem> DataItems { get; set; }
        /// <summary>
        /// Watched hot folder, set by PathTextBox on each start; scans and the start-up listing
        /// read it, so it is null until the first start.
        /// </summary>
        private string folderPath;
        public string[,] SelectedColumnValues;
        /// <summary>
        /// One-slot lock shared by ProcessFiles and StopWatchingAsync; InitializeWatcher creates it
        /// on the first start and keeps it across later stops and starts.
        /// </summary>
        private SemaphoreSlim processingSemaphore;
        /// <summary>
        /// Folder shown in the path box at startup, taken from the saved setting or, when that is
        /// empty, from My Pictures.
        /// </summary>
        public string currentPath;
        /// <summary>
        /// Archive root next to the hot folder; MoveFiles files everything under
        /// picturesDone\&lt;date&gt;\&lt;media&gt;.
        /// </summary>
        public string picturesDone;
        /// <summary>
        /// Paths waiting to print. Several methods replace it with a new queue instead of draining
        /// it, so code that still holds the old reference keeps working on that one.
        /// </summary>
        private ConcurrentQueue<string> createdFilePaths;
        /// <summary>
        /// Keys of files already taken for printing. A file counts as new again only if its path or
        /// its creation time changes; the shown code only adds to this bag.
        /// </summary>
        private ConcurrentBag<ProcessedFileKey> processedFiles = new ConcurrentBag<ProcessedFileKey>();


        /// <summary>
        /// Printed files waiting to be archived, each paired with the bracketed media folder name
        /// such as "(6x4)", which becomes the archive subfolder; entries leave the list only once
        /// they have moved.
        /// </summary>
        private List<(string filePath, string directoryPath)> filesToMove = new List<(string, string)>();
        //Method for printing photos
        private Devmode1.PRINT_SETTING PrnSet;
        /// <summary>
        /// Paper number set by the latest successful PrinterSupportsPaperSize call and read by
        /// PrintToPrinter, so it always reflects the last match made.
        /// </summary>
        private int PAPER_SIZE;
        /// <summary>
        /// Job state for PrintPage: the photo list, the index of the next page and the page count,
        /// all set by PrintToPrinter before Print starts.
        /// </summary>
        private List<string> photos;
        private int photoIndex;
        private int totalPhotos;
        private string printerName;

        /// <summary>
        /// Repeating scan timer; StopWatchingAsync disposes it and sets it to null, and
        /// StartWatchingAsync builds a new one on the next start.
        /// </summary>
        private Timer scanTimer;
        private bool isFirstRun = true;
        /// <summary>
        /// Limits the spooler message to one per MakePortList pass; it is cleared when a pass gets
        /// through its printer loop.
        /// </summary>
        private bool isSpoolerWarningDisplayed = false;
        public Export()
        {
            InitializeComponent();
            Logger.Info("Initializing Hot Folder.");
            try
            {
                // Order matters here: MakePortList fills DataItems before the grid is bound, and
                // RestorePathText puts the saved folder in the path box before an automatic start
                // reads it.
                MakePortList();
                dataGrid.ItemsSource = DataItems;

                // Refreshes the printer table once a second on the UI thread through RefreshData,
                // independent of whether the folder is being watched.
                DispatcherTimer dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                dispatcherTimer.Start();

                RestorePathText(); // Восстанавливаем путь к аппаратной папке при запуске
                Stop.IsEnabled = false; // Отключаем кнопку "Стоп" после остановки
                InitializeScanTimer();

                // Check if IsAutoChecked is true, then run Start_Click logic
                if (WPFModernVerticalMenu.Properties.Settings.Default.IsAutoChecked)
                {
                    // Start_Click ignores its arguments, so nulls are fine; because it is async
                    // void, the constructor returns before the first batch finishes.
                    Start_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error initializing Hot Folder.");
            }
        }

        private void InitializeScanTimer()
        {
            try
            {
                // The same FileDropDelay setting, in milliseconds, is both the interval between
                // scans and the settle wait inside each scan. With 3000, a file that lands just
                // after a tick is queued about 3 to 6 seconds later.
                int FileDropDelay = WPFModernVerticalMenu.Properties.Settings.Default.FileDropDelay;
                scanTimer = new System.Timers.Timer(FileDropDelay);
                scanTimer.AutoReset = true;
                // The timer fires on a thread-pool thread. Dispatcher.Invoke runs the scan on the
                // UI thread because it reads dataGrid and can show message boxes, and the returned
                // Task is awaited. With AutoReset a tick can arrive while an earlier scan is still
                // awaiting. The semaphore in ProcessFiles keeps their batches from overlapping. A
                // scan that fails, say because the hot folder is gone, is logged and the next tick
                // tries again.
                scanTimer.Elapsed += async (sender, e) =>
                {
                    try { await Dispatcher.Invoke(() => ScanDirectoryAsync()); }
                    catch (Exception ex) { Logger.Error(ex, "Error scanning the hot folder."); }
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to initialize scan timer.");
            }

        }
        /// <summary>
        /// Manual refresh of the printer table; ticks survive because MakePortList copies
        /// IsSelected from the old rows by printer name.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            MakePortList();
        }
        //Watch Hot Folder
        public async Task StartWatchingAsync()
        {
            try
            {
                GetSelectedPrinters();
                // SavePathText runs before PathTextBox rewrites the box to the hot folder, and it
                // strips the hot folder name, so the parent folder is what gets stored.
                SavePathText(); // Save the current path.
                // InitializeWatcher creates the semaphore on the first start, and a fresh queue. It
                // must run before files are enqueued or ProcessFiles is called.
                InitializeWatcher();

                // Start stays disabled until StopWatchingAsync enables it again, so a second start
                // cannot begin while this one is live.
                Start.IsEnabled = false;
                Stop.IsEnabled = true;
                isWatching = true;

                // Every file already present is queued, image or not, and Decision then applies
                // the IndexExiting setting to it. If the folder cannot be listed, the exception is
                // logged and the buttons stay in their watching state.
                var existingFiles = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);
                foreach (var file in existingFiles)
                {
                    createdFilePaths.Enqueue(file);
                }

                // Decision empties the queue when it prints or archives; with any other
                // IndexExiting value the files stay queued and this ProcessFiles call prints them.
                await Decision();
                await ProcessFiles();
                // Stop pressed during that batch ends the watch here.
                if (!isWatching)
                    return;

                // The timer is null after a stop, so it is rebuilt here, which also picks up a
                // changed FileDropDelay.
                if (scanTimer == null)
                {
                    InitializeScanTimer();
                }
                scanTimer.Start();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error in StartWatchingAsync.");
            }
        }

        public async Task StopWatchingAsync()
        {
            try
            {
                if (scanTimer != null)
                {
                    scanTimer.Stop();        // Stop the timer
                    scanTimer.Dispose();      // Release resources associated with the timer
                    scanTimer = null;         // Reset the timer object
                }

                // Change the button states; Start is enabled once a running batch has finished.
                Stop.IsEnabled = false;
                // Cleared before waiting, so a scan that checks isWatching after its settle delay
                // returns without queueing, and a start still in its first batch returns without
                // starting the timer.
                isWatching = false;

                // Clear the file queue
                createdFilePaths = new ConcurrentQueue<string>();

                // Wait for ongoing tasks to complete in ProcessFiles
                if (processingSemaphore != null)
                {
                    // Waits for any batch inside ProcessFiles to finish; the queue is replaced
                    // again inside the lock, which drops whatever a scan queued in the meantime.
                    await processingSemaphore.WaitAsync();
                    try
                    {
                        // Clear the file collection
                        createdFilePaths = new ConcurrentQueue<string>();
                    }
                    finally
                    {
                        processingSemaphore.Release();
                    }
                }
                // Start comes back only after that wait, so a new start cannot overlap the batch
                // that was being stopped.
                Start.IsEnabled = true;

                await Task.CompletedTask; // Ensure the method returns a Task
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while stopping watcher.");
            }
        }

        private async Task ScanDirectoryAsync()
        {
            // Lists every file under the hot folder, media subfolders included; a missing folder
            // throws out to the timer handler, which logs it and tries again on the next tick.
            var files = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);
            if (files.Length > 0)
            {
                // Add a delay to allow files to be copied
                await Task.Delay(WPFModernVerticalMenu.Properties.Settings.Default.FileDropDelay);
                // A stop during the settle wait ends the scan without queueing anything.
                if (!isWatching)
                    return;
                files = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories); // Refresh the list of files after the delay

                foreach (var file in files)
                {
                    // Files that are not images are never queued here and stay in the folder
                    // untouched.
                    if (IsImageFile(file)) // Check if the file is an image
                    {
                        var fileInfo = new FileInfo(file);
                        // A file is skipped when its path and creation time match a recorded key
                        // or when its path is already waiting in the queue, so a file printed
                        // earlier that still sits in the folder is not printed twice.
                        var fileKey = new ProcessedFileKey(file, fileInfo.CreationTime);

                        // Check if the file has already been processed or is currently being processed
                        if (!processedFiles.Contains(fileKey) && !createdFilePaths.Contains(file))
                        {
                            // Add the file to the processing queue
                            createdFilePaths.Enqueue(file);
                        }
                    }
                }
            }

            // If there are any files to process, call ProcessFiles
            if (createdFilePaths.Count > 0)
            {
                // Runs whenever anything is queued, even if this scan added nothing new.
                await ProcessFiles();
            }
        }

        private bool IsImageFile(string filePath)
        {
            // Matching uses the extension only, after lower-casing, so "photo.JPG" passes and
            // "photo.jpg.tmp" does not.
            var extensions = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tiff", ".svg" };
            var fileExtension = Path.GetExtension(filePath).ToLower();
            return extensions.Contains(fileExtension);
        }

        /// <summary>
        /// Pairs a display text with a number; ToString returns the text, so a list control shows
        /// the text.
        /// </summary>
        public struct ComboItem
        {
            public string Text;
            public int Number;
            public override string ToString()
            {
                return Text; // Displayed as string
            }
            public ComboItem(string text, int number)
            {
                Text = text;
                Number = number;
            }
        }

        private async void CheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handles the row tick itself: the CheckBox and the bound DataItem are both flipped,
            // and the event is marked handled so the default toggle does not run as well.
            CheckBox checkBox = sender as CheckBox;
            checkBox.IsChecked = !checkBox.IsChecked; // Reverse the state of the selection (select/deselect)

            // Get the DataContext of the string on which the link is currently pressed
            DataItem dataModel = checkBox.DataContext as DataItem;

            // Find the DataModel model object that matches this string
            if (dataModel != null)
            {
                dataModel.IsSelected = !dataModel.IsSelected;
            }

            e.Handled = true;          // We prohibit further processing of the click to avoid repetitions
            // After any change of selection, watching stops; the new selection takes effect only
            // when Start is pressed again, which rebuilds the media folders for it.
            await StopWatchingAsync(); // Stop the watcher if it is currently running
        }
        // Method to clear text
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the path box wipes it, so a new folder is typed from scratch.
            path.Text = "";
        }
        // Method to update the data of PrinterStatus
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Runs every second on the UI thread and rebuilds the whole printer table, querying
            // every USB printer each time.
            RefreshData();
        }
        //Watch Hot Folder function
        private void PathTextBox()
        {
            // Turns the typed path into the hot folder and the archive. An existing folder that
            // does not name the hot folder gets a hot-folder subfolder and a "PhotoArchive" folder
            // beside it, and the box is rewritten to the hot folder, so the next start takes the
            // last branch. For C:\Photos this gives C:\Photos\<hot folder> and
            // C:\Photos\PhotoArchive.
            string myDirectory = path.Text;

            if (Directory.Exists(myDirectory) && currentPath == path.Text && !path.Text.Contains("CitizenHotFolder"))
            {
                folderPath = Path.Combine(path.Text, "CitizenHotFolder");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                picturesDone = Path.Combine(path.Text, "PhotoArchive");
                if (!Directory.Exists(picturesDone))
                {
                    Directory.CreateDirectory(picturesDone);
                }
                path.Text = folderPath;
            }
            else if (Directory.Exists(myDirectory) && currentPath != path.Text && !path.Text.Contains("CitizenHotFolder"))
            {
                folderPath = Path.Combine(path.Text, "CitizenHotFolder");
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                picturesDone = Path.Combine(path.Text, "PhotoArchive");
                if (!Directory.Exists(picturesDone))
                {
                    Directory.CreateDirectory(picturesDone);
                }
                path.Text = folderPath;
            }
            else
            {
                // A path that does not exist, or that already contains the hot folder name, is
                // used as it is; a missing folder is not created here, so the later listing
                // throws.
                folderPath = path.Text;
                // A hot folder typed in has its archive beside it, where the branches above make it.
                if (Path.GetFileName(path.Text.TrimEnd('\\')) == "CitizenHotFolder")
                {
                    // For C:\Photos\<hot folder>\ the trailing backslash is trimmed so that
                    // GetFileName sees the folder, and the archive becomes C:\Photos\PhotoArchive.
                    picturesDone = Path.Combine(Path.GetDirectoryName(path.Text.TrimEnd('\\')), "PhotoArchive");
                    Directory.CreateDirectory(picturesDone);
                }
            }
        }

        private void SavePathText()
        {
            try
            {
                string folderText = path.Text;
                // A path that contains the hot folder name is stored as its parent, so on the next
                // launch PathTextBox adds the subfolder again instead of nesting it. Only one
                // level is removed: C:\P\<hot folder>\6x4 would be saved as C:\P\<hot folder>.
                if (folderText.Contains("CitizenHotFolder"))
                {
                    folderText = System.IO.Path.GetDirectoryName(folderText);
                }
                Properties.Settings.Default.PathText = folderText;
                Properties.Settings.Default.Save();

                // The backup is taken right after a save, so RestorePathText can fall back to the
                // last settings that were written.
                BackupConfigFile();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error saving PathText.");
            }
        }

        private void BackupConfigFile()
        {
            try
            {
                // Copies the per-user settings file to the same name plus ".bak", overwriting the
                // previous backup; when there is no settings file yet, nothing is copied.
                string configPath = GetConfigFilePath();
                string backupConfigPath = GetBackupFilePath();

                if (File.Exists(configPath))
                {
                    File.Copy(configPath, backupConfigPath, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error backing up configuration file.");
            }
        }

        private void RestorePathText()
        {
            try
            {
                // Runs at startup before the path is shown. A missing settings file is restored
                // from the backup, and a file that fails to parse is deleted first and then
                // restored.
                string configPath = GetConfigFilePath();
                string backupConfigPath = GetBackupFilePath();

                if (!File.Exists(configPath))
                {
                    Logger.Warn("Configuration file does not exist. Attempting to restore from backup.");
                    RestoreFromBackup();
                }
                else
                {
                    // Check if the configuration file is correct
                    try
                    {
                        // Opening the configuration is the test: a parse error raises
                        // ConfigurationErrorsException and leads to the restore below.
                        var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                        Logger.Info("Configuration file loaded successfully.");
                    }
                    catch (ConfigurationErrorsException ex)
                    {
                        Logger.Error(ex, "Configuration file is corrupted. Attempting to restore from backup.");
                        File.Delete(configPath);
                        RestoreFromBackup();
                    }
                }

                // Set the path to the hardware folder if it is already saved, otherwise set it to the default folder
                currentPath = !string.IsNullOrEmpty(Properties.Settings.Default.PathText) ? Properties.Settings.Default.PathText : Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                // When the saved path is empty, My Pictures is shown, and on start PathTextBox
                // gives it its own hot folder and archive.
                path.Text = currentPath;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error restoring PathText.");
                MessageBox.Show("An error occurred while restoring the settings. Default settings will be used.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                // Any other failure resets the settings to defaults and saves them, which writes a
                // fresh settings file.
                Properties.Settings.Default.Reset();
                Properties.Settings.Default.Save();

                currentPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                path.Text = currentPath;
            }
        }

        private string GetConfigFilePath()
        {
            try
            {
                // PerUserRoamingAndLocal gives the path of the local per-user settings file that
                // Settings.Default.Save writes.
                return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            }
            catch (ConfigurationErrorsException ex)
            {
                // A file that cannot be parsed is named by the error, so it can still be replaced.
                return ex.Filename;
            }
        }

        private string GetBackupFilePath()
        {
            var configPath = GetConfigFilePath();
            return configPath + ".bak";
        }

        private void RestoreFromBackup()
        {
            try
            {
                // The backup overwrites the settings file. With no backup, or when the copy fails,
                // the settings are reset to defaults and saved, so a usable file exists
                // afterwards.
                string configPath = GetConfigFilePath();
                string backupConfigPath = GetBackupFilePath();

                if (File.Exists(backupConfigPath))
                {
                    File.Copy(backupConfigPath, configPath, true);
                }
                else
                {
                    Logger.Warn("No backup configuration file available. Resetting to defaults.");
                    Properties.Settings.Default.Reset();
                    Properties.Settings.Default.Save();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error restoring configuration file from backup.");
                Properties.Settings.Default.Reset();
                Properties.Settings.Default.Save();
            }
        }


        //Directory connection method and directories for file printing
        private void InitializeWatcher()
        {
            // Build paths to hot folders
            PathTextBox();

            // Iterate through the data in the table
            SelectedColumnValues = new string[3, 0];
            // For each selected printer, one subfolder is created per paper size, named like the
            // size without parentheses: "(6x4)" becomes "6x4". The table is read from index 0 up
            // to 63 and stops at the first empty name. Entries containing "PR" are always skipped,
            // and entries containing "2" are skipped too except for "CX-02W" names.
            foreach (DataItem item in dataGrid.ItemsSource)
            {
                int i = 0;

                // Rows that are not selected create nothing, and folders made earlier for a
                // printer that is now unticked are left in place.
                if (item.IsSelected == true)
                {
                    if (item.Column1.Contains("CX") && !item.Column1.Contains("W"))
                    {
                        // Each block asks its paper class for this printer's table and then walks
                        // it from index 0 up to MediaNumMax.
                        PaperCX02.GetPaperSizeInfo(item.Column1);
                        for (i = 0; i < PaperCX02.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCX02.PaperSize[i].Name))
                            {
                                // For example, a Name of "(6x4)" gives the folder 6x4, and
                                // PrinterSupportsPaperSize later wraps that folder name back into
                                // "(6x4)" to find the same entry.
                                var folderName = PaperCX02.PaperSize[i].Name.Replace("(", "").Replace(")", "");

                                if (folderName.Contains("PR") || folderName.Contains("2"))
                                {
                                    continue;
                                }
                                // Folders that already exist are kept, so files already waiting in
                                // them are not touched.
                                var mediaPath = Path.Combine(folderPath, folderName);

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

                    if (item.Column1.Contains("CZ"))
                    {
                        PaperCZ.GetPaperSizeInfo(item.Column1);
                        for (i = 0; i < PaperCZ.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCZ.PaperSize[i].Name))
                            {
                                var folderName = PaperCZ.PaperSize[i].Name.Replace("(", "").Replace(")", "");

                                if (folderName.Contains("PR") || folderName.Contains("2"))
                                {
                                    continue;
                                }
                                var mediaPath = Path.Combine(folderPath, folderName);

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

                    if (item.Column1.Contains("CY"))
                    {
                        PaperCY02.GetPaperSizeInfo(item.Column1);
                        for (i = 0; i < PaperCY02.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCY02.PaperSize[i].Name))
                            {
                                var folderName = PaperCY02.PaperSize[i].Name.Replace("(", "").Replace(")", "");

                                if (folderName.Contains("PR") || folderName.Contains("2"))
                                {
                                    continue;
                                }
                                var mediaPath = Path.Combine(folderPath, folderName);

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

                    if (item.Column1.Contains("CX-02W"))
                    {
                        PaperCX02W.GetPaperSizeInfo(item.Column1);
                        for (i = 0; i < PaperCX02W.MediaNumMax; i++)
                        {
                            if (!string.IsNullOrEmpty(PaperCX02W.PaperSize[i].Name))
                            {
                                var folderName = PaperCX02W.PaperSize[i].Name.Replace("(", "").Replace(")", "");

                                if (folderName.Contains("PR"))
                                {
                                    continue;
                                }
                                var mediaPath = Path.Combine(folderPath, folderName);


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

            // One semaphore for every start, so a batch still running from an earlier start and
            // the batches of this one wait for each other and release the same slot.
            processingSemaphore ??= new SemaphoreSlim(1, 1);
            // A fresh queue on each start drops any paths queued before the stop;
            // StartWatchingAsync fills it right after this returns.
            createdFilePaths = new ConcurrentQueue<string>();
        }

        private async Task ProcessFiles()
        {
            Debug.WriteLine("Entering ProcessFiles method.");
            // Every caller waits here, so batches run one at a time; a scan tick that arrives
            // mid-batch waits instead of being skipped, and usually finds the queue empty once it
            // gets in.
            await processingSemaphore.WaitAsync();
            try
            {
                Debug.WriteLine("Acquired semaphore.");

                // Get the list of selected printers
                var selectedPrinters = GetSelectedPrinters();
                Debug.WriteLine($"Selected printers count: {selectedPrinters.Count}");
                if (selectedPrinters.Count == 0)
                {
                    Debug.WriteLine("No printers selected. Exiting ProcessFiles.");
                    return;
                }

                List<string> filesToPrint = new List<string>();
                // A file is marked processed as soon as it is taken, before it prints. A path
                // queued twice is taken once, because the second copy finds its key already in the
                // bag.
                while (createdFilePaths.TryDequeue(out string filePath))
                {
                    Debug.WriteLine($"Dequeued file: {filePath}");
                    var fileInfo = new FileInfo(filePath);
                    var fileKey = new ProcessedFileKey(filePath, fileInfo.CreationTime);
                    if (!processedFiles.Contains(fileKey))
                    {
                        Debug.WriteLine($"File not processed yet: {filePath}");
                        filesToPrint.Add(filePath);
                        processedFiles.Add(fileKey);
                    }
                }

                if (filesToPrint.Count == 0)
                {
                    Debug.WriteLine("No files to print. Exiting ProcessFiles.");
                    return;
                }

                // DistributePrintJob adds each printed file to filesToMove. Files that did not
                // print stay in the folder, and scans do not queue them again because their keys
                // are recorded.
                await DistributePrintJob(selectedPrinters, filesToPrint);
                Debug.WriteLine("DistributePrintJob completed.");

                bool success = false;
                int retryCount = 0;

                // Up to three move attempts, each 2 s after the previous step. A message is shown
                // only after the third failure, and the files still unmoved are then given up.
                while (!success && retryCount < 3)
                {
                    try
                    {
                        // The 2-second wait comes before every attempt, the first included, so a
                        // clean batch finishes about 2 s after printing and one that fails three
                        // times about 6 s after.
                        await Task.Delay(2000);
                        Debug.WriteLine("Attempting to move files after print job.");
                        MoveFilesAfterPrintJob();
                        if (filesToMove.Count > 0)
                        {
                            // Throwing here sends a partial move into the retry path, and the next
                            // MoveFilesAfterPrintJob call retries only the entries still listed.
                            throw new IOException(filesToMove.Count + " printed file(s) could not be moved to the archive.");
                        }

                        success = true;
                        Debug.WriteLine("Files moved successfully.");
                    }
                    catch (Exception ex)
                    {
                        retryCount++;

                        Debug.WriteLine($"Error moving files. Attempt {retryCount} of 3. Exception: {ex.Message}");

                        if (retryCount >= 3)
                        {
                            // Clearing gives up on archiving those files; they stay in the hot
                            // folder, but their keys are recorded, so scans skip them.
                            filesToMove.Clear();
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception in ProcessFiles: " + ex.Message);
                // The batch's files are already marked processed, so the failure is shown. Files
                // printed before it are still moved, so a later start does not print them again.
                Logger.Error(ex, "Error in ProcessFiles.");
                // A move failure here is logged per file inside MoveFilesAfterPrintJob and does
                // not escape, so the message box below still shows.
                MoveFilesAfterPrintJob();
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Debug.WriteLine("Releasing semaphore.");
                // Released on every path, early returns included, so the next batch or
                // StopWatchingAsync can continue.
                processingSemaphore.Release();
                Debug.WriteLine("Exited ProcessFiles method.");
            }
        }


        private List<DataItem> GetSelectedPrinters()
        {
            // The items are the rows shown at this moment. MakePortList replaces the collection
            // every second, so later code refreshes a printer's status by name through
            // UpdatePrinterStatus.
            var selectedPrinters = new List<DataItem>();
            foreach (DataItem item in dataGrid.ItemsSource)
            {
                if (item.IsSelected) selectedPrinters.Add(item);
            }
            return selectedPrinters;
        }

        private async Task DistributePrintJob(List<DataItem> selectedPrinters, List<string> filesToPrint)
        {
            // Filtering printers that support the paper size of at least one file
            var printersSupportingPaperSize = new List<DataItem>();
            // The first pass keeps each printer that takes at least one file. Each check also
            // overwrites PAPER_SIZE, which is why the print loop calls PrinterSupportsPaperSize
            // again just before it prints.
            foreach (var printer in selectedPrinters)
            {
                foreach (var file in filesToPrint)
                {
                    if (PrinterSupportsPaperSize(printer.Column1, file, out string directoryPath, printer.Column2))
                    {
                        printersSupportingPaperSize.Add(printer);
                        break; // We found at least one file that the printer supports, no need to check the rest of the files
                    }
                }
            }

            if (printersSupportingPaperSize.Count == 0)
            {
                Logger.Warn("No printers available that support the required paper size.");
                return;
            }

            // currentPrinterIndex carries over from file to file, giving a round robin: with ready
            // printers A and B and files 1 to 3, A prints 1, B prints 2 and A prints 3.
            int currentPrinterIndex = 0;
            for (int fileIndex = 0; fileIndex < filesToPrint.Count; fileIndex++)
            {
                var file = filesToPrint[fileIndex];
                bool jobPrinted = false;
                // Whether some printer takes this file's size, and how many printers were asked.
                bool fileSupported = false;
                int printersAsked = 0;
                // Loops until the file prints or no kept printer takes its size. A supported file
                // waits here for as long as every printer taking it stays not ready, pausing 1 s
                // after each full round.
                while (!jobPrinted)
                {
                    var printer = printersSupportingPaperSize[currentPrinterIndex];
                    if (PrinterSupportsPaperSize(printer.Column1, file, out string directoryPath, printer.Column2))
                    {
                        fileSupported = true;
                        Debug.WriteLine("Printer " + printer.Column1 + " supports file: " + file);
                        // Status is copied from the current grid row by name, because this printer
                        // object may belong to an older table.
                        UpdatePrinterStatus(printer);
                        // Only the three status strings that IsPrinterReady lists count as ready;
                        // any other status makes the loop move on to the next printer.
                        if (IsPrinterReady(printer))
                        {
                            // Two files go into one two-page job when DoublePrint allows this
                            // media and folder and the next file is in the same folder. For
                            // example, media "6x8" on a CX printer with two files in the 6x4
                            // folder. fileIndex++ then skips the partner.
                            if (DoublePrint(printer.Column1, printer.Column2, directoryPath)
                                && fileIndex + 1 < filesToPrint.Count
                                && ArePhotosFromSameFolderAndSize(file, filesToPrint[fileIndex + 1]))
                            {
                                // DetermineOrientation rotates portrait images on disk and sets
                                // PrnSet.Orientation. It leaves PAPER_SIZE alone, so the value
                                // found for the first file applies to both.
                                DetermineOrientation(file);

                                var nextFilePath = filesToPrint[fileIndex + 1];
                                DetermineOrientation(nextFilePath);

                                // If the job fails, neither file is queued for moving, both stay
                                // recorded as processed, and the partner is still skipped.
                                if (PrintToPrinter(new List<string> { file, nextFilePath }, printer.Column1))
                                {
                                    filesToMove.Add((file, directoryPath));
                                    filesToMove.Add((nextFilePath, directoryPath));
                                }

                                fileIndex++;
                            }
                            else
                            {
                                // A single file's orientation comes from comparing the folder size
                                // with the media size, and the file may be rotated and rewritten
                                // first. After three failed opens this throws, which ends the
                                // whole batch in the catch of ProcessFiles.
                                DetermineAndDisplayOrientation(file, printer.Column2);
                                if (PrintToPrinter(new List<string> { file }, printer.Column1))
                                {
                                    filesToMove.Add((file, directoryPath));
                                }
                            }

                            UpdatePrinterStatus(printer);

                            jobPrinted = true;
                            // The next file starts at the printer after the one that just printed.
                            currentPrinterIndex = (currentPrinterIndex + 1) % printersSupportingPaperSize.Count;
                        }
                    }

                    if (!jobPrinted)
                    {
                        // A file whose size no printer takes is left unprinted and not moved, as
                        // above, and the next file goes on.
                        if (!fileSupported && ++printersAsked >= printersSupportingPaperSize.Count)
                        {
                            Logger.Warn("No printer supports the paper size of " + file);
                            break;
                        }
                        currentPrinterIndex = (currentPrinterIndex + 1) % printersSupportingPaperSize.Count;
                        // Wrapping back to index 0 marks a full round, so the 1 s pause comes once
                        // per round, not once per printer.
                        if (currentPrinterIndex == 0)
                        {
                            Logger.Warn("All printers are busy. Waiting for a printer to become available...");
                            await Task.Delay(1000);
                        }
                    }
                }
            }
        }

        private bool ArePhotosFromSameFolderAndSize(string photo1Path, string photo2Path)
        {
            // Compares folders only, since the folder alone chooses the paper size. a\6x4\1.jpg
            // and a\6x4\2.jpg pair; a\6x4\1.jpg and a\5x7\2.jpg do not.
            var directoryPath1 = Path.GetDirectoryName(photo1Path);
            var directoryPath2 = Path.GetDirectoryName(photo2Path);

            if (directoryPath1 != directoryPath2)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A failed move is logged and the remaining files are still moved. Only moved files leave
        /// the list, so a file that failed, say one the spooler still holds, is tried again by the
        /// next call.
        /// </summary>
        private void MoveFilesAfterPrintJob()
        {
            // Iterates over a copy because entries are removed from filesToMove inside the loop.
            foreach (var (filePath, directoryPath) in filesToMove.ToList())
            {
                try
                {
                    MoveFiles(filePath, directoryPath);
                    filesToMove.Remove((filePath, directoryPath));
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Error moving " + filePath);
                }
            }
        }


        private bool IsPrinterReady(DataItem printer)
        {
            // Exact, case-sensitive comparison with the status text MakePortList stored; any other
            // status is treated as not ready.
            return printer.Column3 == "Idle" || printer.Column3 == "Standby Mode" || printer.Column3 == "STANDSTILL";
        }

        private async Task Decision()
        {
            // isProcessing stops a second call from showing the dialog or printing while the first
            // is still awaiting; an empty queue does nothing.
            if (createdFilePaths.Count != 0 && !isProcessing)
            {
                isProcessing = true;
                // IndexExiting 2 asks the user, 0 prints and 1 archives without asking, and any
                // other value leaves the queue for ProcessFiles.
                try
                {
                    // Determine what to do with files already in the folder
                    if (Properties.Settings.Default.IndexExiting == 2)
                    {
                        MessageBoxResult result = MessageBox.Show("You have photos in the folder. Press yes if you want to reprint.", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question);
                        if (result == MessageBoxResult.Yes)
                        {
                            await PerformPrintOperation();
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            // Choosing No moves the files into the archive's "Deleted" folder
                            // rather than deleting them, and no keys are recorded for them.
                            PerformDeleteOperation();
                        }
                    }
                    else if (Properties.Settings.Default.IndexExiting == 0)
                    {
                        await PerformPrintOperation();
                    }
                    else if (Properties.Settings.Default.IndexExiting == 1)
                    {
                        PerformDeleteOperation();
                    }
                }
                finally
                {
                    isProcessing = false;
                }
            }
        }

        private void UpdatePrinterStatus(DataItem printer)
        {
            // Finds the row by printer name in the grid's current collection, which MakePortList
            // rebuilds every second; if the printer has dropped out of the table, the old status
            // is kept.
            var updatedItem = dataGrid.ItemsSource.Cast<DataItem>()
                .FirstOrDefault(p => p.Column1 == printer.Column1);
            if (updatedItem != null)
            {
                printer.Column3 = updatedItem.Column3;
            }
            Debug.WriteLine("Status: " + printer.Column1 + ", current " + printer.Column3);
        }

        //Performing printing or deleting operations
        private async Task PerformPrintOperation()
        {
            // Unlike ProcessFiles, this records keys after printing rather than before, and it
            // records every file in the list, whether it printed or not.
            List<DataItem> selectedPrinters = GetSelectedPrinters();
            if (selectedPrinters.Count > 0)
            {
                // Copy the queue and empty it, so the ProcessFiles call that follows does not print these again.
                List<string> filesToPrint = createdFilePaths.ToList();
                createdFilePaths = new ConcurrentQueue<string>();
                await DistributePrintJob(selectedPrinters, filesToPrint);

                // Add processed files to the collection of processed files
                foreach (var filePath in filesToPrint)
                {
                    var fileInfo = new FileInfo(filePath);
                    var fileKey = new ProcessedFileKey(filePath, fileInfo.CreationTime);
                    processedFiles.Add(fileKey);
                }

                // Wait for the print job to finish and move the files
                int delayMilliseconds = 5000; // 5 seconds delay
                // The fixed 5 s wait comes before a single move attempt; files that still fail to
                // move stay in filesToMove for the next batch's move.
                await Task.Delay(delayMilliseconds);
                MoveFilesAfterPrintJob();
            }
            else
            {
                // Displaying a message about the absence of selected printers
                System.Windows.MessageBox.Show("No printers are selected for the print operation.", "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }
        private void PerformDeleteOperation()
        {
            // Moves every queued file, image or not, to picturesDone\<date>\Deleted. A failing
            // move throws out of the loop and leaves the queue as it was.
            var filesToDelete = createdFilePaths.ToList();
            foreach (var file in filesToDelete)
                MoveFiles(file, "Deleted");
            createdFilePaths = new ConcurrentQueue<string>();
        }
        private bool IsSpoolerRunning()
        {
            using ServiceController sc = new ServiceController("Spooler");
            // Checked only after a printer query fails, to tell a stopped spooler apart from a
            // single failing printer.
            return sc.Status == ServiceControllerStatus.Running;
        }

        //Build the list of connected printers
        private int MakePortList()
        {
            string mediaString, stat, mediaCount;
            string portName = null;
            int count = 0;

            // Snapshot of the old rows, taken before DataItems is replaced, so ticks can be copied
            // across by name further down.
            ObservableCollection<DataItem> previousItems = new ObservableCollection<DataItem>(DataItems ?? new ObservableCollection<DataItem>());
            //Collection clearing
            DataItems = new ObservableCollection<DataItem>();

            try
            {
                StringBuilder paperTitle = new StringBuilder(256);
                var selectedIds = SaveSelectedIds();

                foreach (string printerName in PrinterSettings.InstalledPrinters)
                {
                    // Printers whose settings are not valid are skipped before their port is
                    // queried.
                    if (!IsPrinterAvailable(printerName)) continue;

                    try
                    {
                        portName = GetPrinterPort.GetPortName(printerName); // Use the correct function to get the port name.

                        // count is the return value and counts every USB printer seen, including
                        // ones that are skipped or dropped later, not the rows added.
                        if (!string.IsNullOrEmpty(portName) && portName.Contains("USB"))
                        {
                            count++;

                            // Branch order matters: a "CX-02W" name contains a W, so it falls past
                            // the first test and reaches the last branch.
                            if (printerName.Contains("CX") && !printerName.Contains("W"))
                            {
                                int hnd = CsjCx2Status.PortInitialize(portName);
                                mediaCount = CsjCx2Status.GetMediaCounter(hnd).ToString();
                                stat = Module2.GetStateStr(hnd); // STATUS
                                CsjCx2Status.GetMedia(hnd, paperTitle);
                            }
                            else if (printerName.Contains("CZ"))
                            {
                                int hnd = CZ01Stat.PortInitialize(portName);
                                stat = Module3.GetStateStr(hnd); // STATUS
                                if (stat == "ERROR")
                                {
                                    // A CZ printer that reports ERROR is dropped before its
                                    // counters are read; the other models read every value first
                                    // and are filtered below.
                                    continue;
                                }
                                else
                                {
                                    mediaCount = CZ01Stat.GetMediaCounter(hnd).ToString();
                                    CZ01Stat.GetMedia(hnd, paperTitle);
                                }
                            }
                            else if (printerName.Contains("CY"))
                            {
                                int hnd = CyStat.PortInitialize(portName);
                                mediaCount = CyStat.GetMediaCounter(hnd).ToString();
                                stat = Module1.GetStateStr(hnd); // STATUS
                                CyStat.GetMedia(hnd, paperTitle);
                            }
                            else if (printerName.Contains("CX-02W"))
                            {
                                int hnd = CX2WStat.PortInitialize(portName);
                                mediaCount = CX2WStat.GetMediaCounter(hnd).ToString();
                                stat = Module4.GetStateStr(hnd); // STATUS
                                CX2WStat.GetMedia(hnd, paperTitle);
                            }
                            else
                            {
                                continue;
                            }
                            // Line breaks are removed before the code is looked up.
                            mediaString = paperTitle.ToString().Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                            // Known codes become size names like the media folders use, for
                            // example "00301" becomes "6x4"; any other code stays as raw text in
                            // Column2.
                            switch (mediaString)
                            {
                                case "00200": mediaString = "5x3.5"; break;
                                case "00301": mediaString = "6x4"; break;
                                case "00210": mediaString = "5x7"; break;
                                case "00310": mediaString = "6x8"; break;
                                case "00400": mediaString = "6x9"; break;
                                case "00500": mediaString = "8x10"; break;
                                case "00510": mediaString = "8x12"; break;
                                case "00600": mediaString = "A4"; break;
                                case "00150": mediaString = "4x6"; break;
                                case "00161": mediaString = "4.5x8"; break;
                                case "00000": mediaString = "Empty"; break;

                            }
                            // A row needs media text, a status other than ERROR and a counter
                            // other than -1; a printer that fails any of these is left out of this
                            // refresh.
                            if (!string.IsNullOrEmpty(mediaString) &&
                                !string.IsNullOrEmpty(stat) &&
                                stat != "ERROR" && mediaCount != "-1")
                            {
                                DataItems.Add(new DataItem { Column1 = printerName, Column2 = mediaString, Column3 = stat, Column4 = mediaCount });

                            }
                        }
                    }
                    catch (Win32Exception ex)
                    {
                        // A Windows error for one printer is logged, and the loop goes on to the
                        // next printer.
                        Logger.Error("RPC error for " + printerName + ": " + ex.Message);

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
                // Cleared once the printer loop finishes, so the message is limited to one per
                // pass rather than one for the whole run.
                isSpoolerWarningDisplayed = false;

                // Rebinding the grid to the new collection replaces its rows; the loop below
                // brings the selection back.
                dataGrid.ItemsSource = DataItems;
                RestoreSelectedIds(selectedIds);

                // Duplicate the field selection:
                foreach (var item in DataItems)
                {
                    // Find an element in the previous collection with the same PrinterName utility
                    var previousItem = previousItems.FirstOrDefault(prev => prev.Column1 == item.Column1);

                    // If the previous element was found, we copy the IsSelected field to the new element
                    if (previousItem != null)
                    {
                        item.IsSelected = previousItem.IsSelected;
                    }
                    else
                    {
                        // A printer not seen in the previous table starts ticked, so the next
                        // batch uses it without a click.
                        item.IsSelected = true;
                    }
                }

            }
            catch (Exception ex)
            {
                if (!IsSpoolerRunning())
                {
                    if (!isSpoolerWarningDisplayed)
                    {
                        MessageBox.Show("Print Spooler service is not running. Please start the service.");
                        isSpoolerWarningDisplayed = true;
                    }
                }
                // Any other failure returns 0 and leaves DataItems as the new, partly filled
                // collection, while the grid keeps the collection it was bound to.
                return 0;
            }

            return count;
        }

        private void RefreshData()
        {
            // Taken before MakePortList replaces DataItems, so these names come from the table the
            // user last saw.
            var selectedIds = SaveSelectedIds();
            MakePortList();
            RestoreSelectedIds(selectedIds);
        }

        private List<string> SaveSelectedIds()
        {
            var selectedIds = new List<string>();
            foreach (var item in DataItems)
            {
                if (item.IsSelected) selectedIds.Add(item.Column1);
            }
            return selectedIds;
        }

        private void RestoreSelectedIds(List<string> selectedIds)
        {
            // Only sets ticks: a row whose name is listed is ticked, and any other row keeps
            // whatever state it had.
            foreach (var item in DataItems)
            {
                if (selectedIds.Contains(item.Column1))
                {
                    item.IsSelected = true;
                }
                else
                {
                    if (!item.IsSelected)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        public void SetPrintSettingInfo(int paper_size)
        {
            // Copies the paper number and the colour settings into PrnSet. Orientation must
            // already be set, because PrintToPrinter hands PrnSet to Devmode1.PrintSetting right
            // after this.
            PrnSet.PaperSize = (short)paper_size;

            if (WPFModernVerticalMenu.Properties.Settings.Default.EnableICCProfiles)
            {
                PrnSet.ICMMethod = 2;
            }
            else
            {
                PrnSet.ICMMethod = 1;
            }

            PrnSet.ColorAdjustment = 1;
            PrnSet.Border = 0;

            //General adjustment
            PrnSet.AdjGammaR = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaR;
            PrnSet.AdjGammaG = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaG;
            PrnSet.AdjGammaB = WPFModernVerticalMenu.Properties.Settings.Default.AdjGammaB;
            PrnSet.AdjBrightnessR = WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessR;
            PrnSet.AdjBrightnessG= WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessG;
            PrnSet.AdjBrightnessB= WPFModernVerticalMenu.Properties.Settings.Default.AdjBrightnessB;
            PrnSet.AdjContrastR= WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastR;
            PrnSet.AdjContrastG = WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastG;
            PrnSet.AdjContrastB= WPFModernVerticalMenu.Properties.Settings.Default.AdjContrastB;
            PrnSet.AdjChroma= WPFModernVerticalMenu.Properties.Settings.Default.AdjChroma;
            PrnSet.Sharpness= WPFModernVerticalMenu.Properties.Settings.Default.Sharpness;

            //Overlay Finish
            PrnSet.OvercoatFinish = 0;

            //Print retries
            PrnSet.PrintRetry = 0;//Prohibition of automatic resumption of printing
        }

        private async void Start_Click(object sender, RoutedEventArgs e)
        {

            // Also called from the constructor with null arguments when IsAutoChecked is set.
            await StartWatchingAsync();
        }

        private async void End_Click(object sender, RoutedEventArgs e)
        {
            await StopWatchingAsync();
        }

        /// <summary>
        /// Set only by Decision, for the length of its dialog and its print or archive step.
        /// </summary>
        private bool isProcessing = false;

        /// <summary>
        /// True between a start and a stop; scans check it after their settle delay, and
        /// StartWatchingAsync checks it before it starts the timer.
        /// </summary>
        private bool isWatching = false;


        private bool DoublePrint(string printerName, string media, string directoryPath)
        {
            //CX02W & CX02
            if (printerName.Contains("CX"))
            {
                // directoryPath is the bracketed folder name from PrinterSupportsPaperSize. A file
                // in ...\6x4 on a CX printer loaded with "6x8" can pair, while the same file
                // prints alone on "5x7". Names containing CX include CX-02W.
                return
                    //CX02W & CX02
                    ((media.Trim() == "6x9")
                    || (media.Trim() == "6x8")
                    || (media.Trim() == "8x12")) && (directoryPath.Trim() == "(6x4)" || directoryPath.Trim() == "(8x6)");
            }

            return false;
        }

        private void MoveFiles(string file, string media)
        {
            var fileName = Path.GetFileName(file);

            // The archive path is picturesDone\<today as dd.MM.yyyy>\<media>, where media is the
            // bracketed folder name or "Deleted"; p.jpg from the 6x4 folder goes to
            // PhotoArchive\<date>\(6x4)\p.jpg.
            var date = DateTime.Now.ToString("dd.MM.yyyy");
            var filesDoneFolder = Path.Combine(picturesDone, date, media);

            if (!Directory.Exists(filesDoneFolder))
            {
                Directory.CreateDirectory(filesDoneFolder);
            }

            var newPath = Path.Combine(filesDoneFolder, fileName);

            // A name clash adds a timestamp to the second, so p.jpg becomes
            // p_<ddMMyyyyHHmmss>.jpg. A second clash within the same second makes File.Move throw,
            // and MoveFilesAfterPrintJob keeps the file for a retry.
            if (File.Exists(newPath))
            {
                // Add a timestamp to the file name
                var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(file);
                var fileExtension = Path.GetExtension(file);
                var newFileName = fileNameWithoutExtension + "_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + fileExtension;
                newPath = Path.Combine(filesDoneFolder, newFileName);

                File.Move(file, newPath);
            }
            else
            {
                File.Move(file, newPath);
            }
        }

        public int DetermineOrientation(string imagePath)
        {
            // Loads the image with its EXIF orientation applied. A portrait image is turned 90
            // degrees and written back over the original file, so calling this again on the same
            // file finds it landscape. A square image counts as portrait and is rotated too.
            using (MagickImage image = new MagickImage(imagePath))
            {
                image.AutoOrient();

                int Width = (int)image.Width;
                int Height = (int)image.Height;

                if (Width > Height)
                {
                    PrnSet.Orientation = 1; // paramètre paysage
                }
                else
                {
                    image.Rotate(90);
                    image.Write(imagePath); // Save the image after rotation
                    PrnSet.Orientation = 1; // paramètre paysage
                }
            }
            return PrnSet.Orientation;
        }

        public int DetermineAndDisplayOrientation(string imagePath, string media)
        {
            // Up to three tries. Only a failure to open the image is retried; every other
            // exception goes to the caller.
            int retryCount = 0;

            while (retryCount < 3)
            {
                try
                {
                    string directoryPath = System.IO.Path.GetDirectoryName(imagePath);
                    int lastSlashIndex = directoryPath.LastIndexOf("\\");
                    if (lastSlashIndex != -1)
                    {
                        directoryPath = "(" + directoryPath.Substring(lastSlashIndex + 1) + ")";
                    }

                    // A regular expression to extract numbers
                    string pattern = @"-?\d+(\.\d+)?";

                    // The pattern takes signed integers and decimals in order, so "5x3.5" yields 5
                    // and 3.5, and "A4" yields only 4, which sends that case to the fallback
                    // below.
                    MatchCollection mediaDimensions = Regex.Matches(media, pattern);
                    MatchCollection directoryDimensions = Regex.Matches(directoryPath, pattern);

                    if (mediaDimensions.Count >= 2 && directoryDimensions.Count >= 2)
                    {
                        double height = double.Parse(mediaDimensions[0].Value, CultureInfo.InvariantCulture);
                        double width = double.Parse(mediaDimensions[1].Value, CultureInfo.InvariantCulture);
                        double directoryHeight = double.Parse(directoryDimensions[0].Value, CultureInfo.InvariantCulture);
                        double directoryWidth = double.Parse(directoryDimensions[1].Value, CultureInfo.InvariantCulture);

                        // With media "6x8" (6 < 8), folder "(6x4)" (6 > 4) gives orientation value
                        // 1 and folder "(4x6)" gives 2; media whose first number is not smaller
                        // always gives 1.
                        if (height < width)
                        {
                            if (directoryHeight > directoryWidth)
                            {
                                return DetermineOrientationAndSet(imagePath, 1);
                            }
                            return DetermineOrientationAndSet(imagePath, 2);
                        }
                        return DetermineOrientationAndSet(imagePath, 1);
                    }
                    // With fewer than two numbers on either side, nothing is loaded or rotated,
                    // and the orientation left in PrnSet by the previous job is reused.
                    return PrnSet.Orientation;
                }
                catch (MagickException ex) // The image could not be opened.
                {
                    // The waits are 1 s and then 2 s, and the third failure throws, about 3 s
                    // after the first attempt.
                    if (retryCount == 2)
                    {
                        Logger.Error(ex, "Failed to open image after 3 attempts.");
                        throw new Exception($"Failed to open image after 3 attempts: {ex.Message}"); // We throw an exception that says the file could not be opened after repeated attempts.
                    }

                    int delayMilliseconds = 1000 * (int)Math.Pow(2, retryCount); // Increase the waiting time exponentially with the number of attempts.
                    // Sleeps synchronously, so the calling thread, which is the UI thread on the
                    // scan path, does nothing else during the wait.
                    System.Threading.Thread.Sleep(delayMilliseconds); // Pause.
                }
                retryCount++;
            }
            return PrnSet.Orientation;
        }
        private int DetermineOrientationAndSet(string imagePath, short orientation)
        {
            // Same load, rotate and write-back as DetermineOrientation, but stores the given
            // orientation value in both cases.
            using (MagickImage image = new MagickImage(imagePath))
            {
                image.AutoOrient();

                int Width = (int)image.Width;
                int Height = (int)image.Height;

                if (Width > Height)
                {
                    PrnSet.Orientation = orientation; // paramètre paysage
                }
                else
                {
                    image.Rotate(90);
                    image.Write(imagePath); // Save the image after rotation
                    PrnSet.Orientation = orientation; // paramètre paysage
                }
            }
            return PrnSet.Orientation;
        }



        /// <summary>
        /// Maps a file's parent folder to a driver paper size for one printer. The folder name is
        /// wrapped in parentheses, so ...\6x4\a.jpg gives "(6x4)", and that must equal a PaperSize
        /// entry's Name exactly. Where the media or the folder has fewer than two numbers, a Name
        /// with its parentheses removed must equal the folder name, the rule by which
        /// InitializeWatcher made the folders (so "A4 Format" matches its folder). On a match the
        /// entry's Number is stored in PAPER_SIZE as a side effect, and
        /// PrintToPrinter reads that field later, so this must be the last call made for the file
        /// about to print.
        /// </summary>
        private bool PrinterSupportsPaperSize(string printerName, string filePath, out string directoryPath, string media)
        {
            int i = 0;

            // directoryPath is rewritten to "(folder)" here, so callers get the bracketed name
            // even when the result is false, except in the CX branches, which blank it.
            directoryPath = System.IO.Path.GetDirectoryName(filePath);
            int lastSlashIndex = directoryPath.LastIndexOf("\\");
            if (lastSlashIndex != -1)
            {
                directoryPath = "(" + directoryPath.Substring(lastSlashIndex + 1) + ")";
            }

            // A regular expression to extract numbers
            string pattern = @"-?\d+(\.\d+)?";

            // For example, media "6x8" and the file ...\6x4\p.jpg give 6,8 and 6,4, so the numeric
            // branch runs.
            MatchCollection mediaDimensions = Regex.Matches(media, pattern);
            MatchCollection directoryDimensions = Regex.Matches(directoryPath, pattern);


            // Make sure there are at least two numeric values in each line
            if (mediaDimensions.Count > 1 && directoryDimensions.Count > 1)
            {
                // Extract numeric values for the width of each string
                double mediaWidth = double.Parse(mediaDimensions[1].Value, CultureInfo.InvariantCulture);
                // Only the second numbers are compared: a 6x4 folder fits media 6x8 (4 <= 8) but
                // not 5x3.5 (4 > 3.5); the first numbers are not checked.
                double directoryWidth = double.Parse(directoryDimensions[1].Value, CultureInfo.InvariantCulture);

                if (printerName.Contains("CX") && !printerName.Contains("W"))
                {
                    PaperCX02.GetPaperSizeInfo(printerName);
                    // The whole table is scanned, empty Names included, and the first matching
                    // entry wins.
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
                    System.Windows.MessageBox.Show("no printer found!");
                    return false;
                }
            }
            else
            {
                // Used when the media or the folder has fewer than two numbers. The match is by
                // name only, with no fit check, so an A4 folder matches whatever media is loaded,
                // including "Empty" or a raw code.
                if (printerName.Contains("CX") && !printerName.Contains("W"))
                {
                    PaperCX02.GetPaperSizeInfo(printerName);
                    for (i = 0; i <= PaperCX02.PaperSize.Length - 1; i++)
                    {
                        // Name?. skips empty table slots; the folder "(A4)" trimmed to "A4" equals
                        // a Name "(A4)" once its brackets are removed.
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
                    System.Windows.MessageBox.Show("no printer found!");
                    return false;
                }
            }
        }

        private bool IsPrinterAvailable(string printerName)
        {
            try
            {
                // IsValid tells whether the name refers to an installed printer that
                // System.Drawing can open; any exception counts as unavailable.
                PrinterSettings settings = new PrinterSettings
                {
                    PrinterName = printerName
                };

                return settings.IsValid;
            }
            catch (Exception)
            {
                // Handle printer availability check failure
                return false;
            }
        }

        /// <summary>
        /// The photo list is kept in fields that PrintPage reads, so only one job can be built at a
        /// time. Orientation must already be in PrnSet from DetermineOrientation* before this runs,
        /// and PAPER_SIZE must come from PrinterSupportsPaperSize. Print errors are shown and give
        /// false, so callers queue only printed files for moving.
        /// </summary>
        public bool PrintToPrinter(List<string> photoPaths, string printerName)
        {
            if (photoPaths == null || photoPaths.Count == 0)
            {
                // An empty list throws instead of returning false; the callers in
                // DistributePrintJob always pass one or two files.
                throw new ArgumentException("No photos to print.");
            }

            photos = photoPaths;
            photoIndex = 0;
            totalPhotos = photoPaths.Count;
            this.printerName = printerName;

            // Printer Settings
            Devmode1.ExDevModeTopSearch(printerName);

            PrintDocument docPrint = new PrintDocument();
            docPrint.PrintPage += PrintPage;
            docPrint.PrinterSettings.PrinterName = printerName;

            // With the PrintDialog setting off, StandardPrintController prints without the
            // progress window that the default controller shows.
            if (!WPFModernVerticalMenu.Properties.Settings.Default.PrintDialog)
            {
                docPrint.PrintController = new StandardPrintController();
            }
            // Runs after DetermineOrientation* and PrinterSupportsPaperSize have filled
            // PrnSet.Orientation and PAPER_SIZE, and before PrnSet is handed to the document.
            SetPrintSettingInfo(PAPER_SIZE);

            Devmode1.PrintSetting(PrnSet, ref docPrint);

            try
            {
                // Print runs synchronously and raises PrintPage once per photo until HasMorePages
                // is false, so the job is complete when it returns.
                docPrint.Print();
                return true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return false;
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Guard for a page request past the end of the list; normally the last page has
            // already set HasMorePages to false.
            if (photoIndex >= totalPhotos)
            {
                e.HasMorePages = false;
                return;
            }

            // Disposing the image at the end of the using block releases the file lock that
            // Image.FromFile holds, which MoveFiles needs later.
            string filePath = photos[photoIndex];
            using (System.Drawing.Image img = System.Drawing.Image.FromFile(filePath))
            {
                // Calculate the scale, width and height, so that the image covers the sheet without distortion
                float ratio = (float)e.PageBounds.Height / img.Height;
                // Scaling to the page height first: a 1800x1200 image on a 600x400 page gives
                // ratio 1/3, size 600x400, and fills the page exactly.
                float width = img.Width * ratio;
                float height = img.Height * ratio;

                // If the image is narrower than the page, scale it according to the width instead
                if (width < e.PageBounds.Width)
                {
                    // A 1200x1200 image on that page gets width 400 < 600, so the ratio becomes
                    // 0.5 and the image is drawn at 600x600.
                    ratio = (float)e.PageBounds.Width / img.Width;
                    width = img.Width * ratio;
                    height = img.Height * ratio;
                }

                // Calculate the offset coordinates to center the image on the page
                float xOffset = e.PageBounds.Width - width;
                // The scaled image is never smaller than the page in either direction, so both
                // offsets are zero or negative, and centring crops equal amounts from opposite
                // sides, 100 top and bottom in the square example.
                float yOffset = e.PageBounds.Height - height;

                // Divide the offset by two to align the image vertically and horizontally
                float xCentered = xOffset / 2;
                float yCentered = yOffset / 2;

                // Let's print the photo
                e.Graphics.DrawImage(img, xCentered, yCentered, width, height);
            }

            // One photo per page: with two photos, the first call sets HasMorePages to true and
            // the second sets it to false.
            photoIndex++;
            e.HasMorePages = photoIndex < totalPhotos;
        }
        /// <summary>
        /// Value key for processedFiles. Paths compare ordinally and case-sensitively, so C:\a.jpg
        /// and C:\A.JPG are different keys, and so are the same path with different creation times.
        /// </summary>
        public class ProcessedFileKey : IEquatable<ProcessedFileKey>
        {
            public string FilePath { get; }
            public DateTime CreationTime { get; }

            public ProcessedFileKey(string filePath, DateTime creationTime)
            {
                FilePath = filePath;
                CreationTime = creationTime;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ProcessedFileKey);
            }

            public bool Equals(ProcessedFileKey other)
            {
                return other != null && FilePath == other.FilePath && CreationTime == other.CreationTime;
            }

            public override int GetHashCode()
            {
                // Hashes the same two fields that Equals compares, so equal keys get equal hashes
                // in any hashed collection.
                return HashCode.Combine(FilePath, CreationTime);
            }
        }
    }
}
