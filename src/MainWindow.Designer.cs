namespace Cheetah_VPN_Windows
{
    partial class MainWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.logBox = new System.Windows.Forms.TextBox();
            this.combCountryList = new System.Windows.Forms.ComboBox();
            this.skinProgressIndicator1 = new CCWin.SkinControl.SkinProgressIndicator();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.pictureBox_logo = new System.Windows.Forms.PictureBox();
            this.connectButton = new CCWin.SkinControl.SkinButton();
            this.button_list_device = new System.Windows.Forms.Button();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.listBox_ServerList = new CCWin.SkinControl.SkinListBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStrip_setting = new System.Windows.Forms.ToolStripDropDownButton();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_logo)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // logBox
            // 
            resources.ApplyResources(this.logBox, "logBox");
            this.logBox.Name = "logBox";
            // 
            // combCountryList
            // 
            resources.ApplyResources(this.combCountryList, "combCountryList");
            this.combCountryList.FormattingEnabled = true;
            this.combCountryList.Name = "combCountryList";
            this.combCountryList.SelectedIndexChanged += new System.EventHandler(this.combCountryList_SelectedIndexChanged);
            // 
            // skinProgressIndicator1
            // 
            resources.ApplyResources(this.skinProgressIndicator1, "skinProgressIndicator1");
            this.skinProgressIndicator1.BackColor = System.Drawing.Color.Transparent;
            this.skinProgressIndicator1.CircleColor = System.Drawing.Color.Aqua;
            this.skinProgressIndicator1.Name = "skinProgressIndicator1";
            this.skinProgressIndicator1.Percentage = 0F;
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            // 
            // pictureBox_logo
            // 
            resources.ApplyResources(this.pictureBox_logo, "pictureBox_logo");
            this.pictureBox_logo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_logo.Image = global::Cheetah_VPN_Windows.Properties.Resources.icon_liebao;
            this.pictureBox_logo.Name = "pictureBox_logo";
            this.pictureBox_logo.TabStop = false;
            // 
            // connectButton
            // 
            resources.ApplyResources(this.connectButton, "connectButton");
            this.connectButton.BackColor = System.Drawing.Color.Transparent;
            this.connectButton.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.connectButton.DownBack = null;
            this.connectButton.ForeColor = System.Drawing.Color.White;
            this.connectButton.MouseBack = null;
            this.connectButton.Name = "connectButton";
            this.connectButton.NormlBack = null;
            this.connectButton.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.connectButton.UseVisualStyleBackColor = false;
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // button_list_device
            // 
            resources.ApplyResources(this.button_list_device, "button_list_device");
            this.button_list_device.Name = "button_list_device";
            this.button_list_device.UseVisualStyleBackColor = true;
            this.button_list_device.Click += new System.EventHandler(this.button_list_device_Click);
            // 
            // notifyIcon1
            // 
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // listBox_ServerList
            // 
            resources.ApplyResources(this.listBox_ServerList, "listBox_ServerList");
            this.listBox_ServerList.Back = null;
            this.listBox_ServerList.BackRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.listBox_ServerList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listBox_ServerList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox_ServerList.FormattingEnabled = true;
            this.listBox_ServerList.ItemRadius = 4;
            this.listBox_ServerList.MouseColor = System.Drawing.Color.DarkOrange;
            this.listBox_ServerList.Name = "listBox_ServerList";
            this.listBox_ServerList.Radius = 4;
            this.listBox_ServerList.RowBackColor2 = System.Drawing.Color.White;
            this.listBox_ServerList.SelectedIndexChanged += new System.EventHandler(this.listBox_ServerList_SelectedIndexChanged_2);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.BackgroundImage = global::Cheetah_VPN_Windows.Properties.Resources.icon_menu;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStrip_setting});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStrip_setting
            // 
            resources.ApplyResources(this.toolStrip_setting, "toolStrip_setting");
            this.toolStrip_setting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStrip_setting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsToolStripMenuItem});
            this.toolStrip_setting.Image = global::Cheetah_VPN_Windows.Properties.Resources.icon_menu;
            this.toolStrip_setting.Name = "toolStrip_setting";
            // 
            // settingsToolStripMenuItem
            // 
            resources.ApplyResources(this.settingsToolStripMenuItem, "settingsToolStripMenuItem");
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = global::Cheetah_VPN_Windows.Properties.Resources.jiasu_bluebrd;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.listBox_ServerList);
            this.Controls.Add(this.button_list_device);
            this.Controls.Add(this.connectButton);
            this.Controls.Add(this.pictureBox_logo);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.skinProgressIndicator1);
            this.Controls.Add(this.combCountryList);
            this.Controls.Add(this.logBox);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MainWindow";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing_1);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.VisibleChanged += new System.EventHandler(this.MainWindow_VisibleChanged);
            this.Resize += new System.EventHandler(this.MainWindow_Resize);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_logo)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox logBox;
        private System.Windows.Forms.ComboBox combCountryList;
        private CCWin.SkinControl.SkinProgressIndicator skinProgressIndicator1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.PictureBox pictureBox_logo;
        private CCWin.SkinControl.SkinButton connectButton;
        private System.Windows.Forms.Button button_list_device;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private CCWin.SkinControl.SkinListBox listBox_ServerList;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStrip_setting;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
    }
}
