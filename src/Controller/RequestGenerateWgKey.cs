/*
 * Asks vpn_connect.getKey for a WireGuard key pair for one node. On success it writes a config
 * file from the reply's data combined with the DNS, server IP and keepalive given to the
 * constructor. It then reports "code:…;msg:…" to UpdateUIDelegate once, from the calling thread.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Cheetah_VPN_Windows.API;

namespace Cheetah_VPN_Windows.Controller
{
    class RequestGenerateWgKey
    {
        public delegate void UpdateUI(string status);

        public UpdateUI UpdateUIDelegate = null;
        string serverName;
        string node;
        string serverIP;
        string DNS;
        int keepalive;
        public RequestGenerateWgKey(string serverName, string node, string serverIP, string DNS, int keepalive)
        {
            this.serverName = serverName;
            this.node = node;
            this.serverIP = serverIP;
            this.DNS = DNS;
            this.keepalive = keepalive;
        }

        /// <summary>
        /// Runs on a background thread. Code 0 writes the WireGuard config to MainWindow's
        /// configFile; the other codes come from the reply, and a request that fails reports 901.
        /// </summary>
        public void Fetch_save_key(object obj)
        {
            string updateStatus;
            try
            {
                // The reply must be JSON with code and msg; a missing code throws and is reported
                // as 901.
                JObject jobj = JObject.Parse(vpn_connect.getKey(node));
                string _code = jobj["code"].ToString();
                if (_code == "0")
                {
                    JToken key = jobj["data"];
                    File.WriteAllText(MainWindow.configFile, $"[Interface]\nPrivateKey = {key["private_key"]}\nAddress = {key["address"]}\nDNS = {DNS}\n\n[Peer]\nPublicKey = {key["public_key"]}\nEndpoint = {serverIP}:{key["port"]}\nAllowedIPs = 0.0.0.0/0\nPersistentKeepalive = {keepalive}\n");
                }
                updateStatus = "code:" + _code + ";msg:" + jobj["msg"];
            }
            catch (Exception ex)
            {
                updateStatus = "code:901;msg:" + ex.GetBaseException().Message;
            }
            this.UpdateUIDelegate(updateStatus);
        }
    }
}
