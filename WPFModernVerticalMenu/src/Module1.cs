using System;
using System.Runtime.InteropServices;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// State text of a CY printer: its status DLL's code read through CommonDef's table.
    /// </summary>
    internal static class Module1
    {
        public static string GetStateStr(int UsbPort)
        {
            return CommonDef.GetStateStr(CyStat.GetStatus(UsbPort));
        }

        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesW", CharSet = CharSet.Unicode, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern int DeviceCapabilities(string pDevice,
                    string pPort, int fwCapability, IntPtr pOutput, IntPtr pDevMode);
    }
}
