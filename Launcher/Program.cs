/*
 * Makes sure the suite has a configuration, then starts or stops its three programs according to
 * the first command-line argument. If no config file exists, the setup tool runs elevated and Main
 * blocks until it exits, so the programs start only afterwards. One table of names and executable
 * paths drives both StartProcess, which looks up a path by name, and KillProcess, which matches
 * running processes by those names.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

class Launcher
{
    static void Main(string[] args)
    {
        string installDir = @"C:\Program Files\NextDefender";
        string configPath = @"C:\Program Files\NextDefender\Local\config.json";
        // If config.json doesn't exist, run NVConfig.exe and wait for it to exit
        if (!File.Exists(configPath))
        {
            // The "runas" verb needs shell execution and asks Windows for elevation.
            var configStartInfo = new ProcessStartInfo
            {
                FileName = @"C:\Program Files\NextDefender\NVConfig\NVConfig.exe",
                UseShellExecute = true,
                Verb = "runas"
            };
            // Process.Start may return null, so the wait is skipped rather than throwing.
            Process.Start(configStartInfo)?.WaitForExit();
        }

        // Now proceed with normal launcher logic
        var processes = new (string Name, string Path)[]
        {
            ("NVEngine", Path.Combine(installDir, @"NVEngine\NVEngine.exe")),
            ("NVInterface", Path.Combine(installDir, @"NVInterface\NVInterface.exe")),
            ("NextDefender", Path.Combine(installDir, @"NVControl\NextDefender.exe"))
        };

        try
        {
            if (args.Length == 0)
            {
                foreach (var proc in processes)
                {
                    StartProcess(proc.Name, processes);
                }
            }
            else
            {
                // Matching is case-insensitive, and any other argument does nothing.
                switch (args[0].ToLower())
                {
                    case "start":
                        // Leaves out the control-panel program, which "startui" starts on its own.
                        foreach (var proc in processes.Where(p => p.Name != "NextDefender"))
                        {
                            StartProcess(proc.Name, processes);
                        }
                        Console.WriteLine("Started all apps except NVControl.exe.");
                        break;
                    case "startui":
                        StartProcess("NextDefender", processes);
                        break;
                    case "stop":
                        foreach (var proc in processes)
                        {
                            KillProcess(proc.Name);
                        }
                        Console.WriteLine("All processes killed.");
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("Launcher error: " + ex.Message);
        }
    }

    private static void StartProcess(string name, (string Name, string Path)[] processes)
    {
        // An unknown name yields the default tuple, whose null path fails File.Exists and is
        // reported as not found.
        var proc = processes.FirstOrDefault(p => p.Name == name);
        if (!File.Exists(proc.Path))
        {
            Console.WriteLine(proc.Path + " not found!");
            return;
        }
        var process = new Process();
        process.StartInfo.FileName = proc.Path;
        process.StartInfo.WorkingDirectory = Path.GetDirectoryName(proc.Path);
        if (name == "NVConfig")
        {
            process.Start();
            process.WaitForExit(); // Launcher waits for NVConfig to exit
            return;
        }
        process.StartInfo.UseShellExecute = false;
        process.Start();
    }

    private static void KillProcess(string processName)
    {
        // GetProcessesByName matches names without ".exe", which is the form the table's names
        // already have.
        foreach (var process in Process.GetProcessesByName(processName))
        {
            // Any error for one process is ignored so the remaining processes are still handled.
            try
            {
                if (!process.HasExited)
                {
                    // Windowed processes first get a close request and up to two seconds to exit
                    // on their own.
                    if (process.MainWindowHandle != IntPtr.Zero)
                    {
                        process.CloseMainWindow();
                        process.WaitForExit(2000);
                    }
                }
                if (!process.HasExited)
                {
                    // Anything still running is killed together with its child processes.
                    process.Kill(true);
                    process.WaitForExit();
                }
            }
            catch { }
        }
    }
}
