/*
 * Keeps the client's shared state in static fields. These are endpoints and the log switch read
 * once from App.config, request settings, and values that sign-in fills in (token, username, node
 * and device lists) for the windows and controllers to read. Main starts the Windows Forms message
 * loop on MainWindow.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Resources;
using System.Windows.Forms;
using Cheetah_VPN_Windows.MainUI;
using Cheetah_VPN_Windows.Util;

namespace Cheetah_VPN_Windows
{
    static class Program
    {
        /// <summary>
        /// AppSettings gives null for a missing key, so a missing entry only fails later, when a
        /// request uses it.
        /// </summary>
        public static string apiURL = ConfigurationManager.AppSettings["apiURL"];
        public static string WgKeyApi = ConfigurationManager.AppSettings["WgKeyApi"];
        public static string apiGateWay = ConfigurationManager.AppSettings["apiGateWay"];
        public static string log_server = ConfigurationManager.AppSettings["log_server"];
        /// <summary>
        /// Only the exact lower-case string "true" turns logging on; "True" leaves it off.
        /// </summary>
        public static bool sendLog = ConfigurationManager.AppSettings["sendLog"] == "true";
        /// <summary>
        /// Http.Send copies every entry onto each request; it starts empty.
        /// </summary>
        public static Dictionary<string, string> headerDict = new Dictionary<string, string>();
        /// <summary>
        /// In seconds, passed to HttpClient.Timeout for each request.
        /// </summary>
        public static int timeoutSec = 10;
        public static int keepalive = 25;
        public static string DNS = "8.8.8.8";
        public static string token = "";
        // An id of this machine, sent as the device's imei.
        public static string imei = Encrypt.MD5Hash(Environment.MachineName);
        public static string username = "";
        public static string userType = "individual";
        public static string language = "en";
        public static bool isloginSuccess = false;
        public static bool isAdvancedSettingOpen = false;
        /// <summary>
        /// Holds the whole decrypted login reply, set by CheckLogin on code 0.
        /// </summary>
        public static string jsonAllNodesList = "";
        public static string jsonLoginDevices = "";
        public static ResourceManager resManger = Properties.Resources.ResourceManager;
        public static MainWindow mainwindow;
        public static frmLogin frmlogin;
        public static frmLoginDeviceList frmlogindeviceList;
        public static frmSetting frmsetting;

        /// <summary>
        /// Windows Forms needs a single-threaded COM apartment on the UI thread for dialogs, the
        /// clipboard and drag-and-drop.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // MainWindow_Load opens the sign-in dialog itself.
            mainwindow = new MainWindow();
            Application.Run(mainwindow);
        }
    }
}
