/*
 * Holds the printer's status codes and its cutter, retention, overcoat, resolution and media-class
 * constants, and turns status codes and media-class replies into display text. A status is a
 * 32-bit value. Its top bit flags an error, one bit from 0x10000 upward names the group, and lower
 * bits pick the state within the group. GetStateStr(uint) reads these parts in that order.
 * GetStateStr(int) and GetMediaClassStr query Cx2APIWrapper.PrgEnv for a USB port and map the
 * reply to text, returning an empty string or Unknown when nothing matches.
 */
namespace WPFModernVerticalMenu
{
    internal static class CommonDef
    {
        //ご注意
        //プリンタからgetstatus で取得できるものの以下は定義にわざと抜かしている。
        // CX_HEAD_TEM_RENEW 0x00010000
        // CX_HEAD_TEM_WARNING 0x00010008
        // CX_MEDIA_SET 0x00020000
        // CX_HEAD_TRIP 0x00020004
        // CX_PRINT_POSSIBLE 0x00020005
        // CX_MEDIA_EMPTY 0x00020006
        // CX_HEAD_TEM_ERROR 0x00020007
        // CX_OPEN 0x00020008

        //---------------------------------------
        //ステータスを取得した時のご利用は以下を参考ください。
        //ただし、上位16BIT、下位16BITで分けて見ることも出来ます
        //上　0x00010000 

        public const uint GROUP_USUALLY     = 65536;    /* 通常動作系 GROUPID        */
        /// <summary>
        /// Each group ID is a single bit: 65536 is 0x00010000, and each next group doubles, up to
        /// 1048576 = 0x00100000. A bitwise AND tests a code for a group, and the error flag
        /// 2147483648 is 0x80000000.
        /// </summary>
        public const uint GROUP_SETTING     = 131072;   /* セッティングエラー系GROUPID   */
        public const uint GROUP_HARDWARE    = 262144;   /* ハードウェアエラー系GROUPID   */
        public const uint GROUP_SYSTEM      = 524288;   /* システムエラー系GROUPID       */
        public const uint GROUP_FLSHPROG    = 1048576;  /* フラッシュプログラム系GROUPID */

        //エラーか、ノーマルステイタスかは、上位ビットだけで判断可能　0x8000なら、Error
        public const uint STATUS_ERROR = 2147483648;  /*  エラーフラグ         */

        //-------------------------------------
        //通常動作系（Printable）の状態種似て設のためエラー以外はこの系統の戻り値のはず
        public const uint STATUS_USUALLY_IDLE = 65537;                                          /* Idle               */
        /// <summary>
        /// Each usual code is GROUP_USUALLY plus one state bit: Idle 65537 = 0x10001, Printing
        /// 0x10002, up to motor cooling 65600 = 0x10040, while standby 98304 is 0x18000.
        /// </summary>
        public const uint STATUS_USUALLY_PRINTING = 65538;                                /* Printing           */
        public const uint STATUS_USUALLY_STANDSTILL = 65540;                              /* 動作中断           */
        public const uint STATUS_USUALLY_PAPER_END = 65544;                               /* Paper End          */
        public const uint STATUS_USUALLY_RIBBON_END = 65552;                                        /* Ribbon End         */
        public const uint STATUS_USUALLY_COOLING = 65568;                                 /* Cooling Down       */
        public const uint STATUS_USUALLY_MOTCOOLING = 65600;                              /* モータ冷却中       */
        public const uint STATUS_USUALLY_STANDBY_MODE = 98304;                            /* スタンバイモード */

        //-----------------------------------------------
        //セッティングエラー　＞＞これ以下はエラー状態。プリンタのリセット要・エラー解除後にリカバリーとエラー表示かプリンタの再起動を要する。

        public const uint STATUS_SETTING_COVER_OPEN = 131073;                             /* Cover Open         */
        /// <summary>
        /// Setting errors follow the same pattern on 0x20000, so Cover Open is 0x20001 and Scrap
        /// Box Error 131104 = 0x20020.
        /// </summary>
        public const uint STATUS_SETTING_PAPER_JAM = 131074;                              /* Paper Jam          */
        public const uint STATUS_SETTING_RIBBON_ERR = 131076;                             /* Ribbon Error       */
        public const uint STATUS_SETTING_PAPER_ERR = 131080;                              /* 用紙定義エラ‐     */
        public const uint STATUS_SETTING_DATA_ERR = 131088;                               /* データエラー       */
        public const uint STATUS_SETTING_SCRAPBOX_ERR = 131104;                           /* Scrap Box Error    */

