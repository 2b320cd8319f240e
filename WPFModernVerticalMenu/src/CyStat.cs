/*
 * P/Invoke declarations for CyStat.dll, one static method per export, with the same signatures as
 * the CX and CZ bridges; Module1 uses GetStatus.
 */
using System.Runtime.InteropServices;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// Static P/Invoke bridge to CyStat.dll, the status DLL of the CY family printers, in the form of
    /// CX2WStat. Only the exports the pages call are imported.
    /// </summary>
    internal static class CyStat
    {
        /// <summary>
        /// The port name is marshalled as a wide string despite CharSet.Ansi; the other exports
        /// take the port number as an int.
        /// </summary>
        [DllImport("CyStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int PortInitialize([MarshalAs(UnmanagedType.LPWStr)] string pszPortName);
        /// <summary>
        /// Unsigned state code; Module1 passes it to CommonDef.GetStateStr for display.
        /// </summary>
        [DllImport("CyStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint GetStatus(int lPortNum);
        [DllImport("CyStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterL(int lPortNum);
        [DllImport("CyStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaCounter(int lPortNum);
        [DllImport("CyStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetSerialNo(int lPortNum, System.Text.StringBuilder s);
        /// <summary>
        /// Text comes back in the StringBuilder as ANSI characters, no longer than the capacity it
        /// was given.
        /// </summary>
        [DllImport("CyStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetFirmwVersion(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CyStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMedia(int lPortNum, System.Text.StringBuilder s);
    }
}
