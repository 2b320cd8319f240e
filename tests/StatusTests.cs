/*
 * Checks that every status family turns the same simulated status words into the same state
 * strings, by passing what its PortInitialize returns for a port to its GetStateStr.
 */
using System;
using WPFModernVerticalMenu;
using Xunit;

public class StatusTests
{
    [Fact]
    public void GetStateStr_ReadsEachGroupAndTheErrorFlagForEveryFamily()
    {
        // Printer Pn sits on port USB00n, so port i gives expected[i]; P5's word has the top bit
        // set and reads as "ERROR".
        PrinterSimulation.Use(
            "name=P0|port=USB000|status=0x00010001",
            "name=P1|port=USB001|status=0x00020002",
            "name=P2|port=USB002|status=0x00040008",
            "name=P3|port=USB003|status=0x00080001",
            "name=P4|port=USB004|status=0x00100002",
            "name=P5|port=USB005|status=0x80020001");
        string[] expected = { "Idle", "Paper Jam", "Cutter Error", "SYSTEM ERROR", "FLSHPROG MODE", "ERROR" };
        var families = new (Func<string, int> portInitialize, Func<int, string> getStateStr)[]
        {
            (CyStat.PortInitialize, Module1.GetStateStr),
            (CsjCx2Status.PortInitialize, Module2.GetStateStr),
            (CZ01Stat.PortInitialize, Module3.GetStateStr),
            (CX2WStat.PortInitialize, Module4.GetStateStr),
        };

        foreach (var family in families)
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], family.getStateStr(family.portInitialize("USB00" + i)));
    }
}
