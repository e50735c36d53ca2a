/*
 * Runs the built launcher in a temporary folder that holds the stand-in install from stubs/.
 */
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading;
using Xunit;

/// <summary>
/// Stop ends processes by name, so each test stops what it started before the next one runs.
/// </summary>
public class LauncherTests
{
    static readonly string Launcher = Programs.Built("Launcher");

    static string Install()
    {
        var folder = Programs.NewFolder();
        // With until left null, Run reads the script's output to its end before WaitForExit.
        Programs.Run("sh", $"\"{Path.Combine(Programs.Root, "stubs", "install.sh")}\" \"{folder}\"", folder).Item1.WaitForExit();
        return folder;
    }

    /// <summary>
    /// Port 0 lets the host take a free port. Reading stops at the first matching line, so the
    /// started programs keep running after this returns.
    /// </summary>
    static (Process, string) Launch(string folder, string args, string until) =>
        Programs.Run(Launcher, args, folder, until, "ASPNETCORE_URLS", "http://127.0.0.1:0", "XDG_CONFIG_HOME", folder);

    // A started program takes the name of the file it execs a moment after it starts.
    static bool Running(string name)
    {
        // This polls up to 50 times at 100 ms, about five seconds, while the new process still
        // carries the launcher's name.
        for (int i = 0; i < 50 && Process.GetProcessesByName(name).Length == 0; i++)
            Thread.Sleep(100);
        return Process.GetProcessesByName(name).Length > 0;
    }

    [Fact]
    public void StartStartsEngineAndInterfaceAndStopEndsThem()
    {
        var folder = Install();

        var (_, output) = Launch(folder, "start", "Now listening on:");

        Assert.Contains("Started all apps except NVControl.exe.", output);
        Assert.True(Running("NVEngine"));
        // No process named NextDefender should be running after start.
        Assert.Empty(Process.GetProcessesByName("NextDefender"));
        var url = output.Substring(output.IndexOf("http://")).Trim();
        Assert.Contains("Engine port: 5123", new HttpClient().GetStringAsync(url + "/Scan").Result);

        // Reading to the end of stop's output means the launcher has finished before the checks
        // below.
        Assert.Contains("All processes killed.", Launch(folder, "stop", null).Item2);
        Assert.Empty(Process.GetProcessesByName("NVEngine"));
        Assert.Empty(Process.GetProcessesByName("NVInterface"));
    }

    [Fact]
    public void StartuiStartsTheControlPanel()
    {
        var folder = Install();

        // Not read: the control panel keeps the launcher's output open, and startui prints nothing.
        Process.Start(new ProcessStartInfo(Launcher, "startui") { WorkingDirectory = folder }).WaitForExit();

        Assert.True(Running("NextDefender"));
        Launch(folder, "stop", null);
        Assert.Empty(Process.GetProcessesByName("NextDefender"));
    }

    [Fact]
    public void WithNoArgumentItStartsAllAndReportsAMissingProgram()
    {
        var folder = Install();
        // This is the same backslash file name that install.sh is expected to create in the
        // folder.
        File.Delete(Path.Combine(folder, @"C:\Program Files\NextDefender", @"NVControl\NextDefender.exe"));

        var (_, output) = Launch(folder, "", "not found!");

        // The launcher joins the install folder and the program path with '/'.
        Assert.Contains(@"C:\Program Files\NextDefender/NVControl\NextDefender.exe not found!", output);
        Assert.True(Running("NVEngine"));
        Assert.True(Running("NVInterface"));
        Launch(folder, "stop", null);
    }
}
