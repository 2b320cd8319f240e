namespace WPFModernVerticalMenu
{
    /// <summary>
    /// State text of a CZ printer: its status DLL's code read through CommonDef's table.
    /// </summary>
    internal static class Module3
    {
        public static string GetStateStr(int UsbPort)
        {
            return CommonDef.GetStateStr(CZ01Stat.GetStatus(UsbPort));
        }
    }
}