        //ハードウェアエラー
        public const uint STATUS_HARDWARE_ERR01 = 262145;                                 /* ヘッド電圧エラー                   */
        /// <summary>
        /// Hardware errors run one bit each from 0x40001 (ERR01) to 262656 = 0x40200 (ERR10).
        /// </summary>
        public const uint STATUS_HARDWARE_ERR02 = 262146;                                 /* ヘッド位置決めエラー               */
        public const uint STATUS_HARDWARE_ERR03 = 262148;                                 /* 送風機停止エラー                   */
        public const uint STATUS_HARDWARE_ERR04 = 262152;                                 /* カッタエラー                       */
        public const uint STATUS_HARDWARE_ERR05 = 262160;                                 /* ラミローラ系エラー                 */
        public const uint STATUS_HARDWARE_ERR06 = 262176;                                 /* ヘッド温度異常になりました         */
        public const uint STATUS_HARDWARE_ERR07 = 262208;                                 /* メディア温度異常になりました       */
        public const uint STATUS_HARDWARE_ERR08 = 262272;                                 /* リボンテンション系エラー           */
        public const uint STATUS_HARDWARE_ERR09 = 262400;                                 /* RFID モジュール エラー             */
        public const uint STATUS_HARDWARE_ERR10 = 262656;                                 /* モータ温度異常になりました         */

        //その他システムエラー
        public const uint STATUS_SYSTEM_ERR01 = 524289;                                   /* システムエラー                     */

        //-----------------------------------------------
        //Flash ROMダウンロード要求状態　＞＞解除方法は不明！＞＞ダウンロードを継続するしかない
        public const uint STATUS_FLSHPROG_IDLE = 1048577;                                 /* ダウンロード要求                   */
        /// <summary>
        /// Flash-program states run from the download request 0x100001 to the other-error code
        /// 1048608 = 0x100020.
        /// </summary>
        public const uint STATUS_FLSHPROG_WRITING = 1048578;                              /* ダウンロード中                     */
        public const uint STATUS_FLSHPROG_FINISHED = 1048580;                             /* ダウンロード正常終了               */
        public const uint STATUS_FLSHPROG_DATA_ERR1 = 1048584;                            /* ダウンロードデータ形式エラー       */
        public const uint STATUS_FLSHPROG_DEVICE_ERR1 = 1048592;                          /* ダウンロード先デバイスエラー       */
        public const uint STATUS_FLSHPROG_OTHERS_ERR1 = 1048608;                          /* ダウンロードその他のエラー         */

        public const short CUTTER_MODE_STANDARD = 0;   /* 標準               */
        public const short CUTTER_MODE_NONSCRAP = 1;   /* ノンカット         */
        public const short CUTTER_MODE_2INCHCUT = 120;
        public const short CUTTER_MODE_PANORAMA = 1000; /* スクラップカット   */

        public static string PRNTER_NAME_CX02 = "CX-02";
        public static string PRNTER_NAME_CX02W = "CX-02W";

        /// <summary>
        /// GetMediaClassStr returns these for the prefixes 0001, 0002 and 0003 of the reported
        /// media name.
        /// </summary>
        public static string MEDIA_CLASS_NAME_RX = "Digital";
        public static string MEDIA_CLASS_NAME_HQL = "Premium";
        public static string MEDIA_CLASS_NAME_HDM = "Pure Premium";

        public const short RETENTION_MODE_OFF = 0;     /* 標準               */
        public const short RETENTION_MODE_ON = 1;

        /// <summary>
        /// These int codes are a separate scheme from the uint statuses above: STATUS_OTHER_STATE
        /// has the same value 0x00010000 as GROUP_USUALLY, and STATUS_COMM_ERROR is negative.
        /// </summary>
        public const int STATUS_PRINTABLE = 0;                //印刷可能な状態
        public const int STATUS_HIGHTEMP_HEAD = 1;            //上記状態の中で「ヘッドが冷却中の状態」
        public const int STATUS_HIGHTEMP_BOTH = 17;           //上記状態の中で「ヘッド、メディアが冷却中の状態」
        public const int STATUS_OTHER_STATE = 0x00010000;     //上記を除く通常の状態
        public const int STATUS_COMM_ERROR = -1;              //PCプリンター間の通信エラー(ComTM_Open~ComTM_Closeの間にエラーが発生)
        
