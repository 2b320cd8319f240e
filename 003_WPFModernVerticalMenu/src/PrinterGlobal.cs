/*
 * Declares Win32 print-spooler entry points and a structure for reading printer information, and
 * keeps the selected printer's name, port and port number in static fields the whole program can
 * read and write. A handle from OpenPrinter is passed to GetPrinter and EnumJobs and released with
 * ClosePrinter. Nothing here locks the shared fields.
 */
using System;
using System.Runtime.InteropServices;

namespace WPFModernVerticalMenu
{
    public static class PrinterGlobal
    {
        /// <summary>
        /// Sequential layout matching the spooler's level-5 printer record. The name fields point
        /// into the buffer GetPrinter filled, so read them only while that buffer is still
        /// allocated.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PRINTER_INFO_5
        {
            public IntPtr pPrinterName;
            public IntPtr pPortName;
            public Int32 Attributes;
            public Int32 DeviceNotSelectedTimeout;
            public Int32 TransmissionRetryTimeout;
        };

        /// <summary>
        /// Each stays null or zero until some caller assigns it.
        /// </summary>
        public static string sPrinterName;
        public static string sPortName;
        public static int sPortNo;
        public static Cx2APIWrapper sCx2APIInstance = new Cx2APIWrapper();

        /// <summary>
        /// Binds lstrlenA, which counts the characters before the terminating null of an ANSI
        /// string.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "lstrlenA",
        SetLastError = true,
        CharSet = CharSet.Unicode,
        ExactSpelling = true,
        CallingConvention = CallingConvention.StdCall)]
        public static extern int lstrlen(IntPtr lpString);

        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterW",
        SetLastError = true,
        CharSet = CharSet.Unicode,
        ExactSpelling = true,
        CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean OpenPrinter(
            [MarshalAs(UnmanagedType.LPTStr)] String src,
            ref IntPtr hPrinter,
            IntPtr pd);

        /// <summary>
        /// Binds the ANSI EnumJobsA, so strings in the returned job records are ANSI. A call with a
        /// zero-size buffer reports the size it needs in pcbNeeded.
        /// </summary>
        [DllImport("winspool.Drv", EntryPoint = "EnumJobsA",
        SetLastError = true,
        CharSet = CharSet.Unicode,
        ExactSpelling = true,
        CallingConvention = CallingConvention.StdCall)]
        public static extern int EnumJobs(
        IntPtr hPrinter,             // handle to printer object
        int FirstJob,                    // index of first job
        int NoJobs,                      // number of jobs to enumerate
        int Level,                       // information level
        IntPtr pJob,          // job data buffer
        int cdBuf,                 // size of job data buffer
        ref int pcbNeeded,         // bytes received or required
        ref int pcReturned);       // number of jobs received

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter",
        SetLastError = true,
        CharSet = CharSet.Unicode,
        ExactSpelling = true,
        CallingConvention = CallingConvention.StdCall)]
        public static extern bool ClosePrinter(
        IntPtr hPrinter             // handle to printer object
        );

        /// <summary>
        /// Call first with pPrinter zero and cbBuf 0 to learn pcbNeeded, then call again with a
        /// buffer of that size.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "GetPrinterW",
        SetLastError = true, CharSet = CharSet.Unicode,
        ExactSpelling = true,
        CallingConvention = CallingConvention.StdCall)]
        public static extern Boolean GetPrinter(
            IntPtr hPrinter,
            Int32 dwLevel,
            IntPtr pPrinter,
            Int32 cbBuf,
            ref Int32 pcbNeeded
            );

        }
}
