/*
 * Declares the managed side of a native printer-control library. It has named integer codes for
 * resolution, paper type, media size, status, cutter, retry, finish, filter, speed and decurl
 * settings. It also has P/Invoke entry points in CPPCtrl64.dll, and most of them take a port
 * number plus one of those codes. Values from GetStatus are compared with the STATUS_ codes, each
 * of which packs one group bit with one detail bit. Each constant has the same integer width as
 * the parameter it is meant for, so it passes without a cast. The class holds no state: its
 * members are constants and extern declarations only.
 */
namespace WPFModernVerticalMenu
{
    using System;
    using System.Text;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Static, so it can hold only constants and extern declarations; callers write CPPCtrl.Name
    /// directly and never create an instance.
    /// </summary>
    static class CPPCtrl
    {
        // 解像度
        public const Int32 RESOLUTION300 = 300;
        /// <summary>
        /// These are real dots-per-inch numbers, unlike the CWD_ paper-type ids below, which are
        /// small ids from 0 to 4; passing CWD_600DPI (1) where 600 is expected sends 1.
        /// </summary>
        public const Int32 RESOLUTION600 = 600;

        // 用紙種
        public const Int32 CWD_300DPI     = (0);
        /// <summary>
        /// The ids do not follow dpi order: 610 is 2 and 620 is 3, but 310 is 4.
        /// </summary>
        public const Int32 CWD_600DPI     = (1);
        public const Int32 CWD_610DPI     = (2);
        public const Int32 CWD_620DPI     = (3);
        public const Int32 CWD_310DPI     = (4);

        // 発注メディア種別(G7000ｼﾘｰｽﾞ)
        public const UInt32 CWD_SD        = (1);  // Standard Print for 610 dpi
        /// <summary>
        /// UInt32, while the CWD_ ids above are Int32; mind the type when comparing or passing
        /// them.
        /// </summary>
        public const UInt32 CWD_PD        = (2);  // Digital Print for 610 dpi
        public const UInt32 CWD_PP        = (3);  // Presentation Print for 610 dpi

        // 用紙サイズ
        public const Int32 CSP_L                 = (1);
        public const Int32 CSP_2L                = (2);
        public const Int32 CSP_PC                = (3);
        public const Int32 CSP_A5                = (4);
        public const Int32 CSP_A5W               = (5);
        public const Int32 CSP_PCx2              = (6);
        public const Int32 CSP_Lx2               = (7);
        public const Int32 CSP_PC_REWIND         = (8);
        public const Int32 CSP_L_REWIND          = (9);
        public const Int32 CSP_5x5               = (10);
        public const Int32 CSP_6x6               = (11);
        public const Int32 CSP_6x4P5             = (12);
        public const Int32 CSP_6x4P5x2           = (13);
        public const Int32 CSP_6x4P5_REWIND      = (14);
        public const Int32 CSP_8x10              = (31);
        public const Int32 CSP_8x12              = (32);
        public const Int32 CSP_8x4               = (33);
        public const Int32 CSP_8x5               = (34);
        public const Int32 CSP_8x6               = (35);
        public const Int32 CSP_8x8               = (36);
        public const Int32 CSP_8x4x2             = (37);
        public const Int32 CSP_8x5x2             = (38);
        public const Int32 CSP_8x6x2             = (39);
        public const Int32 CSP_8x5_8x4           = (40);
        public const Int32 CSP_8x6_8x4           = (41);
        public const Int32 CSP_8x6_8x5           = (42);
        public const Int32 CSP_8x8_8x4           = (43);
        public const Int32 CSP_8x4x3             = (44);
        public const Int32 CSP_A4_LENGTH         = (45);
        public const Int32 CSP_8x7               = (46);
        public const Int32 CSP_8x9               = (47);
        public const Int32 CSP_8x4_REWIND        = (48);
        public const Int32 CSP_8x5_REWIND        = (49);
        public const Int32 CSP_8x6_REWIND        = (50);
        public const Int32 CSP_4x4               = (54);
        public const Int32 CSP_4x6               = (55);
        public const Int32 CSP_4x8               = (56);
        public const Int32 CSP_4P5x4P5           = (57);
        public const Int32 CSP_4P5x6             = (58);
        public const Int32 CSP_4P5x8             = (59);
        public const Int32 CSP_A5FORMAT          = (71);
        public const Int32 CSP_A5x2              = (72);
        public const Int32 CSP_A5_REWIND         = (73);
        public const Int32 CSP_A4x5              = (74);
        public const Int32 CSP_A4x6              = (75);
        public const Int32 CSP_A4x8              = (76);
        public const Int32 CSP_A4x10             = (77);
        public const Int32 CSP_A4FORMAT          = (78);
        public const Int32 CSP_A4x5x2            = (79);
        public const Int32 CSP_A4x5_REWIND       = (80);