        /// <summary>
        /// Overcoat finishes are plain values with gaps (0 to 3, 21, 22, 101, 121, 122), not bit
        /// flags.
        /// </summary>
        public const int OVERCOAT_FINISH_GLOSSY = 0;          //グロッシー
        public const int OVERCOAT_FINISH_MATTE1 = 1;          //マット1
        public const int OVERCOAT_FINISH_MATTE2 = 2;          //マット2
        public const int OVERCOAT_FINISH_MATTE3 = 3;          //マット3
        public const int OVERCOAT_FINISH_FINEMATTE = 21;      // ﾌｧｲﾝﾏｯﾄ
        public const int OVERCOAT_FINISH_LUSTER = 22;         // ﾙｽﾀｰ調
        public const int OVERCOAT_FINISH_PMATTE11 = 101;      //プレミアムマットF単体
        public const int OVERCOAT_FINISH_PMATTE12 = 121;      //プレミアムマットS単体
        public const int OVERCOAT_FINISH_PMATTE13 = 122;      //プレミアムマットM単体

        /// <summary>
        /// Two lists share this range. CWD_300DPI to CWD_620DPI number resolutions 0 to 3, and
        /// CWD_RX1 to CWD_HDM number media classes 1 to 3, so CWD_600DPI and CWD_RX1 are both 1 and
        /// only the context tells them apart.
        /// </summary>
        public const uint CWD_300DPI = 0;
        public const uint CWD_600DPI = 1;
        public const uint CWD_610DPI = 2;
        public const uint CWD_620DPI = 3;
        public const uint CWD_RX1 = 1;
        public const uint CWD_HQL = 2;
        public const uint CWD_HDM = 3;

        /// <summary>
        /// The CVG_ group IDs repeat the GROUP_ values exactly, so codes compared against either
        /// set give the same result; GetStateStr uses the GROUP_ names.
        /// </summary>
        public const uint CVG_USUALLY = 65536;    /* 通常動作系 GROUPID        */
        public const uint CVG_SETTING = 131072;   /* セッティングエラー系GROUPID   */
        public const uint CVG_HARDWARE = 262144;   /* ハードウェアエラー系GROUPID   */
        public const uint CVG_SYSTEM = 524288;   /* システムエラー系GROUPID       */
        public const uint CVG_FLSHPROG = 1048576;  /* フラッシュプログラム系GROUPID */

        //エラーか、ノーマルステイタスかは、上位ビットだけで判断可能　0x8000なら、Error
        public const uint CVSTATUS_ERROR = 2147483648;  /*  エラーフラグ         */

        //------------------
        //通常動作系の状態種似て設のためエラー以外はこの系統の戻り値のはず
        public const uint CVS_USUALLY_IDLE = 65537;           /* Idle               */
        /// <summary>
        /// Each CVS_ code equals its STATUS_ counterpart, for example both idle codes are 65537;
        /// only the scrap box name is shorter here.
        /// </summary>
        public const uint CVS_USUALLY_PRINTING = 65538;        /* Printing       */
        public const uint CVS_USUALLY_STANDSTILL = 65540;    /* 動作中断           */
        public const uint CVS_USUALLY_PAPER_END = 65544;        /* Paper End          */
        public const uint CVS_USUALLY_RIBBON_END = 65552;        /* Ribbon End         */
        public const uint CVS_USUALLY_COOLING = 65568;        /* Cooling Down       */
        public const uint CVS_USUALLY_MOTCOOLING = 65600;    /* モータ冷却中       */
        public const uint CVS_USUALLY_STANDBY_MODE = 98304;   /* スタンバイモード   */

        //セッティングエラー　＞＞これ以下はエラー状態。プリンタのリセット要・エラー解除後にリカバリーとエラー表示かプリンタの再起動を要する。

        public const uint CVS_SETTING_COVER_OPEN = 131073;    /* Cover Open         */
        public const uint CVS_SETTING_PAPER_JAM = 131074;    /* Paper Jam          */
        public const uint CVS_SETTING_RIBBON_ERR = 131076;    /* Ribbon Error       */
        public const uint CVS_SETTING_PAPER_ERR = 131080;     /* 用紙定義エラ‐     */
        public const uint CVS_SETTING_DATA_ERR = 131088;    /* データエラー       */
        public const uint CVS_SETTING_SCRAP_ERR = 131104;    /* Scrap Box Error    */

