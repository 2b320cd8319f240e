using System;
using System.IO;

/// <summary>
/// Writes the printers that stubs/printersim.c simulates (one line a printer, see that file) and
/// points PRINTER_SIM at them.
/// </summary>
static class PrinterSimulation
{
    public static string Use(params string[] printers)
    {
        string path = Path.Combine(Path.GetTempPath(), "printersim-" + Guid.NewGuid().ToString("N"));
        File.WriteAllLines(path, printers);
        Environment.SetEnvironmentVariable("PRINTER_SIM", path);
        return path;
    }
}
