namespace WPFModernVerticalMenu
{
    /// <summary>
    /// State text of a CX-02W printer: its status DLL's code read through CommonDef's table.
    /// </summary>
    internal static class Module4
    {
        public static string GetStateStr(int UsbPort)
        {
            return CommonDef.GetStateStr(CX2WStat.GetStatus(UsbPort));
        }
    }
}