        //ハードウェアエラー
        public const uint CVS_HARDWARE_ERR01 = 262145;   /* ヘッド電圧エラー                   */
        public const uint CVS_HARDWARE_ERR02 = 262146;   /* ヘッド位置決めエラー               */
        public const uint CVS_HARDWARE_ERR03 = 262148;   /* 送風機停止エラー                   */
        public const uint CVS_HARDWARE_ERR04 = 262152;   /* カッタエラー                       */
        public const uint CVS_HARDWARE_ERR05 = 262160;   /* ラミローラ系エラー                 */
        public const uint CVS_HARDWARE_ERR06 = 262176;  /* ヘッド温度異常になりました         */
        public const uint CVS_HARDWARE_ERR07 = 262208;  /* メディア温度異常になりました       */
        public const uint CVS_HARDWARE_ERR08 = 262272;   /* リボンテンション系エラー           */
        public const uint CVS_HARDWARE_ERR09 = 262400;     /* RFID モジュール エラー             */
        public const uint CVS_HARDWARE_ERR10 = 262656;     /* モータ温度異常になりました         */

        //その他システムエラー
        public const uint CVS_SYSTEM_ERR01 = 524289;  /* システムエラー                     */

        //Flash ROMダウンロード要求状態　＞＞解除方法は不明！＞＞ダウンロードを継続するしかない
        public const uint CVS_FLSHPROG_IDLE = 1048577;  /* ダウンロード要求                   */
        public const uint CVS_FLSHPROG_WRITING = 1048578;  /* ダウンロード中                     */
        public const uint CVS_FLSHPROG_FINISHED = 1048580;  /* ダウンロード正常終了               */
        public const uint CVS_FLSHPROG_DATA_ERR1 = 1048584; /* ダウンロードデータ形式エラー       */
        public const uint CVS_FLSHPROG_DEVICE_ERR1 = 1048592; /* ダウンロード先デバイスエラー       */
        public const uint CVS_FLSHPROG_OTHERS_ERR1 = 1048608; /* ダウンロードその他のエラー         */

        //--------------------------------------------------------
        //プリンタのステータス文字列を返す
        public static string GetStateStr(int UsbPort)
        {
            // UsbPort goes straight to GetStatus, and its int result is reinterpreted as uint. In
            // the default unchecked context, -1 (STATUS_COMM_ERROR) becomes 0xFFFFFFFF, which has
            // the error bit set and so reads as ERROR.
            return GetStateStr((uint)Cx2APIWrapper.PrgEnv.GetStatus(UsbPort));
        }

