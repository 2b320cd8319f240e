/*
 * Holds nine text values describing one printer, all set together by the constructor and each
 * replaceable later through its public setter.
 */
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
        /// All values stay strings.
        /// </summary>
        public Printer(string printerName, string printCount, string serialNum, string firmversion, string status, string reminingPrint, string mediaSize, string url, string url1)
        {
            // Each argument is stored exactly as given, with no checks, trimming or null
            // replacement, so a null or empty input stays null or empty in its property.
            PrinterName = printerName;
            PrintCount = printCount;
            SerialNum = serialNum;
            Firmversion = firmversion;
            Status = status;
            ReminingPrint = reminingPrint;
            MediaSize = mediaSize;
            Url = url;
            Url1 = url1;
        }
    }
}
