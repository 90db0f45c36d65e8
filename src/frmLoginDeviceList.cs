/*
 * Builds a window that, on Load, runs user_loginlist on a background thread. Its status strings
 * come back through UpdataUIStatus, which splits out code and message and updates the controls on
 * the UI thread. On code 100 it reads Program.jsonLoginDevices and adds one row per device,
 * marking this machine's imei. Closing the window brings the sign-in window back when the main
 * window is hidden.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Cheetah_VPN_Windows.API;
using Newtonsoft.Json.Linq;

namespace Cheetah_VPN_Windows
{
    /// <summary>
    /// Lists the devices signed in to Program.username, fetched off the UI thread.
    /// </summary>
    public class frmLoginDeviceList : Form
    {
        private ListBox listBox_devices;
        private Label label_status;

        public frmLoginDeviceList()
        {
            listBox_devices = new ListBox { Dock = DockStyle.Fill };
            label_status = new Label { Dock = DockStyle.Bottom, Height = 22 };
            Controls.Add(listBox_devices);
            Controls.Add(label_status);
            ClientSize = new Size(440, 200);
            Text = "Signed-in devices";
            StartPosition = FormStartPosition.CenterScreen;
            Load += frmLoginDeviceList_Load;
            FormClosed += frmLoginDeviceList_FormClosed;
        }

        private void frmLoginDeviceList_Load(object sender, EventArgs e)
        {
            label_status.Text = "loading";
            user_loginlist loginlist = new user_loginlist(Program.imei, Program.username);
            // Registered before the thread starts, so no status can be missed.
            loginlist.UpdateUIDelegate += UpdataUIStatus;
            Thread thread = new Thread(obj =>
            {
                try
                {
                    loginlist.get_user_loginlist(obj);
                }
                catch (Exception ex)
                {
                    // Turns an exception that escapes get_user_loginlist into a 901 status, as
                    // CheckLogin does. An unhandled exception on this thread would otherwise end
                    // the process.
                    UpdataUIStatus("code:901;msg:" + ex.GetBaseException().Message);
                }
            });
            // A background thread does not keep the process alive once the windows are closed.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// user_loginlist reports code 100 once Program.jsonLoginDevices holds the list.
        /// </summary>
        private void UpdataUIStatus(string status)
        {
            // Expects "code:X;msg:Y". Splitting msg with a count of 2 keeps colons inside the
            // message, so "code:901;msg:Host: not found" gives "Host: not found".
            string code = status.Split(';')[0].Split(':')[1];
            string msg = status.Split(';')[1].Split(new[] { ':' }, 2)[1];
            // BeginInvoke on a disposed form throws, so late statuses after closing are dropped.
            if (IsDisposed)
                return;
            BeginInvoke(new Action(() =>
            {
                // Code and message are joined with no separator, e.g. "100ok".
                label_status.Text = code + msg;
                if (code == "100")
                {
                    foreach (JToken device in JObject.Parse(Program.jsonLoginDevices)["data"])
                        listBox_devices.Items.Add(device["imei"] + "  " + device["login_time"] + (device["imei"].ToString() == Program.imei ? "  (this device)" : ""));
                }
            }));
        }

        /// <summary>
        /// A user who met the device limit has no other window, so the sign-in window comes back.
        /// </summary>
        private void frmLoginDeviceList_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Program.mainwindow and Program.frmlogin must both exist by the time this window
            // closes.
            if (!Program.mainwindow.Visible)
                Program.frmlogin.Visible = true;
        }
    }
}
