/*
 * Hands a PRINT_SETTING to DevmodePano so the pages can fill a PrintDocument's DEVMODE; the field
 * order fixes the byte offsets SetDevMode reads.
 */
using System.Drawing.Printing;
using WPFModernVerticalMenu;

/// <summary>
/// The pages' form of DevmodePano: the same DEVMODE work for a PRINT_SETTING.
/// </summary>
public static class Devmode1
{
    /// <summary>
    /// Laid out as DevmodePano.StructPrintSetting without HighDensityMode.
    /// </summary>
    public struct PRINT_SETTING
    {
        public short PaperSize;
        public short Orientation;
        public short PrintQuality;
        public short YResolution;
        public int ICMMethod;
        /// <summary>
        /// At byte 12, the first value copied into the driver's private part; this and every later
        /// int go there in order.
        /// </summary>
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
    }

    public static int ExDevModeTopSearch(string printerName)
    {
        return DevmodePano.ExDevModeTopSearch(printerName);
    }

    public static void PrintSetting(PRINT_SETTING setting, ref PrintDocument doc)
    {
        // PRINT_SETTING is 76 bytes, so at most 64 bytes after PRIVATE_FROM reach the private
        // part, four fewer than StructPrintSetting's 68.
        DevmodePano.SetDevMode(setting, doc);
    }
}
