/*
 * Fills the static PaperSize table with the paper names and size codes that a printer's driver
 * reports through DeviceCapabilities in winspool.drv. GetPaperSizeInfo clears the table, then
 * reads names and, if that succeeds, codes. Each reader gets the port for the printer, asks once
 * for the entry count with a null buffer, then asks again with an allocated buffer. Slot i holds
 * the driver's i-th name and i-th code, and at most 64 papers are kept.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace WPFModernVerticalMenu
{


    //*********************************************************************
    //*                        PROCEDURES/FUNCTIONS                       *
    //*********************************************************************

    public static class PaperCX02W
    {
        /// <summary>
        /// Table size and the limit in both fill loops. Papers past index 63 are skipped.
        /// </summary>
        public const int MediaNumMax = 64;

        /// <summary>
        /// Win32 index that returns paper names in 64-character slots.
        /// </summary>
        const int DC_PAPERNAMES = 16;
        /// <summary>
        /// Win32 index that returns paper codes as 16-bit values.
        /// </summary>
        const int DC_PAPERS = 2;


        /// <summary>
        /// Returns the entry count when pOutput is null and fills pOutput otherwise. Zero or less
        /// counts as failure below.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesW", CharSet = CharSet.Unicode, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern int DeviceCapabilities(string pDevice,
                    string pPort, int fwCapability, IntPtr pOutput, IntPtr pDevMode);

        [DllImport("winspool.drv", EntryPoint = "EnumFormsW", CharSet = CharSet.Ansi, ExactSpelling = true,
            CallingConvention = CallingConvention.StdCall, SetLastError = true)]
        public static extern bool EnumForms(
                    int hPrinter,
                    int Level,
                    IntPtr pForm,
                    int cbBuf,
                    ref int pcbNeeded,
                    ref int pcReturned);


        public static bool GetPaperSizeInfo(string sPrinterName)
        {
            // The table starts empty. Names first, then codes.
            Array.Clear(PaperSize, 0, PaperSize.Length);
            bool rc = GetPaperSizeName(sPrinterName);
            if (rc == false)
            {
                return false;
            }

            // If this call fails, the names stay in the table with Number 0 and the result is
            // false.
            rc = GetPaperSizeNumber(sPrinterName);
            return rc;
        }


        public static bool GetPaperSizeName(string sPrinterName)
        {
            // Set to true only after every name is copied, so early returns and exceptions give
            // false.
            bool rc = false;
            string port;
            int tmp;
            // The pointers start at zero so the finally block can free them on any path; a zero
            // pointer is ignored.
            IntPtr ptr = IntPtr.Zero;
            IntPtr nameBuf = IntPtr.Zero;
            int szBuf;
            int i;
            // 128 bytes is one slot of 64 UTF-16 characters.
            const int BufSize = 128;
            byte[] buff = null;



            //プリンタポート取得
            port = GetPrinterPort.GetPortName(sPrinterName);
            tmp = DeviceCapabilities(sPrinterName, port, DC_PAPERNAMES,
                                    IntPtr.Zero, IntPtr.Zero);
            if (tmp <= 0)
            {
                return false;
            }

            try
            {
                // For 10 papers this buffer is 1280 bytes.
                nameBuf = Marshal.AllocCoTaskMem(tmp * BufSize);
                if (nameBuf == IntPtr.Zero)
                {
                    return false;
                }

                // The loop still uses the count from the first call.
                szBuf = DeviceCapabilities(sPrinterName, port, DC_PAPERNAMES,
                                        nameBuf, IntPtr.Zero);
                if (szBuf <= 0)
                {
                    return false;
                }

                ptr = Marshal.AllocCoTaskMem(BufSize);
                if (ptr == IntPtr.Zero)
                {
                    return false;
                }

                buff = new byte[tmp * BufSize + 1];
                Marshal.Copy(nameBuf, buff, 0, tmp * BufSize);

                // For i = 2 the slot covers bytes 256 to 383. PtrToStringUni ends the name at the
                // first null character.
                for (i = 0; i <= tmp - 1 && i < MediaNumMax; i++)
                {
                    Marshal.Copy(buff, i * BufSize, ptr, BufSize);
                    PaperSize[i].Name = Marshal.PtrToStringUni(ptr);
                }

                rc = true;
            }
            catch
            {
                rc = false;
            }
            finally
            {
                // Runs for the early returns inside the try as well.
                Marshal.FreeCoTaskMem(ptr);
                Marshal.FreeCoTaskMem(nameBuf);
            }

            return rc;
        }


        public static bool GetPaperSizeNumber(string sPrinterName)
        {
            string port;
            int tmp;
            int tmp2;
            int i;
            IntPtr ptr;


            //プリンタポート取得
            port = GetPrinterPort.GetPortName(sPrinterName);

            tmp = DeviceCapabilities(sPrinterName, port, DC_PAPERS,
                                    IntPtr.Zero, IntPtr.Zero);
            if (tmp <= 0)
            {
                return false;
            }

            // Two bytes per code; 10 papers need 20 bytes.
            ptr = Marshal.AllocCoTaskMem(tmp * 2);
            if (ptr == IntPtr.Zero)
            {
                return false;
            }

            tmp2 = DeviceCapabilities(sPrinterName, port, DC_PAPERS,
                                    ptr, IntPtr.Zero);
            // No finally block covers this buffer, so it is freed before returning.
            if (tmp2 <= 0)
            {
                Marshal.FreeCoTaskMem(ptr);
                return false;
            }

            for (i = 0; i <= tmp - 1 && i < MediaNumMax; i++)
            {
                // Entry i sits at byte 2 × i. Each 16-bit code is widened to int and stored next
                // to the name in slot i.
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
        }

        /// <summary>
        /// Static and shared. Each call empties it and fills it from slot 0, up to 64 papers.
        /// </summary>
        public static StructPaperSize[] PaperSize = new StructPaperSize[MediaNumMax];

    }
}