        // グループ
        public const UInt32 GROUP_USUALLY        = (0x00010000);
        public const UInt32 GROUP_SETTING        = (0x00020000);
        public const UInt32 GROUP_HARDWARE       = (0x00040000);
        public const UInt32 GROUP_SYSTEM         = (0x00080000);
        public const UInt32 GROUP_FLSHPROG       = (0x00100000);

        /// <summary>
        /// This is the top bit, kept apart from every group bit and detail bit, so a status can be
        /// tested with (status &amp; STATUS_ERROR) != 0 whatever its other bits are.
        /// </summary>
        public const UInt32 STATUS_ERROR         = (0x80000000);

		// GROUP_USUALLLY
        public const UInt32 STATUS_USUALLY_IDLE          = (GROUP_USUALLY | 0x01); // ｱｲﾄﾞﾘﾝｸﾞ
        public const UInt32 STATUS_USUALLY_PRINTING      = (GROUP_USUALLY | 0x02); // 印刷中
        public const UInt32 STATUS_USUALLY_PAPER_END     = (GROUP_USUALLY | 0x08); // 用紙切れ
        public const UInt32 STATUS_USUALLY_RIBBON_END    = (GROUP_USUALLY | 0x10); // ｲﾝｸﾘﾎﾞﾝ切れ
        public const UInt32 STATUS_USUALLY_COOLING       = (GROUP_USUALLY | 0x20); // 冷却中
        public const UInt32 STATUS_USUALLY_MOTCOOLING    = (GROUP_USUALLY | 0x40); // ﾓｰﾀ冷却中
        public const UInt32 STATUS_USUALLY_STANDBY_MODE  = (GROUP_USUALLY | 0x80); // 自動スタンバイ出荷状態

		// GROUP_SETTING
        public const UInt32 STATUS_SETTING_COVER_OPEN    = (GROUP_SETTING | 0x01); // ｶﾊﾞｰ
        public const UInt32 STATUS_SETTING_PAPER_JAM     = (GROUP_SETTING | 0x02); // 用紙ｼﾞｬﾑ
        public const UInt32 STATUS_SETTING_RIBBON_ERR    = (GROUP_SETTING | 0x04); // ｲﾝｸﾘﾎﾞﾝｴﾗｰ
        public const UInt32 STATUS_SETTING_PAPER_ERR     = (GROUP_SETTING | 0x08); // 用紙なし
        public const UInt32 STATUS_SETTING_DATA_ERR      = (GROUP_SETTING | 0x10); // ﾃﾞｰﾀｴﾗｰ
        public const UInt32 STATUS_SETTING_SCRAPBOX_ERR  = (GROUP_SETTING | 0x20); // ｽｸﾗｯﾌﾟ箱

		// GROUP_HARDWARE
		public const UInt32 STATUS_HARDWARE_ERR01        = (GROUP_HARDWARE | 0x01); // ｽﾃｯﾋﾟﾝｸﾞﾓｰﾀ故障
		public const UInt32 STATUS_HARDWARE_ERR02        = (GROUP_HARDWARE | 0x02); // ｻｰﾏﾙﾍｯﾄﾞ故障
		public const UInt32 STATUS_HARDWARE_ERR03        = (GROUP_HARDWARE | 0x04); // CR-ｿﾚﾉｲﾄﾞ故障
		public const UInt32 STATUS_HARDWARE_ERR04        = (GROUP_HARDWARE | 0x08); // ﾗﾐﾝｸﾞ部の上３相ｿﾚﾉｲﾄﾞs
		public const UInt32 STATUS_HARDWARE_ERR05        = (GROUP_HARDWARE | 0x10); // ﾗﾐﾝｸﾞ部の下４相ｿﾚﾉｲﾄﾞ
		public const UInt32 STATUS_HARDWARE_ERR06        = (GROUP_HARDWARE | 0x20); // ﾘﾎﾞﾝﾏｯﾁﾓｰﾀ故障
		public const UInt32 STATUS_HARDWARE_ERR07        = (GROUP_HARDWARE | 0x40); // D-ﾌﾟﾗﾝｼﾞｬｰ故障
		public const UInt32 STATUS_HARDWARE_ERR08        = (GROUP_HARDWARE | 0x80); // ﾌﾟﾚｰﾄ部の上３相ｿﾚﾉｲﾄﾞ
		public const UInt32 STATUS_HARDWARE_ERR09       = (GROUP_HARDWARE | 0x100); // ﾌﾟﾚｰﾄ部の下３相ｿﾚﾉｲﾄﾞ
		public const UInt32 STATUS_HARDWARE_ERR10       = (GROUP_HARDWARE | 0x200); // ARS,HLS ﾓｰﾀ
		public const UInt32 STATUS_HARDWARE_ERR12       = (GROUP_HARDWARE | 0x400); // E-ﾌﾟﾗﾝｼﾞｬｰ故障

