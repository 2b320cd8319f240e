namespace WPFModernVerticalMenu
{
    static class GetPrinterPort
    {
        /// <summary>
        /// The same lookup as GetPrinterPortPano.GetPortName, for callers that pass the name by
        /// value.
        /// </summary>
        public static string GetPortName(string sPrinterName)
        {
            return GetPrinterPortPano.GetPortName(ref sPrinterName);
        }
    }
}
