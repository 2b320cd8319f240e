/*
 * Reads the paper sizes that a named printer's driver supports into the static PaperSize table,
 * using DeviceCapabilities from winspool.drv. GetPaperSizeInfo empties the table and calls
 * GetPaperSizeName. Only if that succeeds does it call GetPaperSizeNumber. Each of these two looks
 * up the printer's port and queries the driver twice: once for a count and once for the data.
 * Names and codes are written by index, so slot i pairs the driver's i-th name with its i-th code,
 * and entries beyond 64 are dropped.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WPFModernVerticalMenu
{


    //*********************************************************************
    //*                        PROCEDURES/FUNCTIONS                       *
    //*********************************************************************

    public static class PaperCX02
    {
        /// <summary>
        /// Size of PaperSize and the cap on both fill loops. A driver reporting 70 papers still
        /// fills only slots 0 to 63.
        /// </summary>
        public const int MediaNumMax = 64;

        /// <summary>
        /// Win32 capability index for paper names, which come back as fixed 64-character slots.
        /// </summary>
        const int DC_PAPERNAMES = 16;
        /// <summary>
        /// Win32 capability index for paper codes, which come back as an array of 16-bit values.
        /// </summary>
        const int DC_PAPERS = 2;


        /// <summary>
        /// With a null output pointer it returns the number of entries. With a buffer it fills that
        /// buffer. Both methods below treat a result of zero or less as failure.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesW", CharSet = CharSet.Unicode, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall, SetLastError=true)]
        public static extern int DeviceCapabilities(string pDevice, 
                    string pPort, int fwCapability, IntPtr pOutput, IntPtr pDevMode);


        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", CharSet = CharSet.Unicode, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern void MoveMemory(string Destination, IntPtr Source,
                    int Length);


        //*********************************************************************
        //*                          PROCEDURE DECLARE                         *
        //*********************************************************************
        //-----------------------------------------------------------------
        //      GetPaperSizeInfo
        //      *** 用紙サイズの情報を取得(ドライバサポート) ***
        //  ／引　数 --------------------------
        //      sPrinterName : プリンタ名(C#)
        //  ＼戻り値 --------------------------
        //      正常：true 異常：false
        //-----------------------------------------------------------------
        public static bool GetPaperSizeInfo(string sPrinterName)
        {
            // The table starts empty. Names are read first, and a failure there skips the codes.
            Array.Clear(PaperSize, 0, PaperSize.Length);
            bool rc = GetPaperSizeName(sPrinterName);   //専用ドライバの場合
            if (rc == false)
            {
                return false;
            }

            // Runs only once the names are in place. If this step fails, the names stay in the
            // table with Number 0, yet the method reports false.
            rc = GetPaperSizeNumber(sPrinterName);
            return rc;
        }


        //-----------------------------------------------------------------
        //      GetPaperSizeName
        //      *** 用紙サイズのリストを取得 ***  
        //  ／引　数 --------------------------
        //      sPrinterName : プリンタ名(C#)
        //  ＼戻り値 --------------------------
        //      正常：true 異常：false
        //-----------------------------------------------------------------
        public static bool GetPaperSizeName(string sPrinterName)
        {
            // Stays false unless the copy loop finishes, so every early return and every caught
            // exception reports failure.
            bool rc = false;
            string port;
            int tmp;
            // Both pointers start at zero so the finally block can free them even when a step
            // fails before they are allocated. FreeCoTaskMem does nothing for a zero pointer.
            IntPtr ptr = IntPtr.Zero;
            IntPtr nameBuf = IntPtr.Zero;
            int szBuf;
            int i;
            // One name slot in bytes: 64 UTF-16 characters.
            const int BufSize = 128;
            byte[] buff = null;



            //プリンタポート取得
            port = GetPrinterPort.GetPortName(sPrinterName);
            // Counting call. A result of zero or less ends the method before anything is
            // allocated.
            tmp = DeviceCapabilities(sPrinterName, port, DC_PAPERNAMES,
                                    IntPtr.Zero, IntPtr.Zero);
            if (tmp <= 0)
            {
                return false;
            }

            try
            {
                // One slot per paper, so 10 papers need 10 × 128 = 1280 bytes.
                nameBuf = Marshal.AllocCoTaskMem(tmp * BufSize);
                if (nameBuf == IntPtr.Zero)
                {
                    return false;
                }

                // Filling call. The loop below is driven by the count from the first call, not by
                // this result.
                szBuf = DeviceCapabilities(sPrinterName, port, DC_PAPERNAMES,
                                        nameBuf, IntPtr.Zero);
                if (szBuf <= 0)
                {
                    return false;
                }

                // Scratch space for a single slot, reused on each pass of the loop.
                ptr = Marshal.AllocCoTaskMem(BufSize);
                if (ptr == IntPtr.Zero)
                {
                    return false;
                }

                // The whole name block is copied into managed memory so that each slot can be
                // copied back out by its offset.
                buff = new byte[tmp * BufSize + 1];
                Marshal.Copy(nameBuf, buff, 0, tmp * BufSize);

                // Slot i starts at byte i × 128, so for i = 3 that is bytes 384 to 511.
                // PtrToStringUni stops at the first null character, which drops the padding after
                // the name.
                for (i = 0; i <= tmp - 1 && i < MediaNumMax; i++)
                {
                    Marshal.Copy(buff, i * BufSize, ptr, BufSize);
                    PaperSize[i].Name = Marshal.PtrToStringUni(ptr);
                }
                
                rc = true;
            }
            catch
            {
                // Names written before the exception stay in the table.
                rc = false;
            }
            finally
            {
                // The finally block runs for the early returns inside the try as well.
                Marshal.FreeCoTaskMem(ptr);
                Marshal.FreeCoTaskMem(nameBuf);
            }

            return rc;
        }


        //-----------------------------------------------------------------
        //      GetPaperSizeNumber
        //      *** 用紙サイズコードを取得 ***  
        //  ／引　数 -------------------------- 
        //       sPrinterName : プリンタ名(C#)
        //  ＼戻り値 --------------------------
        //      正常：true 異常：false
        //-----------------------------------------------------------------
        public static bool GetPaperSizeNumber(string sPrinterName)
        {
            string port;
            int tmp;
            int tmp2;
            int i;
            IntPtr ptr;


            //プリンタポート取得
            port = GetPrinterPort.GetPortName(sPrinterName);

            // Counting call. No buffer is allocated when it reports zero or less.
            tmp = DeviceCapabilities(sPrinterName, port, DC_PAPERS,
                                    IntPtr.Zero, IntPtr.Zero);
            if (tmp <= 0)
            {
                return false;
            }

            // Two bytes per code, so 10 papers need 20 bytes.
            ptr = Marshal.AllocCoTaskMem(tmp * 2);
            if (ptr == IntPtr.Zero)
            {
                return false;
            }

            tmp2 = Module1.DeviceCapabilities(sPrinterName, port, DC_PAPERS,
                                    ptr, IntPtr.Zero);
            // This buffer has no finally guard, so each exit after allocation frees it by hand.
            if (tmp2 <= 0)
            {
                Marshal.FreeCoTaskMem(ptr);
                return false;
            }

            // Entry i is read at byte offset 2 × i as a 16-bit value and widened to int. Codes
            // fill the same slots as the names read earlier.
            for (i = 0; i <= tmp - 1 && i < MediaNumMax; i++)
            {
                PaperSize[i].Number = Marshal.ReadInt16(ptr, 2 * i);
            }

            Marshal.FreeCoTaskMem(ptr);
            return true;
        }

        /// <summary>
        /// One table row: the name and the size code the driver reports for one paper.
        /// </summary>
        public struct StructPaperSize
        {
            public string Name;
            public int Number;
        }

        /// <summary>
        /// Shared by all callers and every printer. Each call empties it and fills it from slot 0,
        /// up to 64 papers.
        /// </summary>
        public static StructPaperSize[] PaperSize = new StructPaperSize[MediaNumMax];

    }
}
