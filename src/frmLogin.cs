/*
 * Signs a user in on the login form and routes them on according to the server's reply. Sign-in
 * saves or clears the stored credentials, then runs a CheckLogin worker on a background thread.
 * The worker reports back through UpdataUIStatus as one "code:…;msg:…" string, and that method
 * marshals onto the UI thread to show the result. Depending on the code, it shows the main window,
 * opens the device list, or re-enables the sign-in button. Load centres the logo controls,
 * restores saved credentials and fills the account-type combo. The register link asks the API
 * gateway for a site URL and opens it only when it is http or https.
 */
using System;
using System.Net.Http;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Cheetah_VPN_Windows.Controller;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Cheetah_VPN_Windows
{
    public partial class frmLogin : Form
    {
        /// <summary>
        /// Panel size used by skinPanelBack_Paint; it is 10×10 until frmLogin_Load copies the real
        /// panel size into it.
        /// </summary>
        private int skinPanelBack_Width = 10;
        private int skinPanelBack_Height = 10;

        public frmLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Matches the UpdataUIStatus signature, so the callback can be passed to Control.Invoke.
        /// </summary>
        private delegate void AsynUpdateUI(string status);

        /// <summary>
        /// Receives the login result from CheckLogin's UpdateUIDelegate, splits it into code and
        /// msg, and updates the form for that code.
        /// </summary>
        private void UpdataUIStatus(string status)
        {
            // 解析 status 字符串
            string code = null;
            string msg = null;

            // 检查并解析 status 字符串
            if (status.Contains(";"))
            {
                // For "code:0;msg:ok", the part before ';' is "code:0" and the text after its
                // first ':' is "0"; without a ';', code and msg stay null.
                code = status.Split(';')[0].Split(':')[1]; // 解析 code
                // The split is capped at 2 parts so colons inside the message survive: "msg:a:b"
                // gives "a:b". A ';' inside the message still cuts it there.
                msg = status.Split(';')[1].Split(new[] { ':' }, 2)[1];  // 解析 msg
            }

            // Calls from the worker thread take this branch and run the handler on the UI thread
            // through Invoke, which blocks the worker until the UI update finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new AsynUpdateUI(delegate (string st)
                {
                    // Each branch stops and hides the spinner and re-enables sign-in; only the
                    // branches for codes "0" and "3002" leave this form.
                    if (code == "0")
                    {
                        this.toolStripStatusLabel1.Text = code + msg;
                        this.skinProgressIndicator1.Stop();
                        this.skinProgressIndicator1.Visible = false;
                        this.btnSignIn.Enabled = true;

                        // 確保 MainWindow 正確顯示
                        Program.isloginSuccess = true;
                        // Ends ShowDialog as closing does, so that the windows it disabled are enabled again.
                        this.DialogResult = DialogResult.OK;
                        this.Visible = false;
                        Program.mainwindow.Visible = true;
                    }
                    else if (code == "3002")
                    {
                        this.toolStripStatusLabel1.Text = code + msg;
                        this.skinProgressIndicator1.Stop();
                        this.skinProgressIndicator1.Visible = false;
                        this.btnSignIn.Enabled = true;
                        this.Hide();
                        // Code 3002 hides this form and shows frmLoginDeviceList modally, so the
                        // invoked call does not return until that dialog closes.
                        Program.frmlogindeviceList = new frmLoginDeviceList();
                        Program.frmlogindeviceList.ShowDialog();
                    }
                    else if (code == "1011")
                    {
                        // For code 1011 the server message is replaced with a prompt to check the
                        // computer clock.
                        this.toolStripStatusLabel1.Text = code + ",please check the time of your computer";
                        this.skinProgressIndicator1.Stop();
                        this.skinProgressIndicator1.Visible = false;
                        this.btnSignIn.Enabled = true;
                    }
                    else
                    {
                        this.toolStripStatusLabel1.Text = code + msg;
                        skinProgressIndicator1.Stop();
                        this.skinProgressIndicator1.Visible = false;
                        this.btnSignIn.Enabled = true;
                    }
                }), status); // 确保传递包含 code 和 msg 的 status
            }
            else
            {
                // Used only when the caller is already on the UI thread; here a new MainWindow is
                // created rather than the existing Program.mainwindow being reused.
                MessageBox.Show("else " + msg);
                this.toolStripStatusLabel1.Text = msg;
                if (code == "0")
                {
                    this.skinProgressIndicator1.Stop();
                    this.skinProgressIndicator1.Visible = false;
                    this.btnSignIn.Enabled = true;
                    this.Visible = false;
                    Program.mainwindow = new MainWindow();
                    Program.mainwindow.Show();
                }
                else
                {
                    skinProgressIndicator1.Stop();
                    this.skinProgressIndicator1.Visible = false;
                    this.btnSignIn.Enabled = true;
                }
            }
        }



        private void frmLogin_Load(object sender, EventArgs e)
        {
            // insure that image, logo and progress indicator are at the middle of the form
            int border_size = SystemInformation.Border3DSize.Width;
            // Centres each control horizontally, shifted left by four 3D border widths; a 400-wide
            // form with a 100-wide picture and border 2 gives x = 200 − 50 − 8 = 142.
            pictureBox1.Location = new System.Drawing.Point(this.Width / 2 - pictureBox1.Width / 2 - 4 * border_size, pictureBox1.Location.Y);
            label_logo.Location = new System.Drawing.Point(this.Width / 2 - label_logo.Width / 2 - 4 * border_size, label_logo.Location.Y);
            skinProgressIndicator1.Location = new System.Drawing.Point(this.Width / 2 - skinProgressIndicator1.Width / 2 - 4 * border_size, skinProgressIndicator1.Location.Y);

            toolStripStatusLabel1.Text = "";
            // Credentials are restored only when a username was saved; the password is decrypted
            // with DPAPI for the current Windows user.
            if (Properties.Settings.Default.username != string.Empty)
            {
                txtbUserName.Text = Properties.Settings.Default.username;
                try
                {
                    txtbPassword.Text = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(Properties.Settings.Default.password), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception)
                {
                    // A password that an earlier version saved as plain text; the next sign-in saves it encrypted.
                    txtbPassword.Text = Properties.Settings.Default.password;
                }
                txtbUserName.ForeColor = Color.Black;
                txtbPassword.ForeColor = Color.Black;
                txtbPassword.PasswordChar = '*';
            }

            // Caches the panel size for the gradient painter.
            skinPanelBack_Width = skinPanelBack.Width;
            skinPanelBack_Height = skinPanelBack.Height;

            this.FormBorderStyle = FormBorderStyle.None; // 去除窗体边框
            // Replaces the items from the designer resources with localized strings. Setting index
            // 0 fires the change handler, so Program.userType starts as "individual".
            combo_ent.Items.Clear();
            combo_ent.Items.Add(Program.resManger.GetString("txt_app_individual"));
            combo_ent.Items.Add(Program.resManger.GetString("txt_app_enterprise"));
            combo_ent.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills the cached panel rectangle with a 65° linear gradient; the brush is disposed after
        /// each paint.
        /// </summary>
        private void skinPanelBack_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle RoundRect = new Rectangle(0, 0, skinPanelBack_Width, skinPanelBack_Height);
            Brush gdibr = new System.Drawing.Drawing2D.LinearGradientBrush(RoundRect, Color.FromArgb(255, 95, 238, 254), Color.FromArgb(255, 65, 129, 255), 65f);//画刷
            graphics.FillRectangle(gdibr, RoundRect);
            gdibr.Dispose();
        }

        /// <summary>
        /// Clears the placeholder, in any of its three language forms, when the box gains focus, so
        /// that typed text is not appended to it.
        /// </summary>
        private void txtbUserName_Enter(object sender, EventArgs e)
        {
            if (txtbUserName.Text == "*Enter Username" || txtbUserName.Text == "*输入用户名" || txtbUserName.Text == "*輸入用戶名")
            {
                txtbUserName.Text = "";
                txtbUserName.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// An empty box gets the English placeholder back in the inactive colour.
        /// </summary>
        private void txtbUserName_Leave(object sender, EventArgs e)
        {
            if (txtbUserName.Text == "")
            {
                txtbUserName.Text = "*Enter Username";//*用户名
                txtbUserName.ForeColor = SystemColors.InactiveCaption;
            }
        }

        private void txtbPassword_Enter(object sender, EventArgs e)
        {
            if (txtbPassword.Text == "*Enter Password" || txtbPassword.Text == "*输入密码" || txtbPassword.Text == "*輸入密碼")
            {
                txtbPassword.Text = "";
                txtbPassword.PasswordChar = '*';
                txtbPassword.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// PasswordChar '\0' shows the placeholder as readable text; the Enter handler masks with
        /// '*' again once the placeholder is cleared.
        /// </summary>
        private void txtbPassword_Leave(object sender, EventArgs e)
        {
            if (txtbPassword.Text == "")
            {
                txtbPassword.Text = "*Enter Password";//*密码
                txtbPassword.PasswordChar = '\0';
                txtbPassword.ForeColor = SystemColors.InactiveCaption;

            }
        }


        /// <summary>
        /// Both buttons are disabled while the request starts. Exit is re-enabled at the end, but
        /// sign-in stays disabled until UpdataUIStatus re-enables it.
        /// </summary>
        private void btnSignIn_Click(object sender, EventArgs e)
        {
            Debug.Print(Program.apiURL);
            Debug.Print(Program.WgKeyApi);
            btnExit.Enabled = false;
            btnSignIn.Enabled = false;
            // Write user settings to local
            string password = txtbPassword.Text.Trim();
            string username = txtbUserName.Text.Trim();
            Program.username = username;
            // If remember is checked, the password is stored as Base64 of DPAPI-protected UTF-8
            // bytes. If not, Reset returns all settings to their defaults, which also drops any
            // saved username and password.
            if (checkBox_remberPass.Checked)
            {
                Properties.Settings.Default.username = username;
                // Encrypted for this Windows user, so the settings file does not hold the password as plain text.
                Properties.Settings.Default.password = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser));
                Properties.Settings.Default.Save();
            }
            else
            {
                // 重置则恢复默认值
                Properties.Settings.Default.Reset();
            }
            toolStripStatusLabel1.Text = "";
            CheckLogin m_checklogin = new CheckLogin(username, password);
            m_checklogin.UpdateUIDelegate += new CheckLogin.UpdateUI(UpdataUIStatus);
            // Starting without an argument passes null to checkLoginStart. IsBackground lets the
            // process exit even if the request is still running.
            Thread thread = new Thread(new ParameterizedThreadStart(m_checklogin.checkLoginStart));
            thread.IsBackground = true;
            thread.Start();

            skinProgressIndicator1.Start();
            skinProgressIndicator1.Visible = true;
            btnExit.Enabled = true;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Ends the whole process with exit code 0, not just this form.
            Environment.Exit(0);
        }

        private void combo_ent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 after Items.Clear, and leaves userType unchanged.
            if (combo_ent.SelectedIndex == -1)
            {
                return;
            }
            if (combo_ent.SelectedIndex == 0)
            {
                Program.userType = "individual";
            }
            else if(combo_ent.SelectedIndex == 1)
            {
                Program.userType = "ent";
            }
        }

        /// <summary>
        /// Each click calls the gateway and expects JSON whose data.url holds the site address.
        /// </summary>
        private async void linkLabel_register_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var client = new HttpClient();
            string targetUrl;
            try
            {
                var apiRes = await client.GetAsync(Program.apiGateWay);
                Debug.WriteLine("1001:" + apiRes.ToString());
                string res_apigateway = await apiRes.Content.ReadAsStringAsync();
                Debug.Print(res_apigateway);

                // A failed request, non-JSON text or a missing data.url key throws here and is
                // reported below as code 901.
                JObject jo = (JObject)JsonConvert.DeserializeObject(res_apigateway);

                targetUrl = jo["data"]["url"].ToString();
                Debug.WriteLine("腾讯网关返回值 网站主页:" + targetUrl);
            }
            catch (Exception)
            {
                var code = "901";
                var msg = Program.resManger.GetString("error_get_api_domain");
                this.toolStripStatusLabel1.Text = code + msg;
                return;

            }
            finally
            {
                // Disposes the client on both the success and the early-return error path.
                client.Dispose();
            }

            linkLabel_register.Links[linkLabel_register.Links.IndexOf(e.Link)].Visited = true;
            if (string.IsNullOrEmpty(targetUrl))
            {
                MessageBox.Show("没有链接地址！");
            }
            else
            {
                Uri targetUri;
                // Only an absolute http or https URL is launched; any other value from the gateway
                // gets the same message as an empty one.
                if (Uri.TryCreate(targetUrl, UriKind.Absolute, out targetUri)
                    && (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(targetUri.AbsoluteUri);
                }
                else
                {
                    MessageBox.Show("没有链接地址！");
                }
            }

        }
    }
}
