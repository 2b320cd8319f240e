/*
 * Lists the USB-connected printers installed on this machine, refreshed once a second, in the
 * page's ListViewProducts. The constructor and each timer tick call MakePortList, which rebuilds
 * the shared PrinterList from the installed printers whose port name contains "USB". It then calls
 * GetPrinters, which reads that list and opens each printer's port through the status class for
 * its model family. That call collects counters, serial number, firmware, state and media into
 * Printer rows, and the result replaces the list view's items. GetPrinters depends on MakePortList
 * having filled PrinterList first.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace WPFModernVerticalMenu.Pages
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : Page
    {
        /// <summary>
        /// Printer names kept by the latest MakePortList pass. It is replaced with a new list on
        /// every call and is the only input GetPrinters iterates.
        /// </summary>
        private List<string> PrinterList;
        public static List<Printer> listPrinter;

        public Home()
        {
            InitializeComponent();
            // The timer is a DispatcherTimer, so ticks run on the page's dispatcher thread and
            // MakePortList can assign ListViewProducts.ItemsSource directly. All printer queries
            // in a tick also run on that thread, one after another.
            System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();
            // The timer runs only while the page is shown, so a page navigated away from stops
            // polling and can be released.
            Loaded += (s, e) => dispatcherTimer.Start();
            Unloaded += (s, e) => dispatcherTimer.Stop();

            // Fills the list once right away, so the page shows printers before the first
            // one-second tick.
            MakePortList();
        }
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {

            MakePortList();
        }
        /// <summary>
        /// Returns the number of names added to PrinterList, which always equals PrinterList.Count
        /// after the loop.
        /// </summary>
        int MakePortList()
        {
            int iCountPrinter = 0;

            PrinterList = new List<string>();

            // Each installed printer's port name is looked up by its printer name. Printers with a
            // null or empty port name, or one without "USB" in it, are not kept.
            foreach (string printerName in PrinterSettings.InstalledPrinters)
            {
                string printerPortName = GetPrinterPort.GetPortName(printerName);

                if (!string.IsNullOrEmpty(printerPortName))
                {
                    if (printerPortName.IndexOf("USB") >= 0)
                    {
                        iCountPrinter++;
                        PrinterList.Add(printerName);
                    }
                }
            }


            // GetPrinters re-reads each port name and queries every kept printer, so a printer
            // that passed the USB filter can still be missing from the result.
            var info = GetPrinters();

            // A new list is assigned on every pass, so the list view rebuilds its items each
            // second rather than updating rows in place.
            ListViewProducts.ItemsSource = info;

            // Forces an immediate layout pass so the rebuilt rows are measured before this call
            // returns.
            this.UpdateLayout();

            return iCountPrinter;
        }
        public List<Printer> Info = new List<Printer>();

        public List<Printer> GetPrinters()
        {
            List<Printer> selectedPrinters = new List<Printer>();

            foreach (string printerName in PrinterList)
            {
                // Starts empty for each printer and is replaced with a one-row list only when that
                // printer's checks pass. An AddRange of the empty list adds nothing, so a printer
                // that fails the checks, or whose name matches no branch, drops out silently.
                List<Printer> selectedPrinter = new List<Printer>();


                // One 256-capacity buffer per printer is passed to the serial, firmware and media
                // queries, and its text is read right after each call.
                StringBuilder buffer = new StringBuilder(256);
                string PortName = GetPrinterPort.GetPortName(printerName);
                string img1;
                string state;

                // Branch order decides the status class. A name with "CX" but no "W" goes here. A
                // name such as "CX-02W" contains "W", skips this branch, and reaches the last
                // branch. A name containing both "CX" without "W" and "CZ" or "CY" is still
                // handled here.
                if (printerName.Contains("CX") && !printerName.Contains("W"))
                {
                    int port = CsjCx2Status.PortInitialize(PortName);
                    string printCount = CsjCx2Status.GetCounterL(port).ToString();
                    string media = CsjCx2Status.GetMediaCounter(port).ToString();
                    CsjCx2Status.GetSerialNo(port, buffer);
                    string serialNo = buffer.ToString().TrimEnd();
                    state = Module2.GetStateStr(port);

                    // Only the exact state "Idle" gets the green indicator image. Every other
                    // state string gets the red one.
                    if (state == "Idle")
                    {
                        img1 = "/Assets/green1.jpg";
                    }
                    else
                        img1 = "/Assets/red1.jpg";

                    CsjCx2Status.GetFirmwVersion(port, buffer);
                    string fwVer = buffer.ToString().TrimEnd();

                    CsjCx2Status.GetMedia(port, buffer);
                    string img = "/Assets/CX-02.png";
                    string materialType = buffer.ToString();
                    // Line breaks are removed before matching, so "00301\r\n" becomes "00301" and
                    // maps to " 6x4". A code that has no case keeps its raw digits as the material
                    // text.
                    materialType = materialType.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    switch (materialType)
                    {
                        case "00200":
                            materialType = " 5x3.5";
                            break;
                        case "00301":
                            materialType = " 6x4";
                            break;
                        case "00210":
                            materialType = " 5x7";
                            break;
                        case "00310":
                            materialType = " 6x8";
                            break;
                        case "00400":
                            materialType = " 6x9";
                            break;
                        case "00000":
                            materialType = " Empty";
                            break;
                    }

                    // " Empty" is a non-empty label, so a printer with no media loaded is still
                    // listed. Rows are dropped only for an empty media string or a state of
                    // "ERROR" or "".
                    if (materialType != "" && (state != "ERROR" && state != ""))
                    {
                        selectedPrinter = new List<Printer>
                    {
                        new Printer(printerName, printCount, serialNo, fwVer, state, media, materialType,img,img1)
                    };
                    }
                }
                else if (printerName.Contains("CZ"))
                {
                    int port = CZ01Stat.PortInitialize(PortName);

                    state = Module3.GetStateStr(port);
                    // A CZ printer that reports "ERROR" is left out of the list before its other
                    // readings are taken.
                    if (state == "ERROR")
                    {
                        continue;
                    }
                    string printCount = CZ01Stat.GetCounterL(port).ToString();
                    string media = CZ01Stat.GetMediaCounter(port).ToString();
                    CZ01Stat.GetSerialNo(port, buffer);
                    string serialNo = buffer.ToString().TrimEnd();

                    if (state == "Idle")
                    {
                        img1 = "/Assets/green1.jpg";
                    }
                    else
                        img1 = "/Assets/red1.jpg";

                    CZ01Stat.GetFirmwVersion(port, buffer);
                    string fwVer = buffer.ToString().TrimEnd();

                    CZ01Stat.GetMedia(port, buffer);
                    string img = "/Assets/CZ-01.png";
                    string materialType = buffer.ToString();
                    materialType = materialType.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    // The CZ family uses its own code table. Codes listed for the other families
                    // pass through unmapped here.
                    switch (materialType)
                    {
                        case "00150":
                            materialType = " 4x6";
                            break;
                        case "00161":
                            materialType = " 4.5x8";
                            break;
                        case "00000":
                            materialType = " Empty";
                            break;
                    }

                    // The earlier continue has already removed the "ERROR" state, so only the
                    // empty-state and empty-media tests can exclude a CZ printer at this point.
                    if (materialType != "" && (state != "ERROR" && state != ""))
                    {
                        selectedPrinter = new List<Printer>
                    {
                        new Printer(printerName, printCount, serialNo, fwVer, state, media, materialType,img,img1)
                    };
                    }
                }
                else if (printerName.Contains("CY"))
                {
                    int port = CyStat.PortInitialize(PortName);
                    string printCount = CyStat.GetCounterL(port).ToString();
                    string media = CyStat.GetMediaCounter(port).ToString();
                    // The media counter text is parsed back to an integer and reduced by 50 before
                    // display. For example, 300 is shown as 250, and a counter of 30 would show
                    // -20.
                    int remainingCount = int.Parse(media);
                    remainingCount -= 50;
                    media = remainingCount.ToString();
                    CyStat.GetSerialNo(port, buffer);
                    string serialNo = buffer.ToString().TrimEnd();
                    state = Module1.GetStateStr(port);

                    if (state == "Idle")
                    {
                        img1 = "/Assets/green1.jpg";
                    }
                    else
                        img1 = "/Assets/red1.jpg";

                    CyStat.GetFirmwVersion(port, buffer);
                    string fwVer = buffer.ToString().TrimEnd();

                    string img = "/Assets/CY.png";

                    CyStat.GetMedia(port, buffer);
                    string materialType = buffer.ToString();
                    materialType = materialType.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    switch (materialType)
                    {
                        case "00200":
                            materialType = " 5x3.5";
                            break;
                        case "00301":
                            materialType = " 6x4";
                            break;
                        case "00210":
                            materialType = " 5x7";
                            break;
                        case "00310":
                            materialType = " 6x8";
                            break;
                        case "00400":
                            materialType = " 6x9";
                            break;
                        case "00000":
                            materialType = " Empty";
                            break;
                    }

                    if (materialType != "" && (state != "ERROR" && state != ""))
                    {
                        selectedPrinter = new List<Printer>
                    {
                        new Printer(printerName, printCount, serialNo, fwVer, state, media, materialType,img,img1)
                    };
                    }
                }

                else if (printerName.Contains("CX-02W"))
                {
                    int port = CX2WStat.PortInitialize(PortName);
                    string printCount = CX2WStat.GetCounterL(port).ToString();
                    string media = CX2WStat.GetMediaCounter(port).ToString();
                    CX2WStat.GetSerialNo(port, buffer);
                    string serialNo = buffer.ToString().TrimEnd();
                    state = Module4.GetStateStr(port);

                    if (state == "Idle")
                    {
                        img1 = "/Assets/green1.jpg";
                    }
                    else
                        img1 = "/Assets/red1.jpg";

                    CX2WStat.GetFirmwVersion(port, buffer);
                    string fwVer = buffer.ToString().TrimEnd();

                    string img = "/Assets/CX-02W.png";

                    CX2WStat.GetMedia(port, buffer);
                    string materialType = buffer.ToString();
                    materialType = materialType.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    // The wide-format family maps its own codes; " Empty" is handled as in the
                    // other branches.
                    switch (materialType)
                    {
                        case "00500":
                            materialType = " 8x10";
                            break;
                        case "00510":
                            materialType = " 8x12";
                            break;
                        case "00600":
                            materialType = " A4";
                            break;
                        case "00000":
                            materialType = " Empty";
                            break;
                    }

                    if (materialType != "" && (state != "ERROR" && state != ""))
                    {
                        selectedPrinter = new List<Printer>
                    {
                        new Printer(printerName, printCount, serialNo, fwVer, state, media, materialType,img,img1)
                    };
                    }
                }

                // Appends zero or one row for this printer, keeping rows in the order of
                // PrinterList.
                selectedPrinters.AddRange(selectedPrinter);
            }
            return selectedPrinters;
        }
    }
}
