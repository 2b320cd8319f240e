/*
 * Lists the installed printers on USB ports and refreshes the list once a second. A
 * DispatcherTimer calls MakePortList on each tick. MakePortList rebuilds PrinterList from the
 * installed printers whose port name contains USB, then calls GetPrinters. GetPrinters queries
 * each of those ports through a status class chosen by substrings of the printer name and builds
 * Printer rows. MakePortList then shows the rows in ListViewProducts, or shows TextBlockNoPrinters
 * when no row was built. PrinterList is shared state, so GetPrinters relies on MakePortList having
 * filled it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;


namespace WPFModernVerticalMenu.Pages
{
    /// <summary>
    /// Interaction logic for Home.xaml
    /// </summary>
    public partial class Home : Page
    {
        public List<Printer> Info = new List<Printer>();

        public Home()
        {
            InitializeComponent();

            // DispatcherTimer raises Tick on the page's dispatcher thread, so the tick handler may
            // set the list view and text block directly; the timer is a local kept alive by the
            // Loaded and Unloaded lambdas that capture it.
            DispatcherTimer dispatcherTimer = new DispatcherTimer();

            // whatever method you want to fire
            // should be in the following form:
            // void methodName(object sender, EventArgs e );
            // so, this method won't take parameters -
            // just a sender and eventArgs

            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);

            // how often you want this to fire
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);

            // tell the timer to start
            dispatcherTimer.Start();
            // The timer runs only while the page is shown, so a page navigated away from stops
            // polling and can be released.
            Loaded += (s, e) => dispatcherTimer.Start();
            Unloaded += (s, e) => dispatcherTimer.Stop();
            // Fills the view once right away, so the page is not blank for the first second before
            // the first tick.
            MakePortList();


        }

      /// <summary>
      /// Holds the names of installed printers whose port contains USB and is replaced on every
      /// MakePortList call; GetPrinters loops over it, so calling it while this is still null
      /// throws a NullReferenceException.
      /// </summary>
      private List<string> PrinterList;
      public static List<Printer> listPrinter;
      private void dispatcherTimer_Tick(object sender, EventArgs e)
      {
            // The returned USB printer count is ignored here; only the side effect of refreshing
            // the view matters.
            MakePortList();
        }

        /// <summary>
        /// Returns the number of USB printers found, which always equals PrinterList.Count at
        /// return because nPort is incremented exactly when a name is added.
        /// </summary>
        private int MakePortList()
        {
            string strPort = null;
            string strPrinter = null;
            int nPort = 0;

            PrinterList = new List<string>();

            foreach (string printerName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                strPrinter = printerName;
                strPort = GetPrinterPort.GetPortName(strPrinter);
                // Printers whose port lookup gives null or an empty string are skipped without
                // being counted.
                if (!string.IsNullOrEmpty(strPort))
                {
                    // Case-sensitive substring test, so a port such as USB001 passes while a name
                    // without the upper-case USB text is left out.
                    if (strPort.IndexOf("USB") >= 0)
                    {
                        nPort++;
                        PrinterList.Add(strPrinter);
                    }
                }
            }

            // This local hides the static listPrinter field, so the rows built here reach only the
            // list view.
            List<Printer> listPrinter = GetPrinters();
            // A zero count occurs both when no USB printer exists and when every USB printer was
            // dropped by GetPrinters for an ERROR or empty state or an empty media reply.
            if (listPrinter.Count == 0)
            {
                TextBlockNoPrinters.Visibility = Visibility.Visible;
                ListViewProducts.Visibility = Visibility.Hidden;
            } else
            {
                TextBlockNoPrinters.Visibility = Visibility.Hidden;
                ListViewProducts.Visibility = Visibility.Visible;
                // A new list is assigned on every refresh, so the view rebinds to fresh rows
                // rather than tracking changes to an old list.
                ListViewProducts.ItemsSource = listPrinter;
            }

            // Forces a layout pass right away so the visibility and item changes are measured
            // before the handler returns.
            this.UpdateLayout();
            return nPort;
            }

        /// <summary>
        /// Builds at most one Printer row per name in PrinterList; names matching no branch and
        /// printers failing a branch's checks add nothing.
        /// </summary>
        public List<Printer> GetPrinters()
        {
            List<Printer> result = new List<Printer>();

            string PrintCount, RemainingPrint, SerialNo, Url, Image, Version;
            int porthandle = 0;
            foreach (string printerName in PrinterList)
            {
                // Reset for every printer, so a row is added only when the current branch fills
                // it, never one left over from a previous name.
                List<Printer> xresult = new List<Printer>();
                // One 256-capacity buffer is passed to the serial, firmware and media queries in
                // turn and read right after each call.
                StringBuilder buffer = new StringBuilder(256);
                String strport = GetPrinterPort.GetPortName(printerName);

                // The branches are tested in order, so a name containing CX but no W takes this
                // path even if it also contains CZ or CY.
                if (printerName.Contains("CX") && !printerName.Contains("W"))
                {
                    // The handle from PortInitialize is what every later query in this branch
                    // uses.
                    porthandle = CsjCx2Status.PortInitialize(strport);

                        PrintCount = CsjCx2Status.GetCounterL(porthandle).ToString();
                        RemainingPrint = CsjCx2Status.GetMediaCounter(porthandle).ToString();

                        CsjCx2Status.GetSerialNo(porthandle, buffer);
                        SerialNo = buffer.ToString().TrimEnd();
                        
                        String sState = Module2.GetStateStr(porthandle);

                        // The state maps to an indicator image: Idle to green, Printing to blue,
                        // and any other text, including ERROR, to red.
                        if (sState == "Idle") Image = "/Assets/green1.jpg";
                        else if (sState == "Printing") Image = "/Assets/blue.jpg";
                        else Image = "/Assets/red1.jpg";

                        CsjCx2Status.GetFirmwVersion(porthandle, buffer);
                        Version = buffer.ToString().TrimEnd();



                        CsjCx2Status.GetMedia(porthandle, buffer);
                        Url = "/Assets/CX-02.png";
                        string sPaper = buffer.ToString();

                        // Line breaks are stripped before matching, so a reply of "00301" followed
                        // by CR LF becomes "00301" and then " 6x4".
                        sPaper = sPaper.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                        // A code not listed here is kept as the raw reply text and still shown as
                        // the paper value.
                        switch (sPaper)
                        {
                            case "00200": sPaper = " 5x3.5"; break;
                            case "00301": sPaper = " 6x4"; break;
                            case "00210": sPaper = " 5x7"; break;
                            case "00310": sPaper = " 6x8"; break;
                            case "00400": sPaper = " 6x9"; break;
                            case "00000": sPaper = " Empty"; break;
                        }

                        // A printer is only listed when the media reply is non-empty and its state
                        // is neither ERROR nor empty. Otherwise xresult stays empty and nothing is
                        // added for this name.
                        if (sPaper != "" && (sState != "ERROR" && sState != ""))
                        {
                            xresult = new List<Printer> { new Printer(printerName, PrintCount, SerialNo, Version, sState, RemainingPrint, sPaper, Url, Image) };
                        }
                }
                else if (printerName.Contains("CZ"))    // CZ-01
                {
                    porthandle = CZ01Stat.PortInitialize(strport);

                    // The state is read before any counter, so a printer in ERROR costs no further
                    // queries.
                    String sState = Module3.GetStateStr(porthandle);
                    if (sState == "ERROR")
                    {
                        Image = "/Assets/red1.jpg";
                        // Skips the rest of this name, including AddRange, which is harmless since
                        // xresult is still empty; the red image set just above is never used.
                        continue;
                    }

                    PrintCount = CZ01Stat.GetCounterL(porthandle).ToString();
                    RemainingPrint = CZ01Stat.GetMediaCounter(porthandle).ToString();

                    CZ01Stat.GetSerialNo(porthandle, buffer);
                    SerialNo = buffer.ToString().TrimEnd();

                    if (sState == "Idle") Image = "/Assets/green1.jpg";
                    else if (sState == "Printing") Image = "/Assets/blue.jpg";
                    else Image = "/Assets/red1.jpg";

                    CZ01Stat.GetFirmwVersion(porthandle, buffer);
                    Version = buffer.ToString().TrimEnd();

                    CZ01Stat.GetMedia(porthandle, buffer);
                    Url = "/Assets/CZ-01.png";
                    string sPaper = buffer.ToString();


                    sPaper = sPaper.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    switch (sPaper)
                    {
                        // The CZ branch recognises a different set of media codes from the CX and
                        // CY branches.
                        case "00150": sPaper = " 4x6"; break;
                        case "00161": sPaper = " 4.5x8"; break;
                        case "00000": sPaper = " Empty"; break;
                    }

                    if (sPaper != "" && (sState != "ERROR" && sState != ""))
                    {
                        xresult = new List<Printer> { new Printer(printerName, PrintCount, SerialNo, Version, sState, RemainingPrint, sPaper, Url, Image) };

                    }
                }
                else if (printerName.Contains("CY"))    // CY
                {
                    porthandle = CyStat.PortInitialize(strport);

                        PrintCount = CyStat.GetCounterL(porthandle).ToString();
                        RemainingPrint = CyStat.GetMediaCounter(porthandle).ToString();
                    // The media counter is shown 50 lower, e.g. a reading of 400 is listed as 350;
                    // int.Parse throws if the counter text is not an integer.
                    int remainingCount = int.Parse(RemainingPrint);
                    remainingCount -= 50;
                    RemainingPrint = remainingCount.ToString();

                    CyStat.GetSerialNo(porthandle, buffer);
                        SerialNo = buffer.ToString().TrimEnd();

                        String sState = Module1.GetStateStr(porthandle);

                        if (sState == "Idle") Image = "/Assets/green1.jpg";
                        else if (sState == "Printing") Image = "/Assets/blue.jpg";
                        else Image = "/Assets/red1.jpg";

                        CyStat.GetFirmwVersion(porthandle, buffer);
                        Version = buffer.ToString().TrimEnd();



                        Url = "/Assets/CY.png";
                        CyStat.GetMedia(porthandle, buffer);
                        string sPaper = buffer.ToString();

                        sPaper = sPaper.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                        switch (sPaper)
                        {
                            case "00200": sPaper = " 5x3.5"; break;
                            case "00301": sPaper = " 6x4"; break;
                            case "00210": sPaper = " 5x7"; break;
                            case "00310": sPaper = " 6x8"; break;
                            case "00400": sPaper = " 6x9"; break;
                            case "00000": sPaper = " Empty"; break;
                        }

                        if (sPaper != "" && (sState != "ERROR" && sState != ""))
                        {
                            xresult = new List<Printer> { new Printer(printerName, PrintCount, SerialNo, Version, sState, RemainingPrint, sPaper, Url, Image) };
                        }
                }
                else if (printerName.Contains("CX-02W"))    // CX-02W
                {
                    // Reached for names containing CX-02W, since such names contain W and so fail
                    // the first branch, provided they contain neither CZ nor CY.
                    porthandle = CX2WStat.PortInitialize(strport);
                    
                        PrintCount = CX2WStat.GetCounterL(porthandle).ToString();
                        RemainingPrint = CX2WStat.GetMediaCounter(porthandle).ToString();

                        CX2WStat.GetSerialNo(porthandle, buffer);
                        SerialNo = buffer.ToString().TrimEnd();

                        String sState = Module4.GetStateStr(porthandle);
                        if (sState == "Idle") Image = "/Assets/green1.jpg";
                        else if (sState == "Printing") Image = "/Assets/blue.jpg";
                        else Image = "/Assets/red1.jpg";

                        CX2WStat.GetFirmwVersion(porthandle, buffer);
                        Version = buffer.ToString().TrimEnd();

                        Url = "/Assets/CX-02W.png";
                        CX2WStat.GetMedia(porthandle, buffer);
                        string sPaper = buffer.ToString();

                        sPaper = sPaper.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                        switch (sPaper)
                        {
                            // This branch maps its own media codes, listing none of the codes used
                            // by the other branches.
                            case "00500": sPaper = " 8x10"; break;
                            case "00510": sPaper = " 8x12"; break;
                            case "00600": sPaper = " A4"; break;
                            case "00000": sPaper = " Empty"; break;
                        }

                        if (sPaper != "" && (sState != "ERROR" && sState != ""))
                        {
                            xresult = new List<Printer> { new Printer(printerName, PrintCount, SerialNo, Version, sState, RemainingPrint, sPaper, Url, Image) };
                        }
                }
                // Adds either the single row built above or nothing, keeping the result in
                // PrinterList order.
                result.AddRange(xresult);
            }
            return result;
        }

    }
}
