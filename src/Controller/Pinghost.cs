/*
 * Pings one server once, with a one-second limit, meant to run on a background thread. It passes
 * an "index@name@result" status to UpdateUIDelegate, so several instances can ping in parallel and
 * the index tells the receiver which entry each answer belongs to.
 */
using System.Net.NetworkInformation;

namespace Cheetah_VPN_Windows.Controller
{
    class Pinghost
    {
        public delegate void UpdateUI(string status);

        public UpdateUI UpdateUIDelegate = null;
        string serverName;
        string ip;
        int index;
        public Pinghost(string serverName, string ip, int index)
        {
            this.serverName = serverName;
            this.ip = ip;
            this.index = index;
        }

        /// <summary>
        /// Reports "code:0;msg:index@name@milliseconds", or code 1 with "timeout" in place of the
        /// time when no reply comes within a second.
        /// </summary>
        public void Ping_IP(object obj)
        {
            // The timeout status is the default, so both a non-Success reply and a PingException
            // report code 1.
            string updateStatus = "code:1;msg:" + index + "@" + serverName + "@timeout";
            try
            {
                using (Ping ping = new Ping())
                {
                    // RoundtripTime is in milliseconds. Index 3, name "Tokyo" and a 42 ms reply
                    // give "code:0;msg:3@Tokyo@42".
                    PingReply reply = ping.Send(ip, 1000);
                    if (reply.Status == IPStatus.Success)
                        updateStatus = "code:0;msg:" + index + "@" + serverName + "@" + reply.RoundtripTime;
                }
            }
            catch (PingException)
            {
            }
            this.UpdateUIDelegate(updateStatus);
        }
    }
}
