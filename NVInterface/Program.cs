/*
 * Starts the NVInterface web host: MVC controllers with their views, and the default route that
 * opens the scan page. It first applies schema.sql to the per-user LocalDB.db that the quarantine
 * and reports pages read, so both open on a fresh machine.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;

string dbFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "NextDefender", "Local");
Directory.CreateDirectory(dbFolder);
using (var connection = new SqliteConnection($"Data Source={Path.Combine(dbFolder, "LocalDB.db")}"))
{
    connection.Open();
    var command = connection.CreateCommand();
    command.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"));
    command.ExecuteNonQuery();
}

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddControllersWithViews();

var app = builder.Build();
app.MapControllerRoute("default", "{controller=Scan}/{action=Index}/{id?}");
app.Run();
