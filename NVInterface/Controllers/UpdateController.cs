/*
 * Renders the update view, passing only the signed-in user's name and license claims through
 * ViewBag. It reads no files or database and gives the view no model.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Security.Claims;

namespace NVInterface.Controllers
{
    public class UpdateController : Controller
    {
        public IActionResult Index()
        {
            // Get logged-in user's info
            var userEmail = User.FindFirstValue(ClaimTypes.Name);
            var licenseType = User.FindFirstValue("LicenseType");

            // Pass them to the view via ViewBag
            ViewBag.Name = userEmail;
            ViewBag.LicenseType = licenseType;

            return View();
        }
    }
}
