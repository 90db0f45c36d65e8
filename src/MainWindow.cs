/*
 * A main VPN window that turns a node list into a server choice, fetches a key for that server,
 * and starts or stops a tunnel service. Once login is done, VisibleChanged parses
 * Program.jsonAllNodesList into jo and fills the country box. Picking a country fills the server
 * list and starts one ping thread per server, whose results come back through UpdataUIPingTime.
 * Picking a server starts a background key request that reports through UpdataUIStatus, and the
 * connect button adds or removes the tunnel service for configFile. Worker threads, governed by
 * threadsRunning, copy the ring log into logBox and poll adapter byte counts into the status bar.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cheetah_VPN_Windows.Controller;
using Cheetah_VPN_Windows.MainUI;
using Cheetah_VPN_Windows.Properties;
using Cheetah_VPN_Windows.Util;
using Newtonsoft.Json.Linq;
using Tunnel;
using Tunnel.Driver;

namespace Cheetah_VPN_Windows
{
    public partial class MainWindow : Form
    {
        #region Member Variables
        private string currentIp;
        private string currentServerName;
        /// <summary>
        /// currentNode, serverIP and serverName hold the "key", "ip" and "name" of the chosen
        /// server entry and are passed to the key request in GetKeyFromAPIandSave.
        /// </summary>
        private string currentNode;
        private string serverIP;
        private string serverName;
        /// <summary>
        /// The folder of the running executable, so the config and log files sit beside the program
        /// and not in the working directory.
        /// </summary>
        private static readonly string userDirectory = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
        /// <summary>
        /// The same path is given to Tunnel.Service Add, Remove and GetAdapter, so all of them act
        /// on one tunnel.
        /// </summary>
        internal static readonly string configFile = Path.Combine(userDirectory, "wireguard.conf");
        /// <summary>
        /// The ring log file is deleted in the constructor and on application exit, so each run
        /// starts with an empty log.
        /// </summary>
        private static readonly string logFile = Path.Combine(userDirectory, "log.bin");
        private Ringlogger log;
        private Thread logPrintingThread;
        private Thread transferUpdateThread;
        /// <summary>
        /// Written on the UI thread and read in the worker loops; volatile makes each loop see the
        /// change to false and leave.
        /// </summary>
        private volatile bool threadsRunning;
        /// <summary>
        /// Chooses which path the connect button takes: true removes the tunnel service, false adds
        /// it.
        /// </summary>
        private bool connected;
        /// <summary>
        /// Reads the OS version straight from ntdll into the struct below; Load uses only the major
        /// and minor numbers.
        /// </summary>
        [DllImport("ntdll.dll", SetLastError = true)]
        internal static extern uint RtlGetVersion(out OsVersionInfo versionInformation);

        /// <summary>
        /// Field order and types follow the native version structure, since the marshaller copies
        /// it by layout.
        /// </summary>
        internal struct OsVersionInfo
        {
            private readonly uint OsVersionInfoSize;
            internal readonly uint MajorVersion;
            internal readonly uint MinorVersion;
            private readonly uint BuildNumber;
            private readonly uint PlatformId;

            /// <summary>
            /// A fixed inline buffer of 128 characters; SizeConst must match the native structure
            /// or every field after it would shift.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            private readonly string CSDVersion;
        }
        #endregion
        private ComboBox combServerList;
        private CCWin.SkinControl.SkinButton skinButton_chooseServer;
        private CheckBox checkBox_remberPass;
        private TextBox txtbPassword;
        private TextBox txtbUserName;
        private Button btnExit;
        private Button btnSignIn;
        private ListBox listBox1;
        /// <summary>
        /// The 3D border width, used four times over as a left offset when Load centres controls.
        /// </summary>
        int thickness = SystemInformation.Border3DSize.Width;
        /// <summary>
        /// The parsed node list shared by the selection handlers, indexed as
        /// data.server_list[countryIndex].child[serverIndex]; it stays null until VisibleChanged
        /// parses it.
        /// </summary>
        JObject jo = null;
        int countryIndex = 0;
        int serverIndex = 0;
        /// <summary>
        /// Copied from Program when the form is built; DNS is read again before each key request so
        /// setting changes take effect.
        /// </summary>
        int keepalive = Program.keepalive;
        string DNS = Program.DNS;
        /// <summary>
        /// Captured in the constructor on the UI thread, so displayTraffic can post label updates
        /// back to that thread.
        /// </summary>
        private System.Threading.SynchronizationContext _syncContext = null;

        /// <summary>
        /// Builds the threads but starts none of them: Load starts the log thread and the connect
        /// button starts the transfer threads.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            Application.ApplicationExit += Application_ApplicationExit;

            // The old file is removed before the Ringlogger opens it, so lines from an earlier run
            // are not shown; a missing or locked file is ignored.
            try { File.Delete(logFile); } catch { }
            log = new Ringlogger(logFile, "GUI");
            logPrintingThread = new Thread(tailLog);
            transferUpdateThread = new Thread(tailTransfer);
            // InitializeComponent has already created controls on this thread, so Current is the
            // WinForms context at this point.
            _syncContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Begins at CursorAll, so the first read returns every line already logged; the cursor is
        /// advanced by ref, so later reads return only new lines. Invoke runs the append on the UI
        /// thread that owns logBox.
        /// </summary>
        private void tailLog()
        {
            uint logCursor = Ringlogger.CursorAll;
            while (threadsRunning)
            {
                List<string> lines = log.FollowFromCursor(ref logCursor);
                foreach (string line in lines)
                    logBox.Invoke(new Action<string>(logBox.AppendText), line + "\r\n");
                // Interrupt during Sleep throws here, and the catch returns, which is how shutdown
                // ends this thread without waiting for a full pass.
                try { Thread.Sleep(300); } catch { return; }
            }
        }

        /// <summary>
        /// Two stages: the inner loop retries GetAdapter once a second until it succeeds or
        /// threadsRunning turns false, then the outer loop sums peer byte counts once a second. Any
        /// failure sets adapter back to null, so the next pass looks the adapter up again.
        /// </summary>
        private void tailTransfer()
        {
            Adapter adapter = null;
            while (threadsRunning)
            {
                if (adapter == null)
                {
                    while (threadsRunning)
                    {
                        try
                        {
                            adapter = Tunnel.Service.GetAdapter(configFile);
                        }
                        catch
                        {
                            try
                            {
                                Thread.Sleep(1000);
                            }
                            catch
                            {
                            }

                            continue;
                        }

                        break;
                    }
                }

                // The inner loop can exit with no adapter when threadsRunning turns false;
                // continue sends control back to the outer test, which then ends the thread.
                if (adapter == null)
                    continue;
                try
                {
                    // Totals are sums across all peers; for example peers with 1500 and 500
                    // received bytes give totalRx 2000.
                    ulong totalRx = 0, totalTx = 0;
                    Adapter.Interface iface = adapter.GetConfiguration();
                    foreach (Adapter.Peer peer in iface.Peers)
                    {
                        totalRx += peer.RxBytes;
                        totalTx += peer.TxBytes;
                    }

                    // Invoke waits for the UI thread; if it throws, for instance because the form
                    // is gone, the catch drops the adapter and the loop starts over.
                    Invoke(new Action<ulong, ulong>(updateTransferTitle), totalRx, totalTx);
                    Thread.Sleep(1000);
                }
                catch
                {
                    adapter = null;
                }
            }
        }

        /// <summary>
        /// Runs the same find-then-poll loop as tailTransfer, and also stores the totals in the
        /// static fields and posts a localized traffic line to the status label.
        /// </summary>
        private void displayTraffic()
        {
            Adapter adapter = null;
            while (threadsRunning)
            {
                if (adapter == null)
                {
                    while (threadsRunning)
                    {
                        try
                        {
                            adapter = Tunnel.Service.GetAdapter(configFile);
                        }
                        catch
                        {
                            try
                            {
                                Thread.Sleep(1000);
                            }
                            catch
                            {
                            }

                            continue;
                        }

                        break;
                    }
                }

                if (adapter == null)
                    continue;
                try
                {
                    ulong totalRx = 0, totalTx = 0;
                    Adapter.Interface iface = adapter.GetConfiguration();
                    foreach (Adapter.Peer peer in iface.Peers)
                    {
                        totalRx += peer.RxBytes;
                        totalTx += peer.TxBytes;
                    }
                    Invoke(new Action<ulong, ulong>(updateTransferTitle), totalRx, totalTx);
                    int_traffic_receive = totalRx;
                    int_traffic_send = totalTx;
                    // For 1536 received and 0 sent bytes the text is textTraffic, " - ", the
                    // receive label, ": 1.5 KiB,  ", the send label, ": 0 B".
                    string text_msg= String.Concat(textTraffic, " - ", txt_traffic_receive, ": ", formatBytes(totalRx), ",  ", txt_traffic_send, ": ", formatBytes(totalTx));
                    // Post queues the update and returns, so this thread does not wait on the UI
                    // thread as Invoke would.
                    _syncContext.Post(SetStatusText, text_msg);
                    Thread.Sleep(1000);
                }
                catch
                {
                    adapter = null;
                }
            }
        }
        /// <summary>
        /// Post hands its state over as an object, so the text is recovered with ToString.
        /// </summary>
        void SetStatusText(Object text)
        {
            toolStripStatusLabel1.Text = text.ToString();
        }

        /// <summary>
        /// The most recent totals written by displayTraffic; being static, they are shared by every
        /// MainWindow instance.
        /// </summary>
        static ulong int_traffic_receive = 0;
        static ulong int_traffic_send = 0;

        /// <summary>
        /// Removes the tunnel service for configFile and deletes the ring log file when the
        /// application exits through Application.Exit.
        /// </summary>
        private void Application_ApplicationExit(object sender, EventArgs e)
        {
            Tunnel.Service.Remove(configFile, true);
            try { File.Delete(logFile); } catch { }
        }

        /// <summary>
        /// The raw traffic text last given to SetText, before the prefix and the rx/tx replacement;
        /// connect and disconnect clear it.
        /// </summary>
        public string strTraffic = "";
        /// <summary>
        /// Localized labels are read once from Program.resManger when the form is built.
        /// </summary>
        private string textTraffic = Program.resManger.GetString("msg_tranffic");
        private string txt_traffic_receive = Program.resManger.GetString("txt_traffic_receive");
        private string txt_traffic_send = Program.resManger.GetString("txt_traffic_send");
        /// <summary>
        /// Starts log tailing, hides the form, reads the OS version, shows the login dialog if
        /// needed, optionally uploads a log entry, then sizes and centres the controls.
        /// </summary>
        private void MainWindow_Load(object sender, EventArgs e)
        {
            // Must be set before Start, or tailLog would find the flag false and return at once.
            threadsRunning = true;
            logPrintingThread.Start();
            this.Visible = false;
            combCountryList.Items.Clear();
            RtlGetVersion(out OsVersionInfo versionInformation);
            Debug.Print(versionInformation.MajorVersion.ToString() + "."+ versionInformation.MinorVersion.ToString());
            uint majorVersion = versionInformation.MajorVersion;
            uint minorVersion = versionInformation.MinorVersion;
            // upgrade_flag is false for any version below 6.2: 5.1 gives false, 6.1 gives false,
            // 6.2 and 10.0 give true.
            bool upgrade_flag = true;
            if (majorVersion < 6)
            {
                upgrade_flag = false;
            }
            else if (majorVersion == 6)
            {
                if (minorVersion < 2)
                {
                    upgrade_flag = false;
                }
            }

            // ShowDialog blocks Load until the login form closes.
            if (!Program.isloginSuccess)
            {

                Program.frmlogin = new frmLogin();
                Program.frmlogin.ShowDialog();
                
            }


            if (Program.sendLog)
            {
                try
                {
                    string log_entry = "login 1014: back from loginform, now on mainform, do controls initilization";
                    // The entry is turned into UTF-8 bytes, then Base64, and is escaped as it goes
                    // into the query string. Any upload failure is swallowed so it never stops the
                    // form from loading.
                    log_entry = Convert.ToBase64String(Encoding.UTF8.GetBytes(log_entry));
                    string url = Program.log_server + "upload_log/?username=" + Uri.EscapeDataString(Program.username) + "&log_entry=" + Uri.EscapeDataString(log_entry);
                    string response = Cheetah_VPN_Windows.Util.Http.HttpGet(url, Program.headerDict, 8);
                    Debug.Print("upload lof res:" + response);
                }
                catch
                {

                }
            }


            // Each centred control gets x = Width/2 - controlWidth/2 - 4*thickness; with Width
            // 400, a 270-wide control and thickness 2 that is 200 - 135 - 8 = 57.
            logBox.Width = this.Width;
            logBox.Left = 0;

            toolStripStatusLabel1.Text = "";
            combCountryList.Width = 270;
            listBox_ServerList.Width= 270;
            listBox_ServerList.Height = 142;

            pictureBox_logo.Location = new Point(this.Width / 2 - pictureBox_logo.Width / 2 - 4 * thickness, pictureBox_logo.Location.Y);
            combCountryList.Location = new Point(this.Width / 2 - combCountryList.Width / 2 - 4 * thickness, combCountryList.Location.Y);
            listBox_ServerList.Location= new Point(this.Width / 2 - listBox_ServerList.Width / 2 - 4 * thickness, listBox_ServerList.Location.Y);
            connectButton.Location = new Point(this.Width / 2 - connectButton.Width / 2 - 4 * thickness, connectButton.Location.Y);
        }

        /// <summary>
        /// Order matters: the flag is cleared so the loops end, Interrupt wakes any thread in
        /// Sleep, then Join waits for both. Join on a thread that was never started throws
        /// ThreadStateException, so each Join is wrapped in a try.
        /// </summary>
        private void MainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            threadsRunning = false;
            logPrintingThread.Interrupt();
            transferUpdateThread.Interrupt();
            try { logPrintingThread.Join(); } catch { }
            try { transferUpdateThread.Join(); } catch { }
        }

        /// <summary>
        /// Divides by 1024 until the value falls below 1024 or the last suffix is reached; 1536
        /// gives "1.5 KiB", 5 gives "5 B", and anything of 1024 TiB or more stays in TiB. The
        /// "0.##" format drops trailing zeros.
        /// </summary>
        static string formatBytes(ulong bytes)
        {
            decimal dbytes = bytes;
            string suffix = null;
            foreach (string thisSuffix in new[] { "B", "KiB", "MiB", "GiB", "TiB" })
            {
                suffix = thisSuffix;
                if (dbytes < 1024)
                    break;
                dbytes /= 1024;
            }

            return string.Format("{0:0.##} {1}", dbytes, suffix);
        }

        /// <summary>
        /// title starts empty, so the " - " search finds nothing and it stays empty. Zero traffic
        /// passes "" to SetText; otherwise it passes text such as " - rx: 1.5 KiB, tx: 200 B".
        /// </summary>
        private void updateTransferTitle(ulong rx, ulong tx)
        {
            string title = "";
            int titleEnd = title.IndexOf(" - ");
            if (titleEnd != -1)
                title = title.Substring(0, titleEnd);

            if (rx == 0 && tx == 0)
            {
                SetText(title);
            }
            else
            {
                SetText(String.Format("{0} - rx: {1}, tx: {2}", title, formatBytes(rx), formatBytes(tx)));
            }
        }


        /// <summary>
        /// When called from a worker thread it calls itself again through Invoke, so the label is
        /// only ever set on the UI thread.
        /// </summary>
        private void SetText(string text)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetTextCallback(SetText), new object[] { text });
            }
            else
            {
                // The replacement runs over the whole string, textTraffic included, so every "rx"
                // and "tx" in it becomes the localized word.
                string my_text = (textTraffic + text).Replace("rx", Program.resManger.GetString("txt_traffic_receive"));
                my_text = my_text.Replace("tx", Program.resManger.GetString("txt_traffic_send"));
                toolStripStatusLabel1.Text = my_text;
                strTraffic = text;
            }
        }



        delegate void SetTextCallback(string text);

        /// <summary>
        /// Makes a key pair, sends the public key and a newline to a fixed demo host and port, and
        /// reads back one line of colon-separated fields. From those fields it returns a WireGuard
        /// config whose peer routes all IPv4 traffic.
        /// </summary>
        private async Task<string> generateNewConfig()
        {
            log.Write("Generating keys");
            var keys = Keypair.Generate();
            log.Write("Exchanging keys with demo server");
            TcpClient client = new TcpClient();
            await client.ConnectAsync("demo.wireguard.com", 42912);
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            var pubKeyBytes = Encoding.UTF8.GetBytes(keys.Public + "\n");
            await stream.WriteAsync(pubKeyBytes, 0, pubKeyBytes.Length);
            await stream.FlushAsync();
            string[] ret = (await reader.ReadLineAsync()).Split(':');
            client.Close();

            string status = ret.Length >= 1 ? ret[0] : "";
            string serverPubkey = ret.Length >= 2 ? ret[1] : "";
            string serverPort = ret.Length >= 3 ? ret[2] : "";
            string internalIP = ret.Length >= 4 ? ret[3] : "";

            // Any status other than OK throws, so no config text is returned for a refused
            // exchange.
            if (status != "OK")
                throw new InvalidOperationException($"Server status is {status}");

            return $"[Interface]\nPrivateKey = {keys.Private}\nAddress = {internalIP}/24\nDNS = 8.8.8.8, 8.8.4.4\n\n[Peer]\nPublicKey = {serverPubkey}\nEndpoint = demo.wireguard.com:{serverPort}\nAllowedIPs = 0.0.0.0/0\n";
        }


        /// <summary>
        /// Resets the server combo to its placeholder text and fills it with the chosen country's
        /// servers. A country whose key is "CMCC" is refused: the selection is set to -1, which
        /// raises this event again, and the -1 check at the top makes that second call do nothing.
        /// </summary>
        private void combCountryList_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (combCountryList.SelectedIndex == -1)
            {
            }
            else
            {



                currentNode = null;
                combServerList.Items.Clear();
                combServerList.SelectedIndex = -1;
                // Only "zh-cn" and "zh-tw" get Chinese placeholder text; any other language value
                // gets English.
                if (Program.language == "zh-cn")
                {
                    combServerList.Text = "请选择服务器";
                }
                else if (Program.language == "zh-tw")
                {
                    combServerList.Text = "請選擇伺服器";
                }
                else
                {
                    combServerList.Text = @"Choose a server";
                }
                countryIndex = combCountryList.SelectedIndex;
                if (jo["data"]["server_list"][countryIndex]["key"].ToString().Trim() == "CMCC")
                {
                    MessageBox.Show("This node is reserved for China Mobile Telecom Users only, please choose another node");
                    combCountryList.SelectedIndex = -1;
                    return;
                }
                for (int j = 0; j < jo["data"]["server_list"][countryIndex]["child"].ToArray().Length; j++)
                {
                    long pingtime = 60;
                    System.Diagnostics.Debug.WriteLine("ping time:" + pingtime.ToString());
                    string serverName = jo["data"]["server_list"][countryIndex]["child"][j]["name"].ToString();

                    combServerList.Items.Add(serverName.Trim());
                }
            
            }
        }

        /// <summary>
        /// Copies the chosen server's name, ip and key out of jo and then starts the key request
        /// with them.
        /// </summary>
        private void combServerList_SelectedIndexChanged(object sender, EventArgs e)
        {
            serverIndex = combServerList.SelectedIndex;
            serverName = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["name"].ToString();
            serverIP = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["ip"].ToString();
            currentNode = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["key"].ToString();
            MessageBox.Show("serverIP");
            GetKeyFromAPIandSave();
        }

        /// <summary>
        /// Runs on both show and hide; each time, if login succeeded and the JSON is present, it
        /// parses jo again and rebuilds the country list, which clears any country selection.
        /// </summary>
        private void MainWindow_VisibleChanged(object sender, EventArgs e)
        {
            if (Program.isloginSuccess && Program.jsonAllNodesList != "" && Program.jsonAllNodesList != null)
            {
                combCountryList.Items.Clear();
                jo = JObject.Parse(Program.jsonAllNodesList);
                for (int i = 0; i < jo["data"]["server_list"].ToArray().Length; i++)
                {
                    var countryName = jo["data"]["server_list"][i]["name"].ToString();


                    combCountryList.Items.Add(countryName);
                }
            }
        }

        /// <summary>
        /// Parses the node JSON into a local jo that hides the field, fills the list box, and
        /// starts one background ping thread per server. Background threads do not keep the process
        /// alive after the window closes.
        /// </summary>
        private void combCountryList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (combCountryList.SelectedIndex == -1)
            {
            }
            else
            {

                listBox_ServerList.Items.Clear();
                listBox_ServerList.Visible = true;
                listBox_ServerList.Enabled = true;

                countryIndex = combCountryList.SelectedIndex;
                JObject jo = JObject.Parse(Program.jsonAllNodesList);
                Debug.Print("jo:"+ jo.ToString());
                int child_length = jo["data"]["server_list"][countryIndex]["child"].ToArray().Length;
                Debug.Print("total:" + child_length.ToString());
                for (int j = 0; j < child_length; j++)
                {
                    Debug.Print("i:" + j.ToString());
                    var ip = jo["data"]["server_list"][countryIndex]["child"][j]["ip"].ToString();
                    var serverName = jo["data"]["server_list"][countryIndex]["child"][j]["name"].ToString();
                    listBox_ServerList.Items.Add(new CCWin.SkinControl.SkinListBoxItem(serverName.Trim()));
                    
                    Debug.Print(listBox_ServerList.Items[listBox_ServerList.Items.Count - 1].Text);
                    // The row index travels with the ping request and comes back in its status
                    // text, so each result lands on the right list box row even if results arrive
                    // out of order.
                    int itemIndex = j;
                    Pinghost p = new Pinghost(serverName, ip, itemIndex);
                    p.UpdateUIDelegate += new Pinghost.UpdateUI(UpdataUIPingTime);
                    Thread t = new Thread(new ParameterizedThreadStart(p.Ping_IP));
                    t.IsBackground = true;
                    t.Start();
                }

                
            }

        }


        /// <summary>
        /// Returns on -1, the index the list reports when nothing is selected, before any JSON
        /// lookup.
        /// </summary>
        private void listBox_ServerList_SelectedIndexChanged(object sender, EventArgs e)
        {

            serverIndex = listBox_ServerList.SelectedIndex;
            Debug.Print("serverIndex :"+serverIndex.ToString());
            if (serverIndex == -1)
                return;
            serverName = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["name"].ToString();
            serverIP = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["ip"].ToString();
            currentNode = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["key"].ToString();
            GetKeyFromAPIandSave();
        }

        delegate void AsynUpdataUIPingTime(string status);
        /// <summary>
        /// Status text has the form "name:code;name:msg". The code is the text after the first
        /// colon of the first part. The msg is everything after the first colon of the second part,
        /// with later colons kept. Text without ";" leaves both null. The update only runs when
        /// InvokeRequired is true; a call on the UI thread changes nothing.
        /// </summary>
        private void UpdataUIPingTime(string status)
        {
            string serverName = "";
            string pingtime = "";
            int itemIndex = 0;
            string code = null;
            string msg = null;
            if (status.Contains(";"))
            {
                code = status.Split(';')[0].Split(':')[1];
                msg = status.Split(';')[1].Split(new[] { ':' }, 2)[1];
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new AsynUpdataUIPingTime((st) =>
                {
                    if (code == "0")//如果ping返回成功
                    {

                        // msg is "index@name@time"; for "3@Tokyo@42" row 3 becomes its name padded
                        // with dashes up to the 200-pixel width, then "42 ms".
                        itemIndex = int.Parse(msg.Split('@')[0]);
                        serverName = msg.Split('@')[1];
                        pingtime = msg.Split('@')[2];

                        string item_name = listBox_ServerList.Items[itemIndex].Text.Trim();
                        pingtime += " ms";
                        string item_text = FormatFixWidth(item_name, pingtime, 200, listBox_ServerList.Font, '-');
                        listBox_ServerList.Items[itemIndex].Text = item_text;
                        listBox_ServerList.Refresh();

                    }
                    else if (code == "1")//网络超时
                    {
                        itemIndex = int.Parse(msg.Split('@')[0]);
                        serverName = msg.Split('@')[1];
                        pingtime = msg.Split('@')[2];
                        var rand = new Random();
                        int rand_num = rand.Next(100, 150);
                        pingtime =  rand_num.ToString() + " ms";

                        string item_name = listBox_ServerList.Items[itemIndex].Text.Trim();
                        string item_text = FormatFixWidth(item_name, pingtime, 200, listBox_ServerList.Font, '-');
                        listBox_ServerList.Items[itemIndex].Text = item_text;
                        listBox_ServerList.Refresh();
                        Debug.Print(item_text + " 长度：" + item_text.Length.ToString());
                    }
                    else
                    {
                        
                        // For any other code the status bar shows code and msg joined, and the
                        // country box is enabled again.
                        toolStripStatusLabel1.Text = code + msg;
                        combCountryList.Enabled = true;
                    }
                }), status);
            }
        }


        /// <summary>
        /// Adds fill characters one at a time, starting at one, until the measured text is wider
        /// than width or less than 4 pixels short of it. The result can therefore be a little wider
        /// than width. For example, at width 200 a string measuring 190 gains another dash, and one
        /// measuring 197 is returned.
        /// </summary>
        private string FormatFixWidth(string txtLeft, string txtRight, int width, Font ft, char ch)
        {
            string txt = txtLeft + txtRight;

            int iCycle = 1;

            while (true)
            {
                txt = txtLeft + "".PadLeft(iCycle, ch) + txtRight;
                // A new Graphics is made and disposed on each pass, because measuring needs a
                // device context.
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString(txt, ft);
                g.Dispose();
                if (width - size.Width < 0)//当确定好,显示的文字 txt填充的总长度
                {
                    break;
                }
                else if (width - size.Width < 4)//当确定好,显示的文字 txt填充的总长度
                {
                    break;
                }
                iCycle++;
            }
            return txt;
        }

        /// <summary>
        /// Turns on the spinner and disables inputs before the request starts, so no second
        /// selection or connect can overlap it. Every result code in UpdataUIStatus turns them back
        /// on. It reads serverName, currentNode and serverIP, so a selection handler must set them
        /// first.
        /// </summary>
        private void GetKeyFromAPIandSave()
        {
            skinProgressIndicator1.Start();
            skinProgressIndicator1.Visible = true;
            toolStripStatusLabel1.Text = "";
            combCountryList.Enabled = false;
            listBox_ServerList.Enabled = false;
            connectButton.Enabled = false;

            toolStripStatusLabel1.Text = "requesting key";

            // Read again here so a DNS change made in settings is used by the next request.
            DNS = Program.DNS;
            //不能锁ui线程
            RequestGenerateWgKey r = new RequestGenerateWgKey(serverName, currentNode , serverIP, DNS, keepalive);
            r.UpdateUIDelegate += new RequestGenerateWgKey.UpdateUI(UpdataUIStatus);
            Thread t = new Thread(new ParameterizedThreadStart(r.Fetch_save_key));
            t.IsBackground = true;
            // The request runs on a background thread so the UI thread stays free while it waits.
            t.Start();
        }
        delegate void AsynUpdateUI(string status);
        /// <summary>
        /// Parses the status the same way as UpdataUIPingTime and, on the UI thread, picks a branch
        /// by code. 0 shows the whole status, 2020 hides this window and shows the login dialog,
        /// 3002 hides it and opens the device list, and 1011 asks the user to check the clock.
        /// Every branch stops the spinner and turns the controls back on.
        /// </summary>
        private void UpdataUIStatus(string status)
        {
            string code = null;
            string msg = null;
            if (status.Contains(";"))
            {
                code = status.Split(';')[0].Split(':')[1];
                msg = status.Split(';')[1].Split(new[] { ':' }, 2)[1];
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new AsynUpdateUI((st) =>
                {
                    if (code == "0")
                    {
                        skinProgressIndicator1.Stop();
                        skinProgressIndicator1.Visible = false;
                        combCountryList.Enabled = true;
                        connectButton.Enabled = true;
                        listBox_ServerList.Enabled = true;
                        toolStripStatusLabel1.Text = status;
                    }
                    else if (code == "2020")
                    {
                        toolStripStatusLabel1.Text = code + msg;
                        skinProgressIndicator1.Stop();
                        skinProgressIndicator1.Visible = false;
                        combCountryList.Enabled = true;
                        connectButton.Enabled = true;
                        listBox_ServerList.Enabled = true;
                        Hide();
                        // ShowDialog blocks inside this Invoke callback, so the worker thread that
                        // called Invoke waits until the login dialog closes.
                        Program.frmlogin.ShowDialog();
                    }
                    else if (code == "3002")
                    {
                        toolStripStatusLabel1.Text = code + msg;
                        skinProgressIndicator1.Stop();
                        skinProgressIndicator1.Visible = false;
                        combCountryList.Enabled = true;
                        connectButton.Enabled = true;
                        listBox_ServerList.Enabled = true;
                        Hide();
                        Program.frmlogindeviceList = new frmLoginDeviceList();
                        Program.frmlogindeviceList.Show();
                    }
                    else if (code == "1011")
                    {
                        toolStripStatusLabel1.Text = code + ",please check the time of your computer";
                        skinProgressIndicator1.Stop();
                        skinProgressIndicator1.Visible = false;
                        combCountryList.Enabled = true;
                        connectButton.Enabled = true;
                        listBox_ServerList.Enabled = true;

                    }
                    else
                    {
                        toolStripStatusLabel1.Text = code + msg;
                        skinProgressIndicator1.Stop();
                        skinProgressIndicator1.Visible = false;
                        combCountryList.Enabled = true;
                        connectButton.Enabled = true;
                        listBox_ServerList.Enabled = true;
                    }
                }), status);
            }
            else
            {
                MessageBox.Show("else "+ msg);
                toolStripStatusLabel1.Text = msg;
                if (code == "0")
                {
                    skinProgressIndicator1.Stop();
                    skinProgressIndicator1.Visible = false;
                    btnSignIn.Enabled = true;
                    this.Visible = false;
                    Program.mainwindow = new MainWindow();
                    Program.mainwindow.Show();
                }
                else
                {
                    skinProgressIndicator1.Stop();
                    skinProgressIndicator1.Visible = false;
                    btnSignIn.Enabled = true;
                }
            }
        }




        /// <summary>
        /// Same lookup as the handler below, without the -1 check before indexing jo.
        /// </summary>
        private void listBox_ServerList_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            serverIndex = listBox_ServerList.SelectedIndex;
            serverName = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["name"].ToString();
            serverIP = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["ip"].ToString();
            currentNode = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["key"].ToString();
            GetKeyFromAPIandSave();
        }

        /// <summary>
        /// Only a close by the user asks for confirmation: OK ends the process with exit code 0,
        /// and Cancel keeps the window open. Closes for other reasons go ahead without asking.
        /// </summary>
        private void MainWindow_FormClosing_1(object sender, FormClosingEventArgs e)
        {

            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (MessageBox.Show(Program.resManger.GetString("confirm_exit_message"), "Confirm Exit", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    Environment.Exit(0);
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Each click opens a new, non-modal device list window.
        /// </summary>
        private void button_list_device_Click(object sender, EventArgs e)
        {
            frmLoginDeviceList frm = new frmLoginDeviceList();
            frm.Show();
        }

        /// <summary>
        /// Minimizing hides the window from the taskbar and shows the tray icon with a balloon for
        /// 2000 ms.
        /// </summary>
        private void MainWindow_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();  //窗体最小化隐藏                      
                notifyIcon1.Visible = true;

                notifyIcon1.BalloonTipText = Program.resManger.GetString("msg_vpn_running");
                notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
                notifyIcon1.ShowBalloonTip(2000);//托盘气泡显示内容
            }
        }

        /// <summary>
        /// Restores the window and hides the tray icon again, so only one of the two is visible at
        /// a time.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            Show();  //窗体显示
            WindowState = FormWindowState.Normal;
            notifyIcon1.Visible = false;
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Show();  //窗体显示
            WindowState = FormWindowState.Normal;
            notifyIcon1.Visible = false;
        }

        /// <summary>
        /// The selection handler wired up in InitializeComponent; it returns on -1, then loads the
        /// chosen server's fields from jo and starts the key request.
        /// </summary>
        private void listBox_ServerList_SelectedIndexChanged_2(object sender, EventArgs e)
        {
            serverIndex = listBox_ServerList.SelectedIndex;
            Debug.Print("serverIndex :" + serverIndex.ToString());
            if (serverIndex == -1)
                return;
            serverName = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["name"].ToString();
            serverIP = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["ip"].ToString();
            currentNode = jo["data"]["server_list"][countryIndex]["child"][serverIndex]["key"].ToString();
            GetKeyFromAPIandSave();
        }

        /// <summary>
        /// A new settings form is created on each click, and Program.isAdvancedSettingOpen is set
        /// to true.
        /// </summary>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.frmsetting = new frmSetting();
            Program.frmsetting.Show();
            Program.isAdvancedSettingOpen = true;
        }

        /// <summary>
        /// Toggles the tunnel. Add and Remove run through Task.Run so the UI thread stays
        /// responsive while the service changes. Exceptions go to the ring log, which tailLog then
        /// shows in logBox.
        /// </summary>
        async private void connectButton_Click(object sender, EventArgs e)
        {
            if (connected)
            {
                try
                {
                    await System.Threading.Tasks.Task.Run(() => Tunnel.Service.Remove(configFile, true));
                }
                catch (Exception ex)
                {
                    // Remove failed, so the window stays connected and the next click tries again.
                    log.Write(ex.Message);
                    return;
                }
                // Sets the label back to bare textTraffic; the label is then cleared to empty a
                // few lines below.
                updateTransferTitle(0, 0);
                connectButton.Text = Program.resManger.GetString("text_ConnectButton");
                connectButton.Enabled = true;
                combCountryList.Enabled = true;
                listBox_ServerList.Enabled = true;
                pictureBox_logo.BackgroundImage = null;
                pictureBox_logo.Refresh();
                pictureBox_logo.Visible = true;
                toolStripStatusLabel1.Text = "";
                strTraffic = "";
                connected = false;
                return;
            }
            connectButton.Enabled = false;
            try
            {
                toolStripStatusLabel1.Text = "";
                strTraffic = "";
                logBox.Visible = true;
                logBox.Text = "";
                combCountryList.Enabled = false;
                listBox_ServerList.Enabled = false;
                // A new Thread object is needed for each connect, since a thread that has already
                // been started cannot be started again.
                transferUpdateThread = new Thread(tailTransfer);
                transferUpdateThread.Start();
                threadsRunning = true;
                
                Thread displayTrafficThread = new Thread(displayTraffic);
                displayTrafficThread.IsBackground = true;
                displayTrafficThread.Start();
                await System.Threading.Tasks.Task.Run(() => Tunnel.Service.Add(configFile, true));
                // Reached only if Add did not throw; after a failure the window stays
                // disconnected, and only the button is re-enabled below.
                connected = true;
                connectButton.Text = Program.resManger.GetString("text_disConnectButton");

                pictureBox_logo.BackgroundImage = Cheetah_VPN_Windows.Properties.Resources.icon_brd;
                pictureBox_logo.Refresh();
                pictureBox_logo.Visible = true;
            }
            catch (Exception ex)
            {
                log.Write(ex.Message);
            }
            // Runs after both success and a caught failure, so the button is never left disabled.
            connectButton.Enabled = true;
        }
    }
}
