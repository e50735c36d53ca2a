/*
 * Runs the suite's built programs as processes, the way a user starts them. Tests run one at a
 * time, since the launcher's "stop" ends every process of the suite's names.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Programs
{
    public static readonly string Root = FindRoot(AppContext.BaseDirectory);

    // Every project builds into the same bin/<configuration>/<framework> folder as the tests.
    static readonly string Bin = Path.GetRelativePath(Path.Combine(Root, "tests"), AppContext.BaseDirectory);

    public static string Built(string name) => Path.Combine(Root, name, Bin, name);

    public static string NewFolder() => Directory.CreateTempSubdirectory().FullName;

    static string FindRoot(string dir) =>
        File.Exists(Path.Combine(dir, "NextDefender.slnx")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));

    // Reads the output up to the first line that holds "until", or to its end when "until" is null.
    public static (Process, string) Run(string file, string args, string folder, string until = null, params string[] env)
    {
        var info = new ProcessStartInfo(file, args) { WorkingDirectory = folder, RedirectStandardOutput = true };
        for (int i = 0; i < env.Length; i += 2)
            info.Environment[env[i]] = env[i + 1];
        var process = Process.Start(info);
        var output = new StringBuilder();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null)
        {
            output.AppendLine(line);
            if (until != null && line.Contains(until))
                break;
        }
        return (process, output.ToString());
    }

    // Starts NVInterface in the folder on a free port, with its database under that folder, and
    // returns its address.
    public static (Process, string) StartInterface(string folder)
    {
        var (process, output) = Run(Built("NVInterface"), "", folder, "Now listening on:",
            "ASPNETCORE_URLS", "http://127.0.0.1:0", "XDG_CONFIG_HOME", folder);
        return (process, output.Substring(output.IndexOf("http://")).Trim());
    }
}
