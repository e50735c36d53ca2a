/*
 * Builds the reports page. It copies the user's name and license claims into ViewBag, then reads
 * every row of the reports table from the per-user SQLite database, newest first. The rows become
 * Report objects passed as the view's model. Unlike the quarantine and scan pages, it reads no
 * engine port.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using NVInterface.Models;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Security.Claims;

namespace NVInterface.Controllers
{
    public class ReportsController : Controller
    {
        public IActionResult Index()
        {
            // Get logged-in user's info
            var userEmail = User.FindFirstValue(ClaimTypes.Name);
            var licenseType = User.FindFirstValue("LicenseType");

            ViewBag.Name = userEmail;
            ViewBag.LicenseType = licenseType;

            var reports = new List<Report>();

            // SpecialFolder.ApplicationData resolves to the user's roaming application data
            // folder. The quarantine page builds the same path, so both pages read the same
            // database file.
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string dbPath = Path.Combine(appDataPath, "NextDefender", "Local", "LocalDB.db");
            string connectionString = $"Data Source={dbPath}";

            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();

                // The date column is sorted as text. The order is chronological only if the stored
                // format puts the year before the month and the month before the day.
                string query = @"
                    SELECT date, type, description, status, details 
                    FROM reports 
                    ORDER BY date DESC";

                using (var command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Date and type are read without a null check and throw on NULL. The
                            // other three columns turn NULL into an empty string, so the view
                            // never sees null for them.
                            reports.Add(new Report
                            {
                                Date = reader.GetString(0),
                                Type = reader.GetString(1),
                                Description = reader.IsDBNull(2) ? "" : reader.GetString(2),
                                Status = reader.IsDBNull(3) ? "" : reader.GetString(3),
                                Details = reader.IsDBNull(4) ? "" : reader.GetString(4)
                            });
                        }
                    }
                }
            }

            return View(reports);
        }
    }
}
