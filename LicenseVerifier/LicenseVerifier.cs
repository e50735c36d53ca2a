/*
 * Fetches a license record for the e-mail given as the first argument and checks its RSA signature
 * against the public key in Public.xml beside the executable. It also rejects the record if it has
 * expired. Main runs the whole path in order: read the key, send an HTTP GET, read three JSON
 * string fields, rebuild the signed text, verify it, then print an indented JSON verdict.
 * Exceptions thrown inside the try are caught, their message is printed in the same JSON shape,
 * and the exit code is 2.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

class LicenseVerifier
{
    static async Task<int> Main(string[] args)
    {
        string email = args[0];

        try
        {
            string publicKeyPath = Path.Combine(
                AppContext.BaseDirectory,
                "Public.xml");

            if (!File.Exists(publicKeyPath))
                throw new FileNotFoundException("Public key not found", publicKeyPath);

            string publicKeyXml = File.ReadAllText(publicKeyPath);

            // LICENSE_SERVER_URL, when set, replaces the licence server's base address.
            string url =
                (Environment.GetEnvironmentVariable("LICENSE_SERVER_URL") ?? "https://license-server.example") +
                "/api/License/getLicense?email=" +
                Uri.EscapeDataString(email);

            HttpClient httpClient = new HttpClient();

            string json = await httpClient.GetStringAsync(url);
            JsonDocument doc = JsonDocument.Parse(json);
            JsonElement root = doc.RootElement;

            string license = root.GetProperty("license").GetString();
            string expiresString = root.GetProperty("expires").GetString();
            string signatureBase64 = root.GetProperty("signature").GetString();

            DateTime expires = DateTime.Parse(expiresString);
            byte[] signature = Convert.FromBase64String(signatureBase64);

            RSA rsa = RSA.Create();

            rsa.FromXmlString(publicKeyXml);

            // The signed text joins e-mail, license and expiry with no separator, in exactly this
            // order.
            string data = email + license + expires.ToString("o");

            byte[] dataBytes = Encoding.UTF8.GetBytes(data);

            // Hashes with SHA-256 and expects PKCS#1 v1.5 padding; a mismatch returns false.
            bool signatureValid = rsa.VerifyData(
                dataBytes,
                signature,
                HashAlgorithmName.SHA256,
                RSASignaturePadding.Pkcs1);

            // An expiry equal to the current instant already counts as expired.
            bool expired = expires.ToUniversalTime() <= DateTime.UtcNow;

            bool valid = signatureValid && !expired;

            // The message tells an expired but correctly signed license apart from a bad
            // signature.
            var result = new
            {
                success = valid,
                license = valid ? license : null,
                expires = valid ? expires.ToString("o") : null,
                message = valid
                    ? "License valid"
                    : signatureValid
                        ? "License expired"
                        : "License verification failed"
            };

            Console.WriteLine(
                JsonSerializer.Serialize(
                    result,
                    new JsonSerializerOptions
                    {
                        WriteIndented = true
                    }));

            return valid ? 0 : 1;
        }
        catch (Exception ex)
        {
            // Keeps the same four fields as the normal result so that callers parse a single
            // shape.
            var error = new
            {
                success = false,
                license = (string)null,
                expires = (string)null,
                message = ex.Message
            };

            Console.WriteLine(
                JsonSerializer.Serialize(
                    error,
                    new JsonSerializerOptions
                    {
                        WriteIndented = true
                    }));

            return 2;
        }
    }
}
