/*
 * Looks up a printer's port name through the Win32 spooler. It returns the port name only when the
 * printer is bidirectional and not set to work offline, and an empty string otherwise. The printer
 * is opened, then PRINTER_INFO_5 is queried twice: first for the buffer size, then to fill an
 * unmanaged buffer. Its attributes and port-name pointer are read, and the finally block closes
 * the handle and frees the buffer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using static WPFModernVerticalMenu.PrinterGlobal;

namespace WPFModernVerticalMenu
{
    static class GetPrinterPortPano
    {
        const int PRINTER_ATTRIBUTE_DEFAULT = 0x4;        
        /// <summary>
        /// Bit masks tested against PRINTER_INFO_5.Attributes in GetPortName.
        /// </summary>
        const int PRINTER_ATTRIBUTE_ENABLE_BIDI = 0x800;
        const int PRINTER_ATTRIBUTE_WORK_OFFLINE = 0x400;        

        public static string GetPortName(ref string sPrinterName)
        {
            string portName = null;
            int dwReturned = 0;
            int dwNeeded = 0;
            const int pinfCode = 5;  //PRINTER_INFO_5
            IntPtr hPrinter = default(IntPtr);
            bool bRet = false;

            // On failure this throws before the try block, so ClosePrinter is not called for a
            // handle that was never opened.
            if (!PrinterGlobal.OpenPrinter(sPrinterName, ref hPrinter, IntPtr.Zero))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            IntPtr ptrPrinterInfo = IntPtr.Zero;
            try
            {
                // The first call passes no buffer and a size of zero; its return value is ignored
                // and only dwNeeded is used.
                PrinterGlobal.GetPrinter(hPrinter, pinfCode, IntPtr.Zero, 0, ref dwNeeded);  // get the buffer size 
                if (dwNeeded <= 0)
                {
                    throw new Exception("error!");
                }

                ptrPrinterInfo = Marshal.AllocHGlobal(dwNeeded);  // allocate the buffer
                bRet = PrinterGlobal.GetPrinter(hPrinter, pinfCode, ptrPrinterInfo, dwNeeded, ref dwReturned);  // real call
                if (!bRet)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                // pPortName points into the unmanaged buffer, so the string must be read before
                // the finally block frees it.
                PRINTER_INFO_5 pInfoInner = (PrinterGlobal.PRINTER_INFO_5)Marshal.PtrToStructure(ptrPrinterInfo, typeof(PRINTER_INFO_5));
                // Example: Attributes 0x800 yields the port name, while 0xC00 (bidirectional but
                // offline) yields "".
                if ((pInfoInner.Attributes & PRINTER_ATTRIBUTE_ENABLE_BIDI) != 0 & (pInfoInner.Attributes & PRINTER_ATTRIBUTE_WORK_OFFLINE) == 0)
                {
                    portName = Marshal.PtrToStringAuto(pInfoInner.pPortName);
                }
                else
                {
                    portName = "";
                }
            }
            finally
            {
                PrinterGlobal.ClosePrinter(hPrinter);
                // If sizing failed, the pointer is still IntPtr.Zero, which FreeHGlobal ignores.
                Marshal.FreeHGlobal(ptrPrinterInfo);
            }
            return portName;
        }
    }
}
