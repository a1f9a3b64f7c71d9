using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

/// <summary>
/// The program started as its users start it: mono GardaNex.exe in a folder of its own.
/// </summary>
public class StartTests
{
    static Process Start(string folder)
    {
        var exe = typeof(TorvevioPrintManager.Form1).Assembly.Location;
        return Process.Start(new ProcessStartInfo("mono", $"\"{exe}\"") { WorkingDirectory = folder, UseShellExecute = false });
    }

    static string Folder()
    {
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        return folder;
    }

    static string Xdotool(string arguments)
    {
        var info = new ProcessStartInfo("timeout", "30 xdotool " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
        using (var xdotool = Process.Start(info))
            return xdotool.StandardOutput.ReadToEnd().Trim();
    }

    static void WaitForListener()
    {
        for (var i = 0; i < 150; i++)
        {
            try { Printer.Post("{'message':[]}"); return; }
            catch (Exception) { Thread.Sleep(200); }
        }
    }

    [Fact]
    public void Start_OpensTheMainWindow_AndASecondStartShowsTheMessageAndExits()
    {
        var first = Start(Folder());
        Process second = null;
        try
        {
            Assert.NotEmpty(Xdotool("search --sync --name \"^GardaNex\""));
            second = Start(Folder());
            var ok = Xdotool("search --sync --onlyvisible --name \"^OK$\"");
            Assert.False(second.HasExited);
            for (var i = 0; i < 10 && !second.HasExited; i++)
                Xdotool($"key --window {ok} Return sleep 1");
            Assert.True(second.HasExited);
            Assert.Equal(0, second.ExitCode);
            Assert.False(first.HasExited);
        }
        finally
        {
            foreach (var program in new[] { first, second }.Where(p => p != null && !p.HasExited))
                program.Kill();
        }
    }

    [Fact]
    public void Start_LoadsTheSavedLogo_AndAnEmptyFileGivesNone()
    {
        var withLogo = Folder();
        var empty = Folder();
        var png = Convert.ToBase64String(File.ReadAllBytes(Printer.BlackImage(40, 40)));
        File.WriteAllText(Path.Combine(withLogo, "settings.json"), "{'Logo':{'Image':'" + png + "','Alignment':0,'Width':40,'Height':40}}");
        File.WriteAllText(Path.Combine(empty, "settings.json"), "");

        foreach (var (folder, hasLogo) in new[] { (withLogo, true), (empty, false) })
        {
            using (var program = Start(folder))
            {
                try
                {
                    WaitForListener();
                    var page = Printer.Page(Printer.Jobs(1, () => Printer.Post("{'message':[" + PrintJobsTests.Invoice + "]}"))[0]);
                    // A left logo is drawn from x 10, y 10.
                    Assert.Equal(hasLogo, page.IsDark(30, 30));
                }
                finally { program.Kill(); program.WaitForExit(); }
            }
        }
    }
}
