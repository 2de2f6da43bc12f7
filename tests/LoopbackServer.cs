/*
 * Serves one raw HTTP/1.1 exchange per TCP connection. The accept loop hands each client to a pool
 * task, which reads the header block byte by byte, reads exactly Content-Length body bytes, and
 * writes a single response marked Connection: close. Connections share no state apart from the
 * static FileBytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace RallaNex.BrateBex.Tests
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 and a free port. /file serves FileBytes; /missing answers
    /// 404; any other path answers "METHOD|X-Test header|body". Like a normal server it takes any
    /// Host header.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        public static readonly byte[] FileBytes = Encoding.UTF8.GetBytes("file content 文件");
        /// <summary>
        /// Port 0 lets the system choose a free port, which is read back after Start.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public LoopbackServer()
        {
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The loop is not awaited and runs until Dispose stops the listener.
            _ = AcceptLoop();
        }

        public int Port { get; }

        public string Url(string host = "127.0.0.1", string path = "echo") => $"http://{host}:{Port}/{path}";

        private async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    // Stopping the listener makes the pending accept throw, which ends the loop.
                    return;
                }
                _ = Task.Run(() => Answer(client));
            }
        }

        private static void Answer(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                var head = new StringBuilder();
                // The text is checked for the blank line after every byte, so reading stops at the
                // end of the headers without consuming any body bytes.
                while (!head.ToString().EndsWith("\r\n\r\n"))
                {
                    int b = stream.ReadByte();
                    if (b < 0) return;
                    head.Append((char)b);
                }
                var lines = head.ToString().Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
                var request = lines[0].Split(' ');
                // Header names are grouped without regard to case and repeated values are joined
                // with ", ". A client that sent X-Test twice would be echoed as "a, b".
                var headers = lines.Skip(1).Select(l => l.Split(':', 2))
                    .GroupBy(p => p[0].Trim(), StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => string.Join(", ", g.Select(p => p[1].Trim())), StringComparer.OrdinalIgnoreCase);
                // A client that sends Expect: 100-continue may hold the body back until this
                // interim reply arrives. Without it, the body read below could wait.
                if (headers.TryGetValue("Expect", out var expect) && expect.Contains("100-continue"))
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                // A request with no Content-Length gets an empty body, as with a plain GET.
                var body = new byte[headers.TryGetValue("Content-Length", out var length) ? int.Parse(length) : 0];
                stream.ReadExactly(body);
                headers.TryGetValue("X-Test", out var xTest);
                // /missing still gets the echo body, only with a 404 status.
                var payload = request[1] == "/file"
                    ? FileBytes
                    : Encoding.UTF8.GetBytes(request[0] + "|" + xTest + "|" + Encoding.UTF8.GetString(body));
                var status = request[1] == "/missing" ? "404 Not Found" : "200 OK";
                stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                    + payload.Length + "\r\nConnection: close\r\n\r\n"));
                stream.Write(payload);
            }
        }

        public void Dispose() => listener.Stop();
    }
}
