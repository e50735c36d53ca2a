/*
 * Renders the settings view with only the user's name and license claims in ViewBag. It passes no
 * model and touches no configuration file or database.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Security.Claims;
using System.Text.Json;

namespace NVInterface.Controllers
{
    public class SettingsController : Controller
    {
        public IActionResult Index()
        {
            // Get logged-in user's info
            var userEmail = User.FindFirstValue(ClaimTypes.Name);
            // A missing claim leaves its ViewBag entry null.
            var licenseType = User.FindFirstValue("LicenseType");

            // Pass them to the view via ViewBag
            ViewBag.Name = userEmail;
            ViewBag.LicenseType = licenseType;

            return View();
        }
    }
}
