/*
 * xUnit creates one instance for every class in the "forum server" collection and disposes it
 * after them. The constructor writes the accounts file, picks a port, launches the script and
 * waits until it listens before setting the proxy variable, so no test starts before the server
 * answers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Test1023.Tests
{
    /// <summary>
    /// Starts stubs/forum_server.py with the test's own accounts and points https_proxy at it.
    /// </summary>
    public class ForumServerFixture : IDisposable
    {
        private readonly Process server;

        public ForumServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the build output directory to the first ancestor that contains the
            // script.
            while (!File.Exists(Path.Combine(root, "stubs", "forum_server.py")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            // Gives the "many" account 202 entries: f0 to f200 with ids equal to their number and
            // alternating list types, plus a duplicate f0 with id 999.
            var many = Enumerable.Range(0, 201)
                .Select(i => $"{{\"name\": \"f{i}\", \"id\": \"{i}\", \"list\": \"{(i % 2 == 0 ? "gconforum" : "non-gconforum")}\"}}")
                .Concat(new[] { "{\"name\": \"f0\", \"id\": \"999\", \"list\": \"non-gconforum\"}" });
            string accounts = Path.GetTempFileName();
            File.WriteAllText(accounts, "{\"user\": [{\"name\": \"编程\", \"id\": \"1\", \"list\": \"gconforum\"}, {\"name\": \"音乐\", \"id\": \"2\", \"list\": \"non-gconforum\"}],"
                + " \"signer\": [{\"name\": \"电影\", \"id\": \"3\", \"list\": \"gconforum\"}],"
                + " \"many\": [" + string.Join(", ", many) + "]}");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the OS choose a free port; the listener is stopped so the script can
            // bind that port.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(root, "stubs", "forum_server.py")}\" {port} \"{accounts}\"") { UseShellExecute = false });
            // Retries every 100 ms; once i reaches 100 the filter fails and the SocketException
            // escapes.
            for (int i = 0; ; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
            Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            server.Kill();
        }
    }

    [CollectionDefinition("forum server")]
    public class ForumServerCollection : ICollectionFixture<ForumServerFixture>
    {
    }
}
