/*
 * Declares bindings into the native CX2WStat.dll for a printer addressed by port number, together
 * with constants for reading and setting the values those calls exchange. The initialization
 * imports take a port name and return an int. Every other import takes an int port number as its
 * first argument. Many native functions are bound twice, once with a Cv prefix and once without.
 * Imports that take raw memory carry an underscore suffix and are reached through managed
 * wrappers, which copy a string or byte array into unmanaged memory, make the call and then free
 * that memory.
 */
using System;
using System.Runtime.InteropServices;

namespace WPFModernVerticalMenu
{
    /// <summary>
    /// Static holder only: it has no instance state, so any caller can use any member directly, and
    /// no call here depends on an earlier one having run.
    /// </summary>
    internal static class CX2WStat
    {
        /// <summary>
        /// The MarshalAs attribute overrides CharSet.Ansi for this parameter, so the port name is
        /// passed as a UTF-16 string. ExactSpelling looks up exactly this export name with no A or
        /// W suffix. SetLastError lets Marshal.GetLastWin32Error read the native error code after
        /// the call.
        /// </summary>
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvInitialize([MarshalAs(UnmanagedType.LPWStr)] string pszPortName);

        /// <summary>
        /// Each group constant is a single bit in the upper 16 bits, from 0x00010000 up to
        /// 0x00100000. Every STATUS_ value below keeps its group bit in that upper half, so masking
        /// with 0xFFFF0000 gives the group back. For example, STATUS_USUALLY_PAPER_END 0x00010008
        /// masks to GROUP_USUALLY.
        /// </summary>
        public const uint GROUP_USUALLY = 0x00010000;
        public const uint GROUP_SETTING = 0x00020000;
        public const uint GROUP_HARDWARE = 0x00040000;
        public const uint GROUP_SYSTEM = 0x00080000;
        public const uint GROUP_FLSHPROG = 0x00100000;
        /// <summary>
        /// STATUS_ERROR is the top bit, 0x80000000, and lies outside every group bit. It is
        /// declared uint because as an int this value would be negative.
        /// </summary>
        public const uint STATUS_ERROR = 0x80000000;
        /// <summary>
        /// Within this group each low half is one bit (0x0001, 0x0002, 0x0008, 0x0010, 0x0020,
        /// 0x0040, plus 0x8000 for standby). A single flag can therefore be tested with a bitwise
        /// AND against the value.
        /// </summary>
        public const uint STATUS_USUALLY_IDLE = 0x00010001;
        public const uint STATUS_USUALLY_PRINTING = 0x00010002;
        public const uint STATUS_USUALLY_PAPER_END = 0x00010008;
        public const uint STATUS_USUALLY_RIBBON_END = 0x00010010;
        public const uint STATUS_USUALLY_COOLING = 0x00010020;
        public const uint STATUS_USUALLY_MOTCOOLING = 0x00010040;
        public const uint STATUS_USUALLY_STANDBY_MODE = 0x00018000;
        public const uint STATUS_SETTING_COVER_OPEN = 0x00020001;
        public const uint STATUS_SETTING_PAPER_JAM = 0x00020002;
        public const uint STATUS_SETTING_RIBBON_ERR = 0x00020004;
        public const uint STATUS_SETTING_PAPER_ERR = 0x00020008;
        public const uint STATUS_SETTING_DATA_ERR = 0x00020010;
        public const uint STATUS_SETTING_SCRAPBOX_ERR = 0x00020020;
        /// <summary>
        /// The hardware errors use consecutive low bits: ERRn equals 0x00040000 | (1 &lt;&lt; (n -
        /// 1)). So ERR05 is 0x00040000 | 0x10 = 0x00040010, and ERR10 is 0x00040000 | 0x200 =
        /// 0x00040200.
        /// </summary>
        public const uint STATUS_HARDWARE_ERR01 = 0x00040001;
        public const uint STATUS_HARDWARE_ERR02 = 0x00040002;
        public const uint STATUS_HARDWARE_ERR03 = 0x00040004;
        public const uint STATUS_HARDWARE_ERR04 = 0x00040008;
        public const uint STATUS_HARDWARE_ERR05 = 0x00040010;
        public const uint STATUS_HARDWARE_ERR06 = 0x00040020;
        public const uint STATUS_HARDWARE_ERR07 = 0x00040040;
        public const uint STATUS_HARDWARE_ERR08 = 0x00040080;
        public const uint STATUS_HARDWARE_ERR09 = 0x00040100;
        public const uint STATUS_HARDWARE_ERR10 = 0x00040200;
        public const uint STATUS_SYSTEM_ERR01 = 0x00080001;
        /// <summary>
        /// The flash-programming group follows the same layout, with bits 0x01 to 0x04 for progress
        /// and 0x08 to 0x20 for its three error values.
        /// </summary>
        public const uint STATUS_FLSHPROG_IDLE = 0x00100001;
        public const uint STATUS_FLSHPROG_WRITING = 0x00100002;
        public const uint STATUS_FLSHPROG_FINISHED = 0x00100004;
        public const uint STATUS_FLSHPROG_DATA_ERR1 = 0x00100008;
        public const uint STATUS_FLSHPROG_DEVICE_ERR1 = 0x00100010;
        public const uint STATUS_FLSHPROG_OTHERS_ERR1 = 0x00100020;
        /// <summary>
        /// The CVG_, CVSTATUS_ and CVS_ constants repeat the GROUP_, STATUS_ERROR and STATUS_
        /// values one for one, so either name compares the same. For example, CVS_SETTING_SCRAP_ERR
        /// and STATUS_SETTING_SCRAPBOX_ERR are both 0x00020020.
        /// </summary>
        public const uint CVG_USUALLY = 0x00010000;
        public const uint CVG_SETTING = 0x00020000;
        public const uint CVG_HARDWARE = 0x00040000;
        public const uint CVG_SYSTEM = 0x00080000;
        public const uint CVG_FLSHPROG = 0x00100000;
        public const uint CVSTATUS_ERROR = 0x80000000;
        public const uint CVS_USUALLY_IDLE = 0x00010001;
        public const uint CVS_USUALLY_PRINTING = 0x00010002;
        public const uint CVS_USUALLY_PAPER_END = 0x00010008;
        public const uint CVS_USUALLY_RIBBON_END = 0x00010010;
        public const uint CVS_USUALLY_COOLING = 0x00010020;
        public const uint CVS_USUALLY_MOTCOOLING = 0x00010040;
        public const uint CVS_USUALLY_STANDBY_MODE = 0x00018000;
        public const uint CVS_SETTING_COVER_OPEN = 0x00020001;
        public const uint CVS_SETTING_PAPER_JAM = 0x00020002;
        public const uint CVS_SETTING_RIBBON_ERR = 0x00020004;
        public const uint CVS_SETTING_PAPER_ERR = 0x00020008;
        public const uint CVS_SETTING_DATA_ERR = 0x00020010;
        public const uint CVS_SETTING_SCRAP_ERR = 0x00020020;
        public const uint CVS_HARDWARE_ERR01 = 0x00040001;
        public const uint CVS_HARDWARE_ERR02 = 0x00040002;
        public const uint CVS_HARDWARE_ERR03 = 0x00040004;
        public const uint CVS_HARDWARE_ERR04 = 0x00040008;
        public const uint CVS_HARDWARE_ERR05 = 0x00040010;
        public const uint CVS_HARDWARE_ERR06 = 0x00040020;
        public const uint CVS_HARDWARE_ERR07 = 0x00040040;
        public const uint CVS_HARDWARE_ERR08 = 0x00040080;
        public const uint CVS_HARDWARE_ERR09 = 0x00040100;
        public const uint CVS_HARDWARE_ERR10 = 0x00040200;
        public const uint CVS_SYSTEM_ERR01 = 0x00080001;
        public const uint CVS_FLSHPROG_IDLE = 0x00100001;
        public const uint CVS_FLSHPROG_WRITING = 0x00100002;
        public const uint CVS_FLSHPROG_FINISHED = 0x00100004;
        public const uint CVS_FLSHPROG_DATA_ERR1 = 0x00100008;
        public const uint CVS_FLSHPROG_DEVICE_ERR1 = 0x00100010;
        public const uint CVS_FLSHPROG_OTHERS_ERR1 = 0x00100020;
        /// <summary>
        /// These are values for the uint parameter of SetCutterMode. The first two are written in
        /// hex as 0 and 1, and the other two in decimal as 120 and 1000.
        /// </summary>
        public const uint CUTTER_MODE_STANDARD = 0x00000000;
        public const uint CUTTER_MODE_NONSCRAP = 0x00000001;
        public const uint CUTTER_MODE_2INCHCUT = 120;
        public const uint CUTTER_MODE_PANORAMA = 1000;
        /// <summary>
        /// These int status values form a separate set from the uint STATUS_ group constants.
        /// STATUS_COMM_ERROR is the only negative one, which is why the set is typed int rather
        /// than uint.
        /// </summary>
        public const int STATUS_PRINTABLE = 0;
        public const int STATUS_HIGHTEMP_HEAD = 1;
        public const int STATUS_HIGHTEMP_BOTH = 17;
        public const int STATUS_HIGHHUMIDITY = 0x0100;
        public const int STATUS_LOWTEMP_MEDIA = 0x0020;
        public const int STATUS_OTHER_STATE = 0x00010000;
        public const int STATUS_COMM_ERROR = -1;
        /// <summary>
        /// These are values for SetOvercoatFinish. They are not contiguous (0 to 3, then 22, 31,
        /// 101 and 122), so a range check between the lowest and highest would admit numbers that
        /// have no name here.
        /// </summary>
        public const uint OVERCOAT_FINISH_GLOSSY = 0;
        public const uint OVERCOAT_FINISH_MATTE1 = 1;
        public const uint OVERCOAT_FINISH_MATTE2 = 2;
        public const uint OVERCOAT_FINISH_MATTE3 = 3;
        public const uint OVERCOAT_FINISH_LUSTER = 22;
        public const uint OVERCOAT_FINISH_HSMATTE = 31;
        public const uint OVERCOAT_FINISH_PMATTE11 = 101;
        public const uint OVERCOAT_FINISH_PMATTE13 = 122;
        /// <summary>
        /// PRINTSPEED_ values go to SetPrintSpeed. MEDIA_ values are int constants, and the
        /// compiler converts them implicitly where the ResEX imports take a uint lMedia, because
        /// they are constants within range.
        /// </summary>
        public const int PRINTSPEED_NORMAL = 0;
        public const int PRINTSPEED_HIGH_DENSITY = 3;
        public const int MEDIA_RX = 1;
        public const int MEDIA_HDM = 3;
        /// <summary>
        /// This is the size in bytes of the reply block that CvGetCommandEX allocates for every
        /// call.
        /// </summary>
        private const int MAX_DATA_BUF = 4096;

