// Stand-in for the outside library NTools.Extentions.Printer, which no registry serves: a small
// working replacement that hands the bytes raw to the named CUPS queue through `lp -o raw`.
using System.Diagnostics;

namespace NTools.Extentions.Printer
{
    public static class RawPrinterHelper
    {
        /// <summary>
        /// Sends the bytes unchanged to the printer queue; true when the queue took them.
        /// </summary>
        public static bool SendBytesToPrinter(string printerName, byte[] bytes)
        {
            var info = new ProcessStartInfo("lp", $"-d \"{printerName}\" -o raw")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var lp = Process.Start(info))
            {
                lp.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                lp.StandardInput.Close();
                lp.StandardOutput.ReadToEnd();
                lp.WaitForExit();
                return lp.ExitCode == 0;
            }
        }
    }
}
