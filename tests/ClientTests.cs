/*
 * Drives the client's own windows and controllers from start to finish against an in-process API
 * server, which the class fixture starts once for the whole test class and stops afterwards. The
 * client keeps its state in static Program fields, so the constructor resets the fields that tests
 * change. Tests also run one at a time, because the assembly attribute in ProtocolTests turns off
 * parallel runs. Private controls and handlers are reached by name through the reflection helpers
 * Get and Call. Until pumps the window messages while it polls, so the forms' timers and callbacks
 * keep running on the test thread. Tests that need a signed-in window start with ShowMainWindow
 * and end with Close.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Cheetah_VPN_Windows.Controller;
using Cheetah_VPN_Windows.MainUI;
using CCWin.SkinControl;
using Xunit;

namespace Cheetah_VPN_Windows.Tests
{
    /// <summary>
    /// Starts the API stand-in where the client's App.config points.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// The server's data comes from data.json in the test output directory, and this one
        /// instance is shared by every test in ClientTests.
        /// </summary>
        public readonly ApiServer.ApiServer Server = new ApiServer.ApiServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));

        public ServerFixture()
        {
            Server.Start();
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// Sign-in, server list, key, connect and settings through the client's own windows and
    /// controllers, against the API stand-in. The windows run on the test's thread, which pumps
    /// their messages while it waits.
    /// </summary>
    public class ClientTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Tests delete, write and read this config file directly, to check what the key request
        /// saves and what Connect reads.
        /// </summary>
        private static readonly string configFile = MainWindow.configFile;
        private readonly ApiServer.ApiServer server;

        /// <summary>
        /// xUnit builds a new ClientTests for each test, so this reset runs before every test. With
        /// sendLog false, only the test that sets it true uploads a log. With isloginSuccess false,
        /// a new MainWindow asks for a sign-in unless ShowMainWindow sets the flag.
        /// </summary>
        public ClientTests(ServerFixture fixture)
        {
            server = fixture.Server;
            Program.imei = "test-device";
            Program.username = "demo";
            Program.isloginSuccess = false;
            Program.sendLog = false;
        }

        /// <summary>
        /// GetField with NonPublic | Instance finds only fields declared on the runtime type
        /// itself. A wrong name gives null and so a NullReferenceException, and a wrong T gives an
        /// InvalidCastException.
        /// </summary>
        private static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// An exception thrown by the invoked method arrives wrapped in a
        /// TargetInvocationException. A name with several overloads makes GetMethod throw
        /// AmbiguousMatchException.
        /// </summary>
        private static void Call(object owner, string method, params object[] args)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// The condition is checked first, so a condition that already holds returns at once.
        /// Otherwise the loop pumps messages about every 20 ms for up to 20 seconds. Without
        /// Application.DoEvents, Windows Forms timers and work sent back to the UI thread would
        /// never run while the test waits. The caller-line attribute makes the timeout message say
        /// which wait failed.
        /// </summary>
        private static void Until(Func<bool> done, [CallerLineNumber] int line = 0)
        {
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out waiting at line " + line);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The status is read as soon as checkLoginStart returns, so only a delegate call made
        /// before that return is seen; otherwise the result is null.
        /// </summary>
        private static string SignIn(string username = "demo", string password = "demo1234")
        {
            string status = null;
            new CheckLogin(username, password) { UpdateUIDelegate = s => status = s }.checkLoginStart(null);
            return status;
        }

        private static MainWindow ShowMainWindow()
        {
            // The sign-in at the controller level must succeed before the window is built.
            // isloginSuccess is then set, so the window starts as a signed-in window.
            Assert.StartsWith("code:0;", SignIn());
            Program.isloginSuccess = true;
            MainWindow main = Program.mainwindow = new MainWindow();
            main.Show();
            main.Visible = true;
            return main;
        }

        /// <summary>The window's own cleanup: it stops the log and traffic threads.</summary>
        private static void Close(MainWindow main)
        {
            // Disposing a form does not raise FormClosing, so the handler is invoked by hand first
            // to run the window's own shutdown.
            Call(main, "MainWindow_FormClosing", main, new FormClosingEventArgs(CloseReason.None, false));
            main.Dispose();
        }

        /// <summary>Signs in as demo from within the sign-in dialog once it shows.</summary>
        private static void SignInWhenTheDialogShows()
        {
            // A Windows Forms timer ticks on this thread whenever messages are pumped, including
            // inside a modal loop. It can therefore fill in the dialog while the code that showed
            // it is still waiting. Ticks before the dialog exists and is visible do nothing.
            System.Windows.Forms.Timer signIn = new System.Windows.Forms.Timer { Interval = 100 };
            signIn.Tick += (sender, e) =>
            {
                if (Program.frmlogin == null || !Program.frmlogin.Visible)
                    return;
                // The timer is disposed before the click, so a later tick cannot sign in a second
                // time.
                signIn.Dispose();
                Get<TextBox>(Program.frmlogin, "txtbUserName").Text = "demo";
                Get<TextBox>(Program.frmlogin, "txtbPassword").Text = "demo1234";
                Get<SkinButton>(Program.frmlogin, "btnSignIn").PerformClick();
            };
            signIn.Start();
        }

        private static string SignInThrough(frmLogin login, string username, string password)
        {
            ToolStripStatusLabel status = Get<ToolStripStatusLabel>(login, "toolStripStatusLabel1");
            Get<TextBox>(login, "txtbUserName").Text = username;
            Get<TextBox>(login, "txtbPassword").Text = password;
            Get<SkinButton>(login, "btnSignIn").PerformClick();
            // The result is taken only when the label has text and the button is enabled again,
            // not while the button is disabled.
            Until(() => status.Text != "" && Get<SkinButton>(login, "btnSignIn").Enabled);
            return status.Text;
        }

        [Fact]
        public void SignInOpensTheMainWindowWithTheCountriesAndUploadsTheLog()
        {
            // Deleting the file first means the later wait passes only on an upload made by this
            // test. File.Delete does not throw when the file is absent.
            File.Delete(server.UploadedLogFile);
            Program.sendLog = true;
            // Clearing frmlogin makes the timer wait for the dialog that MainWindow_Load creates,
            // rather than one left by another test.
            Program.frmlogin = null;
            MainWindow main = Program.mainwindow = new MainWindow();
            // MainWindow_Load shows the sign-in dialog.
            SignInWhenTheDialogShows();
            main.Show();

            Until(() => main.Visible && File.Exists(server.UploadedLogFile));
            Assert.True(main.Enabled);
            Assert.False(Program.frmlogin.Visible);
            Assert.Equal(new[] { "Japan", "United States" }, Get<ComboBox>(main, "combCountryList").Items.Cast<string>());
            Assert.Contains("demo: login 1014", File.ReadAllText(server.UploadedLogFile));
            Close(main);

            // Remember password is checked: the settings hold the password encrypted, and the next
            // sign-in window fills it in again.
            Assert.DoesNotContain("demo1234", Properties.Settings.Default.password);
            frmLogin again = new frmLogin();
            again.Show();
            Assert.Equal("demo1234", Get<TextBox>(again, "txtbPassword").Text);
            again.Dispose();
        }

        [Fact]
        public void SignInFailuresShowTheCodeAndLeaveSignInUsable()
        {
            MainWindow main = Program.mainwindow = new MainWindow();
            frmLogin login = Program.frmlogin = new frmLogin();
            login.Show();

            string apiURL = Program.apiURL;
            // Nothing listens on port 1 of the loopback address, so the request fails before
            // reaching the API. The address is restored right after.
            Program.apiURL = "http://127.0.0.1:1/api";
            Assert.StartsWith("901", SignInThrough(login, "", ""));
            Program.apiURL = apiURL;
            Assert.Equal("1001wrong username or password", SignInThrough(login, "demo", "wrong"));
            // The clock offset makes the server's time disagree with the client's. It goes back to
            // 0 so that later sign-ins pass.
            server.ClockOffset = 3600;
            Assert.Equal("1011,please check the time of your computer", SignInThrough(login, "demo", "demo1234"));
            server.ClockOffset = 0;

            // alice is signed in on as many devices as she may be; one more opens the device list,
            // and closing it brings the sign-in window back.
            Program.imei = "alice-laptop";
            // These two sign-ins skip the UI and only register alice's laptop and phone, and their
            // results are ignored. The third attempt, from the tablet, goes through the window.
            SignIn("alice", "wonderland");
            Program.imei = "alice-phone";
            SignIn("alice", "wonderland");
            Program.imei = "alice-tablet";
            string listed = null;
            System.Windows.Forms.Timer closeList = new System.Windows.Forms.Timer { Interval = 100 };
            // This timer ticks inside SignInThrough's wait. It records the listed devices joined
            // by "|" and closes the list, which lets the sign-in finish.
            closeList.Tick += (sender, e) =>
            {
                ListBox devices = Program.frmlogindeviceList == null ? null : Get<ListBox>(Program.frmlogindeviceList, "listBox_devices");
                if (devices == null || devices.Items.Count == 0)
                    return;
                listed = string.Join("|", devices.Items.Cast<string>());
                Program.frmlogindeviceList.Close();
            };
            closeList.Start();
            Assert.StartsWith("3002", SignInThrough(login, "alice", "wonderland"));
            closeList.Stop();
            Assert.Contains("alice-laptop", listed);
            Assert.Contains("alice-phone", listed);
            Assert.True(login.Visible);
            main.Dispose();
            login.Dispose();
        }

        [Fact]
        public void ACountryListsItsServersWithPingTimesAndAServerGetsAConfigWithTheSettingsDns()
        {
            MainWindow main = ShowMainWindow();
            // With the old file gone, the config read below must have been written by this test's
            // key request.
            File.Delete(configFile);
            Get<ComboBox>(main, "combCountryList").SelectedIndex = 0;
            SkinListBox servers = Get<SkinListBox>(main, "listBox_ServerList");
            // Both servers must show a ping time before the selection below, so the list has
            // finished filling.
            Until(() => servers.Items.Count == 2 && Enumerable.Range(0, 2).All(i => servers.Items[i].Text.EndsWith(" ms")));
            Assert.StartsWith("Osaka-", servers.Items[1].Text);

            Get<ToolStripMenuItem>(main, "settingsToolStripMenuItem").PerformClick();
            // Opening the settings takes effect at once: frmsetting and isAdvancedSettingOpen are
            // checked right after the click with no wait.
            frmSetting settings = Program.frmsetting;
            Assert.True(Program.isAdvancedSettingOpen);
            Get<TextBox>(settings, "txtbDNS").Text = "9.9.9.9";
            Get<Button>(settings, "btnSave").PerformClick();
            Assert.Equal("9.9.9.9", Program.DNS);
            Assert.False(Program.isAdvancedSettingOpen);

            servers.SelectedIndex = 1;
            ToolStripStatusLabel status = Get<ToolStripStatusLabel>(main, "toolStripStatusLabel1");
            Until(() => status.Text.StartsWith("code:"));
            Assert.StartsWith("code:0;", status.Text);
            string config = File.ReadAllText(configFile);
            Assert.Contains("DNS = 9.9.9.9\n", config);
            Assert.Contains("Endpoint = 127.0.0.2:51820\n", config);
            // A 32-byte key in base64 takes 44 characters: 43 from the alphabet and one "=" of
            // padding.
            Assert.Matches("PrivateKey = [A-Za-z0-9+/]{43}=\n", config);
            // Program.DNS is static, so the default is restored for the tests that follow.
            Program.DNS = "8.8.8.8";
            Close(main);
        }

        [Fact]
        public void AKeyRequestWithAGoneTokenSignsInAgainAndTheNextRequestSendsTheNewToken()
        {
            MainWindow main = ShowMainWindow();
            // The timer below acts only once Program.frmlogin is visible, so it signs in through
            // this form when the client shows it.
            Program.frmlogin = new frmLogin();
            Get<ComboBox>(main, "combCountryList").SelectedIndex = 0;
            SkinListBox servers = Get<SkinListBox>(main, "listBox_ServerList");
            ToolStripStatusLabel status = Get<ToolStripStatusLabel>(main, "toolStripStatusLabel1");

            Program.token = "gone";
            SignInWhenTheDialogShows();
            servers.SelectedIndex = 0;
            // Waiting for the window to be visible and enabled as well as for the status means the
            // new sign-in has finished, not just the failed request.
            Until(() => status.Text.StartsWith("2020") && main.Visible && main.Enabled);
            Assert.NotEqual("gone", Program.token);
            // A different index is chosen so the selection actually changes and sends a second key
            // request, this time carrying the new token.
            servers.SelectedIndex = 1;
            Until(() => status.Text.StartsWith("code:"));
            Assert.StartsWith("code:0;", status.Text);
            Close(main);
        }

        [Fact]
        public void ConnectShowsTheTunnelLogAndTrafficBothWaysAndDisconnectTakesItDown()
        {
            MainWindow main = ShowMainWindow();
            SkinButton connect = Get<SkinButton>(main, "connectButton");
            TextBox logBox = Get<TextBox>(main, "logBox");
            ToolStripStatusLabel status = Get<ToolStripStatusLabel>(main, "toolStripStatusLabel1");

            // This config has no PrivateKey, so the tunnel service's Add throws. Its message must
            // reach the log box, and the button must stay "Connect".
            File.WriteAllText(configFile, "[Interface]\nAddress = 10.66.0.9/32\n\n[Peer]\nEndpoint = 127.0.0.1:51820\n");
            connect.PerformClick();
            Until(() => logBox.Text.Contains("The config has no PrivateKey in [Interface]") && connect.Enabled);
            Assert.Equal("Connect", connect.Text);

            // The key request is called directly with null, and it writes a complete config for
            // the second Connect to use.
            new RequestGenerateWgKey("Tokyo", "jp-tokyo", "127.0.0.1", "8.8.8.8", 25) { UpdateUIDelegate = s => { } }.Fetch_save_key(null);
            connect.PerformClick();
            // The "[TUN]" prefix comes from the tag the tunnel service gives its Ringlogger, so
            // this line is read back from the tunnel's log.
            Until(() => logBox.Text.Contains("[TUN] Peer answered") && connect.Text == "Disconnect");
            // The status must show no zero byte count, and the match then checks that both
            // counters begin with a nonzero digit.
            Until(() => status.Text.Contains("Received") && !status.Text.Contains(": 0 B"));
            Assert.Matches("Received: [1-9].* Sent: [1-9]", status.Text);

            connect.PerformClick();
            // "Tunnel down" is written by the tunnel's own thread when its loop ends, so this wait
            // covers the full shutdown.
            Until(() => logBox.Text.Contains("[TUN] Tunnel down") && connect.Text == "Connect");
            Close(main);
        }

        [Fact]
        public void TheDeviceButtonListsThisMachine()
        {
            MainWindow main = ShowMainWindow();
            Get<Button>(main, "button_list_device").PerformClick();
            // Single fails unless exactly one device list is open.
            frmLoginDeviceList list = Application.OpenForms.OfType<frmLoginDeviceList>().Single();
            ListBox devices = Get<ListBox>(list, "listBox_devices");
            Until(() => devices.Items.Count > 0);
            // The entry for this machine starts with the device id set in the constructor.
            Assert.Contains(devices.Items.Cast<string>(), device => device.StartsWith("test-device ") && device.EndsWith("(this device)"));
            list.Close();
            Assert.True(main.Visible);
            Close(main);
        }

        [Fact]
        public void TheSignUpLinkFollowsTheAddressThatTheGatewayGives()
        {
            frmLogin login = new frmLogin();
            login.Show();
            LinkLabel link = Get<LinkLabel>(login, "linkLabel_register");
            // The link is marked visited once the gateway has answered with the page's address.
            Call(login, "linkLabel_register_LinkClicked", link, new LinkLabelLinkClickedEventArgs(link.Links[0]));
            Until(() => link.Links[0].Visited);
            login.Dispose();
        }
    }
}
