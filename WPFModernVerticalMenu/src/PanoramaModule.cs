/*
 * Exposes bitmap operations for splitting an image and processing panorama strips, all carried out
 * by the dynamically bound PanoEnv object. Each method gets a raw byte buffer for every bitmap it
 * handles through BitmapAccess.LoadRawData. It hands the buffers and parameters to a PanoEnv
 * routine, then calls StoreRawData on the same accessor and returns PanoEnv's integer result
 * unchanged. PanoEnv is a static dynamic field, so it must be assigned before any method here
 * runs; otherwise the call fails at run time.
 */
using ClassPanoramaCommon;
using System.Drawing;
using System.Drawing.Imaging;

namespace WPFModernVerticalMenu
{
    internal static class PanoramaModule
    {
        /// <summary>
        /// Member calls on this field are bound at run time, so a missing or misspelled PP_ routine
        /// only shows up as an exception when the call executes.
        /// </summary>
        public static dynamic PanoEnv;
        private const int DIV_NUM_MAX = 3;

        /// <summary>
        /// Replaces whatever array the caller passed with num new 32-bit RGB bitmaps of the given
        /// size; num of zero yields an empty array, and the caller owns and must dispose the
        /// bitmaps.
        /// </summary>
        public static void Pano_AllocBitmap(ref Bitmap[] bmpDiv, int width, int height, int num)
        {
            bmpDiv = new Bitmap[num];
            for (var i = 0; i <= num - 1; i++)
                bmpDiv[i] = new Bitmap(width, height, PixelFormat.Format32bppRgb);
        }

        /// <summary>
        /// bmpDiv must already hold at least numOfDiv bitmaps (see Pano_AllocBitmap); at most the
        /// first three are used, one per output buffer.
        /// </summary>
        public static int Pano_DivImage(ref Bitmap[] bmpDiv, ref Bitmap bmpSrc, ref StructDivideParam parameter)
        {
            var ret_val = 0;
            var src = new BitmapAccess();
            var bmpR = new BitmapAccess();
            var bmpG = new BitmapAccess();
            var bmpB = new BitmapAccess();
            // One-byte placeholders keep every argument to PP_Divide non-null when fewer than
            // three outputs are requested; with numOfDiv 2, only bmpDiv[0] and bmpDiv[1] are
            // loaded and bPtr stays a one-byte array.
            var rPtr = new byte[1];
            var gPtr = new byte[1];
            var bPtr = new byte[1];
            var srcPtr = src.LoadRawData(ref bmpSrc);
            if (parameter.numOfDiv != 0u)
                rPtr = bmpR.LoadRawData(ref bmpDiv[0]);
            if (parameter.numOfDiv > 1u)
                gPtr = bmpG.LoadRawData(ref bmpDiv[1]);
            if (parameter.numOfDiv > 2u)
                bPtr = bmpB.LoadRawData(ref bmpDiv[2]);
            // The three output buffers go by ref, so PP_Divide can replace them as well as fill
            // them.
            ret_val = PanoEnv.PP_Divide(ref rPtr, ref gPtr, ref bPtr, srcPtr, parameter);
            // The store calls repeat the load conditions, so each bitmap that was loaded is stored
            // again, including the source, whatever PP_Divide returned.
            src.StoreRawData(ref bmpSrc);
            if (parameter.numOfDiv != 0u)
                bmpR.StoreRawData(ref bmpDiv[0]);
            if (parameter.numOfDiv > 1u)
                bmpG.StoreRawData(ref bmpDiv[1]);
            if (parameter.numOfDiv > 2u)
                bmpB.StoreRawData(ref bmpDiv[2]);
            return ret_val;
        }

        /// <summary>
        /// 多分割プリントの画像処理(左)
        /// </summary>
        public static int Pano_ProcImage1st(ref Bitmap bmp, ref StructPanoramaImageParam parameter, ref string iccFilename, ref string lutFilename)
        {
            var ret_val = 0;
            var bmpAccess = new BitmapAccess();
            byte[] bData = bmpAccess.LoadRawData(ref bmp);
            // The overlap width and source dimensions come from the parameter struct; StoreRawData
            // runs even when PP_ProcessLhs returns an error code.
            ret_val = PanoEnv.PP_ProcessLhs(ref bData, iccFilename, lutFilename, parameter.overlapWidth, parameter.srcWidth, parameter.srcHeight);
            bmpAccess.StoreRawData(ref bmp);
            return ret_val;
        }

        /// <summary>
        /// 多分割プリントの画像処理(中)
        /// </summary>
        public static int Pano_ProcImageMid(ref Bitmap bmp, ref StructPanoramaImageParam parameter, ref string iccFilename, ref string lutFilename)
        {
            var ret_val = 0;
            var bmpAccess = new BitmapAccess();
            byte[] bData = bmpAccess.LoadRawData(ref bmp);
            // Same sequence as the left strip, but it calls PP_ProcessBoth for a middle strip.
            ret_val = PanoEnv.PP_ProcessBoth(ref bData, iccFilename, lutFilename, parameter.overlapWidth, parameter.srcWidth, parameter.srcHeight);
            bmpAccess.StoreRawData(ref bmp);
            return ret_val;
        }

        /// <summary>
        /// 多分割プリントの画像処理(右)
        /// </summary>
        public static int Pano_ProcImageLast(ref Bitmap bmp, ref StructPanoramaImageParam parameter, ref string iccFilename, ref string lutFilename)
        {
            var ret_val = 0;
            var bmpAccess = new BitmapAccess();
            byte[] bData = bmpAccess.LoadRawData(ref bmp);
            // Same sequence as the left strip, but it calls PP_ProcessRhs for the right-hand
            // strip.
            ret_val = PanoEnv.PP_ProcessRhs(ref bData, iccFilename, lutFilename, parameter.overlapWidth, parameter.srcWidth, parameter.srcHeight);
            bmpAccess.StoreRawData(ref bmp);
            return ret_val;
        }

        public static int Pano_SetCorrectionParam(double temp, double humid, string tblFilename)
        {
            // Forwards temperature, humidity and table file name and returns PanoEnv's result as
            // is.
            return PanoEnv.PP_SetCorrectionParam(temp, humid, tblFilename);
        }

    }
}
