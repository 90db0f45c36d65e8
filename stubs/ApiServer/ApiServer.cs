// Stand-in for the VPN client's API server, which can't be had. It answers at the addresses that the
// client's App.config names, from its own data file (users; countries and their servers), speaking
// the client's protocol: AES requests and replies, MD5 signs, tokens, device limits and keys. Every
// server's ip answers the tunnel's datagrams on udp_port.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Cheetah_VPN_Windows.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tunnel;

namespace ApiServer
{
    public class ApiServer
    {
        const string Key = "ENCRYPTION_KEY_PLACEHOLDER_32CHR";
        const string SignKey = "SIGN_KEY_PLACEHOLDER";

        class Device
        {
            public string username, imei, token, login_time;
        }

        readonly JObject data;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, string> paths = new Dictionary<string, string>();
        readonly Dictionary<string, Keypair> nodeKeys = new Dictionary<string, Keypair>();
        readonly List<Device> devices = new List<Device>();
        readonly List<UdpClient> udpSockets = new List<UdpClient>();
        readonly Random random = new Random();
        int nextAddress = 2;

        /// <summary>Seconds added to this server's clock.</summary>
        public int ClockOffset;
        /// <summary>The file that the uploaded log entries are appended to.</summary>
        public readonly string UploadedLogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "uploaded_log.txt");

        public ApiServer(string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            string apiURL = ConfigurationManager.AppSettings["apiURL"];
            paths[UrlPath(apiURL + "/user/login")] = "login";
            paths[UrlPath(apiURL + "/user/loginlist")] = "loginlist";
            paths[UrlPath(ConfigurationManager.AppSettings["WgKeyApi"])] = "key";
            paths[UrlPath(ConfigurationManager.AppSettings["apiGateWay"])] = "gateway";
            paths[UrlPath(ConfigurationManager.AppSettings["log_server"] + "upload_log/")] = "upload_log";
            paths["/signup"] = "signup";
            listener.Prefixes.Add(new Uri(apiURL).GetLeftPart(UriPartial.Authority) + "/");
            foreach (JToken node in data["server_list"].SelectMany(country => country["child"]))
                nodeKeys[node["key"].ToString()] = Keypair.Generate();
        }

        static string UrlPath(string url) => new Uri(url).AbsolutePath;

        public void Start()
        {
            listener.Start();
            new Thread(() => { while (listener.IsListening) Handle(listener.GetContext()); }) { IsBackground = true }.Start();
            foreach (string ip in data["server_list"].SelectMany(country => country["child"]).Select(node => node["ip"].ToString()).Distinct())
            {
                UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Parse(ip), (int)data["udp_port"]));
                udpSockets.Add(udp);
                new Thread(() => Echo(udp)) { IsBackground = true }.Start();
            }
        }

        public void Stop()
        {
            listener.Close();
            udpSockets.ForEach(udp => udp.Close());
        }

        static void Echo(UdpClient udp)
        {
            IPEndPoint from = null;
            try
            {
                while (true)
                {
                    byte[] datagram = udp.Receive(ref from);
                    udp.Send(datagram, datagram.Length, from);
                }
            }
            catch (Exception)
            {
            }
        }

        void Handle(HttpListenerContext context)
        {
            string reply;
            try
            {
                reply = Answer(context.Request);
                context.Response.StatusCode = reply == null ? 404 : 200;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                reply = null;
                context.Response.StatusCode = 400;
            }
            byte[] body = Encoding.UTF8.GetBytes(reply ?? "");
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        string Answer(HttpListenerRequest request)
        {
            paths.TryGetValue(request.Url.AbsolutePath, out string route);
            Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath);
            switch (route)
            {
                case "gateway":
                    return JsonConvert.SerializeObject(new { data = new { url = new Uri(request.Url, "/signup").AbsoluteUri } });
                case "signup":
                    return "<html><body>Sign-up page of the API stand-in: accounts are the users in its data.json.</body></html>";
                case "upload_log":
                    string entry = request.QueryString["username"] + ": " + Encoding.UTF8.GetString(Convert.FromBase64String(request.QueryString["log_entry"]));
                    File.AppendAllText(UploadedLogFile, entry + "\n");
                    Console.WriteLine("log " + entry);
                    return "ok";
                case null:
                    return null;
            }
            string body = new StreamReader(request.InputStream).ReadToEnd();
            JObject req = JObject.Parse(Encrypt.Decrypt(body, Key, "IV_PREFIX_000000"));
            JObject result = Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset - (long)req["timestamp"]) > 300
                ? Result(1011, "the timestamp is too far from the server time", null)
                : route == "login" ? Login(req) : route == "loginlist" ? LoginList(req) : WgKey(req);
            string suffix = random.Next(1000000).ToString("D6");
            return JsonConvert.SerializeObject(new { data = Encrypt.EncryptString(result.ToString(Formatting.None), Key, "IV_PREFIX_" + suffix), suffix });
        }

        static JObject Result(int code, string msg, object resultData)
        {
            return JObject.FromObject(new { code, msg, data = resultData });
        }

        static bool SignMatches(JObject req, string param)
        {
            return Encrypt.MD5Hash(param + "&" + SignKey) == (string)req["sign"];
        }

        JObject Login(JObject req)
        {
            string username = (string)req["username"], imei = (string)req["imei"];
            if (!SignMatches(req, $"imei={imei}&password={req["password"]}&timestamp={req["timestamp"]}&type={req["type"]}&username={username}"))
                return Result(1012, "the sign does not match", null);
            if (!data["users"].Any(user => (string)user["username"] == username && (string)user["password"] == (string)req["password"]))
                return Result(1001, "wrong username or password", null);
            List<Device> signedIn = devices.Where(device => device.username == username).ToList();
            if (!signedIn.Any(device => device.imei == imei) && signedIn.Count >= (int)data["max_devices"])
                return Result(3002, "too many devices are signed in to this account", null);
            devices.RemoveAll(device => device.username == username && device.imei == imei);
            Device signIn = new Device { username = username, imei = imei, token = Guid.NewGuid().ToString("N"), login_time = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss") };
            devices.Add(signIn);
            return Result(0, "signed in", new { token = signIn.token, server_list = data["server_list"] });
        }

        JObject LoginList(JObject req)
        {
            // The sign covers the device's imei, which this request does not carry, so it can't be checked.
            string username = (string)req["username"];
            return Result(0, "ok", devices.Where(device => device.username == username).Select(device => new { device.imei, device.login_time }));
        }

        JObject WgKey(JObject req)
        {
            Device device = devices.FirstOrDefault(d => d.token == (string)req["token"]);
            if (device == null)
                return Result(2020, "the token has expired, please sign in again", null);
            if (!SignMatches(req, $"imei={device.imei}&node={req["node"]}&timestamp={req["timestamp"]}&token={device.token}"))
                return Result(1012, "the sign does not match", null);
            if (!nodeKeys.TryGetValue((string)req["node"], out Keypair serverKey))
                return Result(1002, "no such server", null);
            return Result(0, "key ready", new { private_key = Keypair.Generate().Private, address = data["address_prefix"].ToString() + nextAddress++ + "/32", public_key = serverKey.Public, port = (int)data["udp_port"] });
        }

        static void Main(string[] args)
        {
            ApiServer server = new ApiServer(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            server.Start();
            Console.WriteLine("API stand-in listening at " + ConfigurationManager.AppSettings["apiURL"]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