		// GROUP_SYSTEM
		public const UInt32 STATUS_SYSTEM_ERR01          = (GROUP_SYSTEM | 0x01); // 各種AD変換器の不良

		// GROUP_FLSHPROG
		public const UInt32 STATUS_FLSHPROG_IDLE         = (GROUP_FLSHPROG | 0x01); // ﾌﾗｯｼｭﾒﾓﾘﾌﾟﾛｸﾞﾗﾑ動作中【"Flash Programming is writing,wait a second"】
		public const UInt32 STATUS_FLSHPROG_WRITING      = (GROUP_FLSHPROG | 0x02); // ﾌﾗｯｼｭﾒﾓﾘﾌﾟﾛｸﾞﾗﾑ書込中
		public const UInt32 STATUS_FLSHPROG_FINISHED     = (GROUP_FLSHPROG | 0x04); // ﾌﾗｯｼｭﾒﾓﾘﾌﾟﾛｸﾞﾗﾑ正常終了
		public const UInt32 STATUS_FLSHPROG_DATA_ERR1    = (GROUP_FLSHPROG | 0x08); // ﾌﾗｯｼｭﾒﾓﾘﾌﾟﾛｸﾞﾗﾑﾃﾞｰﾀｴﾗｰ
		public const UInt32 STATUS_FLSHPROG_DEVICE_ERR1  = (GROUP_FLSHPROG | 0x10); // ﾌﾗｯｼｭﾒﾓﾘﾌﾟﾛｸﾞﾗﾑﾃﾞﾊﾞｲｽｴﾗｰ
		public const UInt32 STATUS_FLSHPROG_OTHERS_ERR1  = (GROUP_FLSHPROG | 0x20); // ﾌﾗｯｼｭﾒﾓﾘﾌﾟﾛｸﾞﾗﾑ その他のｴﾗｰ

        // カッタモード
        public const UInt32 CUTTER_MODE_STANDARD = (0);
        public const UInt32 CUTTER_MODE_NONSCRAP = (1);
        public const UInt32 CUTTER_MODE_2INCHCUT = (120);
        public const UInt32 CUTTER_MODE_PANORAMA = (1000);

        // リトライ
        public const UInt32 PRINT_RETRY_OFF = (0);
        public const UInt32 PRINT_RETRY_ON = (1);

        // 仕上げ
        public const UInt32 OVERCOAT_FINISH_GLOSSY  = (0);
        public const UInt32 OVERCOAT_FINISH_MATTE1  = (1);
        public const UInt32 OVERCOAT_FINISH_FINEMATTE = (21);
        public const UInt32 OVERCOAT_FINISH_LUSTER  = (22);
        public const UInt32 OVERCOAT_FINISH_PMATTE11 = (101);
        public const UInt32 OVERCOAT_FINISH_PMATTE12 = (121);
        public const UInt32 OVERCOAT_FINISH_PMATTE13 = (122);

        // DLLエラー定数
        public const Int32 CY_DEF      = (1);
        public const Int32 CX2_DEF     = (4);
        public const Int32 CX2W_DEF    = (5);

        // プリンタフィルタ
        public const Int32 PFILTER_OFF        = (0);
        public const Int32 PFILTER_ON         = (1);

        // 印刷スピード
        public const Int32 PRINTSPEED_NORMAL       = (0);
        public const Int32 PRINTSPEED_HIGH_QUALITY = (2);
        public const Int32 PRINTSPEED_HIGH_DENSITY = (3);

        // デカールセット
        public const UInt16 DECURLCTRL_OFF = (0);
        public const UInt16 DECURLCTRL_ON  = (1);
        public const UInt16 DECURLCTRL_AUTO  = (2);


        /// <summary>
        /// Each import here uses ANSI strings and SetLastError, so Marshal.GetLastWin32Error holds
        /// the DLL's error right after a call. ExactSpelling means the DLL must export exactly this
        /// name, with no A/W suffix lookup. portArray is a raw pointer: the caller allocates that
        /// unmanaged memory, keeps it alive through the call and frees it afterwards.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetPrinterPortNum(
            IntPtr portArray,
            int Size
        );

