/*
 * Starts the NVInterface web host: MVC controllers with their views, and the default route that
 * opens the scan page.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();

var app = builder.Build();
app.MapControllerRoute("default", "{controller=Scan}/{action=Index}/{id?}");
app.Run();
