// Stand-in for the WireGuard tunnel service, a device that can't be had here; written from the
// client's calls alone. Add reads and checks the config and brings the tunnel up in this process: it
// sends a datagram with the interface's public key to the peer's Endpoint every second and counts the
// bytes sent and answered. Remove takes it down; GetAdapter throws while there is no tunnel. Its lines
// go through Ringlogger to the log.bin beside the config.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Org.BouncyCastle.Crypto.Parameters;
using Tunnel.Driver;

namespace Tunnel
{
    /// <summary>
    /// Unlike the real service, which registers a Windows service that runs the tunnel in its own
    /// process, this stub runs the tunnel on a background thread in the calling process.
    /// </summary>
    public static class Service
    {
        private static readonly Dictionary<string, Adapter> tunnels = new Dictionary<string, Adapter>();

        public static void Add(string configFile, bool ephemeral)
        {
            Ringlogger log = new Ringlogger(Path.Combine(Path.GetDirectoryName(configFile), "log.bin"), "TUN");
            Dictionary<string, string> config = ReadConfig(configFile);
            byte[] privateKey = Convert.FromBase64String(Setting(config, "Interface", "PrivateKey"));
            if (privateKey.Length != 32 || Convert.FromBase64String(Setting(config, "Peer", "PublicKey")).Length != 32)
                throw new InvalidDataException("A key in the config is not 32 bytes long");
            string address = Setting(config, "Interface", "Address");
            string endpoint = Setting(config, "Peer", "Endpoint");
            int colon = endpoint.LastIndexOf(':');
            if (colon < 1 || !int.TryParse(endpoint.Substring(colon + 1), out int port))
                throw new InvalidDataException("Endpoint is not host:port: " + endpoint);

            Remove(configFile, true);
            log.Write("Starting tunnel with address " + address);
            UdpClient socket = new UdpClient();
            socket.Connect(endpoint.Substring(0, colon), port);
            Adapter adapter = new Adapter(socket, new X25519PrivateKeyParameters(privateKey, 0).GeneratePublicKey().GetEncoded(), log);
            lock (tunnels)
                tunnels[configFile] = adapter;
            log.Write("Tunnel up, peer endpoint " + endpoint);
        }

        public static void Remove(string configFile, bool blocking)
        {
            Adapter adapter;
            lock (tunnels)
            {
                if (!tunnels.TryGetValue(configFile, out adapter))
                    return;
                tunnels.Remove(configFile);
            }
            adapter.Close(blocking);
        }

        public static Adapter GetAdapter(string configFile)
        {
            lock (tunnels)
            {
                if (tunnels.TryGetValue(configFile, out Adapter adapter))
                    return adapter;
            }
            throw new InvalidOperationException("No tunnel for " + configFile);
        }

        /// <summary>
        /// Reads "Key = Value" lines into "Section.Key" entries.
        /// </summary>
        private static Dictionary<string, string> ReadConfig(string configFile)
        {
            Dictionary<string, string> config = new Dictionary<string, string>();
            string section = "";
            foreach (string raw in File.ReadAllLines(configFile))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("["))
                    section = line.Trim('[', ']');
                else if (equals > 0)
                    config[section + "." + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return config;
        }

        private static string Setting(Dictionary<string, string> config, string section, string key)
        {
            if (!config.TryGetValue(section + "." + key, out string value) || value == "")
                throw new InvalidDataException($"The config has no {key} in [{section}]");
            return value;
        }
    }
}

namespace Tunnel.Driver
{
    public class Adapter
    {
        public class Interface
        {
            public Peer[] Peers;
        }

        public class Peer
        {
            public ulong RxBytes;
            public ulong TxBytes;
        }

        private readonly UdpClient socket;
        private readonly Thread thread;
        private volatile bool running = true;
        private long rxBytes;
        private long txBytes;

        internal Adapter(UdpClient socket, byte[] publicKey, Ringlogger log)
        {
            this.socket = socket;
            socket.Client.ReceiveTimeout = 1000;
            thread = new Thread(() => Exchange(publicKey, log)) { IsBackground = true };
            thread.Start();
        }

        public Interface GetConfiguration()
        {
            if (!running)
                throw new ObjectDisposedException("Adapter", "The tunnel is down");
            // The real adapter's configuration also carries the interface's keys and each peer's
            // key, endpoint and other fields; this stub fills in only one peer with its two byte
            // counters.
            return new Interface { Peers = new[] { new Peer { RxBytes = (ulong)Interlocked.Read(ref rxBytes), TxBytes = (ulong)Interlocked.Read(ref txBytes) } } };
        }

        internal void Close(bool blocking)
        {
            running = false;
            socket.Close();
            if (blocking)
                thread.Join();
        }

        private void Exchange(byte[] publicKey, Ringlogger log)
        {
            bool answered = false;
            while (running)
            {
                try
                {
                    // This stub does no WireGuard handshake or encryption: each datagram is only
                    // the raw 32-byte public key. The counters add whatever byte counts Send and
                    // Receive report.
                    Interlocked.Add(ref txBytes, socket.Send(publicKey, publicKey.Length));
                    System.Net.IPEndPoint from = null;
                    Interlocked.Add(ref rxBytes, socket.Receive(ref from).Length);
                    if (!answered)
                        log.Write("Peer answered");
                    answered = true;
                    Thread.Sleep(1000);
                }
                catch (SocketException)
                {
                    Thread.Sleep(1000);
                }
                catch (ObjectDisposedException)
                {
                }
            }
            log.Write("Tunnel down");
        }
    }
}
