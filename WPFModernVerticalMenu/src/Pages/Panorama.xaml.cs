/*
 * Drives a WPF page that prints one or more image files as a panorama split across several sheets
 * on a printer chosen from the USB-connected printers whose names contain "CX". Choosing a printer
 * enables the option controls and sets up the x86 or x64 API wrapper. Selecting a file keeps a
 * width-trimmed 32-bit copy in sBmpSrc and shows a center-cropped preview. Printing works through
 * each image once per copy: it waits for printer buffer space, reloads the source, checks media
 * and panorama readiness, divides the bitmap into segments and then processes and prints them from
 * the highest index down to zero. The page-wide state that these steps share is the path list,
 * sBmpSrc, sBmpPanoramaTbl and the paper size fields, and SetPaperSizeInformation sets the paper
 * size fields before division reads them.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Documents;

namespace WPFModernVerticalMenu.Pages
{
    public partial class Panorama : Page
    {
        /// <summary>
        /// One logger is shared by all instances. The print path writes its debug traces and caught
        /// exceptions here, and the message boxes point the user to this log.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Text and number pair used as a combo box item. ToString returns Text, so the box shows
        /// the text, and DevidePanoramaImage parses the overlap width from that same text.
        /// </summary>
        public struct ComboItem
        {
            public string Text;
            public int Number;
            public override string ToString() { return this.Text; }
            public ComboItem(string text, int number)
            {
                this.Text = text;
                this.Number = number;
            }
        }

        /// <summary>
        /// Pairs an integer value with a number, in the same way as ComboItem but without display
        /// text.
        /// </summary>
        public struct ComboInt
        {
            public int value;
            public int Number;

            public ComboInt(int value, int number)
            {
                this.value = value;
                this.Number = number;
            }
        }

        /// <summary>
        /// Holds the major Windows version that CheckEnvironment sets, or OSV_NotCompatible (0) on
        /// a platform other than Win32NT.
        /// </summary>
        public int OS_Version = 0;
        public const int OSV_NotCompatible = 0;
        public const int OSV_Vista = 6;
        public const int OSV_Win10 = 10;

        /// <summary>
        /// Number of copies per image. DownButton_Click keeps it at 1 or more, and the print loop
        /// repeats each file this many times.
        /// </summary>
        int                              currentValue = 1;
        /// <summary>
        /// Printer control object created in the constructor. The print click opens the port on it,
        /// and paper size, print settings, buffer checks and printing all go through it.
        /// </summary>
        private PrinterControler         sPrintCtrl;
        private const int PAPER_SIZE_WIDTH_6x8      = 2436;
        private const int PAPER_SIZE_HEIGHT_6x8     = 1844;
        private const int PAPER_SIZE_WIDTH_8x10     = 3036;
        private const int PAPER_SIZE_HEIGHT_8x10    = 2448;
        private const int PAPER_SIZE_WIDTH_8x12     = 3636;
        private const int PAPER_SIZE_HEIGHT_8x12    = 2448;
        private const int PAPER_SIZE_WIDTH_A4       = 3544;
        private const int PAPER_SIZE_HEIGHT_A4      = 2560;
        /// <summary>
        /// Current output size in pixels. It starts at the 6x8 values and SetPaperSizeInformation
        /// overwrites it. Both the divide parameters and the image parameters read it, so it has to
        /// be set before division.
        /// </summary>
        private int      PAPER_SIZE_WIDTH           = PAPER_SIZE_WIDTH_6x8;
        private int      PAPER_SIZE_HEIGHT          = PAPER_SIZE_HEIGHT_6x8;
        private string   sImgFilename;
        /// <summary>
        /// Source bitmap owned by this page. It is disposed and replaced on every load, and
        /// disposed on clear and after a print run.
        /// </summary>
        private Bitmap   sBmpSrc                    = null;
        private float    RESOLUTION_LIMIT           = 600.0f;
        private string   m_printerName              = "-";
        private string   m_portName                 = "";
        /// <summary>
        /// Checked on every pass of the wait loop in CheckPanoramaEnable. When it is true, that
        /// wait ends with false.
        /// </summary>
        private bool     xPrint_Cancel              = false;
        /// <summary>
        /// Segment bitmaps, one per division. Pano_AllocBitmap fills the table and
        /// MakePanoramaImage prints from it by index.
        /// </summary>
        private Bitmap[] sBmpPanoramaTbl            = null;
        /// <summary>
        /// Full paths queued for printing, in the same order as the list box. It stays null until
        /// the first file dialog or drop.
        /// </summary>
        private List<string>  path;
        private String[] files;        
        /// <summary>
        /// Overlap width taken from the selected item at division time, 2 by default. It is
        /// multiplied by 300 for the divide and image parameters and is passed unscaled to
        /// SetPanoramaSetting.
        /// </summary>
        private float    Numeric_OverlapWidth;

        public Panorama()
        {
            InitializeComponent();
            MakePortList();
            AddNumeric_NumOfDiv();
            // The option controls stay disabled until ComboBox_DropDownClosed sees a real printer
            // selection and fills and enables them.
            ComboBox_HighDensity.IsEnabled = false;
            ComboBox1.IsEnabled = false;
            Numeric_NumOfDiv.IsEnabled = false;
            CopyUpDown.IsEnabled = false;
            ComboBox_OverCoat.IsEnabled = false;
            ComboBox_Resolution.IsEnabled = false;
            OverlappingWidth.IsEnabled = false;
            plus.IsEnabled = false;
            minus.IsEnabled = false;
            UpdateTextBox();            

            // The panorama module is chosen by process bitness, since CheckEnvironment returns 32
            // only when IntPtr.Size is 4.
            if (CheckEnvironment() == 32)
            {
                PanoramaModule.PanoEnv = new ClassPanoramaModule_x86();
            }
            else
            {
                PanoramaModule.PanoEnv = new ClassPanoramaModule_x64();
            }
            sPrintCtrl     = new PrinterControler();
        }

        /// <summary>
        /// Records the OS major version in OS_Version as a side effect and returns 32 or 64
        /// according to the pointer size of the running process.
        /// </summary>
        public Int32 CheckEnvironment()
        {
            OperatingSystem osInfo = Environment.OSVersion;

            // Set OS version
            if (osInfo.Platform == System.PlatformID.Win32NT)
            {
                this.OS_Version = osInfo.Version.Major;
            }
            else
            {
                this.OS_Version = OSV_NotCompatible;
            }

            // Return the int of the Program Architecture
            return (IntPtr.Size == 4) ? 32 : 64;
        }

        private void Initialize()
        {
            this.LoadReg();
        }

        /// <summary>
        /// No upper limit is applied, and every increment adds one more print run for each queued
        /// image.
        /// </summary>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            currentValue++;
            UpdateTextBox();
        }

        /// <summary>
        /// Values below 2 are not decremented, which keeps the copy count at 1 or more.
        /// </summary>
        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentValue > 1) 
            {
                currentValue--;
                UpdateTextBox();
            }
        }

        private void UpdateTextBox()
        {
            CopyUpDown.Text = currentValue.ToString();
        }

        private void LoadReg()
        {
        }

        /// <summary>
        /// Paper sizes depend on the printer name. A name with "CX" and no "W" gets only 6x8, a
        /// name containing "CX-02W" gets three sizes, and any other name leaves the list empty, so
        /// SetPaperSizeInformation later returns false.
        /// </summary>
        private void AddPaperSize()
        {            
            ComboBox1.Items.Clear();            
            // CX-02the sizes available are 6x8 [CX-02] or 8x10, 8x12, and An [CX-02W]      
            if (ComboBox.Text.Contains("CX")&& !ComboBox.Text.Contains("W"))
            {                                                
                ComboBox1.Items.Add("6x8");
            }
            else if (ComboBox.Text.Contains("CX-02W"))
            {                
                ComboBox1.Items.Add("8x10");
                ComboBox1.Items.Add("8x12");
                ComboBox1.Items.Add("A4");
            }            
        }

        /// <summary>
        /// The division count can only be 2 or 3. The items are ints, and readers convert them
        /// through ToString.
        /// </summary>
        private void AddNumeric_NumOfDiv()
        {
            Numeric_NumOfDiv.Items.Clear();
            Numeric_NumOfDiv.Items.Add(2);
            Numeric_NumOfDiv.Items.Add(3);
        }

        /// <summary>
        /// Choosing files replaces the queue instead of appending to it. The list and path are
        /// cleared before the dialog opens, so a cancelled dialog leaves both empty.
        /// </summary>
        private void Button_SrcImgFilename_Click(object sender, RoutedEventArgs e)
        {
            UploadingFileList.Items.Clear();
            path = new List<string>();

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();            
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "*.emf; *.wmf; *.jpg; *.jpeg; *.jfif; *.jpe; *.png; *.bmp; " +
                "*.dib; *.rle; *.gif; *.emz; *.wmz; *.tif; *.tiff; *.svg; *.ico)|*.emf;*.wmf;*.jpg;" +
                "*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff;*.svg;*.ico";
            
            // ShowDialog returns a nullable bool, so only an explicit true (OK) adds the chosen
            // files.
            if (openFileDialog.ShowDialog() == true)
            {                
                path = new List<string>();
                files = openFileDialog.FileNames;
                for (int i = 0; i < files.Length; i++)
                {
                    string strFileName = System.IO.Path.GetFileName(files[i]);
                    string strFilePath = System.IO.Path.GetFullPath(files[i]);
                    FileInfo fileInfo = new FileInfo(files[i]);
                    UploadingFileList.Items.Add(strFilePath);
                    path.Add(strFilePath);
                    Hide.Visibility = Visibility.Visible;
                }
            }            
        }

        /*when item from listbox is clicked, load to pictureBox */
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Each selection loads that file both as the print source and as the preview. A
            // cleared selection gives a null item and loads nothing.
            ListBox listBox = sender as ListBox;
            string selectedFile = listBox.SelectedItem?.ToString();
            if (!string.IsNullOrEmpty(selectedFile))
            {
                LoadSourceFile(selectedFile);
            }
        }        

        /// <summary>
        /// Fills the printer combo box from the installed printers and returns how many of them
        /// have a USB port. That count includes USB printers whose names lack "CX", which are
        /// counted but not listed.
        /// </summary>
        private int MakePortList()
        {
            string prtPort = null;
            string printerName = null;
            int    iPrt    = 0;

            try
            {
                foreach (string prt in PrinterSettings.InstalledPrinters)
                {
                    try
                    {
                        // printerName is passed by ref, and the name added to the list is its value
                        // after the call.
                        printerName = prt;
                        prtPort = GetPrinterPortPano.GetPortName(ref printerName);
                        if (!string.IsNullOrEmpty(prtPort) && prtPort.Contains("USB"))
                        {
                            // The counter rises for every USB printer, while only names containing
                            // "CX" are added to the combo box.
                            iPrt++;
                            if (printerName.Contains("CX"))  // Panorama printer CX02 and CX02W
                            {
                                ComboBox.Items.Add(printerName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, $"Error processing printer {printerName}.");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error enumerating installed printers. Checking Print Spooler status.");
                // An enumeration failure is reported in one of two ways, depending on whether the
                // Windows Print Spooler service is running.
                if (!IsSpoolerRunning())
                {
                    System.Windows.MessageBox.Show(
                        "Print Spooler service is not running. Please start the service and try again.",
                        "Spooler Error",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
                else
                {
                     System.Windows.MessageBox.Show(
                        "An unexpected error occurred while enumerating printers. Please check the logs for details.",
                        "Error",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
            return iPrt;
        }

        /// <summary>
        /// Queries the Windows "Spooler" service status. The using declaration disposes the
        /// controller when the method returns.
        /// </summary>
        private bool IsSpoolerRunning()
        {
            using ServiceController sc = new ServiceController("Spooler");
            return sc.Status == ServiceControllerStatus.Running;
        }

        /// <summary>
        /// Sets up the API wrapper for the selected printer. Any previous wrapper is disposed
        /// first, and a new x86 or x64 class for CX02W or CX02 is chosen from the printer name and
        /// process bitness.
        /// </summary>
        private void InitializeAPI()
        {
            if (Cx2APIWrapper.PrgEnv != null)
            {                
                // Dispose runs before the reference is replaced, so the old wrapper is never left
                // undisposed when the printer changes.
                Cx2APIWrapper.PrgEnv.Dispose();                
            }

            if (this.ComboBox.Text.Contains(CommonDef.PRNTER_NAME_CX02W))
            {
                if (CheckEnvironment() == 32)
                {
                    Cx2APIWrapper.PrgEnv = new ClassForCX02W_x86();
                }
                else
                {
                    Cx2APIWrapper.PrgEnv = new ClassForCX02W_x64();
                }
            }
            else
            {
                if (CheckEnvironment() == 32)
                {
                    Cx2APIWrapper.PrgEnv = new ClassForCX02_x86();
                }
                else
                {
                    Cx2APIWrapper.PrgEnv = new ClassForCX02_x64();
                }
            }

            // The order of these items matters, because PrintSetting turns SelectedIndex into
            // overcoat codes by position. "Fine Matte" is index 3 and is offered only when the
            // name does not contain the CX02W name.
            ComboBox_OverCoat.Items.Clear();
            ComboBox_OverCoat.Items.Add("Glossy");
            ComboBox_OverCoat.Items.Add("Matte");
            ComboBox_OverCoat.Items.Add("Luster");
            if (!ComboBox.Text.Contains(CommonDef.PRNTER_NAME_CX02W))
            {
                ComboBox_OverCoat.Items.Add("Fine Matte");
            }
        }

        /// <summary>
        /// Loads one image file twice. A trimmed 32-bit copy becomes sBmpSrc for division, and a
        /// BitmapImage from the same path goes to ImgAdjustSize for the preview. Errors are logged
        /// and swallowed, so callers must check sBmpSrc themselves.
        /// </summary>
        private void LoadSourceFile(string path)
        {
            try
            {
                Logger.Debug("Attempting to load source file: " + path);
                Rectangle r = new Rectangle();
                r.X = 0;
                r.Y = 0;
                // The old bitmap is released before the new file is decoded, so a file that fails
                // to open leaves no source and is not divided.
                if (sBmpSrc != null)
                {
                    sBmpSrc.Dispose();
                    sBmpSrc = null;
                }
                using Bitmap tSrc = new Bitmap(path);
                // Width is cut down to a multiple of 4 by dropping the rightmost columns. For
                // example, 1027 % 4 = 3, so the width becomes 1024. The height is kept.
                r.Width = tSrc.Width - tSrc.Width % 4;
                r.Height = tSrc.Height;

                Logger.Debug("Successfully loaded and processed source file.");
                // Clone copies into a new 32bpp RGB bitmap, so sBmpSrc stays valid after the using
                // block disposes tSrc and releases the file.
                sBmpSrc = tSrc.Clone(r, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                // The preview is decoded separately from the file URI and is not trimmed.
                BitmapImage bi = new BitmapImage(new Uri(path));
                ImgAdjustSize(ref picture, ref bi);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error loading source file: " + path);
            }
        }

        // drag to rectangle and image displays
        private void Rectangle_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Drops append to the existing queue, unlike the file dialog, which replaces it. Only
            // file drops are handled.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                if (path == null) {
                    path = new List<string>();
                }
                string[] extensionsToCheck = new string[] { ".emf", ".wmf", ".jpg", ".jpeg", ".jfif", ".jpe", ".png", ".bmp", ".dib", ".rle", ".gif", ".emz", ".wmz", ".tif", ".tiff", ".svg", ".ico" };
                string[] droppedFilePaths = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);                
                foreach (var file in droppedFilePaths)
                {                    
                    // The extension is lowercased before the check, so ".JPG" matches ".jpg". A
                    // file with no extension gives an empty string and is rejected.
                    string extension = System.IO.Path.GetExtension(file).ToLower();

                    /* Check if file is image */
                    if (!extensionsToCheck.Contains(extension))
                    {
                        // A rejected file shows its own message, and the loop goes on with the
                        // remaining dropped files.
                        MessageBox.Show("Can only drop images");
                    }                        
                    else
                    {
                        string strFileName = System.IO.Path.GetFileName(file);
                        string strFilePath = System.IO.Path.GetFullPath(file);
                        FileInfo fileInfo = new FileInfo(file);
                        UploadingFileList.Items.Add(strFilePath);
                        // The path list and the list box are added to together, so they stay in
                        // the same order.
                        path.Add(strFilePath);
                        Hide.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        // To Clear the Uploading List and Images 
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            UploadingFileList.Items.Clear();
            Hide.Visibility = Visibility.Hidden;    //undisplay picture
            picture.Source = null;
            // The null-conditional operator covers a clear before any file was ever chosen or
            // dropped, when path is still null.
            path?.Clear();
            if (sBmpSrc != null)
            {
                this.sBmpSrc.Dispose();
                this.sBmpSrc = null;
            }                           
        }

        // To resize image 
        public void ImgAdjustSize(ref System.Windows.Controls.Image imgDst, ref BitmapImage imgSrc)
        {
            double r = 0;
            double rx = 0;
            double ry = 0;
            double w;
            double h;
            double x;
            double y;

            imgDst.Width = picture.Width;
            imgDst.Height = picture.Height;

            rx = imgDst.Width / imgSrc.PixelWidth;
            ry = imgDst.Height / imgSrc.PixelHeight;

            // Taking the larger ratio makes the scaled image cover the whole box. For a 400x300
            // box and an 800x400 image, rx=0.5 and ry=0.75, so r=0.75, giving a 600x300 canvas.
            r = Math.Max(rx, ry);
            w = Math.Ceiling(r * imgSrc.PixelWidth);
            h = Math.Ceiling(r * imgSrc.PixelHeight);

            /* Expand the canvas */
            RenderTargetBitmap Canvas = new RenderTargetBitmap((int)w, (int)h, 96, 96, PixelFormats.Default);
            {

                DrawingVisual drawingVisual = new DrawingVisual();
                using (DrawingContext Ctx = drawingVisual.RenderOpen())
                {
                    Ctx.DrawImage(imgSrc, new System.Windows.Rect(0, 0, (int)w, (int)h));
                }
                Canvas.Render(drawingVisual);
            }

            /* Crop the canvas to the output size */
            x = (w - imgDst.Width) / 2.0;
            y = (h - imgDst.Height) / 2.0;
            CroppedBitmap _croppedImage = new CroppedBitmap(Canvas, new System.Windows.Int32Rect((int)x, (int)y, (int)imgDst.Width, (int)imgDst.Height));
            picture.Source = _croppedImage;
        }

        /// <summary>
        /// Copies the pixel size for the selected paper into PAPER_SIZE_WIDTH/HEIGHT and sets the
        /// printer paper code. It returns false for any text not listed, such as an empty
        /// selection.
        /// </summary>
        private bool SetPaperSizeInformation()
        {
            bool bRet = true;

            // The case labels must match the strings that AddPaperSize adds exactly.
            switch (ComboBox1.Text)
            {
                case "6x8":
                        PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_6x8;
                        PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_6x8;
                        this.sPrintCtrl.SetPprSize(Paper.PAPER_A5);

                        break;

                    case "8x10":
                        PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_8x10;
                        PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_8x10;
                        this.sPrintCtrl.SetPprSize(Paper.PAPER_8x10);

                        break;

                    case "8x12":
                        PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_8x12;
                        PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_8x12;
                        this.sPrintCtrl.SetPprSize(Paper.PAPER_8x12);

                        break;

                    case "A4":
                        PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_A4;
                        PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_A4;
                        this.sPrintCtrl.SetPprSize(Paper.PAPER_A4);

                        break;

                    default:
                        bRet = false;

                        break;
                }

            return bRet;
        }

        public String PrinterName
        {
            get { return this.m_printerName; }
        }

        public String PortName
        {
            get { return this.m_portName; }
        }

        /// <summary>
        /// Prints every queued image. The button is disabled and grayed for the whole run and
        /// restored in finally, which also covers the early returns and any exception caught below.
        /// </summary>
        private async void Button_ProcAndPrint_Click(object sender, EventArgs e)
        {
            // Disabling the button first stops a second click from starting an overlapping run
            // while the awaits give control back to the UI.
            Button_ProcAndPrint.IsEnabled = false;
            var originalColor = Button_ProcAndPrint.Background;
            Button_ProcAndPrint.Background = new SolidColorBrush(Colors.Gray);

            try
            {
                if (path != null && path.Count > 0 && ComboBox.Text != "Please Select Printer")
                {
                    this.m_printerName = ComboBox.Text;
                    // GetPortName receives the stored printer name by ref, so m_printerName holds
                    // whatever value the call leaves in it.
                    this.m_portName = GetPrinterPortPano.GetPortName(ref this.m_printerName);
                    this.sPrintCtrl.OpenPort(this.m_printerName, this.m_portName);

                    // If the paper text matches no size, the run stops here with no message, and
                    // the queue and preview are kept.
                    if (!this.SetPaperSizeInformation())
                    {
                        return;
                    }

                    // Each image is divided, made and printed once per copy.
                    foreach (var imageFile in path.SelectMany(file => Enumerable.Repeat(file, currentValue)))
                    {
                            // Waiting for buffer space before each image keeps printing paced. A
                            // timeout abandons the remaining images but still runs the cleanup
                            // below.
                            if (!await this.WaitingForReceiveBufferAsync())
                            {
                                System.Windows.MessageBox.Show("The printer buffer has been busy for 5 minutes. Please check the printer status.", "Buffer Timeout", MessageBoxButton.OK, MessageBoxImage.Warning);
                                break;
                            }

                        LoadSourceFile(imageFile);

                        // When media is short, the division count is invalid, or the printer does
                        // not report panorama readiness within about 30 s, every remaining image
                        // is skipped.
                        if (!await CheckPanoramaEnable(true))
                        {
                            break;
                        }

                        // A failed division skips only this image. The loop moves on to the next
                        // file or copy.
                        if (this.DevidePanoramaImage() < 0)
                        {
                            System.Windows.MessageBox.Show("Failed to divide image: " + imageFile);
                            continue;
                        }

                        // When the first two steps succeed and the last one fails, a message is
                        // shown, but the loop still continues.
                        if (!await this.MakePanoramaImage())
                        {
                            System.Windows.MessageBox.Show("Failed to make panorama for image: " + imageFile);
                        }
                    }

                    /*Clean up after all images are processed*/
                    UploadingFileList.Items.Clear();
                    Hide.Visibility = Visibility.Hidden;    //undisplay picture
                    picture.Source = null;
                    path.Clear();
                    if (sBmpSrc != null)
                    {
                        this.sBmpSrc.Dispose();
                        this.sBmpSrc = null;
                    }
                    // Invoking the Clear button through its automation peer raises its Click
                    // event, so Clear_Click also runs on the UI state that was already reset here.
                    ButtonAutomationPeer peer = new ButtonAutomationPeer(clear);
                    IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                    invokeProv.Invoke();
                }
                else
                {
                    System.Windows.MessageBox.Show("Choose files and Printer first");
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An error occurred during the print operation.");
                System.Windows.MessageBox.Show("An error occurred. Please check the logs for more details.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                Button_ProcAndPrint.Background = originalColor;
                Button_ProcAndPrint.IsEnabled = true;
            }
        }

        /// <summary>
        /// Disposes every non-null segment bitmap and drops the table, so the next allocation
        /// starts from null.
        /// </summary>
        private void ClearPanoramaImage()
        {
            if (this.sBmpPanoramaTbl != null)
            {
                // Bitmap
                for (int i = 0; i <= this.sBmpPanoramaTbl.Length - 1; i++)
                {
                    if (this.sBmpPanoramaTbl[i] != null) this.sBmpPanoramaTbl[i].Dispose();
                }
                this.sBmpPanoramaTbl = null;
            }
        }

        /// <summary>
        /// Returns true when a division count of 1 or more is selected, the printer reports at
        /// least that many media remaining, and the panorama print check passes. With wait set to
        /// false the check is tried only once.
        /// </summary>
        private async Task<bool> CheckPanoramaEnable(bool wait)
        {
            int     numOfMedia   = 0;
            int     numOfDiv     = (Numeric_NumOfDiv.SelectedItem != null) ? Convert.ToInt32(this.Numeric_NumOfDiv.SelectedItem) : 0;
            string  errDetail    = null;
            
            // A null selection gives 0 and fails here before any printer call is made.
            if (numOfDiv < 1)
            {
                return false;
            }

            // Each division uses one medium, so 3 divisions need at least 3 remaining. For
            // example, 2 remaining with 3 divisions returns false.
            numOfMedia = this.sPrintCtrl.GetMediaRemainCount();
            if (numOfMedia < numOfDiv)
            {
                return false;
            }

            if (wait)
            {
                int maxTime = 30 * 1000;        // about 30sec
                int waitedTime = 0;

                // One 1 s wait per pass, so there are up to 31 polls and 30 waits before giving up.
                // Awaiting the delay keeps the window responsive. Cancellation is checked on every
                // pass.
                while (!Cx2APIWrapper.PRINTER_INFO_PanoramaPrint(ref errDetail))
                {
                    if (this.xPrint_Cancel)
                    {
                        return false;
                    }

                    if (waitedTime >= maxTime)
                    {
                        return false;
                    }                 

                    await Task.Delay(1000);

                    waitedTime += 1000;
                }
            }
            else
            {
                if (!Cx2APIWrapper.PRINTER_INFO_PanoramaPrint(ref errDetail))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Splits sBmpSrc into the selected number of segment bitmaps sized to the current paper.
        /// It returns the module result, or -1 when any step throws, for example when no division
        /// is selected or no source is loaded.
        /// </summary>
        private int DevidePanoramaImage()
        {
            Logger.Debug("Starting image division process.");
            int ret = 0;
            ClassPanoramaCommon.StructDivideParam param = new ClassPanoramaCommon.StructDivideParam();

            try
            {
                // Items are ComboItems whose ToString is "1" or "2". If the selection is null or
                // does not parse, 2.0 is used.
                Numeric_OverlapWidth = OverlappingWidth.SelectedItem != null ? 
                    (float.TryParse(OverlappingWidth.SelectedItem.ToString(), out float val) ? val : 2.0f) : 2.0f;
                Logger.Debug($"Overlap width: {Numeric_OverlapWidth}");

                // The segment table is allocated with one bitmap per division, each at the paper
                // pixel size, before the divide call fills it.
                PanoramaModule.Pano_AllocBitmap(ref sBmpPanoramaTbl, PAPER_SIZE_WIDTH, PAPER_SIZE_HEIGHT, int.Parse(Numeric_NumOfDiv.SelectedItem.ToString()));
                Logger.Debug("Bitmap buffers allocated.");

                param.numOfDiv = (uint)Convert.ToInt32(Numeric_NumOfDiv.SelectedItem.ToString());
                // The overlap is scaled by 300 and rounded. A width of 2 gives 600 and a width of
                // 1 gives 300. The same product is used in MakePanoramaImage.
                param.overlapWidth = (uint)Convert.ToInt32(Numeric_OverlapWidth * 300d);
                param.srcWidth = (uint)this.sBmpSrc.Width;
                param.srcHeight = (uint)this.sBmpSrc.Height;
                param.dstWidth = (uint)PAPER_SIZE_WIDTH;
                param.dstHeight = (uint)PAPER_SIZE_HEIGHT;

                // sBmpSrc and the table are passed by ref, so the module can read and fill the
                // segment bitmaps in place.
                ret = PanoramaModule.Pano_DivImage(ref sBmpPanoramaTbl, ref sBmpSrc, ref param);
                Logger.Debug($"Division process result: {ret}");
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error dividing image.");
                ret = -1;
            }

            return ret;
        }

        /// <summary>
        /// Processes and prints each segment in turn. It returns false only when a processing step
        /// fails or an exception occurs. A break caused by buffer timeout or a rejected setting
        /// leaves res at or above 0, so the method still returns true.
        /// </summary>
        private async Task<bool> MakePanoramaImage()
        {
            Logger.Debug("Starting panorama image creation process.");
            int i;
            int res = 0;
            bool bRes = false;
            bool bLast = false;
            ClassPanoramaCommon.StructPanoramaImageParam imgParam = new ClassPanoramaCommon.StructPanoramaImageParam();
            string iccTblFilename = null;

            try
            {
                Logger.Debug("Checking ICC Table Filename.");
                // The ICC table path is used only when the text box holds some text. Otherwise
                // null is passed to every processing call.
                if (TextBox_ICCTblFilename.Text.Length > 0)
                {
                    iccTblFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParameterFiles\\ICCTblData_0010.csv");
                }
                else
                {
                    iccTblFilename = null;
                }

                // The module is reset before the first segment, so the first/middle/last sequence
                // always starts fresh for each image.
                PanoramaModule.PanoEnv.PP_Reset();

                imgParam.overlapWidth = Convert.ToUInt32(Numeric_OverlapWidth * 300d);
                imgParam.srcWidth = (uint)PAPER_SIZE_WIDTH;
                imgParam.srcHeight = (uint)PAPER_SIZE_HEIGHT;
                Logger.Debug($"Image parameters set: OverlapWidth={imgParam.overlapWidth}, SrcWidth={imgParam.srcWidth}, SrcHeight={imgParam.srcHeight}");

                this.PrintSetting();

                // Segments run from the highest index down to 0. With 3 divisions, index 2 is
                // processed as the first block, 1 as a middle block and 0 as the last. With 2
                // divisions there is no middle block.
                for (i = int.Parse(Numeric_NumOfDiv.SelectedItem.ToString()) - 1; i >= 0; i--)
                {
                    Logger.Debug($"Processing image segment {i + 1} of {Numeric_NumOfDiv.SelectedItem}.");
                    string iccLutTblFilename;

                    // The count is parsed again on every pass, so the selection has to stay the
                    // same for the whole loop.
                    if (i == int.Parse(Numeric_NumOfDiv.SelectedItem.ToString()) - 1)
                    {
                        /* 1st block */
                        Logger.Debug("Processing first image segment.");
                        iccLutTblFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParameterFiles\\LUTData_0010.csv");
                        res = PanoramaModule.Pano_ProcImage1st(ref sBmpPanoramaTbl[i], ref imgParam, ref iccTblFilename, ref iccLutTblFilename);
                        if (res < 0)
                        {
                            break;
                        }
                    }
                    else if (i != 0)
                    {
                        /* Intermediate block */
                        Logger.Debug("Processing middle image segment.");
                        iccLutTblFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParameterFiles\\LUTData_0010.csv");
                        res = PanoramaModule.Pano_ProcImageMid(ref sBmpPanoramaTbl[i], ref imgParam, ref iccTblFilename, ref iccLutTblFilename);
                        if (res < 0)
                        {
                            break;
                        }
                    }
                    else
                    {
                        /* Last block */
                        Logger.Debug("Processing last image segment.");
                        iccLutTblFilename = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ParameterFiles\\LUTData_0010.csv");
                        res = PanoramaModule.Pano_ProcImageLast(ref sBmpPanoramaTbl[i], ref imgParam, ref iccTblFilename, ref iccLutTblFilename);
                        if (res < 0)
                        {
                            break;
                        }
                        // Set only on index 0, which is processed last, so SetPanoramaSetting is
                        // told that this is the final segment only on the last pass.
                        bLast = true;
                    }

                    Logger.Debug("Waiting for printer buffer.");
                    if (!await this.WaitingForReceiveBufferAsync())
                    {
                        Logger.Warn("Printer buffer busy. Aborting image creation.");
                        break;
                    }

                    Logger.Debug($"Sending print settings for segment {i + 1}. IsLastSegment: {bLast}");
                    // Each segment is printed right after it is processed, with the setting sent
                    // first. If the setting is rejected, the remaining segments are not printed.
                    bRes = this.sPrintCtrl.SetPanoramaSetting(bLast, Numeric_OverlapWidth);
                    if (bRes)
                    {
                        this.sPrintCtrl.DoPrint(ref sBmpPanoramaTbl[i], false);
                    }
                    else
                    {
                        break;
                    }
                }

                // Only a negative processing result counts as failure at this point.
                if (res < 0)
                {
                    Logger.Error("Panorama creation failed due to processing error.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Exception occurred during panorama image creation.");
                return false;
            }
        }

        /// <summary>
        /// Polls for free printer buffer up to 100 times with a 3 s delay after each miss, so a
        /// timeout takes about 100 × 3 = 300 s, or 5 minutes, before false is returned.
        /// </summary>
        private async Task<bool> WaitingForReceiveBufferAsync()
        {
            for (int retryCount = 0; retryCount < 100; retryCount++)
            {
                if (this.sPrintCtrl.CheckFreeBuffer() > 0)
                {
                    return true;
                }
                await Task.Delay(3000); // Wait for 3 seconds
            }

            return false;
        }

        /// <summary>
        /// Sends resolution, high-density and overcoat settings based on the combo box indexes. Any
        /// resolution index other than 0, including -1 with no selection, gives 600.
        /// </summary>
        private void PrintSetting()
        {
            if (ComboBox_Resolution.SelectedIndex == 0) {
                this.sPrintCtrl.SetResolution(300);
            } else {
                this.sPrintCtrl.SetResolution(600);
            }

            if (ComboBox_HighDensity.SelectedIndex == 0) {
                sPrintCtrl.SetHighDensityMode(0);
            } else {
                sPrintCtrl.SetHighDensityMode(0);
            }

            // The overcoat codes are not in list order. Index 2 (Luster) sends 3 and index 3 (Fine
            // Matte) sends 2. No selection falls back to 0.
            if (ComboBox_OverCoat.SelectedIndex == 0) {
                this.sPrintCtrl.SetOvercoat(0);
            } else if (ComboBox_OverCoat.SelectedIndex == 1) {
                this.sPrintCtrl.SetOvercoat(1);
            } else if (ComboBox_OverCoat.SelectedIndex == 2) {
                this.sPrintCtrl.SetOvercoat(3);
            } else if (ComboBox_OverCoat.SelectedIndex == 3) {
                this.sPrintCtrl.SetOvercoat(2);
            } else {
                this.sPrintCtrl.SetOvercoat(0);
            }
        }

        private void Text_changed(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// Closing the printer list with a real printer selected sets up the API, fills the option
        /// lists with defaults and enables the controls. Otherwise the placeholder text is put
        /// back.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {            
            /* Before selecting printer, there may exist no printer name */
            if (ComboBox.Items.Count > 0 && !string.IsNullOrEmpty(ComboBox.Text) && ComboBox.Text != "Please Select Printer")
            {
                this.InitializeAPI();
                this.AddPaperSize();

                // High density is enabled here and then disabled again below once its only item,
                // "Disable", has been added.
                ComboBox_HighDensity.IsEnabled = true;
                ComboBox1.IsEnabled = true;
                Numeric_NumOfDiv.IsEnabled = true;
                CopyUpDown.IsEnabled = true;
                ComboBox_OverCoat.IsEnabled = true;
                ComboBox_Resolution.IsEnabled = true;
                OverlappingWidth.IsEnabled = true;
                plus.IsEnabled = true;
                minus.IsEnabled = true;
                
                
                int    indexPrinter = 0;
                string selectedPrtPort = GetPrinterPort.GetPortName(ComboBox.Text);

                if (!string.IsNullOrEmpty(ComboBox.Text)) {
                    
                    // Clearing and refilling resets the options every time the list closes with a
                    // printer selected, so earlier choices are lost.
                    ComboBox_HighDensity.Items.Clear();
                    ComboBox_HighDensity.Items.Add(new ComboItem("Disable", 0));
                    ComboBox_HighDensity.IsEnabled = false;
                    ComboBox_HighDensity.SelectedIndex = 0;
                   
                    Numeric_NumOfDiv.SelectedIndex = 0;
                    ComboBox_OverCoat.SelectedIndex = 0;
                    ComboBox1.SelectedIndex = 0;

                    ComboBox_Resolution.Items.Clear();
                    ComboBox_Resolution.Items.Add(new ComboItem("300", 0));
                    ComboBox_Resolution.Items.Add(new ComboItem("600", 1));
                    ComboBox_Resolution.SelectedIndex = 0;                    
                    OverlappingWidth.Items.Clear();                    
                    OverlappingWidth.Items.Add(new ComboItem("1", 0));
                    OverlappingWidth.Items.Add(new ComboItem("2", 1));
                    // The default overlap is "2", which DevidePanoramaImage parses to 2.0, the
                    // same value as its fallback.
                    OverlappingWidth.SelectedIndex = 1;
                    
                } else {                    
                }
            } else
            {
                // The placeholder is restored only when nothing is selected, so typed or empty
                // text does not remain as if it were a printer.
                if(ComboBox.SelectedItem == null)
                {
                    ComboBox.Text = "Please Select Printer";
                }
            }
        }    

        /// <summary>
        /// The list is rebuilt on every open, so printers connected or removed since the last open
        /// are reflected.
        /// </summary>
        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox.Items.Clear();
            MakePortList();
        }

        /// <summary>
        /// Any loss of selection, such as the clear in ComboBox_DropDownOpened, puts the
        /// placeholder text back.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBox.SelectedItem == null)
            {
                ComboBox.Text = "Please Select Printer";
            }
        }
    }
}
