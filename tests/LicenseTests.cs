/*
 * Runs the built LicenseVerifier against a local server that answers its one request. No key or
 * record here passes the check: there is no private half of Public.xml.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Xunit;

public class LicenseTests
{
    static readonly string Verifier = Programs.Built("LicenseVerifier");

    static (JsonElement, int) Verify(string verifier, int status, string body)
    {
        // Binding port 0 lets the system pick a free port, which is read and then released for the
        // HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // Only one GetContextAsync is posted, so only the verifier's first request gets this
        // status and body.
        server.GetContextAsync().ContinueWith(request =>
        {
            var response = request.Result.Response;
            response.StatusCode = status;
            // An empty body writes zero bytes, and only the status code carries the answer.
            response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
            response.Close();
        });
        // The verifier runs in a new empty folder. LICENSE_SERVER_URL sends its request to the
        // listener above.
        var (process, output) = Programs.Run(verifier, "someone@example.com", Programs.NewFolder(), null,
            "LICENSE_SERVER_URL", $"http://127.0.0.1:{port}");
        process.WaitForExit();
        // The whole output must parse as one JSON document.
        return (JsonDocument.Parse(output).RootElement, process.ExitCode);
    }

    [Fact]
    public void RefusalFromTheServerGivesSuccessFalseAndExit2()
    {
        // 403 is the same refusal that stubs/LicenseServer.cs sends.
        var (result, exit) = Verify(Verifier, 403, "");

        Assert.False(result.GetProperty("success").GetBoolean());
        Assert.Contains("403", result.GetProperty("message").GetString());
        Assert.Equal(2, exit);
    }

    [Fact]
    public void RecordWithASignatureThatDoesNotMatchFailsVerificationWithExit1()
    {
        // Doubled braces are literal braces in the interpolated string. The signature is 256 bytes
        // in Base64 that do not match the record.
        var record = $"{{\"license\":\"PRO\",\"expires\":\"2099-01-01T00:00:00Z\",\"signature\":\"{Convert.ToBase64String(new byte[256])}\"}}";

        var (result, exit) = Verify(Verifier, 200, record);

        Assert.Equal("License verification failed", result.GetProperty("message").GetString());
        // The license property is present but null when verification fails.
        Assert.Equal(JsonValueKind.Null, result.GetProperty("license").ValueKind);
        Assert.Equal(1, exit);
    }

    [Fact]
    public void WithoutPublicXmlBesideTheProgramThePublicKeyIsNotFound()
    {
        var folder = Programs.NewFolder();
        // Only files whose names start with LicenseVerifier are copied, so Public.xml stays
        // behind.
        foreach (var file in Directory.GetFiles(Path.GetDirectoryName(Verifier), "LicenseVerifier*"))
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));

        var (result, exit) = Verify(Path.Combine(folder, "LicenseVerifier"), 200, "");

        Assert.Equal("Public key not found", result.GetProperty("message").GetString());
        Assert.Equal(2, exit);
    }
}
