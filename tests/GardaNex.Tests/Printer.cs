using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

/// <summary>
/// Posts requests to the running listener and reads back what reaches the stand-in printer
/// (stubs/receipt-printer.sh keeps each job in its own file).
/// </summary>
static class Printer
{
    static readonly string Folder = Environment.GetEnvironmentVariable("PRINTER_JOBS") ?? "/tmp/gardanex-printer";

    public static void Post(string json)
    {
        using (var client = new WebClient())
            client.UploadString($"http://localhost:{TorvevioPrintManager.Form1.ListenerPort}/", json);
    }

    /// <summary>
    /// Runs send and returns the jobs that reach the printer after it, oldest first.
    /// </summary>
    public static byte[][] Jobs(int expected, Action send)
    {
        var before = Directory.GetFiles(Folder, "*.bin");
        send();
        var deadline = DateTime.Now.AddSeconds(expected == 0 ? 3 : 60);
        while (Directory.GetFiles(Folder, "*.bin").Length - before.Length < expected && DateTime.Now < deadline)
            Thread.Sleep(200);
        Thread.Sleep(1500);
        return Directory.GetFiles(Folder, "*.bin").Except(before).OrderBy(f => f).Select(File.ReadAllBytes).ToArray();
    }

    public static string Text(byte[] job) => Ghostscript(job, "txtwrite", "txt", File.ReadAllText);

    /// <summary>
    /// The page at 100 dpi, so a pixel is one unit of the page's drawing.
    /// </summary>
    public static Bitmap Page(byte[] job) => Ghostscript(job, "pnggray -r100", "png", f => new Bitmap(new MemoryStream(File.ReadAllBytes(f))));

    static T Ghostscript<T>(byte[] job, string device, string extension, Func<string, T> read)
    {
        var input = Path.GetTempFileName();
        var output = input + "." + extension;
        File.WriteAllBytes(input, job);
        using (var gs = Process.Start("gs", $"-q -dNOPAUSE -dBATCH -dFirstPage=1 -dLastPage=1 -sDEVICE={device} -sOutputFile={output} {input}"))
            gs.WaitForExit();
        return read(output);
    }

    /// <summary>
    /// A PNG file of one black rectangle, to serve as a logo.
    /// </summary>
    public static string BlackImage(int width, int height)
    {
        var file = Path.GetTempFileName() + ".png";
        using (var black = new Bitmap(width, height))
        {
            using (var g = Graphics.FromImage(black)) g.Clear(Color.Black);
            black.Save(file, System.Drawing.Imaging.ImageFormat.Png);
        }
        return file;
    }

    public static bool IsDark(this Bitmap page, int x, int y) => page.GetPixel(x, y).GetBrightness() < 0.5;
}