        /// <summary>
        /// With CharSet.Ansi, a StringBuilder argument is marshaled as an ANSI buffer sized from
        /// the builder's Capacity, and the native text is converted back into the builder after the
        /// call. The caller therefore sets Capacity large enough beforehand, for example new
        /// StringBuilder(256).
        /// </summary>
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetVersion(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetSensorInfo(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetMedia(int lPortNum, System.Text.StringBuilder s);
        /// <summary>
        /// This returns uint so that the top bit, STATUS_ERROR, comes back as 0x80000000 and does
        /// not turn into a negative number.
        /// </summary>
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint CvGetStatus(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetPQTY(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetCounterL(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetCounterA(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetCounterB(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetMediaCounter(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetMediaColorOffset(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetMediaLotNo(int lPortNum, System.Text.StringBuilder s);
        /// <summary>
        /// The underscore names bind to the plain export through EntryPoint, which leaves the plain
        /// names free for the managed wrappers further down. A bool return is marshaled as a 4-byte
        /// Win32 BOOL, where any nonzero value reads as true.
        /// </summary>
        [DllImport("CX2WStat.dll", EntryPoint = "CvSetColorDataVersion", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetColorDataVersion_(int lPortNum, IntPtr lpBuff, uint bLen);
        [DllImport("CX2WStat.dll", EntryPoint = "CvSetColorDataWrite", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetColorDataWrite_(int lPortNum, IntPtr lpBuff, uint bLen);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetColorDataVersion(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetColorDataClear(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetColorDataChecksum(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetSerialNo(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetResolutionH(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetResolutionV(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetFreeBuffer(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetClearCounterA(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetClearCounterB(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetFirmwUpdateMode(int lPortNum);
        [DllImport("CX2WStat.dll", EntryPoint = "CvSetFirmwDataWrite", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetFirmwDataWrite_(int lPortNum, IntPtr lpBuff, uint bLen);
        [DllImport("CX2WStat.dll", EntryPoint = "CvSetCommand", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool CvSetCommand_(int lPortNum, IntPtr lpCmd, uint dwCmdLen);
        /// <summary>
        /// Two overloads bind the same export. The first takes an unmanaged pointer with a uint
        /// size. The second takes a managed byte array with an int size; because a byte array is
        /// blittable it is pinned for the call, so native writes show up in the array afterwards.
        /// </summary>
        [DllImport("CX2WStat.dll", EntryPoint = "CvGetCommandEX", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetCommandEX_(int lPortNum, IntPtr lpCmd, uint dwCmdLen, IntPtr lpRetBuff, uint dwRetBuffSize);
        [DllImport("CX2WStat.dll", EntryPoint = "CvGetCommandEX", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int CvGetCommandEX_(int lPortNum, IntPtr lpCmd, uint dwCmdLen, byte[] lpRetBuff, int dwRetBuffSize);
        /// <summary>
        /// This initializes by port name alone, and PortInitializeEX adds a printer name. Both
        /// strings go as UTF-16 because of their MarshalAs attributes.
        /// </summary>
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int PortInitialize([MarshalAs(UnmanagedType.LPWStr)] string pszPortName);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int PortInitializeEX([MarshalAs(UnmanagedType.LPWStr)] string pszPortName, [MarshalAs(UnmanagedType.LPWStr)] string pszPrinterName);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int RegisterPrinterName(int lPortNum, [MarshalAs(UnmanagedType.LPWStr)] string pszPrinterName);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetFirmwVersion(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetSensorInfo(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMedia(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint GetStatus(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetPQTY(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterL(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterA(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterB(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterP(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterMatte(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterM(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaCounter(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaCounterH(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaColorOffset(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaLotNo(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetRfidMediaClass(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetRfidReserveData(int lPortNum, System.Text.StringBuilder s, uint dwPAge);
        [DllImport("CX2WStat.dll", EntryPoint = "SetColorDataVersion", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetColorDataVersion_(int lPortNum, IntPtr lpBuff, uint bLen);
        [DllImport("CX2WStat.dll", EntryPoint = "SetColorDataWrite", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetColorDataWrite_(int lPortNum, IntPtr lpBuff, uint bLen);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetColorDataVersion(int lPortNum, System.Text.StringBuilder s);
        /// <summary>
        /// The Res variants add a uint dpi argument to the plain color-data queries, and the ResEX
        /// variants further down add a uint lMedia after it.
        /// </summary>
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetColorDataVersionRes(int lPortNum, System.Text.StringBuilder s, uint dpi);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetColorDataClear(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetColorDataChecksum(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetColorDataChecksumRes(int lPortNum, System.Text.StringBuilder s, uint dpi);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetSerialNo(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetResolutionH(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetResolutionV(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetFreeBuffer(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetClearCounterA(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetClearCounterB(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetClearCounterM(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetCounterP(int lPortNum, int Counter);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetFirmwUpdateMode(int lPortNum);
        [DllImport("CX2WStat.dll", EntryPoint = "SetFirmwDataWrite", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetFirmwDataWrite_(int lPortNum, IntPtr lpBuff, uint bLen);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetCutterMode(int lPortNum, uint d);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetInitialMediaCount(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetUSBSerialEnable(int lPortNum, uint b);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetUSBSerialEnable(int lPortNum);
        /// <summary>
        /// This passes six size arguments straight through. SetFullCutterSetupEX takes the same six
        /// plus a DustSize.
        /// </summary>
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetFullCutterSetup(int lPortNum, int lSize1, int lSize2, int lSize3, int lSize4, int lSize5, int lSize6);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetStandbyTime(int lPortNum, int lTime);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetStandbyTime(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetEndKeepMode(int lPortNum, int lMode);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetEndKeepMode(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetFullCutterSetupEX(int lPortNum, int lCutSize1, int lCutSize2, int lCutSize3, int lCutSize4, int lCutSize5, int lCutSize6, int DustSize);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetPanoramaPrintable(int lPortNum);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetOvercoatFinish(int lPortNum, uint ovcoat);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetColorDataVersionResEX(int lPortNum, System.Text.StringBuilder s, uint dpi, uint lMedia);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetColorDataChecksumResEX(int lPortNum, System.Text.StringBuilder s, uint dpi, uint lMedia);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetPrintSpeed(int lPortNum, int lPrintSpeed);
        /// <summary>
        /// This import takes a byte array directly, with its length passed separately, so lDataLen
        /// is expected not to exceed lpGammaTable.Length. No managed wrapper sits in between.
        /// </summary>
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetGammaTable(int lPortNum, byte[] lpGammaTable, int lDataLen);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetGammaTableChecksum(int lPortNum, System.Text.StringBuilder s);
        [DllImport("CX2WStat.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetDataTableClear(int lPortNum);

        /// <summary>
        /// This copies Cmd into unmanaged memory as ANSI, passes that pointer to the native command
        /// call and frees the copy before returning the native result. Under the usual Marshal
        /// behavior, a null Cmd gives a zero pointer, which is passed on as it is, and freeing a
        /// zero pointer does nothing.
        /// </summary>
        public static bool CvSetCommand(int lPortNum, string Cmd, uint dwCmdLen)
        {
            bool ret;
            IntPtr cmdPtr = IntPtr.Zero;

            // 文字列をAnsi文字列としてマーシャリング
            cmdPtr = Marshal.StringToHGlobalAnsi(Cmd);

            // dwCmdLen is passed exactly as given and is not derived from Cmd. The block holds the
            // ANSI bytes plus a terminating zero, so "ABC" gives 4 bytes, and a dwCmdLen of 3
            // sends the three characters. Characters outside the ANSI code page can make the byte
            // count differ from Cmd.Length.
            ret = CvSetCommand_(lPortNum, cmdPtr, dwCmdLen);

            // The command copy is only used for the duration of the native call, so it is released
            // as soon as the call returns.
            Marshal.FreeHGlobal(cmdPtr);

            return ret;
        }

        /// <summary>
        /// Runs a command through CvGetCommandEX with a reply block of MAX_DATA_BUF bytes. The
        /// block comes back in rb, and the caller frees it with Marshal.FreeHGlobal.
        /// </summary>
        public static int CvGetCommandEX(int lPortNum, string Cmd, uint dwCmdLen, ref IntPtr rb, uint dwRetBuffSize)
        {
            int nRtn = 0;
            IntPtr cmdPtr = IntPtr.Zero;
            IntPtr lpBuff = IntPtr.Zero;

            // The block is always MAX_DATA_BUF (4096) bytes, whatever dwRetBuffSize says.
            // dwRetBuffSize is only what the native call is told it may fill, so keeping it at or
            // below 4096 keeps writes inside the block.
            lpBuff = Marshal.AllocHGlobal(MAX_DATA_BUF);

            // A null Cmd gives a zero pointer here, just as in CvSetCommand.
            cmdPtr = Marshal.StringToHGlobalAnsi(Cmd);

            // The native return value is handed back unchanged, and this method adds no
            // interpretation of it.
            nRtn = CvGetCommandEX_(lPortNum, cmdPtr, dwCmdLen, lpBuff, dwRetBuffSize);

            // rb is assigned whatever nRtn holds, so the reply block needs freeing after a failed
            // call too. Any earlier pointer held in rb is overwritten without being freed.
            rb = lpBuff;

            // Only the command copy is freed here; the reply block stays alive for the caller to
            // read.
            Marshal.FreeHGlobal(cmdPtr);

            return nRtn;
        }

        // SetCommandのラッパー（文字列を直接渡す）
        public static bool SetCommand(int lPortNum, string Cmd, uint dwCmdLen)
        {
             // This adds nothing beyond CvSetCommand, so the same rules on dwCmdLen and null input
             // apply.
             return CvSetCommand(lPortNum, Cmd, dwCmdLen);
        }

        /// <summary>
        /// This forwards to CvGetCommandEX, so the block returned in rb is again allocated on every
        /// call and must be freed by the caller.
        /// </summary>
        public static int GetCommandEX(int lPortNum, string Cmd, uint dwCmdLen, ref IntPtr rb, uint dwRetBuffSize)
        {
            return CvGetCommandEX(lPortNum, Cmd, dwCmdLen, ref rb, dwRetBuffSize);
        }

        /// <summary>
        /// This copies the first dwLen bytes of ByteArray into an unmanaged block, passes that
        /// block to the SetFirmwDataWrite entry point and frees it afterwards. For example, a
        /// 1000-byte array with dwLen 512 sends only the first 512 bytes.
        /// </summary>
        public static bool SetFirmwDataWrite(int lPortNum, byte[] ByteArray, uint dwLen)
        {
            bool ret;
            IntPtr lpBuff = IntPtr.Zero;

            lpBuff = Marshal.AllocHGlobal((int)dwLen);
            // ByteArray must hold at least dwLen bytes, or Marshal.Copy throws
            // ArgumentOutOfRangeException before the native call is made. A null array throws
            // ArgumentNullException.
            Marshal.Copy(ByteArray, 0, lpBuff, (int)dwLen);

            // The native side receives the same dwLen that sized the block, so the pointer and the
            // length always agree.
            ret = SetFirmwDataWrite_(lPortNum, lpBuff, dwLen);
            // The block is released straight after the call, so it is allocated fresh for each
            // chunk written.
            Marshal.FreeHGlobal(lpBuff);

            return ret;
        }

        /// <summary>
        /// This forwards to SetFirmwDataWrite, so the data reaches the SetFirmwDataWrite export.
        /// For color data the direction is reversed: the plain name forwards to the Cv one.
        /// </summary>
        public static bool CvSetFirmwDataWrite(int lPortNum, byte[] ByteArray, uint dwLen)
        {
            return SetFirmwDataWrite(lPortNum, ByteArray, dwLen);
        }

        /// <summary>
        /// This follows the same pattern as CvSetCommand: it copies the string as ANSI, sends it to
        /// the CvSetColorDataVersion export with the given length, then frees the copy.
        /// </summary>
        public static bool CvSetColorDataVersion(int lPortNum, string Cmd, uint dwCmdLen)
        {
            bool ret;
            IntPtr cmdPtr = IntPtr.Zero;

            cmdPtr = Marshal.StringToHGlobalAnsi(Cmd);

            // dwCmdLen is passed as given, so it should count ANSI bytes of Cmd and not exceed
            // them; for example, "1.0" copies as 4 bytes and sends 3.
            ret = CvSetColorDataVersion_(lPortNum, cmdPtr, dwCmdLen);

            Marshal.FreeHGlobal(cmdPtr);
            return ret;
        }

        public static bool SetColorDataVersion(int lPortNum, string Cmd, uint dwCmdLen)
        {
            // This reaches the CvSetColorDataVersion export rather than the plain
            // SetColorDataVersion one, which stays bound through SetColorDataVersion_.
            return CvSetColorDataVersion(lPortNum, Cmd, dwCmdLen);
        }

        /// <summary>
        /// This mirrors SetFirmwDataWrite, copying the first dwLen bytes of ByteArray and freeing
        /// the block after the call, but it targets the CvSetColorDataWrite export. An array
        /// shorter than dwLen throws before anything is sent.
        /// </summary>
        public static bool CvSetColorDataWrite(int lPortNum, byte[] ByteArray, uint dwLen)
        {
            bool ret;
            IntPtr lpBuff = IntPtr.Zero;

            lpBuff = Marshal.AllocHGlobal((int)dwLen);
            Marshal.Copy(ByteArray, 0, lpBuff, (int)dwLen);

            ret = CvSetColorDataWrite_(lPortNum, lpBuff, dwLen);
            Marshal.FreeHGlobal(lpBuff);

            return ret;
        }

        public static bool SetColorDataWrite(int lPortNum, byte[] ByteArray, uint dwLen)
        {
            // This forwards to CvSetColorDataWrite, so the plain name also ends at the
            // CvSetColorDataWrite export with the same length rule.
            return CvSetColorDataWrite(lPortNum, ByteArray, dwLen);
        }
    }
}
