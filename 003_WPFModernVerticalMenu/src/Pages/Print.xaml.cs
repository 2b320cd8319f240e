/*
 * Runs a photo printing page. It lists the USB printers whose status and loaded media can be read.
 * The user gathers image files through a dialog or by dropping them, previews the selected one
 * scaled into a panel, and prints every gathered file through System.Drawing printing. Closing the
 * printer drop-down fills the paper, orientation, finish, cut and resolution lists for that
 * printer family and records the loaded media label in a field. For each file, Print_Click reads
 * those lists into PrnSet, may rotate the file on disk for AUTO orientation, and sets photo and
 * pagesLeft before Print so that PrintPage can draw the file. Slider values flow into text blocks,
 * are parsed back into PrnSet at print time, and are saved to application settings on every change
 * and when the page unloads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WPFModernVerticalMenu.Pages;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace WPFModernVerticalMenu.Pages
{
    public partial class Print : Page
    {
        /// <summary>
        /// Number of copy passes Print_Click makes over the file list. The up and down buttons keep
        /// it at 1 or more, and numericTextBox shows it.
        /// </summary>
        private int currentValue = 1; // 초기값 설정
        /// <summary>
        /// Whole-number slider readings, truncated from the double slider values by
        /// UpdateSliderValueText. The printed and saved values are parsed again from the text
        /// blocks rather than read from these fields.
        /// </summary>
        private int valueGamma;
        private int valueBrightness;
        private int valueContrast;
        private int valueChroma;
        private Bitmap sBmpSrc = null;


        /// <summary>
        /// InitializeComponent must run first so the sliders, text blocks and printer combo exist.
        /// The slider text is then filled from the sliders' starting values and the printer list is
        /// built once. Saved adjustments are applied later, in Window_Loaded.
        /// </summary>
        public Print()
        {
            InitializeComponent();
            UpdateSliderValueText();
            MakePortList();
            UpdateTextBox();
            // Unloaded is wired to Window_Closing, so the slider settings are written whenever the
            // page leaves the visual tree.
            this.Unloaded += Window_Closing;
            this.Loaded += Window_Loaded;

        }

        /// <summary>
        /// No upper bound is applied, so the copy count can grow without limit.
        /// </summary>
        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            currentValue++; // 값 증가
            UpdateTextBox();
        }

        /// <summary>
        /// Clicks at 1 are ignored, so the count never drops below one pass.
        /// </summary>
        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            if (currentValue > 1) // 값 감소, 최소값 제한
            {
                currentValue--;
                UpdateTextBox();
            }
        }
        /// <summary>
        /// The text blocks are refreshed before saving because Save parses those text blocks.
        /// Reversing the order would save the previous values.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSliderValueText();
            Save();
        }

        /// <summary>
        /// Casting truncates toward zero, so a slider at 2.7 shows and prints 2, and a slider at
        /// -2.7 shows -2.
        /// </summary>
        private void UpdateSliderValueText()
        {
            valueGamma = (int)GammaSlider.Value;
            valueBrightness = (int)BrightnessSlider.Value;
            valueContrast = (int)contrastSlider.Value;
            valueChroma = (int)ChromaSlider.Value;
            GammaValueText.Text = valueGamma.ToString();
            BrightnessValueText.Text = valueBrightness.ToString();
            ContrastValueText.Text = valueContrast.ToString();
            ChromaValueText.Text = valueChroma.ToString();
        }
        private void UpdateTextBox()
        {
            numericTextBox.Text = currentValue.ToString();
        }


        /// <summary>
        /// Pairs a label shown in a combo with the number that Print_Click writes into PrnSet. For
        /// example, the LANDSCAPE item carries 1 and AUTO carries 3. ToString returns Text so the
        /// combo displays the label.
        /// </summary>
        public struct ComboItem
        {
            public string Text;
            public int Number;
            public override string ToString() { return Text; }
            public ComboItem(string text, int number) { Text = text; Number = number; }
        }

        /// <summary>
        /// Walks every installed printer and keeps only those whose port name contains USB. For
        /// each known family it opens the port, reads a status string and a media code, and adds
        /// the printer to ComboBox when both are usable. The returned count is the number of USB
        /// printers seen, whether or not they were added, and the constructor does not use it.
        /// </summary>
        private int MakePortList()
        {
            int count = 0;
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                string portName = GetPrinterPort.GetPortName(printerName);
                // A fresh 256-character buffer per printer receives the media code from the
                // family's GetMedia call.
                StringBuilder mediaBuffer = new StringBuilder(256);

                // Printers whose port cannot be resolved are skipped.
                if (!String.IsNullOrEmpty(portName))
                {


                    // IndexOf with a string is case-sensitive, so a port name spelled in lower
                    // case is not matched.
                    if (portName.IndexOf("USB") >= 0)
                    {
                        count++;
                        // The family is picked by substrings of the printer name, tested in order.
                        // A name with CX and no W goes here, so a CX-02W name falls through to the
                        // later branches. A name holding both CZ and CY goes to the CZ branch.
                        if (printerName.Contains("CX") && !printerName.Contains("W"))
                        {
                            int hnd = CsjCx2Status.PortInitialize(portName);
                            string Sts = Module2.GetStateStr(hnd);

                            CsjCx2Status.GetMedia(hnd, mediaBuffer);

                            string MediaName = mediaBuffer.ToString();
                            // Line breaks are stripped before the switch so that a code followed
                            // by a newline still matches its case.
                            MediaName = MediaName.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                            // Known codes become size labels and any other code is left as read.
                            // The emptiness test below therefore rejects only a blank buffer, and
                            // a printer reporting Empty media is still listed.
                            switch (MediaName)
                            {
                                case "00200":
                                    MediaName = "5x3.5";
                                    break;
                                case "00301":
                                    MediaName = "6x4";
                                    break;
                                case "00210":
                                    MediaName = "5x7";
                                    break;
                                case "00310":
                                    MediaName = "6x8";
                                    break;
                                case "00400":
                                    MediaName = "6x9";
                                    break;
                                case "00000":
                                    MediaName = "Empty";
                                    break;
                            }
                            // The printer is listed only when a media code was read and the status
                            // string is neither ERROR nor blank.
                            if (MediaName != "" && (Sts != "ERROR" && Sts != ""))
                            {
                                ComboBox.Items.Add(printerName);
                            }

                        }
                        else if (printerName.Contains("CZ"))
                        {
                            int hnd = CZ01Stat.PortInitialize(portName);
                            string Sts = Module3.GetStateStr(hnd);
                            // Only this family checks the status before reading media, and it
                            // skips the printer outright on ERROR.
                            if(Sts == "ERROR")
                            {
                                continue;
                            }

                            CZ01Stat.GetMedia(hnd, mediaBuffer);

                            string MediaName = mediaBuffer.ToString();
                            MediaName = MediaName.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            switch (MediaName)
                            {
                                case "00150":
                                    MediaName = "4x6";
                                    break;
                                case "00161":
                                    MediaName = "4.5x8";
                                    break;
                                case "00000":
                                    MediaName = "Empty";
                                    break;
                            }
                            if (MediaName != "" && (Sts != "ERROR" && Sts != ""))
                            {
                                ComboBox.Items.Add(printerName);
                            }
                        }
                        else if (printerName.Contains("CY"))
                        {
                            int hnd = CyStat.PortInitialize(portName);
                            string Sts = Module1.GetStateStr(hnd);

                            CyStat.GetMedia(hnd, mediaBuffer);

                            string MediaName = mediaBuffer.ToString();
                            MediaName = MediaName.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            switch (MediaName)
                            {
                                case "00200":
                                    MediaName = "5x3.5";
                                    break;
                                case "00301":
                                    MediaName = "6x4";
                                    break;
                                case "00210":
                                    MediaName = "5x7";
                                    break;
                                case "00310":
                                    MediaName = " 6x8";
                                    break;
                                case "00400":
                                    MediaName = "6x9";
                                    break;
                                case "00000":
                                    MediaName = "Empty";
                                    break;
                            }
                            if (MediaName != "" && (Sts != "ERROR" && Sts != ""))
                            {
                                ComboBox.Items.Add(printerName);
                            }
                        }
                        else if (printerName.Contains("CX-02W"))
                        {
                            // Reached only by names containing CX and W but neither CZ nor CY,
                            // such as a CX-02W name.
                            int hnd = CX2WStat.PortInitialize(portName);
                            string Sts = Module4.GetStateStr(hnd);

                            CX2WStat.GetMedia(hnd, mediaBuffer);

                            string MediaName = mediaBuffer.ToString();
                            MediaName = MediaName.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                            switch (MediaName)
                            {
                                case "00500":
                                    MediaName = "8x10";
                                    break;
                                case "00510":
                                    MediaName = "8x12";
                                    break;
                                case "00600":
                                    MediaName = "A4";
                                    break;
                                case "00000":
                                    MediaName = "Empty";
                                    break;
                            }
                            if (MediaName != "" && (Sts != "ERROR" && Sts != ""))
                            {
                                ComboBox.Items.Add(printerName);
                            }
                        }
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// The full paths to print. Shared by browse, drop and Print_Click, and emptied by Clear.
        /// </summary>
        List<string> path;

        /// <summary>
        /// Lets the user pick several images and appends each full path to the list box and to
        /// path, keeping the two in the same order. Picking the same file twice produces duplicate
        /// entries and duplicate prints.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
             
            if (path == null) path = new List<string>();
            Microsoft.Win32.OpenFileDialog Dialog = new Microsoft.Win32.OpenFileDialog();
             
            Dialog.Multiselect = true;

            // The part before the bar is the description shown in the dialog. The part after it is
            // the semicolon-separated pattern list that actually filters the files.
            Dialog.Filter = "*.emf; *.wmf; *.jpg; *.jpeg; *.jfif; *.jpe; *.png; *.bmp; *.dib; *.rle; *.gif; *.emz; *.wmz; *.tif; *.tiff; *.svg; *.ico)" +
                  "|*.emf;*.wmf;*.jpg;*.jpeg;*.jfif;*.jpe;*.png;*.bmp;*.dib;*.rle;*.gif" +
                  ";*.emz;*.wmz;*.tif;*.tiff;*.svg;*.ico";


            bool? result = Dialog.ShowDialog();

            if (result == true)
            {
                // The files are added to path, as the list box keeps them, until Clear.
                files = Dialog.FileNames;
                for (int i = 0; i < files.Length; i++)
                {
                    // GetFullPath gives the absolute form that the preview needs, because the
                    // preview builds its Uri with UriKind.Absolute.
                    string fullPath = System.IO.Path.GetFullPath(files[i]);

                    UploadingFileList.Items.Add(fullPath);
                    
                    path.Add(fullPath); // 원래 사진들 경로 저장

                    
                    // The Hide element becomes visible once any file is listed, and Clear hides it
                    // again.
                    Hide.Visibility = Visibility.Visible;
                }
            }
        }
    

        /// <summary>
        /// Previews the selected file in imgDisplay, sized to fit inside Panel1 while keeping its
        /// aspect ratio and centred by its left and top margins. Both branches of the paper-size
        /// test run the same steps. A failure to load shows a message instead of throwing.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            string filePath = listBox.SelectedItem?.ToString(); // 옵셔널 체이닝을 사용하여 NullReferenceException 방지
            // Clearing the list sets the selection to null, so the method ends here without
            // touching the preview.
            if (!String.IsNullOrEmpty(filePath))
            {
                if (PaperSize.Text == "4x6")
                {
                    try
                    {
                        // 이미지 언로드
                        if (imgDisplay.Source != null)
                        {
                            // Dropping the old source before collecting makes the earlier bitmap
                            // unreachable from the preview, so the collection can reclaim it
                            // before the new file is decoded.
                            imgDisplay.Source = null;
                            GC.Collect(); // 가비지 컬렉션을 수행하여 메모리 해제
                            GC.WaitForPendingFinalizers(); // 파일 핸들이 완전히 해제될 때까지 대기
                        }

                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.UriSource = new Uri(filePath, UriKind.Absolute);
                        // OnLoad decodes the whole file during EndInit and then closes it, so the
                        // preview does not hold the file while DetermineAndDisplayOrientation may
                        // later rewrite it.
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();

                        imgDisplay.Source = bitmapImage;
                        // Width is fitted first. For example, in a 400 by 300 panel a 3000 by 4000
                        // image gets scale 0.1333 and height 533. If Panel1 has not been laid out
                        // yet, its ActualWidth is 0 and the preview gets zero size.
                        imgDisplay.Width = Panel1.ActualWidth;

                        float scale = (float)Panel1.ActualWidth / bitmapImage.PixelWidth;
                        imgDisplay.Height = (int)(bitmapImage.PixelHeight * scale);

                        // When the fitted height overflows, height is fitted instead. In the same
                        // example the height becomes 300, the scale 0.075 and the width 225.
                        if (imgDisplay.Height > Panel1.ActualHeight)
                        {
                            imgDisplay.Height = Panel1.ActualHeight;
                            scale = (float)Panel1.ActualHeight / bitmapImage.PixelHeight;
                            imgDisplay.Width = (int)(bitmapImage.PixelWidth * scale);
                        }

                        // Half of the leftover space becomes the left and top margins, so the
                        // example gets a left margin of 87.5 and a top margin of 0.
                        float blankHeight = (float)Panel1.ActualHeight - (float)imgDisplay.Height;
                        float blankWidth = (float)Panel1.ActualWidth - (float)imgDisplay.Width;

                        imgDisplay.Margin = new Thickness(blankWidth / 2, blankHeight / 2, 0, 0);
                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        MessageBox.Show("File not found: " + ex.Message);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("An error occurred: " + ex.Message);
                    }
                }
                else
                {
                    // This branch repeats the 4x6 steps exactly, so any change to the fitting has
                    // to be made in both branches.
                    try
                    {
                        // 이미지 언로드
                        if (imgDisplay.Source != null)
                        {
                            imgDisplay.Source = null;
                            GC.Collect(); // 가비지 컬렉션을 수행하여 메모리 해제
                            GC.WaitForPendingFinalizers(); // 파일 핸들이 완전히 해제될 때까지 대기
                        }

                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.UriSource = new Uri(filePath, UriKind.Absolute);
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();

                        imgDisplay.Source = bitmapImage;
                        imgDisplay.Width = Panel1.ActualWidth;
                        float scale = (float)Panel1.ActualWidth / bitmapImage.PixelWidth;
                        imgDisplay.Height = (int)(bitmapImage.PixelHeight * scale);

                        if (imgDisplay.Height > Panel1.ActualHeight)
                        {
                            imgDisplay.Height = Panel1.ActualHeight;
                            scale = (float)Panel1.ActualHeight / bitmapImage.PixelHeight;
                            imgDisplay.Width = (int)(bitmapImage.PixelWidth * scale);
                        }

                        float blankHeight = (float)Panel1.ActualHeight - (float)imgDisplay.Height;
                        float blankWidth = (float)Panel1.ActualWidth - (float)imgDisplay.Width;

                        imgDisplay.Margin = new Thickness(blankWidth / 2, blankHeight / 2, 0, 0);
                    }
                    catch (System.IO.FileNotFoundException ex)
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
        /// Accepts only file drops. Each dropped file is checked against the same extension set
        /// that the open dialog uses. For example, a.PNG is accepted, while b.txt shows a message
        /// and is skipped without stopping the rest of the drop.
        /// </summary>
        private void Rectangle_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Each drop adds its files to path, as it does to the list box.
                if (path == null) path = new List<string>();
                string[] ImgExtensions = { ".emf", ".wmf" ,".jpg", ".jpeg", ".jfif", ".jpe",".png", ".bmp", ".dib" ,".rle", ".gif"
                    ,".emz", ".wmz", ".tif", ".tiff", ".svg", ".ico" };
                string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string filepath in FileList)
                {
                    // ToLower makes the test case-insensitive. A file without an extension yields
                    // an empty string and is rejected.
                    string ext = System.IO.Path.GetExtension(filepath).ToLower();
                    if (!ImgExtensions.Contains(ext))
                    {
                        
                         // One message is shown per rejected file, so dropping three non-images
                         // shows three boxes.
                         MessageBox.Show("Can only drop images");
                        
                    }
                    else
                    {
                        // Accepted files get the same full-path handling as the dialog, so both
                        // sources feed path in one form.
                        string fullPath = System.IO.Path.GetFullPath(filepath);

                        UploadingFileList.Items.Add(fullPath);
                        
                        path.Add(fullPath); // 원래 사진들 경로 저장
                        
                        Hide.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Resets the list, the preview and path together. Path becomes an empty list rather than
        /// null, so Print_Click's null test still passes afterwards. A later print with nothing
        /// listed then only runs the copy loop and the Clear invocation, without printing.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            UploadingFileList.Items.Clear();
            imgDisplay.Source = null;
            Hide.Visibility = Visibility.Hidden;
            path = new List<string>();
        }

        /// <summary>
        /// Last set of names returned by the open dialog; only Button_Click uses it.
        /// </summary>
        string[] files;
        /// <summary>
        /// Path of the file being printed. Print_Click sets it before each Print call, because
        /// PrintPage reads the file to draw from this field.
        /// </summary>
        string photo;


        /// <summary>
        /// PrnCount counts the pages drawn since the page was created. pagesLeft is how many pages
        /// of the current photo PrintPage still has to draw.
        /// </summary>
        int PrnCount = 0, pagesLeft = 0;
        /// <summary>
        /// Settings for the next print, refilled field by field for every file and handed with the
        /// PrintDocument to Devmode1.PrintSetting.
        /// </summary>
        Devmode1.PRINT_SETTING PrnSet;


        //인쇄 부분
        private void Print_Click(object sender, RoutedEventArgs e)
        {

            // ExDevModeTopSearch runs before the check below, so it also runs while the
            // placeholder text is shown. Printing also requires the option combos to have been
            // filled by closing the printer drop-down, because their selected items are cast to
            // ComboItem for every file.
            Devmode1.ExDevModeTopSearch(ComboBox.Text);

            if (path != null && ComboBox.Text != "Please Select Printer")
            {
                // One PrintDocument is reused for every file and copy. Its handler and printer
                // name are set once, and PrnSet is reapplied before each Print.
                PrintDocument pd = new PrintDocument();


                pd.PrintPage += new PrintPageEventHandler(PrintPage);
                pd.PrinterSettings.PrinterName = ComboBox.Text;
                // The cut counts are read for the chosen printer, in the order its paper combo lists.
                PaperCY02.GetPaperSizeInfo(ComboBox.Text);

                // Copies are made as whole passes over the list. With two files A and B and a
                // count of 2, the order is A, B, A, B.
                for (int i=0;i < currentValue; i++)
                {
                    foreach (string filePath in path)
                    {
                        photo = filePath;

                        // PaperSize receives the driver paper number taken from the family's paper
                        // table, not the list index.
                        PrnSet.PaperSize = (short)((ComboItem)PaperSize.SelectedItem).Number;

                        PrnSet.Orientation = (short)((ComboItem)Orientation.SelectedItem).Number;
                        // 3 is the AUTO item. DetermineAndDisplayOrientation replaces it with 1 or
                        // 2 and may rotate the file on disk before it is printed.
                        // PrnSet.Orientation is read from the combo again for each file, so AUTO
                        // is decided per photo.
                        if (PrnSet.Orientation == 3)
                        {
                            DetermineAndDisplayOrientation(photo);
                        }
                        // Finish numbers follow the combo order: Glossy 0 and Matte 1, plus Fine 2
                        // and Luster 3 for the CX families.
                        PrnSet.OvercoatFinish = ((ComboItem)OvercoatFinish.SelectedItem).Number;
                        // Cut is OFF 0 or ON 1 in every family's list.
                        PrnSet.Cut2inch = ((ComboItem)cut.SelectedItem).Number;
                        // Resolution items 0, 1 and 2 map to 300x300, 300x600 and 600x600. Any
                        // other number falls through to 600x600.
                        int choice = ((ComboItem)Resolution.SelectedItem).Number;
                        if (choice == 0)
                        {
                            PrnSet.PrintQuality = 300;
                            PrnSet.YResolution = 300;
                        }
                        else if (choice == 1)
                        {
                            PrnSet.PrintQuality = 300;
                            PrnSet.YResolution = 600;
                        }
                        else
                        {
                            PrnSet.PrintQuality = 600;
                            PrnSet.YResolution = 600;
                        }

                        PrnSet.ICMMethod = 1;
                        PrnSet.ColorAdjustment = 1;

                        // Slider text is parsed here. A text block that is not a whole number
                        // throws a FormatException, and this method does not catch it.
                        SetPrintSettingInfo();
                        // PrnSet must be complete before this call, which receives the
                        // PrintDocument by reference.
                        Devmode1.PrintSetting(PrnSet, ref pd);
                        
                        // PrintPage decrements pagesLeft and asks for another page while it stays
                        // above zero, so one Print call draws the same photo MultiCut times. For
                        // example, MultiCut 2 gives two pages, and 0 or 1 gives one page. This
                        // value must be set before Print.
                        pagesLeft = PaperCY02.PaperSize[PaperSize.SelectedIndex].MultiCut;
                        try
                        {
                            // Print runs synchronously and calls PrintPage once per page. An
                            // exception is shown as a message, and the loop continues with the
                            // next file.
                            pd.Print();
                        }
                        catch (Exception e1)
                        {
                            MessageBox.Show(e1.Message);
                        }

                    }

                    // "Clear" 버튼을 실행하기 위해 시뮬레이션
                    ButtonAutomationPeer peer = new ButtonAutomationPeer(clear);
                    // Invoking Clear through its automation peer raises its Click the same way a
                    // user press does. The click is queued and runs after Print_Click returns, so
                    // the next copy pass still prints every file.
                    IInvokeProvider invokeProv = peer.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
                    invokeProv.Invoke();
                  
                }
              
            }
            else
            {
                MessageBox.Show("Choose files and Printer first");
            }
        }



        /// <summary>
        /// Copies each single gamma, brightness and contrast value to all three colour channels, so
        /// R, G and B always receive equal adjustments. Chroma has one value.
        /// </summary>
        public void SetPrintSettingInfo()
        {
            PrnSet.AdjGammaR = int.Parse(GammaValueText.Text);
            PrnSet.AdjGammaG = int.Parse(GammaValueText.Text);
            PrnSet.AdjGammaB = int.Parse(GammaValueText.Text);
            PrnSet.AdjBrightnessR = int.Parse(BrightnessValueText.Text);
            PrnSet.AdjBrightnessG = int.Parse(BrightnessValueText.Text);
            PrnSet.AdjBrightnessB = int.Parse(BrightnessValueText.Text);
            PrnSet.AdjContrastR = int.Parse(ContrastValueText.Text);
            PrnSet.AdjContrastG = int.Parse(ContrastValueText.Text);
            PrnSet.AdjContrastB = int.Parse(ContrastValueText.Text);
            PrnSet.AdjChroma = int.Parse(ChromaValueText.Text);
        }
        /// <summary>
        /// Label of the media loaded in the chosen printer, set when its drop-down closes. A code
        /// not in that family's switch leaves the earlier value in place, and the field stays null
        /// until a printer is chosen.
        /// </summary>
        string media;
        // 정규 표현식을 사용하여 숫자 패턴 정의
        String pattern = @"-?\d+(\.\d+)?";
        /// <summary>
        /// Decides PrnSet.Orientation for one file and may rewrite the file. When media is known,
        /// the first two numbers of media and of the PaperSize text pick the orientation, and any
        /// image not wider than tall is rotated 90 degrees clockwise and saved over imagePath. When
        /// media is null, the image only gets 2 if wider than tall and 1 otherwise, with no
        /// rotation. Print_Click uses the change to PrnSet, not the return value.
        /// </summary>
        public int DetermineAndDisplayOrientation(string imagePath)
        {
            if (media != null)
            {
                
                try
                {

                    // "MatchCollection" 객체는 문자열 내에서 정규 표현식과 일치하는 모든 부분을 나타냅니다.
                    // "Regex.Matches" 메서드를 사용하여 "-?\d+(\.\d+)?" 정규 표현식 패턴과 일치하는 모든 부분을 찾습니다.
                    MatchCollection mediaMatches = Regex.Matches(media, pattern);
                    // The pattern takes an optional sign, digits and an optional decimal part. So
                    // 4.5x8 gives 4.5 and 8, 6x4 gives 6 and 4, and a leading space in a label is
                    // ignored.
                    MatchCollection paperMatches = Regex.Matches(PaperSize.Text, pattern);

                    // Labels with fewer than two numbers, such as Empty or A4, skip every branch.
                    // The orientation set before the call is then returned, which is 3 when called
                    // from Print_Click.
                    if (mediaMatches.Count >= 2 && paperMatches.Count >= 2)
                    {
                        // 첫 번째 "matches" 객체에서 첫 번째 일치된 숫자를 double로 변환하여 "mediaWidth" 변수에 저장합니다.
                        double mediaWidth = double.Parse(mediaMatches[0].Value);
                        // 첫 번째 "matches" 객체에서 두 번째 일치된 숫자를 double로 변환하여 "mediaHeight" 변수에 저장합니다.
                        double mediaHeight = double.Parse(mediaMatches[1].Value);

                        // 두 번째 "matches" 객체에서 첫 번째 일치된 숫자를 double로 변환하여 "paperWidth" 변수에 저장합니다.
                        double paperWidth = double.Parse(paperMatches[0].Value);
                        // 두 번째 "matches" 객체에서 두 번째 일치된 숫자를 double로 변환하여 "paperHeight" 변수에 저장합니다.
                        double paperHeight = double.Parse(paperMatches[1].Value);

                        // 첫 번째 "matches" 객체에서 추출한 너비가 높이보다 작고, 두 번째 "matches" 객체에서 추출한 '너비'가 '높이'보다 크다면
                        if (mediaWidth < mediaHeight)
                        {

                            // Example: media 5x7 is taller than wide. A paper label whose first
                            // number is larger, such as 6x4, comes here and sets 1, while a 5x7
                            // paper label goes to the else branch and sets 2.
                            if (paperWidth > paperHeight)
                            {

                                // AutoOrient applies the file's stored orientation to the pixels
                                // first, so width and height are measured as the photo is meant to
                                // be seen.
                                using (var image = new ImageMagick.MagickImage(imagePath))
                                {
                                    image.AutoOrient();

                                    // 사진을 읽습니다.
                                    int w = (int)image.Width;
                                    int h = (int)image.Height;

                                    // 너비가 높이보다 큰 경우, 사진을 회전하지 않습니다.
                                    if (w > h)
                                    {
                                        PrnSet.Orientation = 1;
                                    }

                                    // 높이가 너비보다 큰 경우, 사진을 시계 방향으로 90도 회전합니다.
                                    else
                                    {
                                        // A square image also lands here because the test is
                                        // strictly greater. The rotated pixels replace the
                                        // original file, so a 3000 by 4000 photo becomes 4000 by
                                        // 3000 on disk, and later previews and prints read the
                                        // rotated file. The landscape branch writes nothing, so
                                        // AutoOrient alone is not saved.
                                        image.Rotate(90);
                                        image.Write(imagePath);
                                        PrnSet.Orientation = 1;
                                    }
                                    image.Dispose();
                                }

                            }
                            else
                            {

                                using (var image = new ImageMagick.MagickImage(imagePath))
                                {
                                    image.AutoOrient();
                                    // 사진을 읽습니다.
                                    int w = (int)image.Width;
                                    int h = (int)image.Height;

                                    // 너비가 높이보다 큰 경우, 사진을 회전하지 않습니다.
                                    if (w > h)
                                    {
                                        PrnSet.Orientation = 2;

                                    }

                                    // 높이가 너비보다 큰 경우, 사진을 시계 방향으로 90도 회전합니다.
                                    else
                                    {
                                        image.Rotate(90);
                                        image.Write(imagePath);
                                        PrnSet.Orientation = 2;
                                    }
                                    image.Dispose();

                                }
                            }
                        }

                        //그 외의 경우
                        else
                        {
                            // Media that is not taller than wide, such as 6x4, comes here. It gets
                            // orientation 1 with the same rotate-and-save of non-landscape images.
                            using (var image = new ImageMagick.MagickImage(imagePath))
                            {
                                // 사진을 읽습니다.
                                image.AutoOrient();
                                int w = (int)image.Width;
                                int h = (int)image.Height;

                                // 너비가 높이보다 큰 경우, 사진을 회전하지 않습니다.
                                if (w > h)
                                {
                                    PrnSet.Orientation = 1;

                                }

                                // 높이가 너비보다 큰 경우, 사진을 시계 방향으로 90도 회전합니다.
                                else
                                {
                                    image.Rotate(90);
                                    image.Write(imagePath);
                                    PrnSet.Orientation = 1;
                                }
                                image.Dispose();


                            }
                        }
                    }
                }

                //이미지 크기 정보를 성공적으로 얻지 못할 경우 아래가 실행
                catch (ImageMagick.MagickBlobErrorException e)
                {
                    // Only blob errors are caught, and they are written to the console. The
                    // orientation set so far is returned, while other ImageMagick exceptions leave
                    // this method.
                    Console.WriteLine("Unable to open image : " + e.Message);
                }
                return PrnSet.Orientation;
            }
            else
            {
                // With no media label the image is only measured: landscape images get 2, others
                // get 1, and the file is not changed.
                using (var image = new ImageMagick.MagickImage(imagePath))
                {
                    image.AutoOrient();

                    // 사진을 읽습니다.
                    int w = (int)image.Width;
                    int h = (int)image.Height;

                    // 너비가 높이보다 큰 경우, 사진을 회전하지 않습니다.
                    if (w > h)
                    {
                        
                        PrnSet.Orientation = 2;
                        
                    }

                    else
                    {
                        
                        PrnSet.Orientation = 1;
                    }
                    image.Dispose();
                }
                return PrnSet.Orientation;
            }
        }

        /// <summary>
        /// Draws photo so that it covers the whole page while keeping its aspect ratio, cropping
        /// any overflow equally on both sides. It then counts down pagesLeft to decide whether the
        /// same photo is drawn again.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            // The image is loaded from disk for every page, so a rotation written by
            // DetermineAndDisplayOrientation is what gets printed.
            using (System.Drawing.Image img = System.Drawing.Image.FromFile(photo))
            {
                // Height is fitted first. For a 400 by 600 page and a 3000 by 2000 image, the
                // ratio is 0.3, giving 900 by 600.
                float ratio = (float)e.PageBounds.Height / img.Height;
                float actualImgWidth = img.Width * ratio;
                float actualImgHeight = img.Height * ratio;
                // If the height fit leaves the sides uncovered, the width is fitted instead. A
                // 2000 by 4000 image first gives a width of 300, then ratio 0.2 gives 400 by 800.
                if (actualImgWidth < e.PageBounds.Width)
                {
                    ratio = (float)e.PageBounds.Width / img.Width;
                    actualImgWidth = img.Width * ratio;
                    actualImgHeight = img.Height * ratio;
                }

                // Margins can be negative, which centres an oversized image. The 900 by 600
                // example is drawn from x -250, and the 400 by 800 one from y -100.
                float blankWidth = e.PageBounds.Width - actualImgWidth;
                float blankHeight = e.PageBounds.Height - actualImgHeight;
                float sideMargin = blankWidth / 2;
                float topMargin = blankHeight / 2;

                e.Graphics.DrawImage(img, sideMargin, topMargin, actualImgWidth, actualImgHeight);

                
                  
                
                 
                pagesLeft--;
                e.HasMorePages = (pagesLeft > 0);

                PrnCount++;

                img.Dispose();

            }
        }

        /// <summary>
        /// Empties every option list whenever the printer selection changes. The lists stay empty
        /// until the drop-down closes on a real printer.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PaperSize.Items.Clear();
            Resolution.Items.Clear();
            Orientation.Items.Clear();
            OvercoatFinish.Items.Clear();
            cut.Items.Clear();
        }

        /// <summary>
        /// Rebuilds the option lists for the printer now shown, using the same name tests and order
        /// as MakePortList. It also records the loaded media label in media for AUTO orientation.
        /// Nothing happens while the placeholder is shown.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if(ComboBox.Text != "Please Select Printer")
            {
                // Called with null event arguments, which that handler never reads.
                ComboBox_SelectionChanged(sender, null);
                Resolution.IsEnabled = true;
                Orientation.IsEnabled = true;
                OvercoatFinish.IsEnabled = true;
                PaperSize.IsEnabled = true;
                cut.IsEnabled = true;
                int i = 0;
                string portName = GetPrinterPort.GetPortName(ComboBox.Text);

                if (ComboBox.Text.Contains("CX") && !ComboBox.Text.Contains("W"))
                {
                 
                    StringBuilder mediaBuffer = new StringBuilder(256);
                    int hnd = CsjCx2Status.PortInitialize(portName);
                    CsjCx2Status.GetMedia(hnd, mediaBuffer);
                    string MediaName = mediaBuffer.ToString();
                    // Only CR and LF characters are removed, which also removes CRLF pairs.
                    MediaName = MediaName.Replace("\r", "").Replace("\n", "");
                    switch (MediaName)
                    {
                        // These labels carry a leading space, which the number pattern in
                        // DetermineAndDisplayOrientation ignores.
                        case "00200" :
                            media = " 5x3.5";
                            break;
                        case "00301" :
                            media = " 6x4";
                            break;
                        case "00210" :
                            media = " 5x7";
                            break;
                        case "00310" :
                            media = " 6x8";
                            break;
                        case "00400" :
                            media = " 6x9";
                            break;
                        case "00000" :
                            media = " Empty";
                            break;
                    }

                    // AUTO is first and selected, so new prints use per-photo orientation unless
                    // the user changes it.
                    Orientation.Items.Add(new ComboItem("AUTO", 3));
                    Orientation.Items.Add(new ComboItem("LANDSCAPE", 1));
                    Orientation.Items.Add(new ComboItem("PORTRAIT", 2));
                    Orientation.SelectedIndex = 0;

                    //OvercoatFinish Control
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.Items.Add(new ComboItem("Fine", 2));
                    OvercoatFinish.Items.Add(new ComboItem("Luster", 3));
                    OvercoatFinish.SelectedIndex = 0;

                    //PaperSize Control

                    PaperCX02.GetPaperSizeInfo(ComboBox.Text);
                    // Indexes 0 to 63 are read, stopping at the first entry with an empty name, so
                    // the list ends at the first blank slot.
                    for (i = 0; i < PaperCX02.MediaNumMax; i++)
                    {
                        if (!string.IsNullOrEmpty(PaperCX02.PaperSize[i].Name))
                        {
                            // Parentheses are removed from the table names for display.
                            string name = PaperCX02.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                            PaperSize.Items.Add(new ComboItem(name, PaperCX02.PaperSize[i].Number));
                        }
                        else
                        {
                            break; // 값이 비어 있으면 루프 중지
                        }

                    }
                    // This family selects the third paper entry by default; the other families
                    // select the first.
                    PaperSize.SelectedIndex = 2;

                    //Cut Control
                    cut.Items.Add(new ComboItem("OFF", 0));
                    cut.Items.Add(new ComboItem("ON", 1));
                    cut.SelectedIndex = 0;

                    

                    //Resolution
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
                    string MediaName = mediaBuffer.ToString();
                    MediaName = MediaName.Replace("\r", "").Replace("\n", "");
                    switch (MediaName)
                    {
                        case "00150":
                            media = "4x6";
                            break;
                        case "00161":
                            media = "4.5x8";
                            break;
                        case "00000":
                            media = "Empty";
                            break;
                    }
                    Orientation.Items.Add(new ComboItem("AUTO", 3));
                    Orientation.Items.Add(new ComboItem("LANDSCAPE", 1));
                    Orientation.Items.Add(new ComboItem("PORTRAIT", 2));
                    Orientation.SelectedIndex = 0;

                    //OvercoatFinish Control
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    // This family offers only the Glossy and Matte finishes.
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.SelectedIndex = 0;

                    //PaperSize Control

                    PaperCZ.GetPaperSizeInfo(ComboBox.Text);
                    // Same rule as the CX list: reading stops at the first empty name or at
                    // MediaNumMax.
                    for (i = 0; i < PaperCZ.MediaNumMax; i++)
                    {
                        if (!string.IsNullOrEmpty(PaperCZ.PaperSize[i].Name))
                        {
                            string name = PaperCZ.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                            PaperSize.Items.Add(new ComboItem(name, PaperCZ.PaperSize[i].Number));
                        }
                        else
                        {
                            break; // 값이 비어 있으면 루프 중지
                        }

                    }
                    PaperSize.SelectedIndex = 0;

                    //Cut Control
                    cut.Items.Add(new ComboItem("OFF", 0));
                    cut.Items.Add(new ComboItem("ON", 1));
                    cut.SelectedIndex = 0;

                    //Resolution
                    Resolution.Items.Add(new ComboItem("300x300dpi", 0));
                    Resolution.Items.Add(new ComboItem("300x600dpi", 1));
                    Resolution.Items.Add(new ComboItem("600x600dpi", 2));
                    Resolution.SelectedIndex = 0;
                } else if (ComboBox.Text.Contains("CY"))
                {
                    StringBuilder mediaBuffer = new StringBuilder(256);
                    int hnd = CyStat.PortInitialize(portName);
                    CyStat.GetMedia(hnd, mediaBuffer);
                    string MediaName = mediaBuffer.ToString();
                    MediaName = MediaName.Replace("\r", "").Replace("\n", "");
                    switch (MediaName)
                    {
                        case "00200":
                            media = "5x3.5";
                            break;
                        case "00301":
                            media = "6x4";
                            break;
                        case "00210":
                            media = "5x7";
                            break;
                        case "00310":
                            media = " 6x8";
                            break;
                        case "00400":
                            media = "6x9";
                            break;
                        case "00000":
                            media = "Empty";
                            break;
                    }
                    Orientation.Items.Add(new ComboItem("AUTO", 3));
                    Orientation.Items.Add(new ComboItem("LANDSCAPE", 1));
                    Orientation.Items.Add(new ComboItem("PORTRAIT", 2));
                    Orientation.SelectedIndex = 0;

                    //OvercoatFinish Control
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.SelectedIndex = 0;

                    //PaperSize Control

                    PaperCY02.GetPaperSizeInfo(ComboBox.Text);
                    // Same rule again: the list ends at the first empty name or at MediaNumMax.
                    for (i = 0; i < PaperCY02.MediaNumMax; i++)
                    {
                        
                        if (!string.IsNullOrEmpty(PaperCY02.PaperSize[i].Name))
                        {
                            string name = PaperCY02.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                            PaperSize.Items.Add(new ComboItem(name, PaperCY02.PaperSize[i].Number));
                        }
                        else
                            break; // 값이 비어 있으면 루프 중지

                    }
                    PaperSize.SelectedIndex = 0;

                    //Cut Control
                    cut.Items.Add(new ComboItem("OFF", 0));
                    cut.Items.Add(new ComboItem("ON", 1));
                    cut.SelectedIndex = 0;

                 

                    //Resolution
                    Resolution.Items.Add(new ComboItem("300x300dpi", 0));
                    Resolution.Items.Add(new ComboItem("300x600dpi", 1));
                    Resolution.Items.Add(new ComboItem("600x600dpi", 2));
                    Resolution.SelectedIndex = 0;
                } else if (ComboBox.Text.Contains("CX-02W"))
                {
                    StringBuilder mediaBuffer = new StringBuilder(256);
                    int hnd = CX2WStat.PortInitialize(portName);
                    CX2WStat.GetMedia(hnd, mediaBuffer);
                    string MediaName = mediaBuffer.ToString();
                    MediaName = MediaName.Replace("\r", "").Replace("\n", "");
                    switch (MediaName)
                    {
                        case "00500":
                            media = "8x10";
                            break;
                        case "00510":
                            media = "8x12";
                            break;
                        case "00600":
                            media = "A4";
                            break;
                        case "00000":
                            media = "Empty";
                            break;
                    }
                    Orientation.Items.Add(new ComboItem("AUTO", 3));
                    Orientation.Items.Add(new ComboItem("LANDSCAPE", 1));
                    Orientation.Items.Add(new ComboItem("PORTRAIT", 2));
                    Orientation.SelectedIndex = 0;

                    //OvercoatFinish Control
                    OvercoatFinish.Items.Add(new ComboItem("Glossy", 0));
                    OvercoatFinish.Items.Add(new ComboItem("Matte", 1));
                    OvercoatFinish.Items.Add(new ComboItem("Fine", 2));
                    OvercoatFinish.Items.Add(new ComboItem("Luster", 3));
                    OvercoatFinish.SelectedIndex = 0;

                    //PaperSize Control

                    PaperCX02W.GetPaperSizeInfo(ComboBox.Text);
                    // Same rule again: the list ends at the first empty name or at MediaNumMax.
                    for (i = 0; i < PaperCX02W.MediaNumMax; i++)
                    {
                        if (!string.IsNullOrEmpty(PaperCX02W.PaperSize[i].Name))
                        {
                            string name = PaperCX02W.PaperSize[i].Name.Replace("(", "").Replace(")", "");
                            PaperSize.Items.Add(new ComboItem(name, PaperCX02W.PaperSize[i].Number));
                        }
                        else
                        {
                            break; // 값이 비어 있으면 루프 중지
                        }

                    }
                    PaperSize.SelectedIndex = 0;

                    //Cut Control
                    cut.Items.Add(new ComboItem("OFF", 0));
                    cut.Items.Add(new ComboItem("ON", 1));
                    cut.SelectedIndex = 0;



                    //Resolution
                    Resolution.Items.Add(new ComboItem("300x300dpi", 0));
                    Resolution.Items.Add(new ComboItem("300x600dpi", 1));
                    Resolution.Items.Add(new ComboItem("600x600dpi", 2));
                    Resolution.SelectedIndex = 0;
                }
            }
           
        }

        /// <summary>
        /// Wired to Unloaded in the constructor. It writes the slider values to the application
        /// settings, copying each value to the R, G and B keys, and shows a parse or save failure
        /// in a message instead of throwing.
        /// </summary>
        private void Window_Closing(object sender, RoutedEventArgs e)
        {
            try
            {
                // 슬라이더 값 저장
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
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving settings: " + ex.Message);
            }
        }
        /// <summary>
        /// Restores only the R keys for gamma, brightness and contrast, because this page always
        /// saves equal values to all three channel keys. Each slider assignment that changes a
        /// value raises ValueChanged, which saves again.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int gamma = Properties.Settings.Default.AdjGammaR;
            int brightness = Properties.Settings.Default.AdjBrightnessR;
            int contrast = Properties.Settings.Default.AdjContrastR;
            int chroma = Properties.Settings.Default.AdjChroma;

            GammaSlider.Value = gamma;
            BrightnessSlider.Value = brightness;
            contrastSlider.Value = contrast;
            ChromaSlider.Value = chroma;
            // Called explicitly so the text is right even when no assignment changed a value and
            // no event fired.
            UpdateSliderValueText();
        }

        /// <summary>
        /// Runs on every slider change, so the settings are persisted once for each step of a drag.
        /// </summary>
        private void Save()
        {
            try
            {
                // 슬라이더 값 저장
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
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving settings: " + ex.Message);
            }
        }

        /// <summary>
        /// Same body as Window_Closing. The constructor wires Window_Closing, not this method, to
        /// Unloaded.
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // 슬라이더 값 저장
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
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error saving settings: " + ex.Message);
            }
        }

        /// <summary>
        /// Resets all four adjustments to zero. Each slider whose value changes also saves through
        /// Slider_ValueChanged, so the zeroes are persisted.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            GammaSlider.Value = 0;
            BrightnessSlider.Value = 0;
            contrastSlider.Value = 0;
            ChromaSlider.Value = 0;

            UpdateSliderValueText();
        }
    }
}
