using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// Puts print settings into a PrintDocument's DEVMODE. Paper size, orientation, print
    /// quality, Y resolution and ICM method go into the fields Windows defines for them; the rest
    /// go, in their declared order, into the driver's private part that follows the public
    /// DEVMODE, whose start ExDevModeTopSearch finds for the printer.
    /// </summary>
    public static class DevmodePano
    {
        /// <summary>
        /// The four shorts and ICMMethod come first; every int after ICMMethod belongs to the
        /// driver's private part, so their order is the driver's.
        /// </summary>
        public struct StructPrintSetting
        {
            public short PaperSize;
            public short Orientation;
            public short PrintQuality;
            public short YResolution;
            public int ICMMethod;
            public int OvercoatFinish;
            public int Cut2inch;
            public int ColorAdjustment;
            public int Border;
            public int Sharpness;
            public int PrintRetry;
            public int AdjGammaR;
            public int AdjGammaG;
            public int AdjGammaB;
            public int AdjBrightnessR;
            public int AdjBrightnessG;
            public int AdjBrightnessB;
            public int AdjContrastR;
            public int AdjContrastG;
            public int AdjContrastB;
            public int AdjChroma;
            public int HighDensityMode;
        }

        public static string sDevPrinterName;

        // DEVMODEW byte offsets and dmFields bits of the fields set here
        private const int DM_SIZE = 68, DM_DRIVEREXTRA = 70, DM_FIELDS = 72, DM_ORIENTATION = 76, DM_PAPERSIZE = 78;
        private const int DM_PRINTQUALITY = 90, DM_YRESOLUTION = 96, DM_ICMMETHOD = 188;
        private const int DM_FIELDS_SET = 0x1 | 0x2 | 0x400 | 0x2000 | 0x800000;
        private const int DM_OUT_BUFFER = 2;
        // Byte offset of ICMMethod in the settings structs; the private part starts after it.
        private const int PRIVATE_FROM = 12;

        [DllImport("winspool.drv", EntryPoint = "DocumentPropertiesW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        private static extern int DocumentProperties(IntPtr hWnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalFree(IntPtr hMem);

        /// <summary>
        /// Reads the printer's default DEVMODE and gives the byte offset where its private part
        /// starts (dmSize), or -1 when the printer cannot be opened or its driver keeps no private part.
        /// </summary>
        public static int ExDevModeTopSearch(string printerName)
        {
            IntPtr hPrinter = IntPtr.Zero;
            int top = -1;
            if (!PrinterGlobal.OpenPrinter(printerName, ref hPrinter, IntPtr.Zero))
            {
                return top;
            }
            IntPtr devMode = IntPtr.Zero;
            try
            {
                // With no output buffer the call returns the size of the whole DEVMODE.
                int size = DocumentProperties(IntPtr.Zero, hPrinter, printerName, IntPtr.Zero, IntPtr.Zero, 0);
                if (size <= 0)
                {
                    return top;
                }
                devMode = Marshal.AllocHGlobal(size);
                if (DocumentProperties(IntPtr.Zero, hPrinter, printerName, devMode, IntPtr.Zero, DM_OUT_BUFFER) >= 0
                    && Marshal.ReadInt16(devMode, DM_DRIVEREXTRA) > 0)
                {
                    top = Marshal.ReadInt16(devMode, DM_SIZE);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(devMode);
                PrinterGlobal.ClosePrinter(hPrinter);
            }
            return top;
        }

        public static void PrintSetting(ref StructPrintSetting setting, ref PrintDocument doc, string printerName)
        {
            SetDevMode(setting, doc);
        }

        /// <summary>
        /// Writes a settings struct laid out as StructPrintSetting (without or with its last
        /// fields) into the document's DEVMODE; the private part is found for the document's own
        /// printer.
        /// </summary>
        internal static void SetDevMode<T>(T setting, PrintDocument doc) where T : struct
        {
            int top = ExDevModeTopSearch(doc.PrinterSettings.PrinterName);
            int size = Marshal.SizeOf(typeof(T));
            IntPtr src = Marshal.AllocHGlobal(size);
            IntPtr hDevMode = doc.PrinterSettings.GetHdevmode(doc.DefaultPageSettings);
            IntPtr devMode = GlobalLock(hDevMode);
            try
            {
                Marshal.StructureToPtr(setting, src, false);
                Marshal.WriteInt16(devMode, DM_PAPERSIZE, Marshal.ReadInt16(src, 0));
                Marshal.WriteInt16(devMode, DM_ORIENTATION, Marshal.ReadInt16(src, 2));
                Marshal.WriteInt16(devMode, DM_PRINTQUALITY, Marshal.ReadInt16(src, 4));
                Marshal.WriteInt16(devMode, DM_YRESOLUTION, Marshal.ReadInt16(src, 6));
                Marshal.WriteInt32(devMode, DM_ICMMETHOD, Marshal.ReadInt32(src, 8));
                Marshal.WriteInt32(devMode, DM_FIELDS, Marshal.ReadInt32(devMode, DM_FIELDS) | DM_FIELDS_SET);
                if (top > 0)
                {
                    // Never past the private part the driver declares.
                    byte[] priv = new byte[Math.Min(size - PRIVATE_FROM, Marshal.ReadInt16(devMode, DM_DRIVEREXTRA))];
                    Marshal.Copy(src + PRIVATE_FROM, priv, 0, priv.Length);
                    Marshal.Copy(priv, 0, devMode + top, priv.Length);
                }
            }
            finally
            {
                GlobalUnlock(hDevMode);
                Marshal.FreeHGlobal(src);
            }
            doc.PrinterSettings.SetHdevmode(hDevMode);
            doc.DefaultPageSettings.SetHdevmode(hDevMode);
            GlobalFree(hDevMode);
        }
    }
}
