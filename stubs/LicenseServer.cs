/*
 * Stand-in for the licence server, not the real one: listens on http://127.0.0.1:PORT/ (PORT is
 * the first argument) and refuses every request with HTTP 403. It never hands out a licence record.
 * Start: dotnet run stubs/LicenseServer.cs -- PORT
 */
using System;
using System.Net;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
listener.Start();
Console.WriteLine("Licence server stand-in refusing on http://127.0.0.1:" + args[0]);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    context.Response.StatusCode = 403;
    context.Response.Close();
}
