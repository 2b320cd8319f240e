/*
 * Collects the paper sizes a printer's driver supports into the static PaperSize table through
 * DeviceCapabilities in winspool.drv. GetPaperSizeInfo clears the table and calls GetPaperSizeName
 * first, then GetPaperSizeNumber only on success. Each reader resolves the printer's port, asks
 * the driver for a count with no buffer, then allocates a buffer and asks again for the data.
 * Names and codes are stored by index, so slot i pairs the i-th name with the i-th code, up to 64
 * papers. StructPaperSize.ToString returns the name of its slot.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WPFModernVerticalMenu
{
    //*********************************************************************
    //*                        PROCEDURES/FUNCTIONS                       *
    //*********************************************************************

    public static class PaperCZ
    {
        /// <summary>
        /// Size of PaperSize and the cap on both fill loops. With 70 papers reported, only slots 0
        /// to 63 are filled.
        /// </summary>
        public const int MediaNumMax = 64;

        /// <summary>
        /// Win32 capability index for paper names, returned in fixed 64-character slots.
        /// </summary>
        const int DC_PAPERNAMES = 16;
        /// <summary>
        /// Win32 capability index for paper codes, returned as 16-bit values.
        /// </summary>
        const int DC_PAPERS = 2;


        /// <summary>
        /// A null output pointer yields the entry count, while a buffer gets filled. The readers
        /// below treat zero or less as failure.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesW", CharSet = CharSet.Unicode, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall, SetLastError = true)]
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
            // The table starts empty. Codes are read only after names succeed.
            Array.Clear(PaperSize, 0, PaperSize.Length);
            bool rc = GetPaperSizeName(sPrinterName);   //専用ドライバの場合
            if (rc == false)
            {
                return false;
            }

            // If the codes fail, the names remain with Number 0 and false is returned.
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
            // Becomes true only when the copy loop finishes, so early returns and caught
            // exceptions report failure.
            bool rc = false;
            string port;
            int tmp;
            // Zero start values let the finally block free both pointers even if allocation never
            // happened, since FreeCoTaskMem ignores zero.
            IntPtr ptr = IntPtr.Zero;
            IntPtr nameBuf = IntPtr.Zero;
            int szBuf;
            int i;
            // Bytes in one name slot: 64 UTF-16 characters.
            const int BufSize = 128;
            byte[] buff = null;



            //プリンタポート取得
            port = GetPrinterPort.GetPortName(sPrinterName);
            // Counting call. Nothing is allocated if it reports zero or less.
            tmp = DeviceCapabilities(sPrinterName, port, DC_PAPERNAMES,
                                    IntPtr.Zero, IntPtr.Zero);
            if (tmp <= 0)
            {
                return false;
            }

            try
            {
                // One 128-byte slot per paper; 10 papers need 1280 bytes.
                nameBuf = Marshal.AllocCoTaskMem(tmp * BufSize);
                if (nameBuf == IntPtr.Zero)
                {
                    return false;
                }

                // Filling call. The loop below relies on the earlier count, not on this result.
                szBuf = DeviceCapabilities(sPrinterName, port, DC_PAPERNAMES,
                                        nameBuf, IntPtr.Zero);
                if (szBuf <= 0)
                {
                    return false;
                }

                // Holds one slot at a time and is reused each pass.
                ptr = Marshal.AllocCoTaskMem(BufSize);
                if (ptr == IntPtr.Zero)
                {
                    return false;
                }

                // The managed copy of the whole block lets each slot be copied out by offset.
                buff = new byte[tmp * BufSize + 1];
                Marshal.Copy(nameBuf, buff, 0, tmp * BufSize);

                // Slot i begins at byte i × 128, so slot 3 spans bytes 384 to 511. PtrToStringUni
                // stops at the first null character, leaving out the slot's padding.
                for (i = 0; i <= tmp - 1 && i < MediaNumMax; i++)
                {
                    Marshal.Copy(buff, i * BufSize, ptr, BufSize);
                    PaperSize[i].Name = Marshal.PtrToStringUni(ptr);
                }

                rc = true;
            }
            catch
            {
                // Names stored before the exception remain in the table.
                rc = false;
            }
            finally
            {
                // Runs on the early returns within the try too.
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

            // Counting call; no buffer is made when it returns zero or less.
            tmp = DeviceCapabilities(sPrinterName, port, DC_PAPERS,
                                    IntPtr.Zero, IntPtr.Zero);
            if (tmp <= 0)
            {
                return false;
            }

            // Each code takes two bytes; 10 papers need 20.
            ptr = Marshal.AllocCoTaskMem(tmp * 2);
            if (ptr == IntPtr.Zero)
            {
                return false;
            }

            tmp2 = DeviceCapabilities(sPrinterName, port, DC_PAPERS,
                                    ptr, IntPtr.Zero);
            // With no finally block here, the buffer is freed by hand on this exit and at the end.
            if (tmp2 <= 0)
            {
                Marshal.FreeCoTaskMem(ptr);
                return false;
            }

            for (i = 0; i <= tmp - 1 && i < MediaNumMax; i++)
            {
                // Reads the 16-bit code at byte 2 × i, widens it to int and stores it beside the
                // name in slot i.
                PaperSize[i].Number = Marshal.ReadInt16(ptr, 2 * i);
            }

            Marshal.FreeCoTaskMem(ptr);
            return true;
        }

        /// <summary>
        /// The name and driver size code for one paper.
        /// </summary>
        public struct StructPaperSize
        {
            public string Name;
            public int Number;

            /// <summary>
            /// Returns Name, so anything that shows the struct through ToString shows the paper
            /// name. A cleared slot returns null.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Shared by every caller and printer. Each call empties it and fills it from slot 0, up
        /// to 64 papers.
        /// </summary>
        public static StructPaperSize[] PaperSize = new StructPaperSize[MediaNumMax];

    }
}
