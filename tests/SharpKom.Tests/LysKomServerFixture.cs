/*
 * Starts one private lyskomd that every test class in the collection shares. It copies the
 * packaged database files into a fresh temp folder and rewrites the packaged config so the data,
 * log and run paths point there and the client port is a free local port. It then launches the
 * server through a shell that sends its output to lyskomd.log and polls the port until it accepts
 * connections. Login hands out connected servers and keeps them, so that Dispose can disconnect
 * each one before the process is killed and the folder is removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using SharpKom.Server;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>
    /// The collection name ties every test class carrying the same Collection attribute to one
    /// fixture instance, and xUnit runs those classes one after another.
    /// </summary>
    [CollectionDefinition("LysKOM server")]
    public class LysKomServerCollection : ICollectionFixture<LysKomServerFixture>
    {
    }

    /// <summary>
    /// A private lyskomd on a free port, with a fresh copy of Debian's database (conferences 1-4,
    /// person 5 "Administrator (of) LysKOM", password gazonk). Killed when the tests are done.
    /// </summary>
    public class LysKomServerFixture : IDisposable
    {
        public const uint AdminNumber = 5;
        public const string AdminName = "Administrator (of) LysKOM";
        public const string AdminPassword = "gazonk";

        readonly string folder;
        readonly Process lyskomd;
        /// <summary>
        /// Every server that Login creates, so Dispose can disconnect it. It is locked on itself in
        /// both Login and Dispose.
        /// </summary>
        readonly List<Server.Server> servers = new List<Server.Server>();

        public LysKomServerFixture()
        {
            TestEnvironment.UseFreshPreferences();
            // A GUID-named folder keeps this run's database and log apart from any other run.
            folder = Path.Combine(Path.GetTempPath(), "sharpkom-lyskomd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string file in new[] { "lyskomd-data", "lyskomd-texts", "number.txt" })
                File.Copy(Path.Combine("/var/lib/lyskom-server", file), Path.Combine(folder, file));
            Port = FreePort();
            string conf = File.ReadAllText("/etc/lyskom-server/lyskomd.conf");
            // Any path under the packaged lib, log or run folder is moved into the temp folder.
            // For example, /var/lib/lyskom-server/lyskomd-data becomes <folder>/lyskomd-data, so
            // the server works on the copies.
            conf = Regex.Replace(conf, "/var/(lib|log|run)/lyskom-server/", folder + "/");
            // (?m) makes ^ and $ match at each line, so only the Client port line is replaced.
            conf = Regex.Replace(conf, @"(?m)^Client port:.*$", "Client port: " + Port);
            string confFile = Path.Combine(folder, "lyskomd.conf");
            File.WriteAllText(confFile, conf);
            // exec turns the shell into lyskomd itself, so this Process handle, and the Kill in
            // Dispose, reach the server. stdin comes from /dev/null and all output goes to
            // lyskomd.log in the working folder.
            lyskomd = Process.Start(new ProcessStartInfo("/bin/sh", "-c \"exec lyskomd -f lyskomd.conf > lyskomd.log 2>&1 < /dev/null\"")
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
            });
            // Waits up to 20 seconds, checking every 100 ms. A timeout, or lyskomd exiting early,
            // throws with the log contents so the failure shows why.
            var until = DateTime.Now.AddSeconds(20);
            while (!Answers(Port))
            {
                if (DateTime.Now > until || lyskomd.HasExited)
                    throw new InvalidOperationException("lyskomd did not start: " + File.ReadAllText(Path.Combine(folder, "lyskomd.log")));
                System.Threading.Thread.Sleep(100);
            }
        }

        public int Port { get; private set; }

        /// <summary>Where a client connects to the private server.</summary>
        public ConnectionInfo InfoFor(string userNameOrNumber, string password)
        {
            return new ConnectionInfo { serverName = "localhost", portNo = Port, userNameOrNumber = userNameOrNumber, password = password };
        }

        /// <summary>A connected server, logged in as the person (name or number); disconnected when the tests are done.</summary>
        public Server.Server Login(string userNameOrNumber, string password = AdminPassword, bool invisible = false)
        {
            var info = InfoFor(userNameOrNumber, password);
            info.invisible = invisible;
            var server = new Server.Server(info);
            lock (servers)
                servers.Add(server);
            // The server is listed before connecting, so Dispose still disconnects it if Connect
            // or Login throws.
            server.Connect();
            server.Login();
            return server;
        }

        /// <summary>Creates a person (through a connection of its own) and returns its number.</summary>
        public uint CreatePerson(string name, string password)
        {
            var info = InfoFor(name, password);
            // With CreateNewUser set, Login creates the person. The new number is read before the
            // finally block drops this throwaway connection.
            info.CreateNewUser = true;
            var server = new Server.Server(info);
            server.Connect();
            try
            {
                server.Login();
                return server.MyNumber;
            }
            finally
            {
                server.DisconnectServer(true);
            }
        }

        static int FreePort()
        {
            // Port 0 lets the operating system pick an unused port. That port is read from the
            // bound endpoint, then released so lyskomd can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static bool Answers(int port)
        {
            try
            {
                // A completed TCP connect means lyskomd is listening. A refused connect throws
                // SocketException and counts as not up yet.
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            lock (servers)
                foreach (var server in servers)
                    server.DisconnectServer(false);
            // Kill runs only if the server is still running. WaitForExit then waits at most 5
            // seconds.
            if (!lyskomd.HasExited)
                lyskomd.Kill();
            lyskomd.WaitForExit(5000);
            // An IOException while deleting is swallowed, and the folder stays.
            try
            {
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
