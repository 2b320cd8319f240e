/*
 * Test helpers that draw on GDI+ images. The DrawString overloads write text in 28-point Arial,
 * dim gray over an orange copy. The FillBitmap overloads paint white and then a solid color.
 * Overloads that take a Bitmap create and dispose their own Graphics, while the Graphics overload
 * leaves its context to the caller.
 */
using System.Drawing;

namespace WPFModernVerticalMenu
{
    //テスト用Bitmap操作ユーティリティ　
    internal static class BmpDrawUtil
    {
        public static void DrawString(ref System.Drawing.Bitmap bmp, int x, int y, ref string str)
        {
            System.Drawing.Graphics gx = System.Drawing.Graphics.FromImage(bmp);

            System.Drawing.Font ft = new System.Drawing.Font("Arial", 28);
            System.Drawing.Brush br = System.Drawing.Brushes.DimGray;
            System.Drawing.Brush br2 = System.Drawing.Brushes.Orange;

            // The orange copy goes first, 2 pixels right and down, so the gray text drawn next
            // lies on top and orange shows along its lower right edge.
            gx.DrawString(str, ft, br2, x + 2, y + 2);
            gx.DrawString(str, ft, br, x, y);

            // The font and the Graphics are created here, so they are disposed. Brushes from
            // System.Drawing.Brushes are shared and must not be disposed.
            ft.Dispose();
            gx.Dispose();
        }

        //Graphicsバージョン。GxはリファラメインでDispose済み！
        public static void DrawString(ref System.Drawing.Graphics gc, int x, int y, ref string str)
        {
            System.Drawing.Font ft = new System.Drawing.Font("Arial", 28);
            System.Drawing.Brush br = System.Drawing.Brushes.DimGray;
            System.Drawing.Brush br2 = System.Drawing.Brushes.Orange;

            gc.DrawString(str, ft, br2, x + 2, y + 2);
            gc.DrawString(str, ft, br, x, y);

            // Only the font is disposed here; gc belongs to the caller, who disposes it after the
            // last draw.
            ft.Dispose();
        }

        //--------------------------------------------------------------------
        //共通に使う簡易サブルーチン

        //--------------------------------------------------------------------
        //ラベルシート用テスト画像：白地で塗り、上端100ピクセルを除いて指定色で塗りつぶす
        public static void FillBitmap(ref System.Drawing.Bitmap bmp, System.Drawing.Color clr)
        {
            var gr = System.Drawing.Graphics.FromImage(bmp);
            System.Drawing.Brush br = new System.Drawing.SolidBrush(clr);
            gr.FillRectangle(System.Drawing.Brushes.White, 0, 0, bmp.Width, bmp.Height);
            // For a 400x300 bitmap, rows 0 to 99 stay white and rows 100 to 299 take clr.
            gr.FillRectangle(br, 0, 100, bmp.Width, bmp.Height - 100);

            br.Dispose();
            gr.Dispose();
        }

        public static void FillBitmap(ref System.Drawing.Bitmap bmp, System.Drawing.Color clr, ref System.Drawing.Rectangle rect)
        {
            var gr = System.Drawing.Graphics.FromImage(bmp);
            System.Drawing.Brush br = new System.Drawing.SolidBrush(clr);
            gr.FillRectangle(System.Drawing.Brushes.White, rect);
            // The white drawn under the same rectangle shows only where clr has alpha below 255.
            gr.FillRectangle(br, rect);

            br.Dispose();
            gr.Dispose();
        }

    }
} // end of namespace
