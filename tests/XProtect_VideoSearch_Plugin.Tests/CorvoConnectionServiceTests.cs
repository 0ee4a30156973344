using System;
using System.IO;
using System.Linq;
using Xunit;
using XProtect_VideoSearch_Plugin.Services;

namespace XProtect_VideoSearch_Plugin.Tests
{
    public class CorvoConnectionServiceTests : IClassFixture<CorvoServerFixture>, IDisposable
    {
        private readonly CorvoServerFixture _server;
        /// <summary>
        /// The random suffix keeps test instances from writing into each other's folders.
        /// </summary>
        private readonly string _exportFolder = Path.Combine(Path.GetTempPath(), "corvo-export-" + Guid.NewGuid().ToString("N"));

        public CorvoConnectionServiceTests(CorvoServerFixture server)
        {
            _server = server;
            Directory.CreateDirectory(Path.Combine(_exportFolder, "camera"));
        }

        public void Dispose()
        {
            Directory.Delete(_exportFolder, true);
        }

        [Fact]
        public void ConnectionCheckGivesTheServersLongestExportOrMinusOne()
        {
            Assert.Equal(CorvoServerFixture.MaxExportDuration, CorvoConnectionService.GetMaxExportDuration("http://" + _server.Address));
            Assert.Equal(CorvoServerFixture.MaxExportDuration, CorvoConnectionService.GetMaxExportDuration(_server.Address));
            // FreePort returns a port with nothing listening on it, so the connection fails and -1
            // stands for an unreachable server.
            Assert.Equal(-1, CorvoConnectionService.GetMaxExportDuration("127.0.0.1:" + CorvoServerFixture.FreePort()));
        }

        [Fact]
        public void SearchSubmissionSendsEveryExportedFile()
        {
            File.WriteAllText(Path.Combine(_exportFolder, "first.mkv"), "first");
            File.WriteAllText(Path.Combine(_exportFolder, "camera", "second.mkv"), "second");
            // This log file shares the subfolder with the video, yet the assertion below expects
            // only the two .mkv files to arrive.
            File.WriteAllText(Path.Combine(_exportFolder, "camera", "export.log"), "log");

            Assert.True(CorvoConnectionService.CreateVideoSearch(_exportFolder, _server.Address, "Camera 1", DateTime.Now, 92));

            // The stub saves each search into a new GUID-named folder, so the files are gathered
            // from every subdirectory.
            var received = Directory.GetFiles(_server.SearchFolder, "*", SearchOption.AllDirectories);
            Assert.Equal(new[] { "first.mkv", "second.mkv" }, received.Select(Path.GetFileName).OrderBy(name => name));
        }

        [Fact]
        public void SearchSubmissionFailsWithoutVideoOrWhenTheServerRefuses()
        {
            File.WriteAllText(Path.Combine(_exportFolder, "export.log"), "log");
            // A folder holding only a log file gives false.
            Assert.False(CorvoConnectionService.CreateVideoSearch(_exportFolder, _server.Address, "Camera 1", DateTime.Now, 92));

            File.WriteAllText(Path.Combine(_exportFolder, "camera", "video.mkv"), "video");
            // Even with a video present, an empty camera name makes the stub reply 400
            // ("cameraName is empty"), so the call returns false.
            Assert.False(CorvoConnectionService.CreateVideoSearch(_exportFolder, _server.Address, "", DateTime.Now, 92));
        }
    }
}
