/*
 * Bitmap helpers for crop-to-fill scaling, trimming, rotation and horizontal shifting on
 * System.Drawing bitmaps passed by reference. ImgAdjustSize scales the source until it covers the
 * destination and copies the centred region into it. ImgShowPicture and ImgShowPictureFit build a
 * scratch bitmap the size of the image control, draw into it, paint it red and dispose it. ImgTrim
 * and ImgHorizontalOffset replace the caller's bitmap through the ref parameter and dispose the
 * previous one.
 */
using System;
using System.Drawing;

namespace WPFModernVerticalMenu
{
    static class ImageModule
    {
        public static void ImgShowPicture(ref System.Windows.Controls.Image picBox, ref Bitmap bmp)
        {
            // The scratch bitmap takes picBox.Source's size truncated to whole pixels, so Source
            // must already be set.
            Bitmap bmp2 = new Bitmap((int)picBox.Source.Width, (int)picBox.Source.Height);

            if (bmp != null)
            {
                ImgAdjustSize(ref bmp2, ref bmp);

                using (Graphics g = Graphics.FromImage(bmp2))
                {
                    g.FillRectangle(Brushes.Red, 0, 0, (float)picBox.Width, (float)picBox.Height);
                }
            }
            bmp2.Dispose();
        }

        public static void ImgShowPictureFit(ref Image picBox, ref Bitmap bmp)
        {
            Bitmap bmp2 = new Bitmap(picBox.Width, picBox.Height);
            Graphics g = null;

            if (bmp != null)
            {
                bmp2.Dispose();
                bmp2 = new Bitmap(picBox.Width, picBox.Height);
                g = Graphics.FromImage(bmp2);
                // Stretches bmp to the full control size without keeping its aspect ratio, unlike
                // ImgAdjustSize.
                g.DrawImage(bmp, 0, 0, picBox.Width, picBox.Height);
                g.Dispose();

                using (Graphics g2 = Graphics.FromImage(bmp2))
                {
                    g2.FillRectangle(Brushes.Red, 0, 0, picBox.Width, picBox.Height);
                }
            }
            bmp2.Dispose();
        }

        public static void ImgAdjustSize(ref Bitmap bmpDst, ref Bitmap bmpSrc)
        {
            float f = 0;
            float fw = 0;
            float fh = 0;
            Graphics g = null;
            Bitmap bmpTmp = null;
            Rectangle rectSrc = new Rectangle();
            Rectangle rectTgt = new Rectangle();

            // Taking the larger factor makes the scaled image cover the destination in both
            // directions. Example: destination 200x100 and source 400x400 give fw 0.5 and fh 0.25,
            // so f is 0.5. The temporary image is 200x200, and rectSrc.Y = (200-100)/2 = 50, so
            // rows 50 to 149 are copied.
            fw = (float)((double)bmpDst.Width / bmpSrc.Width);
            fh = (float)((double)bmpDst.Height / bmpSrc.Height);

            //一時バッファ作成
            if (fw > fh)
            {
                f = fw;
            }
            else
            {
                f = fh;
            }

            // Convert.ToInt32 rounds to the nearest integer, so the temporary size can differ by a
            // pixel from the exact product.
            bmpTmp = new Bitmap(Convert.ToInt32(f * bmpSrc.Width), Convert.ToInt32(f * bmpSrc.Height));

            //一時バッファに画像を拡大・縮小して描画
            g = Graphics.FromImage(bmpTmp);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(bmpSrc, 0, 0, bmpTmp.Width, bmpTmp.Height);
            g.Dispose();

            //中央のみを元のバッファにコピー
            rectTgt.X = 0;
            rectTgt.Y = 0;
            rectTgt.Width = bmpDst.Width;
            rectTgt.Height = bmpDst.Height;

            // Integer division drops an odd leftover pixel, so the crop leans one pixel toward the
            // top or left.
            rectSrc.X = (bmpTmp.Width - bmpDst.Width) / 2;
            rectSrc.Y = (bmpTmp.Height - bmpDst.Height) / 2;
            rectSrc.Width = bmpDst.Width;
            rectSrc.Height = bmpDst.Height;

            g = Graphics.FromImage(bmpDst);
            g.DrawImage(bmpTmp, rectTgt, rectSrc, GraphicsUnit.Pixel);
            g.Dispose();

            bmpTmp.Dispose();
        }

        /// <summary>
        /// Rotates in place, so the caller's bitmap object itself is changed.
        /// </summary>
        public static void ImgRotete180deg(ref Bitmap bmpSrc)
        {
            bmpSrc.RotateFlip(RotateFlipType.Rotate180FlipNone);
        }

        public static void ImgTrim(ref Bitmap bmpDst, ref Bitmap bmpSrc, ref Rectangle rectSrc)
        {
            Graphics g = null;
            Rectangle rectTgt = new Rectangle();

            //出力用領域の確保
            if (bmpDst != null)
            {
                bmpDst.Dispose();
            }
            bmpDst = new Bitmap(rectSrc.Width, rectSrc.Height);

            //出力先の四角を作成
            rectTgt.X = 0;
            rectTgt.Y = 0;
            rectTgt.Width = rectSrc.Width;
            rectTgt.Height = rectSrc.Height;

            //出力用オブジェクト作成
            g = Graphics.FromImage(bmpDst);

            //指定した範囲を元画像から出力側にコピー
            g.DrawImage(bmpSrc, rectTgt, rectSrc, GraphicsUnit.Pixel);

            g.Dispose();
        }

        public static void ImgHorizontalOffset(ref Bitmap bmpSrc, int offset)
        {
            Graphics g = null;
            RectangleF rectTgt = new RectangleF();
            RectangleF rectSrc = new RectangleF();
            Bitmap bmpWork = new Bitmap(bmpSrc.Width, bmpSrc.Height);

            // A zero offset leaves the bitmap untouched.
            if (offset == 0) { bmpWork.Dispose(); return; }

            // White fills the strip uncovered by the shift.
            BmpDrawUtil.FillBitmap(ref bmpWork, Color.White);

            g = Graphics.FromImage(bmpWork);

            // Example with width 100: offset 10 draws source columns 0 to 89 at 10 to 99 and
            // leaves the left 10 columns white. Offset -10 draws columns 10 to 99 at 0 to 89 and
            // leaves the right 10 columns white.
            if (offset > 0)
            {
                    rectTgt.X = offset;
                    rectTgt.Y = 0;
                    rectTgt.Width = bmpSrc.Width - offset;
                    rectTgt.Height = bmpSrc.Height;
                    rectSrc.X = 0;
                    rectSrc.Y = 0;
                    rectSrc.Width = bmpSrc.Width - offset;
                    rectSrc.Height = bmpSrc.Height;
            }
            else
            {
                rectTgt.X = 0;
                rectTgt.Y = 0;
                rectTgt.Width = bmpSrc.Width + offset;
                rectTgt.Height = bmpSrc.Height;
                rectSrc.X = offset * -1;
                rectSrc.Y = 0;
                rectSrc.Width = bmpSrc.Width + offset;
                rectSrc.Height = bmpSrc.Height;
            }

            g.DrawImage(bmpSrc, rectTgt, rectSrc, GraphicsUnit.Pixel);

            g.Dispose();

            if (bmpSrc != null)
            {
                bmpSrc.Dispose();
            }
            // The original is disposed and the caller receives a clone, so the work bitmap can be
            // released.
            bmpSrc = (Bitmap)bmpWork.Clone();
            bmpWork.Dispose();
        }
    }
}
