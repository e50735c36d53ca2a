/*
 * Builds the quarantine page. It reads the engine port from the installed config.json and copies
 * the user's name and license claims into ViewBag. It then loads every row of the quarantine table
 * from the per-user SQLite database into QuarantineItem objects, which become the view's model.
 * Each request rereads the file and reopens the database, and nothing is cached.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using NVInterface.Models;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Security.Claims;
using System.Text.Json;

namespace NVInterface.Controllers
{
    public class QuarantineController : Controller
    {
        public IActionResult Index()
        {
            var quarantineItems = new List<QuarantineItem>();

            // Get logged-in user's info
            var userEmail = User.FindFirstValue(ClaimTypes.Name);
            // If either claim is absent, FindFirstValue returns null, and that null is what the
            // view receives.
            var licenseType = User.FindFirstValue("LicenseType");

            int enginePort = 5000; // Default fallback
            string configPath = @"C:\Program Files\NextDefender\Local\config.json";

            // If the file is missing, the port stays at 5000. If the file exists but is not valid
            // JSON, Parse throws. If EnginePort is not an integer, GetInt32 throws rather than
            // falling back.
            if (System.IO.File.Exists(configPath))
            {
                string json = System.IO.File.ReadAllText(configPath);
                var doc = JsonDocument.Parse(json);
                if (doc.RootElement.TryGetProperty("EnginePort", out var portElement))
                {
                    enginePort = portElement.GetInt32();
                }
            }

            // Pass them to the view via ViewBag
            ViewBag.EnginePort = enginePort;
            ViewBag.Name = userEmail;
            ViewBag.LicenseType = licenseType;

            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string dbPath = Path.Combine(appDataPath, "NextDefender", "Local", "LocalDB.db");
            string connectionString = $"Data Source={dbPath}";

            using var connection = new SqliteConnection(connectionString);
            connection.Open();

            var command = connection.CreateCommand();
            // There is no ORDER BY, so items appear in whatever order SQLite returns them.
            command.CommandText = @"
                    SELECT id, original_path, quarantine_path, date_detected
                    FROM quarantine
                ";

            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The path and date columns have no null checks, so a NULL in any of them
                    // throws. The date text is parsed with the current culture and throws if it
                    // cannot be read.
                    quarantineItems.Add(new QuarantineItem
                    {
                        Id = reader.GetInt32(0),
                        OriginalPath = reader.GetString(1),
                        QuarantinePath = reader.GetString(2),
                        DateDetected = DateTime.Parse(reader.GetString(3))
                    });
                }
            }

            return View(quarantineItems);
        }
    }
}
