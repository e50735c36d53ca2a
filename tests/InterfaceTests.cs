/*
 * Opens NVInterface's pages through the built web host, with its database under a temporary folder.
 */
using System.IO;
using System.Net.Http;
using Microsoft.Data.Sqlite;
using Xunit;

/// <summary>
/// Each test starts its own host on a fresh temporary folder and kills it in finally, so no host
/// outlives a failed assertion.
/// </summary>
public class InterfaceTests
{
    /// <summary>
    /// Result blocks on the request, and a failing status code makes GetStringAsync throw, which
    /// fails the test.
    /// </summary>
    static string Get(string url) => new HttpClient().GetStringAsync(url).Result;

    static void Insert(string folder, string sql)
    {
        // With XDG_CONFIG_HOME set to the folder, ApplicationData resolves to it on Linux, so this
        // is the database the host created. Pooling=False releases the file on dispose instead of
        // keeping it in a pool.
        using var connection = new SqliteConnection($"Data Source={Path.Combine(folder, "NextDefender", "Local", "LocalDB.db")};Pooling=False");
        connection.Open();
        var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    [Fact]
    public void QuarantineListsItsRowsAndReportsListThemNewestFirst()
    {
        var folder = Programs.NewFolder();
        var (host, url) = Programs.StartInterface(folder);
        try
        {
            // This is fetched before any insert, so the empty table must still render.
            Assert.Contains("<table>", Get(url + "/Quarantine"));
            // The id is left to the database, and as the first row of a fresh table it is expected
            // to be 1.
            Insert(folder, "INSERT INTO quarantine (original_path, quarantine_path, date_detected) VALUES ('/home/a.exe', '/q/1', '2026-12-01 10:00')");
            // The older row goes in first, so a newest-first page shows that the rows were sorted.
            Insert(folder, "INSERT INTO reports VALUES ('2026-12-01', 'Scan', 'older', 'Clean', NULL), ('2026-12-02', 'Threat', 'newer', 'Quarantined', '/q/1')");

            var quarantine = Get(url + "/Quarantine");
            Assert.Contains("<td>1</td><td>/home/a.exe</td><td>/q/1</td>", quarantine);
            var reports = Get(url + "/Reports");
            Assert.True(reports.IndexOf("newer") < reports.IndexOf("older"));
        }
        finally
        {
            host.Kill(true);
        }
    }

    [Fact]
    public void ScanShowsThePortFromConfigJsonAndElse5000()
    {
        var folder = Programs.NewFolder();
        var (host, url) = Programs.StartInterface(folder);
        try
        {
            Assert.Contains("Engine port: 5000", Get(url + "/Scan"));
            // On Linux the backslashes are ordinary file-name characters. This creates one file
            // with that whole name inside the folder, which is the host's working directory.
            File.WriteAllText(Path.Combine(folder, @"C:\Program Files\NextDefender\Local\config.json"), "{ \"EnginePort\": 5123 }");
            Assert.Contains("Engine port: 5123", Get(url + "/Scan"));
            Assert.Contains("Licence type:", Get(url + "/Settings"));
            Assert.Contains("Licence type:", Get(url + "/Update"));
        }
        finally
        {
            host.Kill(true);
        }
    }
}
