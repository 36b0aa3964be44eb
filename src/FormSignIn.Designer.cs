namespace GarvoVel
{
	partial class FormSignIn
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FormSignIn ) );
			this.textBoxUserName = new System.Windows.Forms.TextBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.linkLabelFindBackPassword = new System.Windows.Forms.LinkLabel();
			this.linkLabelCreateAccount = new System.Windows.Forms.LinkLabel();
			this.imageListForCheckBox = new System.Windows.Forms.ImageList( this.components );
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.pictureBoxLoading = new System.Windows.Forms.PictureBox();
			this.progressBarDownload = new System.Windows.Forms.ProgressBar();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoading)).BeginInit();
			this.SuspendLayout();
			//
			// textBoxUserName
			//
			this.textBoxUserName.BackColor = System.Drawing.Color.White;
			this.textBoxUserName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxUserName.Font = new System.Drawing.Font( "宋体", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			this.textBoxUserName.ForeColor = System.Drawing.SystemColors.WindowText;
			this.textBoxUserName.Location = new System.Drawing.Point( 143, 112 );
			this.textBoxUserName.Name = "textBoxUserName";
			this.textBoxUserName.Size = new System.Drawing.Size( 261, 24 );
			this.textBoxUserName.TabIndex = 0;
			this.textBoxUserName.Leave += new System.EventHandler( this.textBoxUserName_Leave );
			//
			// textBoxPassword
			//
			this.textBoxPassword.BackColor = System.Drawing.Color.White;
			this.textBoxPassword.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBoxPassword.Font = new System.Drawing.Font( "宋体", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			this.textBoxPassword.Location = new System.Drawing.Point( 141, 180 );
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size( 230, 24 );
			this.textBoxPassword.TabIndex = 1;
			this.textBoxPassword.TextChanged += new System.EventHandler( this.textBoxPassword_TextChanged );
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.Font = new System.Drawing.Font( "微软雅黑", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			this.label1.ForeColor = System.Drawing.Color.FromArgb( ((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))) );
			this.label1.Location = new System.Drawing.Point( 14, 18 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 167, 35 );
			this.label1.TabIndex = 13;
			this.label1.Text = "登录@Team";
			//
			// linkLabelFindBackPassword
			//
			this.linkLabelFindBackPassword.AutoSize = true;
			this.linkLabelFindBackPassword.BackColor = System.Drawing.Color.White;
			this.linkLabelFindBackPassword.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkLabelFindBackPassword.LinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))) );
			this.linkLabelFindBackPassword.Location = new System.Drawing.Point( 139, 265 );
			this.linkLabelFindBackPassword.Name = "linkLabelFindBackPassword";
			this.linkLabelFindBackPassword.Size = new System.Drawing.Size( 53, 12 );
			this.linkLabelFindBackPassword.TabIndex = 3;
			this.linkLabelFindBackPassword.TabStop = true;
			this.linkLabelFindBackPassword.Text = "找回密码";
			this.linkLabelFindBackPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelFindBackPassword_LinkClicked );
			//
			// linkLabelCreateAccount
			//
			this.linkLabelCreateAccount.AutoSize = true;
			this.linkLabelCreateAccount.BackColor = System.Drawing.Color.White;
			this.linkLabelCreateAccount.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.linkLabelCreateAccount.LinkColor = System.Drawing.Color.FromArgb( ((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))) );
			this.linkLabelCreateAccount.Location = new System.Drawing.Point( 210, 265 );
			this.linkLabelCreateAccount.Name = "linkLabelCreateAccount";
			this.linkLabelCreateAccount.Size = new System.Drawing.Size( 179, 12 );
			this.linkLabelCreateAccount.TabIndex = 4;
			this.linkLabelCreateAccount.TabStop = true;
			this.linkLabelCreateAccount.Text = "您还没有@Team帐号吗？创建帐号";
			this.linkLabelCreateAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.linkLabelCreateAccount_LinkClicked );
			//
			// imageListForCheckBox
			//
			this.imageListForCheckBox.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject( "imageListForCheckBox.ImageStream" )));
			this.imageListForCheckBox.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListForCheckBox.Images.SetKeyName( 0, "2-1.jpg" );
			this.imageListForCheckBox.Images.SetKeyName( 1, "2-2.jpg" );
			//
			// pictureBoxLogo
			//
			this.pictureBoxLogo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject( "pictureBoxLogo.BackgroundImage" )));
			this.pictureBoxLogo.Location = new System.Drawing.Point( 10, 87 );
			this.pictureBoxLogo.Name = "pictureBoxLogo";
			this.pictureBoxLogo.Size = new System.Drawing.Size( 122, 122 );
			this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBoxLogo.TabIndex = 9;
			this.pictureBoxLogo.TabStop = false;
			//
			// pictureBoxLoading
			//
			this.pictureBoxLoading.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pictureBoxLoading.Image = GarvoVel.Properties.Resources.loading;
			this.pictureBoxLoading.Location = new System.Drawing.Point( 197, 132 );
			this.pictureBoxLoading.Name = "pictureBoxLoading";
			this.pictureBoxLoading.Size = new System.Drawing.Size( 42, 42 );
			this.pictureBoxLoading.TabIndex = 14;
			this.pictureBoxLoading.TabStop = false;
			this.pictureBoxLoading.Visible = false;
			//
			// progressBarDownload
			//
			this.progressBarDownload.Location = new System.Drawing.Point( 10, 222 );
			this.progressBarDownload.Name = "progressBarDownload";
			this.progressBarDownload.Size = new System.Drawing.Size( 397, 23 );
			this.progressBarDownload.TabIndex = 15;
			this.progressBarDownload.Visible = false;
			//
			// FormSignIn
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject( "$this.BackgroundImage" )));
			this.ClientSize = new System.Drawing.Size( 422, 285 );
			this.Controls.Add( this.progressBarDownload );
			this.Controls.Add( this.pictureBoxLoading );
			this.Controls.Add( this.textBoxUserName );
			this.Controls.Add( this.linkLabelCreateAccount );
			this.Controls.Add( this.linkLabelFindBackPassword );
			this.Controls.Add( this.label1 );
			this.Controls.Add( this.pictureBoxLogo );
			this.Controls.Add( this.textBoxPassword );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject( "$this.Icon" )));
			this.Name = "FormSignIn";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "登录@Team";
			this.Load += new System.EventHandler( this.FormSignIn_Load );
			this.MouseUp += new System.Windows.Forms.MouseEventHandler( this.FormSignIn_MouseUp );
			this.Shown += new System.EventHandler( this.FormSignIn_Shown );
			this.MouseDown += new System.Windows.Forms.MouseEventHandler( this.FormSignIn_MouseDown );
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.FormSignIn_FormClosing );
			this.MouseMove += new System.Windows.Forms.MouseEventHandler( this.FormSignIn_MouseMove );
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoading)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TextBox textBoxUserName;
		private System.Windows.Forms.TextBox textBoxPassword;
		private System.Windows.Forms.PictureBox pictureBoxLogo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel linkLabelFindBackPassword;
		private System.Windows.Forms.LinkLabel linkLabelCreateAccount;
		private System.Windows.Forms.ImageList imageListForCheckBox;
		private System.Windows.Forms.PictureBox pictureBoxLoading;
		private System.Windows.Forms.ProgressBar progressBarDownload;
	}
}
