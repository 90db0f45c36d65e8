/*
 * Shows Program.DNS in a text box built in code and writes the trimmed text back on Save. Every
 * way of closing the window clears Program.isAdvancedSettingOpen, so it can be opened again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Cheetah_VPN_Windows.MainUI
{
    /// <summary>
    /// The Settings window: the DNS server that the next key request writes into the config.
    /// </summary>
    public class frmSetting : Form
    {
        private TextBox txtbDNS;
        private Button btnSave;

        public frmSetting()
        {
            Label label_dns = new Label { Text = "DNS", Location = new Point(12, 15), AutoSize = true };
            txtbDNS = new TextBox { Text = Program.DNS, Location = new Point(60, 12), Width = 180 };
            btnSave = new Button { Text = "Save", Location = new Point(165, 45) };
            btnSave.Click += btnSave_Click;
            Controls.AddRange(new Control[] { label_dns, txtbDNS, btnSave });
            ClientSize = new Size(252, 80);
            Text = "Settings";
            StartPosition = FormStartPosition.CenterParent;
            // FormClosed also fires for the Close in btnSave_Click, so the flag resets on both
            // paths.
            FormClosed += (sender, e) => Program.isAdvancedSettingOpen = false;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // The text is trimmed but not checked; whatever remains, even empty, becomes
            // Program.DNS.
            Program.DNS = txtbDNS.Text.Trim();
            Close();
        }
    }
}
