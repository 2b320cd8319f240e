/*
 * Holds process-wide printer selection (name, port name, port number) and one shared Cx2APIWrapper
 * created when the class initializes, and declares the kernel32 and spooler functions for opening
 * a printer, reading its info and jobs, and closing it. Public static fields, with no locking.
 */
namespace WPFModernVerticalMenu
{
    using NLog;
    using System;
    using System.Runtime.InteropServices;

    public static class PrinterGlobal
    {
        public static string sPrinterName;
        public static string sPortName;
        public static int sPortNo;
        public static Cx2APIWrapper sCx2APIInstance = new Cx2APIWrapper();
        #region Windows DLL function define

        /// <summary>
        /// Bound to lstrlenA, so it counts the bytes of an ANSI null-terminated string, whatever
        /// CharSet says.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true, EntryPoint = "lstrlenA")]
        public static extern int lstrlen(IntPtr lpString);

        /// <summary>
        /// String members are raw pointers into the buffer GetPrinter filled; read them with
        /// Marshal while that buffer is still allocated.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct PRINTER_INFO_5
        {
            public IntPtr pPrinterName;
            public IntPtr pPortName;
            public int Attributes;
            public int DeviceNotSelectedTimeout;
            public int TransmissionRetryTimeout;
        }

        [DllImport("winspool.Drv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true, EntryPoint = "OpenPrinterW")]
        public static extern Boolean OpenPrinter(string src, ref IntPtr hPrinter, IntPtr pd);

        /// <summary>
        /// Bound to EnumJobsA, so job strings in pJob are ANSI, unlike the wide OpenPrinterW and
        /// GetPrinterW.
        /// </summary>
        [DllImport("winspool.Drv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true, EntryPoint = "EnumJobsA")]
        public static extern int EnumJobs
        (
            IntPtr hPrinter,
            int FirstJob,
            int NoJobs,
            int Level,
            IntPtr pJob,
            int cdBuf,
            ref Int32 pcbNeeded,
            ref Int32 pcReturned
        );

        [DllImport("winspool.Drv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true, EntryPoint = "ClosePrinter")]
        public static extern Boolean ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// If cbBuf is too small the call fails and pcbNeeded receives the bytes to allocate for a
        /// second call.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true, EntryPoint = "GetPrinterW")]
        public static extern bool GetPrinter
        (
           IntPtr hPrinter,
           int dwLevel,
           IntPtr pPrinter,
           int cbBuf,
           ref int pcbNeeded
        );
        #endregion
    }
}
