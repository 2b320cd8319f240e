/*
 * P/Invoke declarations for the CX status DLL, export for export the same as CyStat and CZ01Stat;
 * Module2 reads GetStatus through them. ExactSpelling looks each name up exactly as written, and
 * SetLastError keeps the DLL's Win32 error for Marshal.GetLastWin32Error.
 */
using System.Runtime.InteropServices;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// Static P/Invoke bridge to CsjCx2Status.dll, the status DLL of the CX family (CX-02) printers, in the form of
    /// CX2WStat. Only the exports the pages call are imported.
    /// </summary>
    internal static class CsjCx2Status
    {
        /// <summary>
        /// MarshalAs overrides CharSet.Ansi here, so the port name goes as a UTF-16 pointer.
        /// </summary>
        [DllImport("CsjCx2Status.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int PortInitialize([MarshalAs(UnmanagedType.LPWStr)] string pszPortName);
        /// <summary>
        /// The raw code Module2 turns into text through CommonDef.GetStateStr.
        /// </summary>
        [DllImport("CsjCx2Status.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint GetStatus(int lPortNum);
        [DllImport("CsjCx2Status.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterL(int lPortNum);
        [DllImport("CsjCx2Status.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaCounter(int lPortNum);
        /// <summary>
        /// The StringBuilder goes as an ANSI buffer sized by its capacity, so the caller sets
        /// enough capacity first.
        /// </summary>
        [DllImport("CsjCx2Status.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetSerialNo(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CsjCx2Status.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetFirmwVersion(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CsjCx2Status.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMedia(int lPortNum, System.Text.StringBuilder s);
    }
}
