/*
 * Collects the constants and native entry points of a printer-control library loaded from
 * CPPCtrl32.dll: status, cutter, overcoat, speed, resolution, decurl and media-size codes, plus
 * functions that query and configure a printer and send it image data. Every function except
 * GetPrinterPortNum and SetPrinterFilter takes a port number, lPortNum, as its first argument. The
 * class holds no state, so the caller chooses the port and the order of calls. Functions that fill
 * a StringBuilder marshal it as an ANSI buffer, so the caller sets its Capacity large enough
 * before the call. Raw pointer arguments must stay valid, pinned or unmanaged, for the whole call.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace WPFModernVerticalMenu
{
    internal static class PrinterDriverApi
    {
        // 画面消去の座標値
        public const int CY_DEF = 1;
        public const int CX2_DEF = 4;
        public const int CX2W_DEF = 5;

        // エラーステータス
        public const uint GROUP_USUALLY = 0x00010000;
        /// <summary>
        /// Group values are single, distinct bits (0x10000, 0x20000, 0x40000, 0x80000, 0x100000),
        /// so a status code's group can be tested by masking it with the group constant.
        /// </summary>
        public const uint GROUP_SETTING = 0x00020000;
        public const uint GROUP_HARDWARE = 0x00040000;
        public const uint GROUP_SYSTEM = 0x00080000;
        public const uint GROUP_FLSHPROG = 0x00100000;
        /// <summary>
        /// This is the top bit of a 32-bit value, which is why these constants and GetStatus use
        /// uint: as an int it would be negative.
        /// </summary>
        public const uint STATUS_ERROR = 0x80000000;

        // 通常プリント時のステータス値：プリンタグループ
        public const uint STATUS_USUALLY_IDLE = GROUP_USUALLY + 1;
        /// <summary>
        /// Each status adds a small offset to its group bit, e.g. PRINTING = 0x00010000 + 2 =
        /// 0x00010002. The offsets stay below 0x10000, so they never reach any group bit.
        /// </summary>
        public const uint STATUS_USUALLY_PRINTING = (GROUP_USUALLY + 2);
        public const uint STATUS_USUALLY_PAPER_END = (GROUP_USUALLY + 8);
        public const uint STATUS_USUALLY_RIBBON_END = (GROUP_USUALLY + 16);
        public const uint STATUS_USUALLY_COOLING = (GROUP_USUALLY + 32);
        public const uint STATUS_USUALLY_MOTCOOLING = (GROUP_USUALLY + 64);
        /// <summary>
        /// Offsets in this group are powers of two (1, 2, 8 ... 128), so a sum of several still
        /// decodes uniquely. No constant here uses offset 4.
        /// </summary>
        public const uint STATUS_USUALLY_STANDBY_MODE = (GROUP_USUALLY + 128);

        // 通常プリント時のステータス値：設定要求グループ
        public const uint STATUS_SETTING_COVER_OPEN = GROUP_SETTING + 1;
        /// <summary>
        /// Same scheme under GROUP_SETTING: COVER_OPEN = 0x00020000 + 1 = 0x00020001.
        /// </summary>
        public const uint STATUS_SETTING_PAPER_JAM = (GROUP_SETTING + 2);
        public const uint STATUS_SETTING_RIBBON_ERR = (GROUP_SETTING + 4);
        public const uint STATUS_SETTING_PAPER_ERR = (GROUP_SETTING + 8);
        public const uint STATUS_SETTING_DATA_ERR = (GROUP_SETTING + 16);
        public const uint STATUS_SETTING_SCRAPBOX_ERR = (GROUP_SETTING + 32);

        // エラー時ステータス値：ハードウェアグループ
        public const uint STATUS_HARDWARE_ERR01 = (GROUP_HARDWARE + 1);
        public const uint STATUS_HARDWARE_ERR02 = (GROUP_HARDWARE + 2);
        public const uint STATUS_HARDWARE_ERR03 = (GROUP_HARDWARE + 4);
        public const uint STATUS_HARDWARE_ERR04 = (GROUP_HARDWARE + 8);
        public const uint STATUS_HARDWARE_ERR05 = (GROUP_HARDWARE + 16);
        public const uint STATUS_HARDWARE_ERR06 = (GROUP_HARDWARE + 32);
        public const uint STATUS_HARDWARE_ERR07 = (GROUP_HARDWARE + 64);
        public const uint STATUS_HARDWARE_ERR08 = (GROUP_HARDWARE + 128);
        public const uint STATUS_HARDWARE_ERR09 = (GROUP_HARDWARE + 256);
        public const uint STATUS_HARDWARE_ERR10 = (GROUP_HARDWARE + 512);
        /// <summary>
        /// ERR12 uses offset 2048, which is bit 11. No constant here uses the 1024 bit between
        /// ERR10 and ERR12.
        /// </summary>
        public const uint STATUS_HARDWARE_ERR12 = (GROUP_HARDWARE + 2048);

        // エラー時ステータス値：システムグループ
        public const uint STATUS_SYSTEM_ERR01 = (GROUP_SYSTEM + 1);

        // ファームウェアの書き込み
        public const uint STATUS_FLSHPROG_IDLE = (GROUP_FLSHPROG + 1);
        /// <summary>
        /// Same scheme under GROUP_FLSHPROG, e.g. FINISHED = 0x00100000 + 4 = 0x00100004.
        /// </summary>
        public const uint STATUS_FLSHPROG_WRITING = (GROUP_FLSHPROG + 2);
        public const uint STATUS_FLSHPROG_FINISHED = (GROUP_FLSHPROG + 4);
        public const uint STATUS_FLSHPROG_DATA_ERR1 = (GROUP_FLSHPROG + 8);
        public const uint STATUS_FLSHPROG_DEVICE_ERR1 = (GROUP_FLSHPROG + 16);
        public const uint STATUS_FLSHPROG_OTHERS_ERR1 = (GROUP_FLSHPROG + 32);

        // 裁断モード
        public const uint CUTTER_MODE_STANDARD = 0;          // 標準(印画紙依存)
        /// <summary>
        /// Cutter modes are plain codes, not bit flags (0, 1, 120, 1000). Their uint type matches
        /// the d parameter of SetCutterMode.
        /// </summary>
        public const uint CUTTER_MODE_NONSCRAP = 1;          // クリーンカット(ノンスクラップ)
        public const uint CUTTER_MODE_2INCHCUT = 120;            // 2インチカット
        public const uint CUTTER_MODE_PANORAMA = 1000;           // パノラマ

        // リトライ制御
        public const uint PRINT_RETRY_OFF = 0; // 印刷リトライ動作制御(OFF)
        /// <summary>
        /// Same uint type as the dwRetry parameter of SetRetryControl.
        /// </summary>
        public const uint PRINT_RETRY_ON = 1;   // 印刷リトライ動作制御(ON)

        // オーバーコート仕上げ調整
        public const uint OVERCOAT_FINISH_GLOSSY = 0;    // 光沢
        public const uint OVERCOAT_FINISH_MATTE1 = 1;    // マット１
        /// <summary>
        /// Overcoat codes are sparse (0, 1, 21, 22, 101, 121, 122), so they cannot index an array.
        /// Their type matches dwOvCoat of SetOvercoatFinish.
        /// </summary>
        public const uint OVERCOAT_FINISH_FINEMATTE = 21;    // ファインマット
        public const uint OVERCOAT_FINISH_LUSTER = 22;   // ラスター
        public const uint OVERCOAT_FINISH_PMATTE11 = 101;    // プレミアムマット１－１
        public const uint OVERCOAT_FINISH_PMATTE12 = 121;    // プレミアムマット１－２
        public const uint OVERCOAT_FINISH_PMATTE13 = 122;    // プレミアムマット１－３

        // フィルタ
        public const int PFILTER_OFF = 0;        // フィルタOFF
        /// <summary>
        /// SetPrinterFilter takes only this value and no port number.
        /// </summary>
        public const int PFILTER_ON = 1;     // フィルタON

        // 解像度
        public const int RESOLUTION300 = 300;   // 解像度300dpi
        /// <summary>
        /// Each value is the dots-per-inch figure itself, the same int type as lResolution of
        /// SetResolution.
        /// </summary>
        public const int RESOLUTION600 = 600;   // 解像度600dpi

        // プリントスピード
        public const int PRINTSPEED_NORMAL = 0;  // 新プリント速度（標準）
        /// <summary>
        /// No speed constant has the value 1. The defined codes are 0, 2 and 3.
        /// </summary>
        public const int PRINTSPEED_HIGH_QUALITY = 2;// 新プリント速度（高品質）
        public const int PRINTSPEED_HIGH_DENSITY = 3;// 新プリント速度（高濃度）

        // デカールRAW処理
        public const ushort DECURLCTRL_OFF = 0;  //デカールRAW処理しない
        /// <summary>
        /// Declared ushort to match the wMode parameter of SetDecurlCtrl.
        /// </summary>
        public const ushort DECURLCTRL_ON = 1;   //デカールRAW処理する
        public const ushort DECURLCTRL_AUTO = 2;  // 印刷データと用紙にて制御

        // プリンタに設定できるCWD番号と解像度
        public const int CWD_300DPI = 0;     // 300dpi
        /// <summary>
        /// These 0-based codes are not ordered by resolution: 310 dpi is 4 while 600 dpi is 1.
        /// </summary>
        public const int CWD_600DPI = 1;     // 600dpi
        public const int CWD_610DPI = 2;     // 610dpi
        public const int CWD_620DPI = 3;     // 620dpi
        public const int CWD_310DPI = 4;     // 310dpi

        // CWDセットアップファイル種別
        public const uint CWD_SD = 1;       // sdファイル "CWD03S0.cwd"
        /// <summary>
        /// A separate numbering from the CWD_*DPI codes above, starting at 1. No function in this
        /// class takes either set.
        /// </summary>
        public const uint CWD_PD = 2;       // pdファイル "CWD09S0.cwd"
        public const uint CWD_PP = 3;       // ppファイル "CWD03S1.cwd"

        /// <summary>
        /// Media-size codes run in blocks with gaps (1–14, 31–50, 54–59, 71–80), so a table of
        /// sizes must be keyed by code value rather than indexed by it. They are int, like the
        /// lMedia parameter of SetMediaSize.
        /// </summary>
        public const int CSP_L = 1;      //Lサイズ  
        public const int CSP_2L = 2;     //2Lサイズ
        public const int CSP_PC = 3;     //PCサイズ
        public const int CSP_A5 = 4;     //A5レターサイズ
        public const int CSP_A5W = 5;        //A5横レターサイズ
        public const int CSP_PCx2 = 6;       //PCx2サイズ
        public const int CSP_Lx2 = 7;        //Lx2サイズ
        public const int CSP_PC_REWIND = 8;      //PCRWサイズ
        public const int CSP_L_REWIND = 9;       //LRWサイズ
        public const int CSP_5x5 = 10;       //正方サイズ
        public const int CSP_6x6 = 11;       //6x6サイズ
        public const int CSP_6x4P5 = 12;     //6x4.5サイズ
        public const int CSP_6x4P5x2 = 13;       //6x4.5x2サイズ
        public const int CSP_6x4P5_REWIND = 14;      //6x4.5リワインド(納品用サイズ)
        /// <summary>
        /// This block starts at 31; 15 through 30 have no constant.
        /// </summary>
        public const int CSP_8x10 = 31;      //8x10サイズ
        public const int CSP_8x12 = 32;      //8x12サイズ
        public const int CSP_8x4 = 33;       //8x4サイズ
        public const int CSP_8x5 = 34;       //8x5サイズ
        public const int CSP_8x6 = 35;       //8x6サイズ
        public const int CSP_8x8 = 36;       //8x8サイズ
        public const int CSP_8x4x2 = 37;     //8x4x2サイズ
        public const int CSP_8x5x2 = 38;     //8x5x2サイズ
        public const int CSP_8x6x2 = 39;     //8x6x2サイズ
        public const int CSP_8x5_8x4 = 40;       //8x5&8x4サイズ
        public const int CSP_8x6_8x4 = 41;       //8x6&8x4サイズ
        public const int CSP_8x6_8x5 = 42;       //8x6&8x5サイズ
        public const int CSP_8x8_8x4 = 43;       //8x8&8x4サイズ
        public const int CSP_8x4x3 = 44;     //8x4x3サイズ
        public const int CSP_A4_LENGTH = 45;     //A4長尺サイズ
        public const int CSP_8x7 = 46;       //8x7サイズ
        public const int CSP_8x9 = 47;       //8x9サイズ
        public const int CSP_8x4_REWIND = 48;        //8x4リワインド(納品用サイズ)
        public const int CSP_8x5_REWIND = 49;        //8x5リワインド(納品用サイズ)
        public const int CSP_8x6_REWIND = 50;        //8x6リワインド(納品用サイズ)
        /// <summary>
        /// 51 through 53 have no constant; this block runs 54–59.
        /// </summary>
        public const int CSP_4x4 = 54;       //4x4サイズ
        public const int CSP_4x6 = 55;       //4x6サイズ
        public const int CSP_4x8 = 56;       //4x8サイズ
        public const int CSP_4P5x4P5 = 57;       //4.5x4.5サイズ
        public const int CSP_4P5x6 = 58;     //4.5x6サイズ
        public const int CSP_4P5x8 = 59;     //4.5x8サイズ
        /// <summary>
        /// The last block runs 71–80; 60 through 70 have no constant.
        /// </summary>
        public const int CSP_A5FORMAT = 71;      //A5フォーマットサイズ
        public const int CSP_A5x2 = 72;      //A5x2フォーマットサイズ
        public const int CSP_A5_REWIND = 73;     //A5リワインドサイズ
        public const int CSP_A4x5 = 74;      //A4x5サイズ
        public const int CSP_A4x6 = 75;      //A4x6サイズ
        public const int CSP_A4x8 = 76;      //A4x8サイズ
        public const int CSP_A4x10 = 77;     //A4x10サイズ
        public const int CSP_A4FORMAT = 78;      //A4fサイズ
        public const int CSP_A4x5x2 = 79;        //A4x5x2サイズ
        public const int CSP_A4x5_REWIND = 80;       //A4x5リワインドサイズ

        // 初期化
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetPrinterPortNum(nint portArray, int Size);

        //インクリボンの色、厚みを取得する関数
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetMedia(int lPortNum, [MarshalAs(UnmanagedType.LPStr)] StringBuilder s);

        /// <summary>
        /// ExactSpelling binds the export name exactly as written, with no A or W suffix search.
        /// SetLastError lets callers read Marshal.GetLastWin32Error after a failure. Imports marked
        /// with a Bool return attribute read a 4-byte Win32 BOOL. The uint returned here can be
        /// compared with the STATUS_* codes and masked with GROUP_* and STATUS_ERROR.
        /// </summary>
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern uint GetStatus(int lPortNum);

        //印画紙等の使用済み枚数を印刷単位で取得する関数
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetCounterL(int lPortNum);

        /// <summary>
        /// Returns the count directly as an int, so there is no separate success flag on the
        /// managed side.
        /// </summary>
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetMediaCounter(int lPortNum);

        //プリンタの製造番号を取得する関数
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetSerialNo(int lPortNum, [MarshalAs(UnmanagedType.LPStr)] StringBuilder s);

        //プリンタに残っているFBモジュールのメモリを取得する関数
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetFreeBuffer(int lPortNum);

        //裁断モードを設定する関数
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetCutterMode(int lPortNum, uint d);



        //プリントフィルタ設定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SetPrinterFilter(int lFilter);


        // 使用済みメディア枚数補正値の取得
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetMediaCountOffset(int lPortNum);

        // 使用済みメディア枚数の取得
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetMediaCounterH(int lPortNum);

        // フルカッタのセットアップ値設定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetFullCutterSetUp(int lPortNum, int lCutSize1, int lCutSize2, int lCutSize3, int lCutSize4);

        //インクリボンリワインド機能の設定値時の処理
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SetRewindMode(int lPortNum, int lRewind);

        //インクリボンリワインド機能の設定値の取得
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GetRewindMode(int lPortNum);

        //印刷する用紙サイズの指定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetMediaSize(int lPortNum, int lMedia);

        //画像データの転送
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SendImageData(int lPortNum, nint lpBuff, int lXpos, int lYpos, int lWidth, int lHeight);


        //解像度の指定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetResolution(int lPortNum, int lResolution);

        //印刷部数の設定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetPQTY(int lPortNum, int lPqty);

        //印刷の実行
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PrintImageData(int lPortNum);

        //ページレイアウト印刷開始
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool StartPageLayout(int lPortNum);

        //ページレイアウト印刷終了
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EndPageLayout(int lPortNum);

        //オーバーコート仕上げの設定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetOvercoatFinish(int lPortNum, uint dwOvCoat);


        // リトライ制御の設定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetRetryControl(int lPortNum, uint dwRetry);

        //フルカッタのセットアップ値設定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetFullCutterSetupEX(
            int lPortNum,
            int lCutNum,                //リトラクトする裁断位置(mm)
            int lDustSize,              //スクラップBOXにスクラップを入れ続ける回数
            int lCutSize1,              //フルカッタ切断できる長さ(mm)
            int lCutSize2,              //リトラクト切断方式用の排出長さ(mm)
            int lCutSize3,              //50mmフルカッタ切断用の排出長さ(mm)
            int lCutSize4,              //60mmフルカッタ切断用の排出長さ(mm)
            int lCutSize5,              //80mmフルカッタ切断用の排出長さ(mm)
            int lCutSize6               //130mmフルカッタ切断用の排出長さ(mm)
            );

        /// <summary>
        /// Returns a uint code rather than a bool, and no constant in this class names its values.
        /// </summary>
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern uint GetPanoramaPrintable(int lPortNum);

        /// <summary>
        /// Both settings are uint values passed by value, and this class defines no constants for
        /// them.
        /// </summary>
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetContPanorama(int lPortNum, uint dwContinuous, uint dwOverlap);


        /// <summary>
        /// lPrintSpeed has the same int type as the PRINTSPEED_* codes 0, 2 and 3.
        /// </summary>
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetPrintSpeed(int lPortNum, int lPrintSpeed);

        //システム時刻の設定
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetSysTime(int lPortNum, string lpSystemTime);

        /// <summary>
        /// wMode is marshalled as a 16-bit unsigned value, the same type as the DECURLCTRL_*
        /// constants, where AUTO is 2.
        /// </summary>
        [DllImport("CPPCtrl32.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetDecurlCtrl(int lPortNum, ushort wMode);
    }
}
