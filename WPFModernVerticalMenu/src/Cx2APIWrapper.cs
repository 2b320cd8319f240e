namespace WPFModernVerticalMenu
{
    /// <summary>
    /// Calls into the printer environment that the Panorama page creates for the chosen printer
    /// (PrgEnv). The static PRINTER_ members act on the port opened by PrinterControler
    /// (PrinterGlobal.sPortNo); the instance members act on the environment and port they are
    /// given.
    /// </summary>
    public class Cx2APIWrapper
    {
        public static dynamic PrgEnv;

        public static void Sleep(int ms)
        {
            System.Threading.Thread.Sleep(ms);
        }

        /// <summary>
        /// True when the printer can print a panorama now; otherwise errDetail holds the
        /// printer's panorama state code.
        /// </summary>
        public static bool PRINTER_INFO_PanoramaPrint(ref string errDetail)
        {
            int st = PrgEnv.GetPanoramaPrintable(PrinterGlobal.sPortNo);
            errDetail = (st == CommonDef.STATUS_PRINTABLE) ? "" : st.ToString();
            return st == CommonDef.STATUS_PRINTABLE;
        }

        /// <summary>
        /// Tells the printer whether more strips follow (1) or this is the last (0), and the
        /// overlap between strips in hundredths of an inch.
        /// </summary>
        public static bool PRINTER_CTRL_ContPanorama(int continuous, int overlapHundredthsInch)
        {
            return PrgEnv.SetContPanorama(PrinterGlobal.sPortNo, (uint)continuous, (uint)overlapHundredthsInch);
        }

        public static string PRINTER_INFO_Sensor()
        {
            string s;
            return (PrgEnv.GetSensorInfo(PrinterGlobal.sPortNo, out s) > 0) ? s : "";
        }

        public static string PRINTER_INFO_FirmwareVersion()
        {
            string s;
            return (PrgEnv.GetFirmwVersion(PrinterGlobal.sPortNo, out s) > 0) ? s : "";
        }

        public static int PRINTER_INFO_MediaRemainCount()
        {
            return PrgEnv.GetMediaCounter(PrinterGlobal.sPortNo);
        }

        public int CvInitialize(dynamic env, string portName)
        {
            return env.CvInitialize(portName);
        }

        public int RegisterPrinterName(dynamic env, int portNo, string printerName)
        {
            return env.RegisterPrinterName(portNo, printerName);
        }

        public uint GetStatus(dynamic env, int portNo)
        {
            return env.GetStatus(portNo);
        }

        public int GetFreeBuffer(dynamic env, int portNo)
        {
            return env.GetFreeBuffer(portNo);
        }

        public int GetCounterL(dynamic env, int portNo)
        {
            return env.GetCounterL(portNo);
        }
    }
}
