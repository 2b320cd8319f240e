/*
 * Tests port lookup, the four family paper tables and Paper's index lookups against printers
 * described through PrinterSimulation. Each Use call replaces the simulated printers, and each
 * read runs again afterwards, so the tests also show how a table or index behaves after a later
 * read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using WPFModernVerticalMenu;
using Xunit;

public class PortAndPaperTests
{
    /// <summary>
    /// Five papers as name:number pairs.
    /// </summary>
    const string Papers = "paper=(6x4):1|paper=(6x8):2|paper=(8x10):3|paper=A4 Format:9|paper=(6x4) x 2:12";

    [Fact]
    public void GetPortName_GivesThePortOfABidirectionalPrinterOnly()
    {
        // In the Windows printer attribute flags 0x800 is ENABLE_BIDI and 0x400 WORK_OFFLINE, so
        // the second printer has both set, and GetPortName gives it an empty string.
        PrinterSimulation.Use("name=CX-02|port=USB001|attributes=0x800", "name=CX-02 Offline|port=USB002|attributes=0xC00");

        Assert.Equal("USB001", GetPrinterPort.GetPortName("CX-02"));
        Assert.Equal("", GetPrinterPort.GetPortName("CX-02 Offline"));
        // A printer name the spooler does not know throws rather than giving an empty string.
        Assert.Throws<Win32Exception>(() => GetPrinterPort.GetPortName("Unknown"));
    }

    [Fact]
    public void FamilyPaperTables_HoldTheDriversNamesAndNumbers()
    {
        PrinterSimulation.Use("name=Printer|port=USB001|attributes=0x800|" + Papers);
        // Each entry reloads its family's table from the current simulation when called, so
        // calling the same entries again after a later Use reads the new papers.
        var tables = new Func<(string Name, int Number)[]>[]
        {
            () => PaperCX02.GetPaperSizeInfo("Printer") ? Array.ConvertAll(PaperCX02.PaperSize, p => (p.Name, p.Number)) : null,
            () => PaperCZ.GetPaperSizeInfo("Printer") ? Array.ConvertAll(PaperCZ.PaperSize, p => (p.Name, p.Number)) : null,
            () => PaperCX02W.GetPaperSizeInfo("Printer") ? Array.ConvertAll(PaperCX02W.PaperSize, p => (p.Name, p.Number)) : null,
            () => PaperCY02.GetPaperSizeInfo("Printer") ? Array.ConvertAll(PaperCY02.PaperSize, p => (p.Name, p.Number)) : null,
        };

        foreach (var table in tables)
            Assert.Equal(new[] { ("(6x4)", 1), ("(6x8)", 2), ("(8x10)", 3), ("A4 Format", 9), ("(6x4) x 2", 12) }, table().Take(5));
        // In the CY02 table only "(6x4) x 2" has a multi-cut of 2.
        Assert.Equal(new[] { 1, 1, 1, 1, 2 }, PaperCY02.PaperSize.Take(5).Select(p => p.MultiCut));

        PrinterSimulation.Use("name=CY|port=USB001|attributes=0x800|paper=(5x7):4|paper=(5x7) x 2:5");
        PaperCY02.GetPaperSizeInfo("CY");
        // After reloading from a two-paper list, slot 2 is empty again rather than keeping
        // "(8x10)" from the earlier read.
        Assert.Null(PaperCY02.PaperSize[2].Name);

        // A driver with more papers than the 64 slots fills the slots and is still read.
        PrinterSimulation.Use("name=Printer|port=USB001|attributes=0x800|" + string.Join("|", Enumerable.Range(1, 65).Select(n => $"paper=P{n}:{n}")));
        // With 65 papers, slot 63 holds the 64th and the 65th is dropped without failing.
        foreach (var table in tables)
            Assert.Equal(("P64", 64), table()[63]);
    }

    [Fact]
    public void FamilyPaperTables_ReportAFailedListAsFalse()
    {
        // listfails=1 makes the simulated paper list fail; "None" has no papers and is checked
        // with CY02 only.
        PrinterSimulation.Use("name=Printer|port=USB001|attributes=0x800|listfails=1|" + Papers, "name=None|port=USB002|attributes=0x800");

        Assert.False(PaperCX02.GetPaperSizeInfo("Printer"));
        Assert.False(PaperCZ.GetPaperSizeInfo("Printer"));
        Assert.False(PaperCX02W.GetPaperSizeInfo("Printer"));
        Assert.False(PaperCY02.GetPaperSizeInfo("None"));
    }

    [Fact]
    public void Paper_FindsTheIndexOfEachKnownSizeAndStartsEmptyWhenTheDriverFails()
    {
        PrinterSimulation.Use("name=Printer|port=USB001|attributes=0x800|" + Papers, "name=Failing|port=USB002|attributes=0x800|listfails=1|paper=(5x7):4");
        PrinterGlobal.sPrinterName = "Printer";
        Paper.GetPaperSizeInfo();

        // Each index is the slot of its size in the driver's list, and sizes absent from the list
        // stay -1.
        Assert.Equal((0, 1, 2, 3, -1, -1), (Paper.PAPER_PC, Paper.PAPER_A5, Paper.PAPER_8x10, Paper.PAPER_A4, Paper.PAPER_L, Paper.PAPER_2L));
        // Slot 4 is "(6x4) x 2", read with a multi-cut of 2.
        Assert.Equal(2, Paper.PaperSize[4].MultiCut);

        PrinterGlobal.sPrinterName = "Failing";
        Paper.GetPaperSizeInfo();

        // A failed read leaves the table empty and resets the indexes that the previous read had
        // set.
        Assert.Equal((null, 0), (Paper.PaperSize[0].Name, Paper.PaperSize[0].Number));
        Assert.Equal((-1, -1), (Paper.PAPER_PC, Paper.PAPER_2L));
    }
}
