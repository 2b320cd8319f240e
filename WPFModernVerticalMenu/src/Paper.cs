/*
 * Builds a static table of the paper sizes offered by the printer named in
 * PrinterGlobal.sPrinterName, using the Win32 DeviceCapabilities query. GetPaperSizeInfo clears
 * the table, then fills names, then paper numbers at the same indexes, then classifies the
 * entries. MultiCutNum must run after GetPaperSizeName, because it reads only the Name field. It
 * sets MultiCut and LifeCntCoutUp for each slot and records in the PAPER_ fields the index of each
 * recognised name.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WPFModernVerticalMenu
{
    internal static class Paper
    {
        /// <summary>
        /// One entry per printer paper size: Name and Number from the printer, MultiCut and
        /// LifeCntCoutUp set by MultiCutNum to 1 or 2.
        /// </summary>
        public struct StructPaperSize
        {
            public string Name;
            public int Number;
            public int MultiCut;
            public int LifeCntCoutUp;
        }

        /// <summary>
        /// Table capacity; sizes the printer reports beyond the 32nd are dropped.
        /// </summary>
        public const int MediaNumMax = 32;
        public static StructPaperSize[] PaperSize = new StructPaperSize[MediaNumMax];
        /// <summary>
        /// Each PAPER_ field holds the PaperSize index whose name matched, or -1 when the printer
        /// has no such size.
        /// </summary>
        public static int PAPER_L = -1;
        public static int PAPER_PC = -1;
        public static int PAPER_2L = -1;
        public static int PAPER_A5 = -1;
        public static int PAPER_A5W = -1;
        public static int PAPER_8x10 = -1;
        public static int PAPER_8x12 = -1;
        public static int PAPER_A4 = -1;
        /// <summary>
        /// Values of the Win32 DeviceCapabilities query codes for paper names and paper numbers.
        /// </summary>
        private const int DC_PAPERNAMES = 16;
        private const int DC_PAPERS = 2;
        public static short PrinterModel = 0;
        public const short PRN_6IN = 0;
        public const short PRN_8IN = 1;

        public static void GetPaperSizeInfo()
        {
            // Clearing first stops names or numbers from a previous printer surviving when the
            // current one reports fewer sizes.
            Array.Clear(PaperSize, 0, PaperSize.Length);
            GetPaperSizeName();
            GetPaperSizeNumber();
            MultiCutNum();
        }

        public static void GetPaperSizeName()
        {
            string DeviceName = null;
            string PortName = null;
            int ret1 = 0;
            byte[] PaperList = null;
            string PaperListStr = null;
            int ret2 = 0;
            int i = 0;
            int j = 0;
            byte ch = 0;
            DeviceName = PrinterGlobal.sPrinterName;
            PortName = GetPrinterPortPano.GetPortName(ref DeviceName);
            // With a null output buffer the call returns how many names there are.
            ret1 = DeviceCapabilities(DeviceName, PortName, DC_PAPERNAMES, IntPtr.Zero, IntPtr.Zero);
            if (ret1 <= 0)
                return;
            // DC_PAPERNAMES writes each name into a fixed 64-byte slot, so 10 sizes need 640
            // bytes; one spare byte is added.
            PaperList = new byte[ret1 * 64 + 1];
            // Pinning keeps the garbage collector from moving the array while native code writes
            // through its address.
            GCHandle PaperListGCH = GCHandle.Alloc(PaperList, GCHandleType.Pinned);
            IntPtr PaperListPtr = PaperListGCH.AddrOfPinnedObject();
            DeviceName = PrinterGlobal.sPrinterName;
            ret2 = DeviceCapabilities(DeviceName, PortName, DC_PAPERNAMES, PaperListPtr, IntPtr.Zero);
            if (ret2 <= 0)
                return;
            PaperListGCH.Free();
            ch = 0;
            // Stops at whichever comes first, the reported count or 32; with 40 sizes only indexes
            // 0 to 31 are filled.
            for (i = 0; i <= ret1 - 1 && i < MediaNumMax; i++)
            {
                PaperListStr = "";
                // Reads until the first zero byte; a name filling all 64 bytes has no terminator
                // and uses the whole slot.
                for (j = 0; j <= 63; j++)
                {
                    ch = PaperList[i * 64 + j];
                    if (ch == 0)
                        break;
                    // Each byte becomes the char with the same code, so ANSI bytes above 127 map
                    // to Latin-1 characters.
                    PaperListStr = PaperListStr + Convert.ToChar(ch);
                }

                PaperSize[i].Name = PaperListStr;
            }
        }

        public static void GetPaperSizeNumber()
        {
            string DeviceName = null;
            string PortName = null;
            short[] PaperList = null;
            int ret1 = 0;
            int ret2 = 0;
            int i = 0;
            DeviceName = PrinterGlobal.sPrinterName;
            PortName = GetPrinterPortPano.GetPortName(ref DeviceName);
            // DC_PAPERS gives one 16-bit paper number per size, in the same order as the names.
            ret1 = DeviceCapabilities(DeviceName, PortName, DC_PAPERS, IntPtr.Zero, IntPtr.Zero);
            if (ret1 <= 0)
                return;
            PaperList = new short[ret1];
            GCHandle PaperListGCH = GCHandle.Alloc(PaperList, GCHandleType.Pinned);
            IntPtr PaperListPtr = PaperListGCH.AddrOfPinnedObject();
            DeviceName = PrinterGlobal.sPrinterName;
            ret2 = DeviceCapabilities(DeviceName, PortName, DC_PAPERS, PaperListPtr, IntPtr.Zero);
            if (ret2 <= 0)
                return;
            PaperListGCH.Free();

            // Same index and same cap as the names loop, so Number lines up with Name for every
            // filled slot.
            for (i = 0; i <= ret1 - 1 && i < MediaNumMax; i++)
                PaperSize[i].Number = PaperList[i];
        }

        /// <summary>
        /// 対象となる　用紙サイズのインデックスを求める
        /// </summary>
        public static void MultiCutNum()
        {
            // All indexes are reset to -1 first, so an index found for an earlier printer can't
            // outlive a rescan.
            var i = 0;
            PrinterModel = 0;
            PAPER_L = -1;
            PAPER_PC = -1;
            PAPER_2L = -1;
            PAPER_A5 = -1;
            PAPER_A5W = -1;
            PAPER_8x10 = -1;
            PAPER_8x12 = -1;
            PAPER_A4 = -1;
            // All 32 slots are visited; an empty slot has a null Name and ends up with MultiCut 1
            // and LifeCntCoutUp 1 via the default case.
            for (i = 0; i < MediaNumMax; i++)
            {
                PaperSize[i].MultiCut = 1;
                if (PaperSize[i].Name != null)
                {
                    // A name containing " x 2" such as "(6x4) x 2" gets MultiCut 2; that name
                    // matches no case below, so it keeps LifeCntCoutUp 1 and sets no PAPER_ index.
                    if (PaperSize[i].Name.IndexOf(" x 2") >= 0)
                        PaperSize[i].MultiCut = 2;
                }

                // Matching is exact and case-sensitive; if a name appears twice, the later index
                // wins because the loop counts upward.
                switch (PaperSize[i].Name ?? "")
                {
                    case "(5x3.5)":
                    {
                        PAPER_L = i;
                        PaperSize[i].LifeCntCoutUp = 1;
                        break;
                    }

                    case "(6x4)":
                    {
                        PAPER_PC = i;
                        PaperSize[i].LifeCntCoutUp = 1;
                        break;
                    }

                    case "(5x7)":
                    {
                        PAPER_2L = i;
                        PaperSize[i].LifeCntCoutUp = 2;
                        break;
                    }

                    case "(6x8)":
                    {
                        PAPER_A5 = i;
                        PaperSize[i].LifeCntCoutUp = 2;
                        break;
                    }

                    case "(6x9)":
                    {
                        PAPER_A5W = i;
                        PaperSize[i].LifeCntCoutUp = 2;
                        break;
                    }

                    case "(8x10)":
                    {
                        PAPER_8x10 = i;
                        PaperSize[i].LifeCntCoutUp = 1;
                        break;
                    }

                    case "(8x12)":
                    {
                        PAPER_8x12 = i;
                        PaperSize[i].LifeCntCoutUp = 1;
                        break;
                    }

                    case "A4 Format":
                    {
                        PAPER_A4 = i;
                        PaperSize[i].LifeCntCoutUp = 1;
                        break;
                    }

                    default:
                    {
                        PaperSize[i].LifeCntCoutUp = 1;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The ANSI entry point returns names as single-byte characters, which is what the 64-byte
        /// slot parsing above expects.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "DeviceCapabilitiesA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int DeviceCapabilities(string pDevice, string pPort, int fwCapability, IntPtr pOutput, IntPtr pDevMode);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern void MoveMemory(string Destination, IntPtr Source, int Length);
    }
}
