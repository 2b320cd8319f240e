// Stand-in for the printer maker's printer environments (see README). Every call hands on to the
// status DLL export of the same name, so the printer that answers the status pages answers here.
using System;
using System.Runtime.InteropServices;
using System.Text;

public class PrinterEnvironment : IDisposable
{
    private const int BUFF_SIZE = 256;

    public int CvInitialize(string portName) => Native.CvInitialize(portName);
    public int RegisterPrinterName(int portNo, string printerName) => Native.RegisterPrinterName(portNo, printerName);
    public uint GetStatus(int portNo) => Native.GetStatus(portNo);
    public int GetFreeBuffer(int portNo) => Native.GetFreeBuffer(portNo);
    public int GetCounterL(int portNo) => Native.GetCounterL(portNo);
    public int GetMediaCounter(int portNo) => Native.GetMediaCounter(portNo);
    public int GetPanoramaPrintable(int portNo) => Native.GetPanoramaPrintable(portNo);
    public bool SetContPanorama(int portNo, uint continuous, uint overlap) => Native.SetContPanorama(portNo, continuous, overlap);
    public int GetRfidMediaClass(int portNo, out string s) => ReadText(Native.GetRfidMediaClass, portNo, out s);
    public int GetSensorInfo(int portNo, out string s) => ReadText(Native.GetSensorInfo, portNo, out s);
    public int GetFirmwVersion(int portNo, out string s) => ReadText(Native.GetFirmwVersion, portNo, out s);

    public void Dispose()
    {
    }

    private static int ReadText(Func<int, StringBuilder, int> export, int portNo, out string s)
    {
        var sb = new StringBuilder(BUFF_SIZE);
        int ret = export(portNo, sb);
        s = sb.ToString();
        return ret;
    }

    private static class Native
    {
        private const string DLL = "CX2WStat.dll";
        [DllImport(DLL, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int CvInitialize([MarshalAs(UnmanagedType.LPWStr)] string pszPortName);
        [DllImport(DLL, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int RegisterPrinterName(int lPortNum, [MarshalAs(UnmanagedType.LPWStr)] string pszPrinterName);
        [DllImport(DLL, ExactSpelling = true)]
        public static extern uint GetStatus(int lPortNum);
        [DllImport(DLL, ExactSpelling = true)]
        public static extern int GetFreeBuffer(int lPortNum);
        [DllImport(DLL, ExactSpelling = true)]
        public static extern int GetCounterL(int lPortNum);
        [DllImport(DLL, ExactSpelling = true)]
        public static extern int GetMediaCounter(int lPortNum);
        [DllImport(DLL, ExactSpelling = true)]
        public static extern int GetPanoramaPrintable(int lPortNum);
        [DllImport(DLL, ExactSpelling = true)]
        public static extern bool SetContPanorama(int lPortNum, uint dwContinuous, uint dwOverlap);
        [DllImport(DLL, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int GetRfidMediaClass(int lPortNum, StringBuilder s);
        [DllImport(DLL, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int GetSensorInfo(int lPortNum, StringBuilder s);
        [DllImport(DLL, CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int GetFirmwVersion(int lPortNum, StringBuilder s);
    }
}

/// <summary>The environment for CX-02 printers.</summary>
public class ClassForCX02_x86 : PrinterEnvironment { }
public class ClassForCX02_x64 : PrinterEnvironment { }
/// <summary>The environment for CX-02W printers.</summary>
public class ClassForCX02W_x86 : PrinterEnvironment { }
public class ClassForCX02W_x64 : PrinterEnvironment { }
