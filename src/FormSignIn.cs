/*
 * Runs a borderless Windows Forms sign-in window. Load reads the saved app and user settings and
 * starts a background check for a newer version. Shown may sign in at once with stored
 * credentials, and the sign-in button does the same with typed ones; both start a BackgroundWorker
 * that calls user.SignIn, GetUserDetail and Enterprise.GetDetail in turn and leaves its outcome in
 * the shared errorMsg field. The completion handler, on the UI thread, either shows that message
 * or hides this form and opens FormUserMsg, handing it Release so this form can later be closed or
 * shown again. The version check can offer to download an installer, start it, and close the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using log4net;
using System.Net;
using System.Security.Cryptography;
using GarvoVel.Models;
using System.Reflection;
using GarvoVel.UserControls;
using System.Web;
using Microsoft.Win32.SafeHandles;

namespace GarvoVel
{
	public partial class FormSignIn: Form
	{

		#region -- Member Variables --
		/// <summary>
		/// Fixed place where a downloaded installer is saved; DownloadFile creates its folder, and
		/// wc_DownloadFileCompleted starts the file or deletes it.
		/// </summary>
		static string fileName = Path.Combine(CommonService.BaseApplicationPath, "Download\\GarvoVelSetup.msi");
		User user ;
		AppSetting appSetting;
		/// <summary>
		/// Placeholder put in the password box when the stored password is longer than 16
		/// characters; textBoxPassword_TextChanged compares the box against this exact text.
		/// </summary>
		private string defaultPW = "01234567901245";
		/// <summary>
		/// True while the password box holds defaultPW, so buttonSignIn_Click sends the stored
		/// password unchanged instead of hashing the placeholder.
		/// </summary>
		private bool isAutoLogin;

		/// <summary>
		/// Offset of the cursor from the form's top-left corner, taken on mouse down and used while
		/// dragging.
		/// </summary>
		private System.Drawing.Point p = new Point();
		/// <summary>
		/// Written by bw_DoWork on the worker thread and read by bw_RunWorkerCompleted on the UI
		/// thread; empty means every sign-in step succeeded.
		/// </summary>
		private string errorMsg = string.Empty;
		private BackgroundWorker bw;
		#endregion

		#region -- Custom Control Member Variables --
		private UserCheckBox checkBoxAutoSignIn;
		private UserButton buttonSignIn;
		private UserButton buttonMin;
		private UserButton buttonClose;
		/// <summary>
		/// Delegate types for Control.Invoke; ShowMainForm uses dgtSetTextBoxText to clear both
		/// text boxes.
		/// </summary>
		private delegate void dgtSetTextBoxText( Control control, string text );
		private delegate void dgtShowForm( Form form );
		#endregion

		#region -- Member Methods --
		public FormSignIn()
		{
			InitializeComponent();
		
			// The custom check box and buttons are built after InitializeComponent, so they are
			// added to a form whose designer controls already exist.
			CreateUserControls();
			// Turns off the debug-time check for controls touched from other threads; bw_DoWork
			// reads checkBoxAutoSignIn.Checked on the worker thread.
			Control.CheckForIllegalCrossThreadCalls = false;
		}
		/// <summary>
		/// Only TextBox controls get the new text; other control types are left unchanged.
		/// </summary>
		private void SetTextBoxText( Control control, string text )
		{
			if( control is TextBox )
			{
				control.Text = text;
			}
		}
		private void ShowForm( Form form )
		{
			if( form != null )
			{
				form.Show();
			}
		}
		/// <summary>
		/// Passed to FormUserMsg.Init as a DgtRelease callback: true closes this form, false resets
		/// the logo and the auto sign-in box and shows this form again with focus on the user name.
		/// </summary>
		private void Release( bool IsClose )
		{
			if( IsClose )
			{
				this.Close();
			}
			else
			{
				if( System.IO.File.Exists( CommonService.DefaultLogoPath ) )
				{
					this.pictureBoxLogo.Image = System.Drawing.Image.FromFile( CommonService.DefaultLogoPath );
				}
				checkBoxAutoSignIn.Checked = appSetting.App_AutoSignIn;
				this.Show();
				this.textBoxUserName.Focus();
	
			}
		}
		#endregion

		#region -- Init & Release --
		/// <summary>
		/// The user ID saved in the app settings is set on the user and on its settings before
		/// their Load calls run; the version check starts last and runs while the form is shown.
		/// </summary>
		private void FormSignIn_Load( object sender, EventArgs e )
		{
			user = User.CreateInstance();
			appSetting = AppSetting.CreateInstance();
			appSetting.Load();
			user.UserSetting.UserID = appSetting.UserID;
			user.UserID = appSetting.UserID;
			user.UserSetting.Load();
			user.UserSignInSetting.Load();
			checkBoxAutoSignIn.Checked = appSetting.App_AutoSignIn;
			GetUpdateMessage();
		}
		private void FormSignIn_Shown( object sender, EventArgs e )
		{
			this.Opacity = 1;
			this.pictureBoxLoading.Visible = false;
			try
			{
				string p = Process.GetCurrentProcess().ProcessName;
				Process[] ps = Process.GetProcessesByName( p );
				// If another process has the same name, auto sign-in is skipped and only logged;
				// the form itself still shows.
				if( ps.Length > 1 )
				{
					Log.Error( "FormSignIn-LoadForm:p=" + p + "\t ps.Length=" + ps.Length );
				}
				else
				{
					if( appSetting.App_AutoSignIn )
					{
						// Auto sign-in needs both a stored user name and a stored password; if
						// either is empty the user is told it failed and must sign in by hand.
						if( !string.IsNullOrEmpty( user.UserSignInSetting.UserName ) && !string.IsNullOrEmpty( user.UserSignInSetting.Password ) )
						{
							textBoxUserName.Text = user.UserSignInSetting.UserName;
							// A stored value longer than 16 characters is not shown; the box gets
							// defaultPW and isAutoLogin is set. A shorter value is put in the box
							// as is. In both cases the worker sends the stored value.
							if( user.UserSignInSetting.Password.Length > 16 )
							{
								textBoxPassword.Text = defaultPW;
								isAutoLogin = true;
							}
							else
							{
								textBoxPassword.Text = user.UserSignInSetting.Password;
							}
							user.UserName = textBoxUserName.Text.Trim();
							#region -- SignIn --
							// Same start-up as in buttonSignIn_Click; the dimmed form and the
							// loading picture are undone in bw_RunWorkerCompleted.
							bw = new BackgroundWorker();
							bw.WorkerSupportsCancellation = true;
							bw.DoWork += new DoWorkEventHandler( bw_DoWork );
							bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler( bw_RunWorkerCompleted );
							bw.RunWorkerAsync();
							this.Opacity = 0.7;
							this.pictureBoxLoading.Visible = true;
							#endregion
						}
						else
						{
							MessageBox.Show( "自动登录失败，请重新登录。" );
						}
					}

				}

			}
			catch(Exception ex )
			{
				Log.Error( "FormSignIn-LoadForm:"+ex.Message );               
			}
		}

		#endregion

		#region -- Form Events --
		/// <summary>
		/// Runs on the UI thread after a successful sign-in. The user settings are loaded again
		/// because bw_DoWork has just set the user ID on them, then both text boxes are cleared
		/// before this form is hidden and FormUserMsg is shown.
		/// </summary>
		private void ShowMainForm()
		{
			this.buttonSignIn.Enabled = true;
			user.UserSetting.Load();
			FormUserMsg form_Shell = new FormUserMsg();
			form_Shell.Init( new DgtRelease( this.Release ), user, appSetting);
		
			this.textBoxPassword.Invoke( new dgtSetTextBoxText( SetTextBoxText ), new object[] { this.textBoxPassword, "" } );
			this.textBoxUserName.Invoke( new dgtSetTextBoxText( SetTextBoxText ), new object[] { this.textBoxUserName, "" } );
			this.Hide();
			form_Shell.Show();
				
			
		}
		private void buttonMin_Click( object sender, EventArgs e )
		{
			this.WindowState = FormWindowState.Minimized;
		}
		private void buttonClose_Click( object sender, EventArgs e )
		{
			Close();
		}
		private void ToolStripMenuItemQuit_Click( object sender, EventArgs e )
		{
			Close();
		}

	
		private void linkLabelFindBackPassword_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			CommonService.OpenUrlByWeb( CommonService.FindPasswordUrl );
		}
		private void linkLabelCreateAccount_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			CommonService.OpenUrlByWeb( CommonService.SignUpUrl );
		}
		/// <summary>
		/// Drag support for the borderless form: mouse down stores where in the form the cursor is,
		/// and mouse move places the form so that point stays under the cursor.
		/// </summary>
		private void FormSignIn_MouseDown( object sender, MouseEventArgs e )
		{

				p.X = e.X;
				p.Y = e.Y;
			
		}
		private void FormSignIn_MouseUp( object sender, MouseEventArgs e )
		{
			
		}
		/// <summary>
		/// Example: pressed at (30, 10) in the form, cursor now at screen (500, 300), so the form
		/// moves to (470, 290).
		/// </summary>
		private void FormSignIn_MouseMove( object sender, MouseEventArgs e )
		{
			if( e.Button == MouseButtons.Left )
			{
				Point _p = Control.MousePosition;
				_p.Offset( -p.X, -p.Y );
				this.Location = _p;
			}
		}
		/// <summary>
		/// Swaps the check box picture to match its state; fx_1 when checked, fx when not, matching
		/// the fx picture set in CreateUserControls.
		/// </summary>
		private void checkBoxAutoSignIn_CheckedChanged( object sender, EventArgs e )
		{
			CheckBox cb = sender as CheckBox;
			if( cb != null )
			{
				if( cb.Checked == true )
				{
					cb.Image = GarvoVel.Properties.Resources.fx_1;
				}
				else
				{
					cb.Image = GarvoVel.Properties.Resources.fx;
				}
			}
		}

		/// <summary>
		/// Shows a per-user logo when focus leaves the user name box. The path is the application
		/// folder, a subfolder named by the MD5 hash of the trimmed user name, then logo.jpg;
		/// without that file the default logo is used if it exists, and an empty name changes
		/// nothing.
		/// </summary>
		private void textBoxUserName_Leave( object sender, EventArgs e )
		{
			string FilePath = Path.Combine( GarvoVel.CommonService.BaseApplicationPath, "{0}\\logo.jpg" );
			if( string.IsNullOrEmpty( this.textBoxUserName.Text.Trim() ) )
			{
				return;
			}
			else
			{
				FilePath = string.Format( FilePath, CommonService.GetMD5Hash( this.textBoxUserName.Text.Trim() ) );
				if( File.Exists( FilePath ) )
				{
					try
					{
						// The image is copied into a new Bitmap so that both the stream and the
						// decoded image can be disposed here; an image made with FromStream needs
						// its stream to stay open.
						using( FileStream FS = new FileStream( FilePath, FileMode.Open, FileAccess.Read ) )
						{
							SafeFileHandle handle = FS.SafeFileHandle;
							using( System.Drawing.Image image = System.Drawing.Image.FromStream( FS ) )
							{
								this.pictureBoxLogo.Image = new System.Drawing.Bitmap( image );
							}
						}
					}
					catch( Exception ex )
					{
						Log.Error( "FormSignIn-textBoxUserName_Leave:" + ex.Message );
					}
				}
				else
				{
					if( System.IO.File.Exists( CommonService.DefaultLogoPath ) )
					{
        				this.pictureBoxLogo.Image = System.Drawing.Image.FromFile( CommonService.DefaultLogoPath );
					}
				}
			GC.Collect();
			}

		}

		/// <summary>
		/// The hover and press handlers of the close and minimise buttons only swap the background
		/// picture: the _1 picture on enter or press, the plain one on leave.
		/// </summary>
		private void buttonClose_MouseEnter( object sender, EventArgs e )
		{
			Button button = sender as Button;
			if( button != null )
			{
				button.BackgroundImage = GarvoVel.Properties.Resources.cross_1;
			}
		}

		private void buttonClose_MouseDown( object sender, MouseEventArgs e )
		{
			Button button = sender as Button;
			if( button != null )
			{
				button.BackgroundImage = GarvoVel.Properties.Resources.cross_1;
			}
		}

		private void buttonClose_MouseLeave( object sender, EventArgs e )
		{
			Button button = sender as Button;
			if( button != null )
			{
				button.BackgroundImage = GarvoVel.Properties.Resources.cross;
			}
		}

		private void buttonMin_MouseDown( object sender, MouseEventArgs e )
		{
			Button button = sender as Button;
			if( button != null )
			{
				button.BackgroundImage = GarvoVel.Properties.Resources.min_1;
			}
		}

		private void buttonMin_MouseEnter( object sender, EventArgs e )
		{
			Button button = sender as Button;
			if( button != null )
			{
				button.BackgroundImage = GarvoVel.Properties.Resources.min_1;
			}
		}

		private void buttonMin_MouseLeave( object sender, EventArgs e )
		{
			Button button = sender as Button;
			if( button != null )
			{
				button.BackgroundImage = GarvoVel.Properties.Resources.min;
			}
		}

		private void FormSignIn_FormClosing( object sender, FormClosingEventArgs e )
		{

		}

		/// <summary>
		/// Manual sign-in. The button stays disabled until the worker finishes, so a second click
		/// cannot start a second worker; each early return for an empty field enables it again.
		/// </summary>
		private void buttonSignIn_Click( object sender, EventArgs e )
		{

			this.buttonSignIn.Enabled = false;
			if( string.IsNullOrEmpty( this.textBoxUserName.Text.Trim() ) )
			{
				MessageBox.Show( "请输入用户名！", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.buttonSignIn.Enabled = true;
				return;
			}
			if( string.IsNullOrEmpty( this.textBoxPassword.Text.Trim() ) )
			{
				MessageBox.Show( "请输入密码！", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				this.buttonSignIn.Enabled = true;
				return;
			}
			user.UserName = this.textBoxUserName.Text.Trim();
			user.UserSignInSetting.UserName = this.textBoxUserName.Text.Trim();
			// Only a password typed by the user is hashed; when isAutoLogin is still set, the
			// stored value stays as the password that is sent.
			if( isAutoLogin == false )
			{
				user.UserSignInSetting.Password = CommonService.GetMD5Hash( this.textBoxPassword.Text.Trim() );
			}
			#region -- SignIn --
			bw = new BackgroundWorker();
			bw.WorkerSupportsCancellation = true;
			bw.DoWork += new DoWorkEventHandler( bw_DoWork );
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler( bw_RunWorkerCompleted );
			bw.RunWorkerAsync();
			this.Opacity = 0.7;
			this.pictureBoxLoading.Visible = true;
			#endregion
		}

		/// <summary>
		/// Runs on the UI thread: restores the form's look, then opens the main form on success or
		/// shows errorMsg. The sign-in button is enabled again either way.
		/// </summary>
		private void bw_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			this.pictureBoxLoading.Visible = false;
			this.Opacity = 1;
			if( string.IsNullOrEmpty( errorMsg ) )
			{
				ShowMainForm();
			}
			else
			{
				MessageBox.Show( errorMsg, "提醒", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
			this.buttonSignIn.Enabled = true;
			this.Refresh();
		}
		/// <summary>
		/// Runs on the worker thread. Each step only runs if the one before it succeeded: SignIn
		/// returns an error text, empty meaning success, then user details are fetched, the team
		/// status must be "0", and enterprise details are fetched.
		/// </summary>
		private void bw_DoWork( object sender, DoWorkEventArgs e )
		{
			errorMsg = user.SignIn( user.UserSignInSetting.UserName, user.UserSignInSetting.Password, GetClientAppVersion() );
			if( string.IsNullOrEmpty( errorMsg ) )
			{
				if( user.GetUserDetail( GetClientAppVersion() ) )
				{
					if( user.TeamStatus == "0" )
					{
						Enterprise enterprise = new Enterprise();
				
						if( enterprise.GetDetail( user ) )
						{
                        
							// Only after every step succeeds are the user ID, the auto sign-in
							// choice and the sign-in settings saved, and the enterprise attached
							// to the user.
							user.UserSetting.UserID = appSetting.UserID = user.UserID;
							appSetting.App_AutoSignIn = checkBoxAutoSignIn.Checked;
							user.UserSignInSetting.Save();
							appSetting.Save();
							user.Enterprise = enterprise;
						}
						else
						{
							// Uses the enterprise's own error text when it has one, otherwise a
							// generic message; the user-details branch below follows the same
							// rule.
							errorMsg = string.IsNullOrEmpty( enterprise.LastError ) ? "获取企业信息失败，请稍候再试。" : enterprise.LastError;		
							Log.Error( "FormSignIn-获取企业信息失败，失败原因：" + errorMsg );
						}
					}
					else
					{
						errorMsg = "您还未加入到企业，暂时不能登录桌面客户端。";	
					}
				}
				else
				{
					errorMsg = string.IsNullOrEmpty( user.LastError ) ? "获取用户信息失败，请稍候再试。" : user.LastError;	
					Log.Error( "FormSignIn-获取用户信息失败，失败原因：" + errorMsg );
				}
			}
			else
			{
				Log.Error( "FormSignIn-登录失败，失败原因：" + errorMsg );
			}
			bw.CancelAsync();
		}
		#endregion

		#region -- Create UserControls --
		/// <summary>
		/// Builds the check box and three buttons in code inside one layout suspension, then adds
		/// each one to the form.
		/// </summary>
		private void CreateUserControls()
		{
			this.SuspendLayout();

		
			checkBoxAutoSignIn = new UserCheckBox();
			checkBoxAutoSignIn.Appearance = System.Windows.Forms.Appearance.Button;
			checkBoxAutoSignIn.Text = "自动登录";
			checkBoxAutoSignIn.Location = new System.Drawing.Point( 136, 218 );
			checkBoxAutoSignIn.ForeColor = System.Drawing.Color.FromArgb( 102, 102, 102 );
			checkBoxAutoSignIn.Font = new System.Drawing.Font( "宋体", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			checkBoxAutoSignIn.BackColor = System.Drawing.Color.White;
			checkBoxAutoSignIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			checkBoxAutoSignIn.FlatAppearance.BorderColor = System.Drawing.Color.White;
			checkBoxAutoSignIn.FlatAppearance.BorderSize = 0;
			checkBoxAutoSignIn.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
			checkBoxAutoSignIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
			checkBoxAutoSignIn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
			checkBoxAutoSignIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			checkBoxAutoSignIn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			checkBoxAutoSignIn.Image = GarvoVel.Properties.Resources.fx;
			checkBoxAutoSignIn.Name = "checkBoxAutoSignIn";
			checkBoxAutoSignIn.CheckedChanged += new System.EventHandler( this.checkBoxAutoSignIn_CheckedChanged );
			this.Controls.Add( this.checkBoxAutoSignIn );
			//
			//buttonSignIn
			//
			buttonSignIn = new UserButton();
			buttonSignIn.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			buttonSignIn.BackgroundImage = GarvoVel.Properties.Resources.signIn_btn;
			buttonSignIn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			buttonSignIn.FlatAppearance.BorderColor = System.Drawing.Color.White;
			buttonSignIn.FlatAppearance.BorderSize = 0;
			buttonSignIn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
			buttonSignIn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
			buttonSignIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonSignIn.Location = new System.Drawing.Point( 373, 176 );
			buttonSignIn.Name = "buttonSignIn";
			buttonSignIn.Size = new System.Drawing.Size( 32, 33 );
			buttonSignIn.TabIndex = 15;
			buttonSignIn.UseVisualStyleBackColor = true;
			buttonSignIn.Click += new System.EventHandler( this.buttonSignIn_Click );

			// Makes the Enter key press the sign-in button.
			this.AcceptButton = this.buttonSignIn;
			this.Controls.Add( this.buttonSignIn );
			//
			//buttonMin
			//
			buttonMin = new UserButton();
			buttonMin.BackgroundImage = GarvoVel.Properties.Resources.min;
			buttonMin.FlatAppearance.BorderColor = System.Drawing.Color.White;
			buttonMin.FlatAppearance.BorderSize = 0;
			buttonMin.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
			buttonMin.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
			buttonMin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonMin.Font = new System.Drawing.Font( "宋体", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			buttonMin.Location = new System.Drawing.Point( 379, 3 );
			buttonMin.Name = "buttonMin";
			buttonMin.Size = new System.Drawing.Size( 17, 17 );
			buttonMin.TabIndex = 5;
		    buttonMin.UseVisualStyleBackColor = true;
			buttonMin.MouseLeave += new System.EventHandler( this.buttonMin_MouseLeave );
			buttonMin.Click += new System.EventHandler( this.buttonMin_Click );
			buttonMin.MouseDown += new System.Windows.Forms.MouseEventHandler( this.buttonMin_MouseDown );
			buttonMin.MouseEnter += new System.EventHandler( this.buttonMin_MouseEnter );
			this.Controls.Add( this.buttonMin );
			//
			//buttonClose
			//
			buttonClose = new UserButton();
			buttonClose.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			buttonClose.BackgroundImage = GarvoVel.Properties.Resources.cross;
			buttonClose.FlatAppearance.BorderSize = 0;
			buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			buttonClose.Font = new System.Drawing.Font( "宋体", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			buttonClose.Location = new System.Drawing.Point( 399, 3 );
			buttonClose.Name = "buttonClose";
			buttonClose.Size = new System.Drawing.Size( 17, 17 );
			buttonClose.TabIndex = 6;
			buttonClose.UseVisualStyleBackColor = true;
			buttonClose.MouseLeave += new System.EventHandler( this.buttonClose_MouseLeave );
			buttonClose.Click += new System.EventHandler( this.buttonClose_Click );
			buttonClose.MouseDown += new System.Windows.Forms.MouseEventHandler( this.buttonClose_MouseDown );
			buttonClose.MouseEnter += new System.EventHandler( this.buttonClose_MouseEnter );
			this.Controls.Add( this.buttonClose );

			this.ResumeLayout( false );
			this.PerformLayout();
			

		}
		#endregion

		#region -- Check For Update --
		/// <summary>
		/// 获取客户本地版本
		/// </summary>
		private string GetClientAppVersion()
		{
			// Reads the file version of the running assembly. If that throws, it looks for
			// @Team.exe in the base directory, and it returns an empty string when neither works,
			// which makes IsNeedUpdate answer false.
			try
			{
				Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly( );
				FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo( thisExe.Location );
				return versionInfo.FileVersion;
			}
			catch
			{
				try
				{
					string path = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, @"@Team.exe" );
					if( File.Exists( path ) )
					{
						FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo( path );
						return versionInfo.FileVersion;
					}
				}
				catch( Exception ex )
				{
					Log.Error( "FormSignIn-GetClientAppVersion：" + ex.Message );
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// 检查网站版本
		/// </summary>
		private string CheckServerAppVersion()
		{
			// Returns the whole body sent from VersionUrl as text, or an empty string if the
			// request or the read throws; the response and the stream are closed in finally.
			WebRequest webRequest = null;
			WebResponse webResponse = null;
			Stream stream = null;
			string serverVersion = string.Empty;
			try
			{
				webRequest = WebRequest.Create( CommonService.VersionUrl );
				webResponse = webRequest.GetResponse( );
				stream = webResponse.GetResponseStream( );
				using( StreamReader sr = new StreamReader( stream ) )
				{
					serverVersion = sr.ReadToEnd( );
				}
			}
			catch( Exception ex )
			{
				Log.Error( "FormSignIn-CheckServerAppVersion：" + ex.Message );
			}
			finally
			{
				if( webResponse != null )
				{
					webResponse.Close();
				}
				if( stream != null )
				{
					stream.Dispose();
				}
			}
			return serverVersion;
		}
		/// <summary>
		/// 检查是否需要更新
		/// </summary>
		private bool IsNeedUpdate( string clientVersion, string serverVersion )
		{
			// Compares two dotted versions part by part, from left to right. Empty input, a client
			// version that does not have exactly four parts, or a server version with a different
			// part count gives false.
			if( string.IsNullOrEmpty( clientVersion ) || string.IsNullOrEmpty( serverVersion ) )
			{
				return false;
			}
			string[] clients = clientVersion.Split( '.' );
			string[] servers = serverVersion.Split( '.' );
			if( clients.Length != 4 || clients.Length != servers.Length )
			{
				return false;
			}
			try
			{
				for( int i = 0; i < clients.Length; i++ )
				{
					if( Convert.ToInt32( clients[ i ] ) < Convert.ToInt32( servers[ i ] ) )
					{
						return true;
					}
					if( Convert.ToInt32( clients[ i ] ) > Convert.ToInt32( servers[ i ] ) )
					{
						return false;
					}
				}
			}
			catch( Exception ex )
			{
				// A part that is not a whole number makes Convert.ToInt32 throw; the error is
				// logged and the result is false.
				Log.Error( "FormSignIn-IsNeedUpdate：" + ex.Message );
			}
			return false;
		}
		private void DownloadFile()
		{
			WebClient wc = new WebClient();
			try 
			{
				#region -- 创建文件夹 --
				// Creates the Download folder if it is missing, because the async download needs
				// the target directory to exist.
				if( !Directory.Exists(Path.GetDirectoryName(fileName)))
				{ 
					Directory.CreateDirectory(Path.GetDirectoryName(fileName));
				}
				#endregion
				#region -- 下载 --
				// The progress bar runs from 0 to 100 to match ProgressPercentage; the download
				// runs asynchronously and reports through the two wc_ handlers.
				this.progressBarDownload.Visible=true;
				this.progressBarDownload.Minimum = 0;
				this.progressBarDownload.Maximum = 100;
				wc.DownloadFileCompleted += wc_DownloadFileCompleted;
				wc.DownloadProgressChanged+=wc_DownloadProgressChanged;
				wc.DownloadFileAsync(new Uri(CommonService.AppUrl),fileName);
				
				#endregion
			}
			catch( Exception )
			{
				MessageBox.Show( "下载新版本文件错误。", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Warning );
			}
			finally
			{
				wc.Dispose();
			}

		}
		/// <summary>
		/// 下载进度改变时引发
		/// </summary>
		void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
		   // Shows the download percentage on the progress bar.
		   this.progressBarDownload.Value=e.ProgressPercentage;
		}
		/// <summary>
		/// 下载完成后调用
		/// </summary>
		void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// On cancel or error the partial file is deleted and the progress bar hidden. On
			// success the downloaded file is started as a process and this form closes; if
			// starting it fails, the user is shown where the file is.
			if( e.Cancelled || e.Error != null )
			{
				if( e.Error != null )
				{
					Log.Error( "FormSignIn-wc_DownloadFileCompleted：" + e.Error.Message );
				}
				try
				{
					if( File.Exists( fileName ) )
					{
						File.Delete( fileName );
					}
				}
				catch( Exception ex )
				{
					Log.Error( "FormSignIn-wc_DownloadFileCompleted：" + ex.Message );
				}
				this.progressBarDownload.Visible = false;
				MessageBox.Show( "下载新版本文件错误。", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Warning );
				return;
			}
			try
			{
				Process p = new Process();
				p.StartInfo = new ProcessStartInfo( fileName );
				p.Start();
				Close();
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show( "自动打开程序失败，请手动打开新版本程序。新版本程序位置："+fileName );
			}
		}
		
		#endregion

		#region -- bwUpdate --
		private string updateContent = string.Empty;
		private BackgroundWorker bwUpdate;
		private bool isUpdate;
		/// <summary>
		/// Started from FormSignIn_Load; bwUpdate_DoWork sets isUpdate and updateContent, and
		/// bwUpdate_RunWorkerCompleted reads them on the UI thread.
		/// </summary>
		private void GetUpdateMessage()
		{
			bwUpdate = new BackgroundWorker();
			bwUpdate.WorkerSupportsCancellation = true;
			bwUpdate.DoWork += new DoWorkEventHandler( bwUpdate_DoWork );
			bwUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler( bwUpdate_RunWorkerCompleted );
			bwUpdate.RunWorkerAsync();
		}

		private void bwUpdate_DoWork( object sender, DoWorkEventArgs e )
		{
			WebRequest webRequest = null;
			WebResponse webResponse = null;
			Stream stream = null;
			string v = string.Empty;
			try
			{
				webRequest = WebRequest.Create( CommonService.VersionUrl );
				webResponse = webRequest.GetResponse();
				stream = webResponse.GetResponseStream();
				using( StreamReader sr = new StreamReader( stream ) )
				{
					v = sr.ReadToEnd();
				}

				// Expects a JSON object with a boolean "issuccess" and a "data" object holding
				// "versioncode" and "content". A missing top-level property makes Property return
				// null, so the next access throws and the catch below logs it.
				Newtonsoft.Json.Linq.JObject jb = Newtonsoft.Json.Linq.JObject.Parse( v );
				bool success = Convert.ToBoolean( jb.Property( "issuccess" ).Value.ToString() );
				if( success )
				{
					Newtonsoft.Json.Linq.JToken token = jb.Property( "data" ).Value;
					// isUpdate is only set when the server sends a versioncode; without one it
					// keeps its earlier value.
					if( token.SelectToken( "versioncode" ) != null )
					{
		                string serverVersion = token.SelectToken("versioncode").ToString();
		                isUpdate = this.IsNeedUpdate(this.GetClientAppVersion(), serverVersion);
					}
					if( token.SelectToken( "content" ) != null )
					{
						updateContent = token.SelectToken( "content" ).ToString();
					}
				}
				else
				{
					Log.Error( "FormSignIn-" + jb.Property( "data" ).Value.ToString() );
				}
			}
			catch( Exception ex )
			{
				Log.Error( "FormSignIn-CheckServerAppVersion：" + ex.Message );
			}
			finally
			{
				if( webResponse != null )
				{
					webResponse.Close();
				}
				if( stream != null )
				{
					stream.Dispose();
				}
			}
			bwUpdate.CancelAsync();
		}

		private void bwUpdate_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			// Asks the user only when a newer version was found, using the server's content text
			// or a default question; Yes starts DownloadFile.
			if( isUpdate )
			{
				string msg=updateContent;
				if (string.IsNullOrEmpty(msg))
				{
					msg="检测到有新版本，是否需要下载。";
				}
				if ( MessageBox.Show( msg, "有新版本", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == System.Windows.Forms.DialogResult.Yes )
				{
					DownloadFile();
				}
				
			}
		}
		#endregion

		/// <summary>
		/// Any edit that leaves the box different from defaultPW clears isAutoLogin, so the next
		/// manual sign-in hashes what was typed.
		/// </summary>
		private void textBoxPassword_TextChanged( object sender, EventArgs e )
		{
			if( textBoxPassword.Text != defaultPW )
			{
				isAutoLogin = false;
			}
			
		}
	}
}
