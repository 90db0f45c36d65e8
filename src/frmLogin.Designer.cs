namespace Cheetah_VPN_Windows
{
    partial class frmLogin
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txtbUserName;
        private System.Windows.Forms.TextBox txtbPassword;
        private System.Windows.Forms.CheckBox checkBox_remberPass;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private CCWin.SkinControl.SkinProgressIndicator skinProgressIndicator1;
        private CCWin.SkinControl.SkinPanel skinPanelBack;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label_welcome;
        private System.Windows.Forms.Label label_logo;
        private CCWin.SkinControl.SkinButton btnExit;
        private CCWin.SkinControl.SkinButton btnSignIn;
        private CCWin.SkinControl.SkinComboBox combo_ent;
        private System.Windows.Forms.LinkLabel linkLabel_register;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {            
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            this.txtbUserName = new System.Windows.Forms.TextBox();
            this.txtbPassword = new System.Windows.Forms.TextBox();
            this.checkBox_remberPass = new System.Windows.Forms.CheckBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.skinProgressIndicator1 = new CCWin.SkinControl.SkinProgressIndicator();
            this.skinPanelBack = new CCWin.SkinControl.SkinPanel();
            this.linkLabel_register = new System.Windows.Forms.LinkLabel();
            this.combo_ent = new CCWin.SkinControl.SkinComboBox();
            this.btnExit = new CCWin.SkinControl.SkinButton();
            this.btnSignIn = new CCWin.SkinControl.SkinButton();
            this.label_welcome = new System.Windows.Forms.Label();
            this.label_logo = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.statusStrip1.SuspendLayout();
            this.skinPanelBack.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // txtbUserName
            // 
            resources.ApplyResources(this.txtbUserName, "txtbUserName");
            this.txtbUserName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtbUserName.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtbUserName.Name = "txtbUserName";
            this.txtbUserName.Enter += new System.EventHandler(this.txtbUserName_Enter);
            this.txtbUserName.Leave += new System.EventHandler(this.txtbUserName_Leave);
            // 
            // txtbPassword
            // 
            resources.ApplyResources(this.txtbPassword, "txtbPassword");
            this.txtbPassword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.txtbPassword.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.txtbPassword.Name = "txtbPassword";
            this.txtbPassword.Enter += new System.EventHandler(this.txtbPassword_Enter);
            this.txtbPassword.Leave += new System.EventHandler(this.txtbPassword_Leave);
            // 
            // checkBox_remberPass
            // 
            resources.ApplyResources(this.checkBox_remberPass, "checkBox_remberPass");
            this.checkBox_remberPass.Checked = true;
            this.checkBox_remberPass.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_remberPass.Name = "checkBox_remberPass";
            this.checkBox_remberPass.UseVisualStyleBackColor = true;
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
            // skinProgressIndicator1
            // 
            resources.ApplyResources(this.skinProgressIndicator1, "skinProgressIndicator1");
            this.skinProgressIndicator1.BackColor = System.Drawing.Color.Transparent;
            this.skinProgressIndicator1.CircleColor = System.Drawing.Color.White;
            this.skinProgressIndicator1.Name = "skinProgressIndicator1";
            this.skinProgressIndicator1.Percentage = 0F;
            // 
            // skinPanelBack
            // 
            resources.ApplyResources(this.skinPanelBack, "skinPanelBack");
            this.skinPanelBack.BackColor = System.Drawing.Color.Transparent;
            this.skinPanelBack.Controls.Add(this.linkLabel_register);
            this.skinPanelBack.Controls.Add(this.combo_ent);
            this.skinPanelBack.Controls.Add(this.btnExit);
            this.skinPanelBack.Controls.Add(this.btnSignIn);
            this.skinPanelBack.Controls.Add(this.label_welcome);
            this.skinPanelBack.Controls.Add(this.label_logo);
            this.skinPanelBack.Controls.Add(this.pictureBox1);
            this.skinPanelBack.Controls.Add(this.skinProgressIndicator1);
            this.skinPanelBack.Controls.Add(this.txtbUserName);
            this.skinPanelBack.Controls.Add(this.checkBox_remberPass);
            this.skinPanelBack.Controls.Add(this.txtbPassword);
            this.skinPanelBack.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.skinPanelBack.DownBack = null;
            this.skinPanelBack.MouseBack = null;
            this.skinPanelBack.Name = "skinPanelBack";
            this.skinPanelBack.NormlBack = null;
            this.skinPanelBack.Paint += new System.Windows.Forms.PaintEventHandler(this.skinPanelBack_Paint);
            // 
            // linkLabel_register
            // 
            resources.ApplyResources(this.linkLabel_register, "linkLabel_register");
            this.linkLabel_register.Name = "linkLabel_register";
            this.linkLabel_register.TabStop = true;
            this.linkLabel_register.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_register_LinkClicked);
            // 
            // combo_ent
            // 
            resources.ApplyResources(this.combo_ent, "combo_ent");
            this.combo_ent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.combo_ent.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.combo_ent.FormattingEnabled = true;
            this.combo_ent.Items.AddRange(new object[] {
            resources.GetString("combo_ent.Items"),
            resources.GetString("combo_ent.Items1")});
            this.combo_ent.Name = "combo_ent";
            this.combo_ent.WaterText = "";
            this.combo_ent.SelectedIndexChanged += new System.EventHandler(this.combo_ent_SelectedIndexChanged);
            // 
            // btnExit
            // 
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.BackColor = System.Drawing.Color.Transparent;
            this.btnExit.BaseColor = System.Drawing.Color.Transparent;
            this.btnExit.BorderColor = System.Drawing.Color.White;
            this.btnExit.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnExit.DownBack = null;
            this.btnExit.ForeColor = System.Drawing.Color.White;
            this.btnExit.IsDrawGlass = false;
            this.btnExit.MouseBack = null;
            this.btnExit.Name = "btnExit";
            this.btnExit.NormlBack = null;
            this.btnExit.Radius = 12;
            this.btnExit.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSignIn
            // 
            resources.ApplyResources(this.btnSignIn, "btnSignIn");
            this.btnSignIn.BackColor = System.Drawing.Color.Transparent;
            this.btnSignIn.BaseColor = System.Drawing.Color.Transparent;
            this.btnSignIn.BorderColor = System.Drawing.Color.White;
            this.btnSignIn.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnSignIn.DownBack = null;
            this.btnSignIn.ForeColor = System.Drawing.Color.White;
            this.btnSignIn.IsDrawGlass = false;
            this.btnSignIn.MouseBack = null;
            this.btnSignIn.Name = "btnSignIn";
            this.btnSignIn.NormlBack = null;
            this.btnSignIn.Radius = 12;
            this.btnSignIn.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.btnSignIn.UseVisualStyleBackColor = false;
            this.btnSignIn.Click += new System.EventHandler(this.btnSignIn_Click);
            // 
            // label_welcome
            // 
            resources.ApplyResources(this.label_welcome, "label_welcome");
            this.label_welcome.ForeColor = System.Drawing.Color.White;
            this.label_welcome.Name = "label_welcome";
            // 
            // label_logo
            // 
            resources.ApplyResources(this.label_logo, "label_logo");
            this.label_logo.ForeColor = System.Drawing.Color.White;
            this.label_logo.Name = "label_logo";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::Cheetah_VPN_Windows.Properties.Resources._1024clearbg;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // frmLogin
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.skinPanelBack);
            this.Controls.Add(this.statusStrip1);
            this.Name = "frmLogin";
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.skinPanelBack.ResumeLayout(false);
            this.skinPanelBack.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
