/*
 * Supplies the scan view with the user's name and license claims and the engine port, and passes
 * no model. The port is read from the installed config.json with the same logic as the quarantine
 * page.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;
using System.Security.Claims;
using System.Text.Json;

namespace NVInterface.Controllers
{
    public class ScanController : Controller
    {
        public IActionResult Index()
        {
            // Get logged-in user's info
            var userEmail = User.FindFirstValue(ClaimTypes.Name);
            var licenseType = User.FindFirstValue("LicenseType");

            int enginePort = 5000; // Default fallback
            string configPath = @"C:\Program Files\NextDefender\Local\config.json";

            // If the file is missing, the port stays at 5000. Unparsable JSON or a non-integer
            // EnginePort throws instead of falling back.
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

            return View();
        }
    }
}
