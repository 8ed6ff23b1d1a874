using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;
using XtreamServer;

namespace ValnoRo.Tests
{
    public class ServerFixture : IDisposable
    {
        public readonly int Port;
        private readonly ApiServer server;

        public ServerFixture()
        {
            // Port 0 makes the OS pick a free port, and the probe is stopped so that ApiServer can
            // bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = new ApiServer(Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            server.Start();
        }

        public void Dispose()
        {
            // Closing the listener makes GetContext throw in the serve thread, which then returns.
            server.Stop();
        }
    }

    public class XtreamApiTests : IClassFixture<ServerFixture>
    {
        private readonly int port;

        public XtreamApiTests(ServerFixture fixture)
        {
            port = fixture.Port;
        }

        private static string[] Names(System.Collections.Generic.List<lvItem> items)
        {
            return items.Select(x => x.Name).ToArray();
        }

        [Fact]
        public void M3uLoginGetsCategoriesAndStreamsAndFillsTheEntry()
        {
            // The get.php path is dropped because fixLogin keeps only scheme, host and port, so
            // requests still go to player_api.php.
            var entry = new loginItem { Typ = loginType.M3U, M3UUrl = $"http://127.0.0.1:{port}/get.php?username=demo&password=demo123&type=m3u_plus" };
            var api = new XtreamApi { login = entry };

            Assert.Equal(new[] { "News", "Sports" }, Names(api.getStreamCategories()));
            Assert.Equal(new[] { "Films", "Documentaries" }, Names(api.getVodCategories()));
            var streams = api.getStreams();
            Assert.Equal(new[] { 101, 102, 103 }, streams.Select(x => x.ID));
            Assert.Equal(new[] { 1, 2, 9 }, streams.Select(x => x.CategoryID));
            var vods = api.getVods();
            Assert.Equal(new[] { "The Long Road", "Night Train", "Deep Sea" }, Names(vods));
            Assert.Equal(new[] { "mp4", "mkv", "mp4" }, vods.Select(x => x.ContainerExtension));

            // entry is the same object the api holds, so its fields show what fixLogin rewrote.
            Assert.Equal($"http://127.0.0.1:{port}", entry.Url);
            Assert.Equal("demo", entry.Username);
            Assert.Equal("demo123", entry.Password);
        }

        [Fact]
        public void ApiLoginWithBareHostGainsHttp()
        {
            var entry = new loginItem { Typ = loginType.API, Url = $"127.0.0.1:{port}", Username = "demo", Password = "demo123" };
            var api = new XtreamApi { login = entry };

            Assert.Equal(new[] { "News", "Sports" }, Names(api.getStreamCategories()));
            Assert.Equal(3, api.getVods().Count);
            Assert.Equal($"http://127.0.0.1:{port}", entry.Url);

            var shortHost = new loginItem { Typ = loginType.API, Url = "0", Username = "demo", Password = "demo123" };
            // The request is expected to fail with WebException, which is swallowed. Url has
            // already been rewritten by fixLogin before the request, and that is what the
            // assertion checks.
            try { new XtreamApi { login = shortHost }.getStreamCategories(); } catch (WebException) { }
            Assert.Equal("http://0.0.0.0:8080", shortHost.Url);
        }

        [Fact]
        public void ApiLoginWithoutPortInUrlUsesThePortField()
        {
            var entry = new loginItem { Typ = loginType.API, Url = "http://127.0.0.1", Port = port.ToString(), Username = "demo", Password = "demo123" };
            var api = new XtreamApi { login = entry };

            Assert.Equal(new[] { "News", "Sports" }, Names(api.getStreamCategories()));
            Assert.Equal($"http://127.0.0.1:{port}", entry.Url);
        }

        [Fact]
        public void WrongPasswordThrowsWebException()
        {
            var entry = new loginItem { Typ = loginType.API, Url = $"127.0.0.1:{port}", Username = "demo", Password = "wrong" };
            var api = new XtreamApi { login = entry };

            // ApiServer answers 401 for an unknown user name and password, and GetResponse turns
            // that status into WebException.
            Assert.Throws<WebException>(() => api.getStreamCategories());
        }

        [Fact]
        public void SeriesCategoriesAndSeries()
        {
            var entry = new loginItem { Typ = loginType.API, Url = $"127.0.0.1:{port}", Username = "demo", Password = "demo123" };
            var api = new XtreamApi { login = entry };

            // getSeriesCategories parses the body as an array directly, without the auth check of
            // the live version.
            Assert.Equal(new[] { "Drama" }, Names(api.getSeriesCategories()));
            var series = api.getSeries();
            Assert.Equal(new[] { "Harbour Town", "The Orchard" }, Names(series));
            Assert.Equal(new[] { 301, 302 }, series.Select(x => x.ID));
        }
    }
}
