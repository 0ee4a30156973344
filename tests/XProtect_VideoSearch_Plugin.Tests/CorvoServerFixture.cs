/*
 * Runs the stub Corvo server as a separate dotnet process for a test class. It binds to a loopback
 * port picked here, limits exports to 45 minutes, and saves uploads into a new temporary search
 * folder. The constructor polls the server until it answers. Dispose kills the process and then
 * removes the search folder, in that order so the folder is no longer in use.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using XProtect_VideoSearch_Plugin.Services;

namespace XProtect_VideoSearch_Plugin.Tests
{
    /// <summary>
    /// Starts the Corvo Identify stand-in from stubs/CorvoServer on a free loopback port.
    /// </summary>
    public sealed class CorvoServerFixture : IDisposable
    {
        public const int MaxExportDuration = 45;
        private readonly Process _server;

        public CorvoServerFixture()
        {
            Address = "127.0.0.1:" + FreePort();
            SearchFolder = Path.Combine(Path.GetTempPath(), "corvo-tests-" + Guid.NewGuid().ToString("N"));
            // Single throws unless exactly one "CorvoServer" metadata attribute is on the test
            // assembly.
            var serverPath = typeof(CorvoServerFixture).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Single(attribute => attribute.Key == "CorvoServer").Value;
            _server = Process.Start(new ProcessStartInfo("dotnet",
                $"\"{serverPath}\" --urls http://{Address} --maxExportDuration {MaxExportDuration} --searchFolder \"{SearchFolder}\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Reading the redirected output keeps the server's per-search console lines from
            // filling the pipe and stalling it.
            _server.BeginOutputReadLine();
            // This polls at most 300 times at 100 ms, about 30 seconds, while the connection check
            // still returns -1. If the server never answers, the constructor still returns and the
            // tests fail later.
            for (var tries = 0; tries < 300 && CorvoConnectionService.GetMaxExportDuration(Address) == -1; tries++)
                Thread.Sleep(100);
        }

        public string Address { get; }
        public string SearchFolder { get; }

        public static int FreePort()
        {
            // Port 0 lets the operating system pick an unused port, which is read back and then
            // released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // WaitForExit ensures the process has ended before its search folder is deleted.
            _server.Kill();
            _server.WaitForExit();
            if (Directory.Exists(SearchFolder))
                Directory.Delete(SearchFolder, true);
        }
    }
}
