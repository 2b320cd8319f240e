namespace WPFModernVerticalMenu
{
    public static class PaperCY02
    {
        public const int MediaNumMax = 64;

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
            // The driver lists are read as PaperCX02 reads them; each slot is then copied here
            // with its cut count. A name containing " x 2" is printed as two cuts, as in Paper.
            bool rc = PaperCX02.GetPaperSizeInfo(sPrinterName);

            for (int i = 0; i <= MediaNumMax - 1; i++)
            {
                PaperSize[i].Name = PaperCX02.PaperSize[i].Name;
                PaperSize[i].Number = PaperCX02.PaperSize[i].Number;
                PaperSize[i].MultiCut = (PaperSize[i].Name ?? "").IndexOf(" x 2") >= 0 ? 2 : 1;
            }
            return rc;
        }

        /// <summary>
        /// One driver paper entry: its display name, its driver paper code and how many cuts a
        /// sheet of it makes.
        /// </summary>
        public struct StructPaperSize
        {
            public string Name;
            public int Number;
            public int MultiCut;
        }

        public static StructPaperSize[] PaperSize = new StructPaperSize[MediaNumMax];
    }
}
