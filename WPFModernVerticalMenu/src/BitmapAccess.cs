/*
 * Gives byte-level access to a Bitmap's pixels in two calls that must run in order on one
 * instance. LoadRawData locks the whole bitmap and copies its pixel buffer into a managed array.
 * StoreRawData copies that array back and releases the lock. The lock and the array stay in fields
 * between the calls, and the bitmap stays locked until StoreRawData runs.
 */
namespace WPFModernVerticalMenu
{
    public class BitmapAccess
    {
        //---------------------------------------------
        //ローカル変数
        private System.Drawing.Imaging.BitmapData m_bitmapData;
        private byte[] m_rawData;

        //---------------------------------------------
        /// <summary>
        /// Bitmapｄ土地から、無圧縮データを取得する。
        /// 取得したら、m_rawDataにBitmapの中身が詰まっている。
        /// </summary>
        /// <param name="bmpTarget">オブジェクトのBitmapを参照で渡す（ピクセルフォーマットを知る必要がある＝32bitであるはず</param>
        /// <returns>生データを返す</returns>
        public byte[] LoadRawData(ref System.Drawing.Bitmap bmpTarget)
        {
            var rect = new System.Drawing.Rectangle();
            System.Drawing.Imaging.ImageLockMode lockMode = System.Drawing.Imaging.ImageLockMode.ReadWrite;

            rect.X = 0;
            rect.Y = 0;
            rect.Width = bmpTarget.Width;
            rect.Height = bmpTarget.Height;

            // The lock keeps the bitmap's own pixel format, so the bytes follow that layout;
            // ReadWrite lets StoreRawData write back through this same lock.
            this.m_bitmapData = bmpTarget.LockBits(rect, lockMode, bmpTarget.PixelFormat);
            // Stride is the byte length of one row, padding included, so a 100x50 32-bit bitmap
            // gives 400 x 50 = 20000 bytes.
            this.m_rawData = new byte[(this.m_bitmapData.Stride * this.m_bitmapData.Height)];

            System.Runtime.InteropServices.Marshal.Copy(this.m_bitmapData.Scan0, this.m_rawData, 0, this.m_rawData.Length);

            // The caller gets the array held in m_rawData itself, so edits to it are what
            // StoreRawData writes back.
            return this.m_rawData;
        }

        //---------------------------------------------
        /// <summary>
        /// Bitmapを生データから復元して、返す
        /// 関数使用場所は、m_rawDataに目的の生データを詰めた後に実行すること
        /// 変換と取得は別メソッドよび出しのこと。
        /// </summary>
        /// <param name="bmpTarget">目的になるBitmapオブジェクトをRefでわたす(LoadRAWデータで取得したものに更新されるのに注意)</param>
        public void StoreRawData(ref System.Drawing.Bitmap bmpTarget)
        {
            // Needs an earlier LoadRawData on this instance; the bytes go into the locked buffer
            // before the unlock commits them to the bitmap.
            System.Runtime.InteropServices.Marshal.Copy(this.m_rawData, 0, this.m_bitmapData.Scan0, this.m_rawData.Length);
            bmpTarget.UnlockBits(this.m_bitmapData);
        }

    }  // end of class BitmapAccess

} //end of namespace