        /// <summary>
        /// The StringBuilder is marshaled as an ANSI buffer of its current capacity and copied back
        /// after the call; no length is passed, so the caller must give it enough capacity for
        /// whatever the DLL writes.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMedia(
            int lPortNum,
            [MarshalAs(UnmanagedType.LPStr)]StringBuilder s
        );

        /// <summary>
        /// Returns the packed group|detail code to match against the STATUS_ constants; UInt32
        /// keeps the STATUS_ERROR top bit from turning the value negative.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern UInt32 GetStatus(
            int lPortNum
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetCounterL(
            int lPortNum
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaCounter(
            int lPortNum
        );

        /// <summary>
        /// Same buffer rule as GetMedia: the StringBuilder capacity must be large enough
        /// beforehand.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetSerialNo(
            int lPortNum,
            [MarshalAs(UnmanagedType.LPStr)]StringBuilder s
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetFreeBuffer(
            int lPortNum
        );

        /// <summary>
        /// The bool return is marshaled as a 4-byte Win32 BOOL, so any nonzero native result
        /// becomes true; the same holds for the other bool imports.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetCutterMode(
            int lPortNum,
            UInt32 d
        );

        /// <summary>
        /// Has no port argument, unlike most functions here.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int SetPrinterFilter(
            Int32 lFilter
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaCountOffset(
            int lPortNum
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetMediaCounterH(
            int lPortNum
        );

        /// <summary>
        /// The four cut sizes are passed by position, so their order in the call decides which cut
        /// gets which size.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetFullCutterSetUp(
            int lPortNum,
            int lCutSize1,      // アダプタのカットサイズ
            int lCutSize2,      // 標準プリントのカットサイズ
            int lCutSize3,      // 用紙切り替えラインのカットサイズ
            int lCutSize4       // デジタルのカットサイズ
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int SetRewindMode(
            int lPortNum,
            int lRewind
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern int GetRewindMode(
            int lPortNum
        );

        /// <summary>
        /// lMedia is Int32, matching the CSP_ size codes.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetMediaSize(
            int lPortNum,
            int lMedia
        );

        /// <summary>
        /// lpBuff is a raw pointer: the image bytes must stay pinned or in unmanaged memory for the
        /// whole call. No buffer length is passed; only position, width and height go with it.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SendImageData(
            Int32 lPortNum,
            IntPtr lpBuff,
            Int32 lXpos,
            Int32 lYpos,
            Int32 lWidth,
            Int32 lHeight
        );

        /// <summary>
        /// lResolution is Int32, matching RESOLUTION300 and RESOLUTION600.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetResolution(
            int lPortNum,
            int lResolution
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetPQTY(
            int lPortNum,
            int lPqty
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool PrintImageData(
            int lPortNum
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool StartPageLayout(
            int lPortNum
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool EndPageLayout(
            int lPortNum
        );

        /// <summary>
        /// dwOvCoat takes one OVERCOAT_FINISH_ value.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetOvercoatFinish(
            int lPortNum,
            UInt32 dwOvCoat
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetRetryControl(
            int lPortNum,
            UInt32 dwRetry
        );

        /// <summary>
        /// Takes a cut count and a dust size, then six cut sizes passed by position.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetFullCutterSetupEX(
            int lPortNum,
            int lCutNum,
            int lDustSize,
            int lCutSize1,      // アダプタのカットサイズ
            int lCutSize2,      // 標準プリントのカットサイズ
            int lCutSize3,      // 用紙切り替えラインのカットサイズ
            int lCutSize4,      // 標準プリントのカットサイズ
            int lCutSize5,      // 標準プリントのカットサイズ
            int lCutSize6       // デジタルのカットサイズ
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern UInt32 GetPanoramaPrintable(
            int lPortNum
        );

        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetContPanorama(
            int lPortNum,
            UInt32 dwContinuous,
            UInt32 dwOverlap
        );

        /// <summary>
        /// lPrintSpeed takes one PRINTSPEED_ value.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetPrintSpeed(
            int lPortNum,
            Int32 lPrintSpeed
        );

        /// <summary>
        /// The string is converted to a null-terminated ANSI copy for the call only.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetSysTime(
            int lPortNum,
            [MarshalAs(UnmanagedType.LPStr)] string lpSystemTime
        );

        /// <summary>
        /// wMode takes one DECURLCTRL_ value.
        /// </summary>
        [DllImport("CPPCtrl64.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern bool SetDecurlCtrl(
            int lPortNum,
            UInt16 wMode
        );


    }
}
