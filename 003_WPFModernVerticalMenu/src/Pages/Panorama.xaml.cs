/*
 * Prints photos as panoramas on USB printers whose names contain "CX". The user picks or drops
 * image files, chooses a printer and options, and the Print button sends each file, once per copy,
 * through three steps. LoadSourceFile fills sBmpSrc, DevidePanoramaImage cuts it into panel
 * bitmaps sized for the chosen paper, and MakePanoramaImage processes the panels and sends them to
 * the printer. Those steps share sBmpSrc, sBmpPanoramaTbl, the PAPER_SIZE_WIDTH/HEIGHT pair and
 * Numeric_OverlapWidth. So SetPaperSizeInformation must run before dividing, and dividing must run
 * before making.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace WPFModernVerticalMenu.Pages
{
    /// <summary>
    /// Interaction logic for Panorama.xaml
    /// </summary>
    public partial class Panorama : System.Windows.Controls.Page
    {
        /// <summary>
        /// Major OS version, written as a side effect each time CheckEnvironment runs; it stays
        /// OSV_NotCompatible when the platform is not Win32NT.
        /// </summary>
        public int OS_Version = 0;
        public const int OSV_NotCompatible = 0; // WIN 98などの古いものは非対応
        public const int OSV_Vista = 6; // VISTAかWIN7
        public const int OSV_Win10 = 10;  // WIN10
        /// <summary>
        /// Created in the constructor and opened again on every Print click; it receives paper
        /// size, resolution, overcoat and panorama settings before each panel is printed.
        /// </summary>
        private PrinterControler sPrintCtrl;

        /// <summary>
        /// Copy count shown in CopyUpDown; the print loop repeats every queued file this many
        /// times. DownButton keeps it at 1 or more, and nothing caps it from above.
        /// </summary>
        private int currentValue = 1;
        /// These are values of Big size to be printed on a long munber continuously
        private const int PAPER_SIZE_WIDTH_6x8 = 2436;
        private const int PAPER_SIZE_HEIGHT_6x8 = 1844;
        private const int PAPER_SIZE_WIDTH_8x10 = 3036;
        private const int PAPER_SIZE_HEIGHT_8x10 = 2448;
        private const int PAPER_SIZE_WIDTH_8x12 = 3636;
        private const int PAPER_SIZE_HEIGHT_8x12 = 2448;
        private const int PAPER_SIZE_WIDTH_A4 = 3544;
        private const int PAPER_SIZE_HEIGHT_A4 = 2560;
        /// <summary>
        /// Panel size in pixels used for dividing and processing; it starts at 6x8 and is
        /// overwritten by SetPaperSizeInformation on each Print click.
        /// </summary>
        private int PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_6x8;
        private int PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_6x8;
        /// <summary>
        /// 32bpp copy of the current source image, its width rounded down to a multiple of 4; it is
        /// null after a failed load.
        /// </summary>
        System.Drawing.Bitmap sBmpSrc = null;
        private string sImgFilename;
        private float RESOLUTION_LIMIT = 600;
        /// <summary>
        /// Full paths queued for printing. It stays null until the first dialog or drop; the file
        /// dialog replaces it, while a drop appends to it.
        /// </summary>
        List<string> path;
        string[] files;
     
        /// <summary>
        /// InitializeAPI and AddPaperSize run before MakePortList fills the printer list, so they
        /// work from whatever text the ComboBox holds at that point; ComboBox_DropDownClosed calls
        /// both again once a printer is chosen.
        /// </summary>
        public Panorama()
        {
            InitializeComponent();
            InitializeAPI();
            MakePortList();
            AddPaperSize();
            AddNumeric_NumOfDiv();
            // The print options stay hidden until a printer is chosen in ComboBox_DropDownClosed.
            ComboBox_HighDensity.Visibility = Visibility.Hidden;
            ComboBox1.Visibility = Visibility.Hidden;
            Numeric_NumOfDiv.Visibility = Visibility.Hidden;
            CopyUpDown.Visibility = Visibility.Hidden;
            ComboBox_OverCoat.Visibility = Visibility.Hidden;
            ComboBox_Resolution.Visibility = Visibility.Hidden;
            OverlappingWidth.Visibility = Visibility.Hidden;
            Label1.Visibility = Visibility.Hidden;
            Label2.Visibility = Visibility.Hidden;
            Label3.Visibility = Visibility.Hidden;
            Label4.Visibility = Visibility.Hidden;
            Label5.Visibility = Visibility.Hidden;
            Label6.Visibility = Visibility.Hidden;
            plus.Visibility = Visibility.Hidden;
            minus.Visibility = Visibility.Hidden;
            UpdateTextBox();
            // The panorama module is chosen by process bitness, through the pointer-size test in
            // CheckEnvironment.
            if (CheckEnvironment() == 32)
            {
                PanoramaModule.PanoEnv = new ClassPanoramaModule_x86();
            }
            else
            {
                PanoramaModule.PanoEnv = new ClassPanoramaModule_x64();
            }
            sPrintCtrl = new PrinterControler();
        }
        /// <summary>
        /// Returns 32 when IntPtr.Size is 4 (a 32-bit process) and 64 otherwise, so it reports the
        /// process's bitness, not the OS's; it also refreshes OS_Version.
        /// </summary>
        public int CheckEnvironment()
        {
            OperatingSystem OS = System.Environment.OSVersion;
            if (OS.Platform == PlatformID.Win32NT)
            {
                OS_Version = OS.Version.Major;
            }
            else
            {
                OS_Version = OSV_NotCompatible; // WIN 98などの古いものは非対応
            }

            if (IntPtr.Size == 4)
            {
                return 32;
            }
            else
            {
                return 64;
            }
        }

        private void Initialize()
        {
            LoadReg();
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            currentValue++;
            UpdateTextBox();
        }

        /// <summary>
        /// Stopping at 1 keeps the print loop from repeating any file zero times.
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
        /// Fills the paper-size list from the printer name. A name with "CX" and no "W" anywhere
        /// gets only 6x8, a name containing "CX-02W" gets 8x10, 8x12 and A4, and any other name
        /// leaves the list empty. The W check is case-sensitive.
        /// </summary>
        private void AddPaperSize()
        {
            ComboBox1.Items.Clear();
            // 6x8 for CX-02, and 8x10, 8x12 and A4 for CX-02W
            if (ComboBox.Text.Contains("CX") && !ComboBox.Text.Contains("W"))
                ComboBox1.Items.Add("6x8");
            else if (ComboBox.Text.Contains("CX-02W"))
            {
                ComboBox1.Items.Add("8x10");
                ComboBox1.Items.Add("8x12");
                ComboBox1.Items.Add("A4");
            }
        }
        /// <summary>
        /// Panel counts offered; index 0 (two panels) is selected when a CX printer is chosen.
        /// </summary>
        private void AddNumeric_NumOfDiv()
        {
            Numeric_NumOfDiv.Items.Clear();
            Numeric_NumOfDiv.Items.Add(2);
            Numeric_NumOfDiv.Items.Add(3);
        }
        /// <summary>
        /// Replaces the queue: the list box and path are cleared before the dialog opens, so
        /// cancelling leaves nothing queued.
        /// </summary>
        private void Button_SrcImgFilename_Click(object sender, RoutedEventArgs e)
        {
            UploadingFileList.Items.Clear();

            path = new List<string>(); //prepare for more files

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Multiselect = true;
            dlg.Filter = "*.emf; *.wmf; *.jpg; *.jpeg; *.jfif; *.jpe; *.png; *.bmp; *.dib; *.rle; *.gif; *.emz; *.wmz; *.tif; *.tiff; *.svg; *.ico)|*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif;*.emz;*.wmz;*.tif;*.tiff;*.svg;*.ico";

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                path = new List<string>(); //prepare for more files
                files = dlg.FileNames; //assign files

                for (int i = 0; i < files.Length; i++)
                {
                    string sImgFilename = System.IO.Path.GetFileName(files[i]);
                    string fullPath = System.IO.Path.GetFullPath(files[i]);

                    FileInfo info = new FileInfo(files[i]);

                    // The list box and path are filled side by side, so each queued path also
                    // appears in the list.
                    UploadingFileList.Items.Add(fullPath);
                    path.Add(fullPath);
                    Hide.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Selecting a queued path loads it for preview, which also replaces sBmpSrc; when Clear
        /// empties the list, the selection becomes null and nothing is loaded.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 选中项的处理逻辑
            var listBox = sender as ListBox;
            string selectedItem = listBox.SelectedItem?.ToString();
            if (!string.IsNullOrEmpty(selectedItem))
            {
                LoadSourceFile(selectedItem);
            }
        }
        /// <summary>
        /// Lists installed printers whose port name contains "USB" and whose name contains "CX".
        /// The returned count includes every USB printer, listed or not. Because name is passed by
        /// ref, the value left after GetPortName is what gets listed.
        /// </summary>
        private int MakePortList()
        {
            string sPort;
            string name = null;
            int cnt = 0;
            foreach (string pname in PrinterSettings.InstalledPrinters)
            {
                name = pname;
                sPort = GetPrinterPortPano.GetPortName(ref name);

                if (!string.IsNullOrEmpty(sPort))
                {
                    if (sPort.IndexOf("USB") >= 0)
                    {
                        cnt++;
                        if (name.Contains("CX"))
                        {
                            ComboBox.Items.Add(name);
                        }
                    }
                }
            }

            return cnt;
        }


        /// <summary>
        /// ToString returns Text, so a combo shows Text and SelectedItem.ToString() yields it, e.g.
        /// "2" for the overlap width that DevidePanoramaImage parses.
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
        public struct ComboInt
        {
            public int value;
            public int Number;
            public ComboInt(int value, int number)
            {
                this.value = value;
                Number = number;
            }
        }

        /// <summary>
        /// Replaces the printer API environment, disposing the previous one first. A name
        /// containing the CX-02W constant gets the CX02W classes and any other name the CX02
        /// classes, each in the 32- or 64-bit form. It then rebuilds the overcoat list: three
        /// entries for CX-02W and four otherwise, in the order PrintSetting maps by index.
        /// </summary>
        private void InitializeAPI()
        {
            if (Cx2APIWrapper.PrgEnv != null)
            {
                Cx2APIWrapper.PrgEnv.Dispose();
            }

            /* 選択プリンタ機種の環境作成（PCは32/64で変更） */
            if (ComboBox.Text.Contains(CommonDef.PRNTER_NAME_CX02W))
            { // CX-02wの場合
                if (CheckEnvironment() == 32)
                {  // 32bit環境
                    Cx2APIWrapper.PrgEnv = new ClassForCX02W_x86();
                }
                else
                {  // 64bit環境
                    Cx2APIWrapper.PrgEnv = new ClassForCX02W_x64();
                }
            }
            else
            { // CX-02wでない場合（CX-02/CX-P2）
                if (CheckEnvironment() == 32)
                {  // 32bit環境
                    Cx2APIWrapper.PrgEnv = new ClassForCX02_x86();
                }
                else
                {  // 64bit環境
                    Cx2APIWrapper.PrgEnv = new ClassForCX02_x64();
                }
            }

            //オーバーコートコンボをプリンター毎に編集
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
        /// Loads a file into sBmpSrc and shows a cropped preview in picture.
        /// </summary>
        private void LoadSourceFile(string path)
        {
            // A file that fails to load leaves no source bitmap, since the old one is released
            // first, so DevidePanoramaImage fails for the file and the print loop says so.
            try
            {
                System.Drawing.Rectangle srcRect = new System.Drawing.Rectangle();

                if (sBmpSrc != null)
                {
                    sBmpSrc.Dispose();
                    sBmpSrc = null;
                }

                using System.Drawing.Bitmap bmp = new Bitmap(path);

                //crop part
                srcRect.X = 0;
                srcRect.Y = 0;
                // Width is rounded down to a multiple of 4, e.g. 1203 becomes 1200; the height is
                // kept.
                srcRect.Width = bmp.Width - (bmp.Width % 4);
                srcRect.Height = bmp.Height;

                // Clone makes a separate bitmap, so sBmpSrc stays valid after the using statement
                // disposes bmp and releases the file.
                sBmpSrc = bmp.Clone(srcRect, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                // RGB32形式のビットマップを有効にする
                BitmapImage binfo = new BitmapImage(new System.Uri(path));

                // If the preview fails after the clone, the catch swallows the error and sBmpSrc
                // still holds the new image, so printing can proceed.
                ImgAdjustSize(ref this.picture, ref binfo);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Adds dropped files to the queue instead of replacing it. Extensions are compared in
        /// lower case, so ".JPG" is accepted, and each rejected file shows its own message.
        /// </summary>
        private void Rectangle_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if (path == null) path = new List<string>(); //prepare for more files

                string[] extensions = { ".emf", ".wmf", ".jpg", ".jpeg", ".jfif", ".jpe", ".png", ".bmp", ".dib", ".rle", ".gif", ".emz", ".wmz", ".tif", ".tiff", ".svg", ".ico" };
                string[] pathsInDrop = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string eachPath in pathsInDrop)
                {
                    if (!extensions.Contains(System.IO.Path.GetExtension(eachPath).ToLower()))
                    {
                        MessageBox.Show("Can only drop images");
                    }
                    else
                    {
                        string sImgFilename = System.IO.Path.GetFileName(eachPath);
                        string PicName = System.IO.Path.GetFileName(eachPath);
                        string fullPath = System.IO.Path.GetFullPath(eachPath);
                        FileInfo info = new FileInfo(eachPath);

                        UploadingFileList.Items.Add(fullPath);
                        path.Add(fullPath);
                        Hide.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the queue but keeps path non-null. A later Print click then passes its check,
        /// opens the port and sets the paper, and loops over no files.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            UploadingFileList.Items.Clear();
            picture.Source = null;
            Hide.Visibility = Visibility.Hidden;
            path?.Clear();
        }


        /// <summary>
        /// Scales the image by the larger of the two frame-to-image ratios so that it covers the
        /// frame, then crops the centre. For example, a 400x300 frame and an 800x400 image give
        /// ratios 0.5 and 0.75; 0.75 scales the image to 600x300, and the crop starts at X=100, Y=0
        /// with size 400x300. picture needs a fixed Width and Height; with Auto (NaN),
        /// Convert.ToInt32 throws and LoadSourceFile's catch absorbs it.
        /// </summary>
        public void ImgAdjustSize(ref System.Windows.Controls.Image imgDst, ref BitmapImage imgSrc)
        {

            double scale = 0;
            double scaleWidth = 0;
            double scaleHeight = 0;
            imgDst.Width = picture.Width;
            imgDst.Height = picture.Height;

            // 倍率(小さい方に合わせる)
            scaleWidth = imgDst.Width / imgSrc.PixelWidth;
            scaleHeight = imgDst.Height / imgSrc.PixelHeight;
            scale = Math.Max(scaleWidth, scaleHeight);
            // スケールされた画像
            int scaleImgWidth = Convert.ToInt32(Math.Ceiling(scale * imgSrc.PixelWidth));
            int scaleImgHeight = Convert.ToInt32(Math.Ceiling(scale * imgSrc.PixelHeight));
            // The image is rendered at 96 DPI, so one device-independent unit is one pixel and the
            // crop rectangle lines up with the frame size.
            RenderTargetBitmap targetBitmap = new RenderTargetBitmap(scaleImgWidth, scaleImgHeight, 96, 96, PixelFormats.Default);
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawImage(imgSrc, new Rect(0, 0, scaleImgWidth, scaleImgHeight));
            }
            targetBitmap.Render(drawingVisual);
            // 切り取る位置
            double X = (scaleImgWidth - imgDst.Width) / 2;
            double Y = (scaleImgHeight - imgDst.Height) / 2;
            CroppedBitmap croppedBitmap = new CroppedBitmap(targetBitmap, new System.Windows.Int32Rect((int)X, (int)Y, (int)imgDst.Width, (int)imgDst.Height));
            picture.Source = croppedBitmap;

        }

        /// <summary>
        /// Maps the paper-size text to the panel pixel size and the printer's paper code; 6x8 uses
        /// PAPER_A5. Empty or unknown text returns false, and the Print click then stops without a
        /// message.
        /// </summary>
        private bool SetPaperSizeInformation()
        {
            bool bRes = true;
            switch (ComboBox1.Text)
            {
                case "6x8":
                    PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_6x8;
                    PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_6x8;
                    sPrintCtrl.SetPprSize(Paper.PAPER_A5);
                    break;
                case "8x10":
                    PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_8x10;
                    PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_8x10;
                    sPrintCtrl.SetPprSize(Paper.PAPER_8x10);
                    break;
                case "8x12":
                    PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_8x12;
                    PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_8x12;
                    sPrintCtrl.SetPprSize(Paper.PAPER_8x12);
                    break;
                case "A4":
                    PAPER_SIZE_WIDTH = PAPER_SIZE_WIDTH_A4;
                    PAPER_SIZE_HEIGHT = PAPER_SIZE_HEIGHT_A4;
                    sPrintCtrl.SetPprSize(Paper.PAPER_A4);
                    break;
                default:
                    bRes = false;
                    break;
            }

            return bRes;
        }

        /// <summary>
        /// Overlap in the units shown in the OverlappingWidth combo, default 2. DevidePanoramaImage
        /// refreshes it and MakePanoramaImage reads it, so it must be divided before being made.
        /// </summary>
        private float Numeric_OverlapWidth = 2;
        // プリンタ名(プリンタ使用前に設定されていることが必須)
        public string PrinterName
        {
            get { return m_printerName; }
        }

        // プリンタポート名(プリンタ使用前に設定されていることが必須)
        public string PortName
        {
            get { return m_portName; }
        }
        /// <summary>
        /// Panel bitmaps for the current file: Pano_AllocBitmap allocates them, Pano_DivImage fills
        /// them, MakePanoramaImage prints them and ClearPanoramaImage disposes them at the next
        /// divide.
        /// </summary>
        Bitmap[] sBmpPanoramaTbl = null;
        /// <summary>
        /// Set on each Print click; until then PrinterName reads "-" and PortName reads an empty
        /// string.
        /// </summary>
        private string m_printerName = "-";
        private string m_portName = "";
        /// <summary>
        /// Needs a non-null queue and a chosen printer. SelectMany repeats each path currentValue
        /// times in order: files [a, b] with 2 copies give a, a, b, b. Every repeat reloads the
        /// file from disk and refreshes the preview. A failed divide skips that copy, and a failed
        /// make shows a message and continues.
        /// </summary>
        private void Button_ProcAndPrint_Click(object sender, EventArgs e)
        {
            if (path != null && ComboBox.Text != "Please Select Printer")
            {
                m_printerName = ComboBox.Text;
                // The printer name is passed by ref, so the name kept afterwards is whatever
                // GetPortName leaves in it.
                m_portName = GetPrinterPortPano.GetPortName(ref m_printerName);
                sPrintCtrl.OpenPort(m_printerName, m_portName);
                if (!SetPaperSizeInformation())
                    return;
                // Each image is divided, made and printed once per copy.
                foreach (string filePath in path.SelectMany(file => Enumerable.Repeat(file, currentValue)))
                {
                    LoadSourceFile(filePath);

                    // create divied image
                    if (DevidePanoramaImage() < 0)
                    {
                        MessageBox.Show("Failed to divide image: " + filePath);
                        continue;
                    }

                    //create panorama image
                    if (!MakePanoramaImage())
                    {
                        MessageBox.Show("Failed to make panorama for image: " + filePath);
                    }
                }
            }
            else
            {
                MessageBox.Show("Choose files and Printer first");
            }
        }

        /// <summary>
        /// Appends a timestamped line to error_log.txt; the relative path resolves against the
        /// process's current directory.
        /// </summary>
        void LogError(string message, Exception ex)
        {
            File.AppendAllText("error_log.txt", $"{DateTime.Now}: {message} - {ex.Message}{Environment.NewLine}");
        }

        /// <summary>
        /// Disposes each non-null panel and drops the array, so the next allocation starts fresh
        /// and earlier bitmaps are released.
        /// </summary>
        private void ClearPanoramaImage()
        {
            if (sBmpPanoramaTbl != null)
            {
                for (int i = 0; i <= sBmpPanoramaTbl.Length - 1; i++)
                {
                    if (sBmpPanoramaTbl[i] != null)
                        sBmpPanoramaTbl[i].Dispose();
                }
                sBmpPanoramaTbl = null;
            }
        }

        /// <summary>
        /// Returns -1 when there is no source bitmap and otherwise Pano_DivImage's result, which
        /// the caller treats as failed when negative. Numeric_NumOfDiv must have a selection, which
        /// ComboBox_DropDownClosed sets for CX printers.
        /// </summary>
        private int DevidePanoramaImage()
        {
            int ret = 0;
            ClassPanoramaCommon.StructDivideParam sDivParam = new ClassPanoramaCommon.StructDivideParam();

            ClearPanoramaImage();
            // No source bitmap: the file could not be loaded.
            if (sBmpSrc == null)
                return -1;

            PanoramaModule.Pano_AllocBitmap(ref sBmpPanoramaTbl, PAPER_SIZE_WIDTH, PAPER_SIZE_HEIGHT, int.Parse(Numeric_NumOfDiv.SelectedItem.ToString()));

            //divide original picture
            sDivParam.numOfDiv = Convert.ToUInt32(Numeric_NumOfDiv.SelectedItem.ToString());
            // ComboItem.ToString yields "1" or "2"; with no selection or unparsable text it falls
            // back to 2.0, and ×300 gives 300 or 600 pixels.
            Numeric_OverlapWidth = OverlappingWidth.SelectedItem != null ? (float.TryParse(OverlappingWidth.SelectedItem.ToString(), out float val) ? val : 2.0f) : 2.0f;
            sDivParam.overlapWidth = Convert.ToUInt32(Numeric_OverlapWidth * 300);  // overlapWidth must be input with the unit resolution
            sDivParam.srcWidth = Convert.ToUInt32(sBmpSrc.Width);
            sDivParam.srcHeight = Convert.ToUInt32(sBmpSrc.Height);
            sDivParam.dstWidth = Convert.ToUInt32(PAPER_SIZE_WIDTH);
            sDivParam.dstHeight = Convert.ToUInt32(PAPER_SIZE_HEIGHT);

            ret = PanoramaModule.Pano_DivImage(ref sBmpPanoramaTbl, ref sBmpSrc, ref sDivParam);

            return ret;
        }


        /// <summary>
        /// Processes and prints panels from the highest index down to 0. The first one handled goes
        /// through Pano_ProcImage1st, index 0 through Pano_ProcImageLast and any between through
        /// Pano_ProcImageMid: two panels run 1 then 0, three run 2, 1, 0. Each panel is printed
        /// right after it is processed. A negative result stops the loop before that panel prints
        /// and returns false, but earlier panels have already been sent.
        /// </summary>
        private bool MakePanoramaImage()
        {
            int nRet = 0;
            int i;

            bool isLast = false;
            bool isContPrint = false;  // set in WIN if there is a following job
            ClassPanoramaCommon.StructPanoramaImageParam sPanoImageParam = new ClassPanoramaCommon.StructPanoramaImageParam();
            string iccTblFilename = null;

            // An empty ICC path is passed as null.
            if (TextBox_ICCTblFilename.Text.Length > 0)
            {
                iccTblFilename = TextBox_ICCTblFilename.Text;
            }
            else
            {
                iccTblFilename = null;       // If there is no overlapping table setting ,Set "null"
            }

            // Resets the panorama module before the first panel so that each file starts a new
            // sequence.
            PanoramaModule.PanoEnv.PP_Reset();

            //set proc param
            sPanoImageParam.overlapWidth = Convert.ToUInt32(Numeric_OverlapWidth * 300);    // Any overlapping is set only when Panorama print and value set in Pixel
            // The processing source is the panel size, not the original image size.
            sPanoImageParam.srcWidth = Convert.ToUInt32(PAPER_SIZE_WIDTH);
            sPanoImageParam.srcHeight = Convert.ToUInt32(PAPER_SIZE_HEIGHT);

            //Define print parameters and send it to Printer
            PrintSetting();

            for (i = int.Parse(Numeric_NumOfDiv.SelectedItem.ToString()) - 1; i >= 0; i--)
            {
                string sLutPath;
                //Get the commands from API
                if (i == int.Parse(Numeric_NumOfDiv.SelectedItem.ToString()) - 1)
                {
                    //처음것
                    sLutPath = TextBox_LUTFilename.Text;
                    nRet = PanoramaModule.Pano_ProcImage1st(ref sBmpPanoramaTbl[i], ref sPanoImageParam, ref iccTblFilename, ref sLutPath);
                    if (nRet < 0)
                    {
                        break;
                    }
                }
                else if (i != 0)
                {
                    //중간
                    sLutPath = TextBox_LUTFilename.Text;
                    nRet = PanoramaModule.Pano_ProcImageMid(ref sBmpPanoramaTbl[i], ref sPanoImageParam, ref iccTblFilename, ref sLutPath);
                    if (nRet < 0)
                    {
                        break;
                    }
                }
                else
                {
                    //마지막것
                    sLutPath = TextBox_LUTFilename.Text;
                    nRet = PanoramaModule.Pano_ProcImageLast(ref sBmpPanoramaTbl[i], ref sPanoImageParam, ref iccTblFilename, ref sLutPath);
                    if (nRet < 0)
                    {
                        break;
                    }

                    isLast = true;
                }

                //Make panorama         
                isContPrint = sPrintCtrl.SetPanoramaSetting(isLast, Numeric_OverlapWidth);
                sPrintCtrl.DoPrint(ref sBmpPanoramaTbl[i], false);
            }

            if (nRet < 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls the printer every second until CheckFreeBuffer reports free space, pumping
        /// WinForms messages between polls; it has no timeout, so it returns only once space
        /// appears.
        /// </summary>
        private bool WaitingForReceiveBuffer()
        {
            for (; ; )
            {
                if (sPrintCtrl.CheckFreeBuffer() > 0)
                {
                    break;
                }

                System.Windows.Forms.Application.DoEvents();

                Cx2APIWrapper.Sleep(1000); // 1sec wait
            }
            return true;
        }

        /// <summary>
        /// Resolution index 0 sends 300 and anything else sends 600, including -1 when nothing is
        /// selected. Overcoat indexes 0, 1, 2, 3 send 0, 1, 3, 2, so with InitializeAPI's list
        /// Glossy=0, Matte=1, Luster=3 and Fine Matte=2; any other index sends 0.
        /// </summary>
        private void PrintSetting()
        {
            //Set printing Resolution
            if (ComboBox_Resolution.SelectedIndex == 0)
            {
                sPrintCtrl.SetResolution(300);
            }
            else
            {
                sPrintCtrl.SetResolution(600);
            }

            //高密度印刷
            if (ComboBox_HighDensity.SelectedIndex == 0)
            {
                sPrintCtrl.SetHighDensityMode(0);
            }
            else
            {
                sPrintCtrl.SetHighDensityMode(0);
            }

            //オーバーコート面
            if (ComboBox_OverCoat.SelectedIndex == 0)
            {
                sPrintCtrl.SetOvercoat(0);
            }
            else if (ComboBox_OverCoat.SelectedIndex == 1)
            {
                sPrintCtrl.SetOvercoat(1);
            }
            else if (ComboBox_OverCoat.SelectedIndex == 2)
            {
                sPrintCtrl.SetOvercoat(3);
            }
            else if (ComboBox_OverCoat.SelectedIndex == 3)
            {
                sPrintCtrl.SetOvercoat(2);
            }
            else
            {
                sPrintCtrl.SetOvercoat(0);
            }
        }

        private void Text_changed(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs each time the printer list closes with a printer chosen, even if the choice did not
        /// change. It rebuilds the API environment and paper sizes, shows the options, and for CX
        /// names resets every option to its default.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if (ComboBox.Text != "Please Select Printer")
            {
                InitializeAPI();
                AddPaperSize();
                ComboBox_HighDensity.Visibility = Visibility.Visible;
                ComboBox1.Visibility = Visibility.Visible;
                Numeric_NumOfDiv.Visibility = Visibility.Visible;
                CopyUpDown.Visibility = Visibility.Visible;
                ComboBox_OverCoat.Visibility = Visibility.Visible;
                ComboBox_Resolution.Visibility = Visibility.Visible;
                OverlappingWidth.Visibility = Visibility.Visible;
                Label1.Visibility = Visibility.Visible;
                Label2.Visibility = Visibility.Visible;
                Label3.Visibility = Visibility.Visible;
                Label4.Visibility = Visibility.Visible;
                Label5.Visibility = Visibility.Visible;
                Label6.Visibility = Visibility.Visible;
                plus.Visibility = Visibility.Visible;
                minus.Visibility = Visibility.Visible;
                //portname
                string portname = GetPrinterPort.GetPortName(ComboBox.Text);
                // when CX select
                if (ComboBox.Text.Contains("CX"))
                {
                    ComboBox_HighDensity.Items.Clear();
                    ComboBox_HighDensity.Items.Add(new ComboItem("Disable", 0));
                    ComboBox_HighDensity.IsEnabled = false;
                    ComboBox_HighDensity.SelectedIndex = 0;
                    // Index 0 selects two panels.
                    Numeric_NumOfDiv.SelectedIndex = 0;
                    ComboBox_OverCoat.SelectedIndex = 0;
                    // Index 0 is 6x8 for CX-02 names and 8x10 for CX-02W.
                    ComboBox1.SelectedIndex = 0;

                    ComboBox_Resolution.Items.Clear();
                    ComboBox_Resolution.Items.Add(new ComboItem("300", 0));
                    ComboBox_Resolution.Items.Add(new ComboItem("600", 1));
                    ComboBox_Resolution.SelectedIndex = 0;

                    OverlappingWidth.Items.Clear();
                    OverlappingWidth.Items.Add(new ComboItem("1", 0));
                    OverlappingWidth.Items.Add(new ComboItem("2", 1));
                    // Index 1 selects "2", i.e. a 600-pixel overlap once DevidePanoramaImage
                    // multiplies by 300.
                    OverlappingWidth.SelectedIndex = 1;
                }
            }
        }
    }
}
