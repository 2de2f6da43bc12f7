/*
 * Runs each request helper of the two HTTP tool classes against a LoopbackServer that echoes back
 * the method, the X-Test header and the body, then checks the result code and message. A
 * successful request gives result 0 with the echoed text in msg, and a 404 or a refused port gives
 * -1. Each test instance starts its own server and stops it in Dispose. The download and
 * closed-port tests also use the temp folder and the shared log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using RallaNex.BrateBex.Models;
using RallaNex.BrateBex.Resources;
using Xunit;

namespace RallaNex.BrateBex.Tests
{
    // In the language collection: the download answer is a text of the current language.
    [Collection("Language")]
    public class HttpToolsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets its own listener and
        /// port.
        /// </summary>
        private readonly LoopbackServer server = new LoopbackServer();

        public void Dispose() => server.Dispose();

        /// <summary>
        /// Every request carries X-Test: h1, which the server echoes between the pipes, so a msg of
        /// "GET|h1|" shows the custom header was sent.
        /// </summary>
        private static UsHTTPPara Para(UsHTTP_Used_Method method) => new UsHTTPPara
        {
            method = method,
            ipv4orv6 = UsHttp_Used_IPV4OrV6.ForceIPv4,
            header = new Dictionary<string, string> { ["X-Test"] = "h1" }
        };

        [Theory]
        [InlineData(UsHTTP_Used_Method.WebClient)]
        [InlineData(UsHTTP_Used_Method.HttpClient)]
        [InlineData(UsHTTP_Used_Method.HttpWebRequest)]
        [InlineData(UsHTTP_Used_Method.UserDefine)]
        public void SendInGetsAndPostsThroughEachClient(UsHTTP_Used_Method method)
        {
            // The IPv4/IPv6 path resolves the host name itself, so it is given localhost.
            var url = server.Url(method == UsHTTP_Used_Method.UserDefine ? "localhost" : "127.0.0.1");

            var get = UsKHttpTools.UsHTTPSend_In(url, "", UsHTTPMethod.GET, Para(method));
            Assert.Equal(0, get.result);
            Assert.Equal("GET|h1|", get.msg);

            var post = UsKHttpTools.UsHTTPSend_In(url, "{\"a\":1}", UsHTTPMethod.POST, Para(method));
            Assert.Equal(0, post.result);
            Assert.Equal("POST|h1|{\"a\":1}", post.msg);

            // /missing answers 404 with the usual echo body, so the -1 here comes from the status
            // code and not from an empty reply.
            var missing = UsKHttpTools.UsHTTPSend_In(url.Replace("/echo", "/missing"), "", UsHTTPMethod.GET, Para(method));
            Assert.Equal(-1, missing.result);
        }

        [Fact]
        public void PostObjectSendsJsonAndFormSendsPairs()
        {
            // The null member is expected to be left out, because the body must equal the
            // serialization of the object without it. No Para is passed, so the header field of
            // the echo is empty.
            var json = UsKHttpTools.UsHTTPSend_Post(server.Url(), new { name = "n", skipped = (string)null });
            Assert.Equal(0, json.result);
            Assert.Equal("POST||" + UsKJSONTools.SerializeObject(new { name = "n" }), json.msg);

            // The pairs are URL-encoded. Inside a value, '&' and '=' become %26 and %3D, the space
            // becomes '+', and the non-ASCII character becomes its percent-escaped UTF-8 bytes.
            var form = UsKHttpTools.UsHTTPSend_HttpClient(server.Url(),
                new Dictionary<string, string> { ["a"] = "1", ["b"] = "x&y=z 文" }, UsHTTPMethod.POST);
            Assert.Equal("POST||a=1&b=x%26y%3Dz+%E6%96%87", form.msg);
        }

        [Fact]
        public async Task AsyncGetsAndPosts()
        {
            var get = await UsKHttpTools.UsHTTPSend_Async(server.Url(), "", UsHTTPMethod.GET, Para(UsHTTP_Used_Method.HttpClient));
            Assert.Equal(0, get.result);
            Assert.Equal("GET|h1|", get.msg);
            var post = await UsKHttpTools.UsHTTPSend_Async(server.Url(), "body", UsHTTPMethod.POST, Para(UsHTTP_Used_Method.HttpClient));
            Assert.Equal("POST|h1|body", post.msg);
        }

        [Fact]
        public void DownloadCreatesTheFolderAndWritesTheFile()
        {
            // This is a fresh folder under the temp path, and its sub folder does not exist yet,
            // so the download has to create the whole directory chain.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var local = Path.Combine(folder, "sub", "file.bin");
            try
            {
                var result = UsKHttpTools.UsHTTPDownLoadFile(server.Url(path: "file"), local);
                Assert.Equal(0, result.result);
                Assert.Equal(KRS_Tools.FileDownloadSuccessfully, result.msg);
                Assert.Equal(LoopbackServer.FileBytes, File.ReadAllBytes(local));
            }
            finally
            {
                // The folder is deleted recursively even when an assert fails, so no files are
                // left behind.
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public async Task V2PostsGetsAndKeepsOneValueOfARepeatedHeader()
        {
            Assert.Equal("POST||x", UsKHttpToolsV2.UsHTTPSend_Post(server.Url(), "x").msg);
            Assert.Equal("GET||", UsKHttpToolsV2.UsHTTPSend_Get(server.Url()).msg);
            // The dictionary compares keys by case, so it holds two entries. The server would join
            // two sent values with ", ", so "second" alone shows that only the later value was
            // sent.
            var para = new UsHTTPPara { header = new Dictionary<string, string> { ["X-Test"] = "first", ["x-test"] = "second" } };
            var async = await UsKHttpToolsV2.UsHTTPSend_Async(server.Url(), "y", UsHTTPMethod.POST, para);
            Assert.Equal(0, async.result);
            Assert.Equal("POST|second|y", async.msg);

            Assert.Equal(-1, UsKHttpToolsV2.UsHTTPSend_Get(server.Url(path: "missing")).result);
            Assert.Equal(-1, (await UsKHttpToolsV2.UsHTTPSend_Async(server.Url(path: "missing"), "", UsHTTPMethod.GET)).result);
        }

        [Fact]
        public void ClosedPortGivesMinusOneAndALogEntry()
        {
            // Binding to port 0 gets a free port from the system. Stopping the listener leaves
            // that port closed, so the requests below are refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The random path makes the URL unique, so the log checks can only match entries
            // written by this test.
            var url = $"http://127.0.0.1:{port}/{Guid.NewGuid():N}";

            var v1 = UsKHttpTools.UsHTTPSend_In(url, "x", UsHTTPMethod.POST);
            var v2 = UsKHttpToolsV2.UsHTTPSend_Get(url + "/v2");

            Assert.Equal(-1, v1.result);
            Assert.False(string.IsNullOrEmpty(v1.msg));
            Assert.Equal(-1, v2.result);
            Assert.False(string.IsNullOrEmpty(v2.msg));
            var log = TestSupport.LogText();
            Assert.Contains("URL->" + url + ",Body", log);
            Assert.Contains(url + "/v2::::", log);
        }
    }
}
