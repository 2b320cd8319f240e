namespace WPFModernVerticalMenu
{
    public class Printer
    {
        public string PrinterName { get; set; }
        public string PrintCount { get; set; }
        public string SerialNum { get; set; }
        public string Firmversion { get; set; }
        public string Status { get; set; }
        public string ReminingPrint { get; set; }
        public string MediaSize { get; set; }
        public string Url { get; set; }
        public string Url1 { get; set; }

        /// <summary>
        /// Arguments are positional: C, sn, F, S, R and size fill PrintCount, SerialNum,
        /// Firmversion, Status, ReminingPrint and MediaSize in that order. All values stay strings.
        /// </summary>
        public Printer(string printerName, string C, string sn, string F, string S, string R, string size , string url, string url1)
        {
            PrinterName = printerName;
            PrintCount = C;
            SerialNum = sn;
            Firmversion = F;
            Status = S;
            ReminingPrint = R;
            MediaSize = size;
            Url = url;
            Url1 = url1;
        }
    }
}