        //ステータスコードの文字列を返す
        public static string GetStateStr(uint st)
        {
            // Stays empty when no branch or case matches, for example for 0, which has no group
            // bit at all.
            string strRet = "";

            // The error flag (the upper bit) is tested first; then the groups in the order usual,
            // setting, hardware, system, flash. The first group whose bit is set decides the branch.
            if ((st & STATUS_ERROR) != 0)
            {   // The status is error.
                // The error bit outranks the group, so 0x80020001 gives ERROR, not Cover Open.
                strRet = "ERROR";
            }
            else if ((st & GROUP_USUALLY) != 0)
            {   // The status belongs to GROUP_USUALLY.
                // The switch matches the full 32-bit value, so a code with two flags set finds no
                // case and leaves the empty string.
                switch (st)
                {
                    case STATUS_USUALLY_IDLE: strRet = "Idle"; break;
                    case STATUS_USUALLY_PRINTING: strRet = "Printing"; break;
                    case STATUS_USUALLY_STANDSTILL: strRet = "STANDSTILL"; break;
                    case STATUS_USUALLY_PAPER_END: strRet = "Paper End"; break;
                    case STATUS_USUALLY_RIBBON_END: strRet = "Ribbon End"; break;
                    case STATUS_USUALLY_COOLING: strRet = "Head Cooling Down"; break;
                    case STATUS_USUALLY_MOTCOOLING: strRet = "Motor Cooling Down"; break;
                    // Standby 0x18000 matches as one whole value, even though its 0x8000 bit lies
                    // outside the low state bits the other cases use.
                    case STATUS_USUALLY_STANDBY_MODE: strRet = "Standby Mode"; break;
                    default: break;
                }
            }
            else if ((st & GROUP_SETTING) != 0)
            {   // The status belongs to GROUP_SETTING.
                // Example: 131076 = 0x20004 fails the error test and the usual test (0x20004 &
                // 0x10000 is 0), passes this group test and matches STATUS_SETTING_RIBBON_ERR,
                // giving Ribbon Error.
                switch (st)
                {
                    case STATUS_SETTING_COVER_OPEN: strRet = "Cover Open"; break;
                    case STATUS_SETTING_PAPER_JAM: strRet = "Paper Jam"; break;
                    case STATUS_SETTING_RIBBON_ERR: strRet = "Ribbon Error"; break;
                    case STATUS_SETTING_PAPER_ERR: strRet = "Paper definition Error"; break;
                    case STATUS_SETTING_DATA_ERR: strRet = "Data Error"; break;
                    case STATUS_SETTING_SCRAPBOX_ERR: strRet = "Scrap Box Error"; break;
                    default: break;
                }

            }
            else if ((st & GROUP_HARDWARE) != 0)
            {   // The status belongs to GROUP_HARDWARE.
                // A code with both a setting and a hardware bit, such as 0x60001, stops in the
                // setting branch above, matches no case there and returns an empty string.
                switch (st)
                {
                    case STATUS_HARDWARE_ERR01: strRet = "Head Voltage Error"; break;
                    case STATUS_HARDWARE_ERR02: strRet = "Head Position Error"; break;
                    case STATUS_HARDWARE_ERR03: strRet = "Fan Stop Error"; break;
                    case STATUS_HARDWARE_ERR04: strRet = "Cutter Error"; break;
                    case STATUS_HARDWARE_ERR05: strRet = "Pinch Roller Error"; break;
                    case STATUS_HARDWARE_ERR06: strRet = "Illegal Head Temperature"; break;
                    case STATUS_HARDWARE_ERR07: strRet = "Illegal Media Temperature"; break;
                    case STATUS_HARDWARE_ERR08: strRet = "Ribbon Tension Error"; break;
                    case STATUS_HARDWARE_ERR09: strRet = "RFID Module Error"; break;
                    case STATUS_HARDWARE_ERR10: strRet = "Illegal Motor Temperature"; break;
                    default: break;
                }

            }
            else if ((st & GROUP_SYSTEM) != 0)
            {   // The status belongs to GROUP_SYSTEM.
                // Codes that reach here are not told apart: STATUS_SYSTEM_ERR01 and any other code
                // whose only group bit is 0x80000 give the same text.
                strRet = "SYSTEM ERROR";
            }
            else if ((st & GROUP_FLSHPROG) != 0)
            {   // The status belongs to GROUP_FLSHPROG.
                // Every flash-program state, from the download request to the data or device
                // errors, gives this one text.
                strRet = "FLSHPROG MODE";
            }

            return strRet;
        }

        //--------------------------------------------------------
        //プリンタが搭載しているリボンのタイプ（RX、HQL、HDM）を文字で返す
        public static string GetMediaClassStr(int UsbPort)
        {
            string strRet = null;   //返却用 Media class: RX, HQL, HDM に応じて返す。
            string pszMedName = null;          //メディア名
            int nRt = 0;                        //戻り値 2016/4/12 Rev2017
            // pszMedName comes back through out. Only a positive return counts as a recognised
            // RFID tag; 0 and negative values fall to the else branch and give Unknown.
            nRt = Cx2APIWrapper.PrgEnv.GetRfidMediaClass(UsbPort, out pszMedName);

            //RFID認識時のみ判定
            if (nRt > 0)
            {
                // Needs a name of at least four characters: Substring(0, 4) throws
                // ArgumentOutOfRangeException on a shorter name and NullReferenceException on
                // null. Only these four characters decide the class, so 0002 followed by any
                // suffix gives Premium.
                pszMedName = pszMedName.Substring(0, 4);  //取得したメディア名の先頭4文字を取り出す　2016/4/12 Rev2017
                switch (pszMedName)
                {
                    case "0001":
                        strRet = MEDIA_CLASS_NAME_RX;
                        break;
                    case "0002":
                        strRet = MEDIA_CLASS_NAME_HQL;
                        break;
                    case "0003":
                        strRet = MEDIA_CLASS_NAME_HDM;
                        break;
                    // Any other prefix, for example 0004, gives Unknown, the same text as an
                    // unread tag.
                    default:
                        strRet = "Unknown";
                        break;
                }
            }
            else
            {
                strRet = "Unknown";
            }
            return strRet;   //結果返却
        }
    }

} // end of namespace
