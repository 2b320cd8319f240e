namespace WPFModernVerticalMenu
{
    /// <summary>
    /// State text of a CX printer: its status DLL's code read through CommonDef's table.
    /// </summary>
    internal static class Module2
    {
        public static string GetStateStr(int UsbPort)
        {
            return CommonDef.GetStateStr(CsjCx2Status.GetStatus(UsbPort));
        }
    }
}
