/*
 * Tests PrinterControler's port opening and panorama settings against simulated printers, with the
 * CX2 wrapper's environment set before each controler is made. The file written by
 * PrinterSimulation.Use with ".sent" added holds what the simulated printer was sent.
 */
using System.IO;
using WPFModernVerticalMenu;
using Xunit;

public class PrinterControlerTests
{
    [Fact]
    public void OpenPort_OpensThePortLoadsThePapersAndChoosesTheDefaultPaper()
    {
        PrinterSimulation.Use(
            "name=CX-02|port=USB001|attributes=0x800|extra=64|paper=(6x4):1|paper=(8x12):7|paper=(8x10):3|paper=(6x8):2",
            "name=CX-02 B|port=USB002|attributes=0x800|paper=A4 Format:9|paper=(8x12):7|paper=(6x4):1|paper=(5x7):4");
        Cx2APIWrapper.PrgEnv = new ClassForCX02_x64();
        var controler = new PrinterControler();

        Assert.True(controler.OpenPort("CX-02", "USB001"));
        // The first port opened is number 0, the paper table keeps the driver's order, and with
        // both 2 and 7 listed the default paper is 2.
        Assert.Equal((0, "(8x12)", 2), (PrinterGlobal.sPortNo, Paper.PaperSize[1].Name, (int)controler.sPrnSet.PaperSize));
        Assert.True(controler.OpenPort("CX-02 B", "USB002"));
        // The second port opened is number 1, and with no paper 2 listed the default is 7.
        Assert.Equal((1, 7), (PrinterGlobal.sPortNo, (int)controler.sPrnSet.PaperSize));

        // A name paired with a port that is not its own fails.
        Assert.False(controler.OpenPort("CX-02", "USB009"));
        Assert.False(controler.OpenPort("CX-02 B", "USB001"));
    }

    [Fact]
    public void PanoramaSetting_SendsTheContinueFlagAndOverlap_AndPanoramaPrintFollowsThePrinter()
    {
        string sim = PrinterSimulation.Use("name=CX-02W|port=USB001|attributes=0x800|panorama=0", "name=CX-02W Hot|port=USB002|attributes=0x800|panorama=1");
        Cx2APIWrapper.PrgEnv = new ClassForCX02W_x64();
        var controler = new PrinterControler();
        controler.OpenPort("CX-02W", "USB001");

        Assert.True(controler.SetPanoramaSetting(false, 0.5f));
        Assert.True(controler.SetPanoramaSetting(true, 0.25f));
        // Each line is port, continuous flag, overlap: the flag is the inverse of the first
        // argument, so false gives 1, and the overlap is the fraction times 100, so 0.5 gives 50.
        Assert.Equal(new[] { "0 1 50", "0 0 25" }, File.ReadAllLines(sim + ".sent"));
        // CheckEnablePanorama is true for the printer simulated with panorama=0 and false after
        // switching to the one with panorama=1.
        Assert.True(controler.CheckEnablePanorama());
        controler.OpenPort("CX-02W Hot", "USB002");
        Assert.False(controler.CheckEnablePanorama());
    }
}
