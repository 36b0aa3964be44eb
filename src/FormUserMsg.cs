using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using GarvoVel.Models;
using GarvoVel.Properties;
using GarvoVel.UserControls;

namespace GarvoVel
{
    public class FormUserMsg : Form
    {
        /// <summary>
        /// 获取当前激活窗口
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// 激活窗口，指定ID
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) { this.components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUserMsg));
            this.notifyIconNewsManager = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripForNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ToolStripMenuItemOpenMainForm = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemOpenNewsForm = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemOpenSettingForm = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItemSignOut = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItemExitApp = new System.Windows.Forms.ToolStripMenuItem();
            this.timerHasNewMsgs = new System.Windows.Forms.Timer(this.components);
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelNewsCount = new System.Windows.Forms.Label();
            this.labelNews = new System.Windows.Forms.Label();
            this.pictureBoxUserLogo = new System.Windows.Forms.PictureBox();
            this.labelSetting = new System.Windows.Forms.Label();
            this.imageListIcons = new System.Windows.Forms.ImageList(this.components);
            this.timerWarning = new System.Windows.Forms.Timer(this.components);
            this.labelAttendance = new System.Windows.Forms.Label();
            this.labelAttendanceTime = new System.Windows.Forms.Label();
            this.pictureBoxRefreshStop = new System.Windows.Forms.PictureBox();
            this.pictureBoxRefresh = new System.Windows.Forms.PictureBox();
            this.ToolStripMenuItemMyScheduleTable = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripForNotify.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUserLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefreshStop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefresh)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIconNewsManager
            // 
            this.notifyIconNewsManager.ContextMenuStrip = this.contextMenuStripForNotify;
            this.notifyIconNewsManager.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIconNewsManager.Icon")));
            this.notifyIconNewsManager.Text = "桌面提醒工具";
            this.notifyIconNewsManager.Visible = true;
            this.notifyIconNewsManager.MouseMove += new System.Windows.Forms.MouseEventHandler(this.notifyIconNewsManager_MouseMove);
            this.notifyIconNewsManager.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIconNewsManager_MouseDoubleClick);
            // 
            // contextMenuStripForNotify
            // 
            this.contextMenuStripForNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItemOpenMainForm,
            this.ToolStripMenuItemOpenNewsForm,
            this.ToolStripMenuItemMyScheduleTable,
            this.ToolStripMenuItemOpenSettingForm,
            this.toolStripSeparator1,
            this.ToolStripMenuItemSignOut,
            this.ToolStripMenuItemExitApp});
            this.contextMenuStripForNotify.Name = "contextMenuStripForNotify";
            this.contextMenuStripForNotify.Size = new System.Drawing.Size(153, 164);
            // 
            // ToolStripMenuItemOpenMainForm
            // 
            this.ToolStripMenuItemOpenMainForm.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripMenuItemOpenMainForm.Image")));
            this.ToolStripMenuItemOpenMainForm.Name = "ToolStripMenuItemOpenMainForm";
            this.ToolStripMenuItemOpenMainForm.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItemOpenMainForm.Text = "主界面";
            this.ToolStripMenuItemOpenMainForm.Click += new System.EventHandler(this.ToolStripMenuItemOpenMainForm_Click);
            // 
            // ToolStripMenuItemOpenNewsForm
            // 
            this.ToolStripMenuItemOpenNewsForm.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripMenuItemOpenNewsForm.Image")));
            this.ToolStripMenuItemOpenNewsForm.Name = "ToolStripMenuItemOpenNewsForm";
            this.ToolStripMenuItemOpenNewsForm.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItemOpenNewsForm.Text = "新消息";
            this.ToolStripMenuItemOpenNewsForm.Click += new System.EventHandler(this.labelNewsCount_Click);
            // 
            // ToolStripMenuItemOpenSettingForm
            // 
            this.ToolStripMenuItemOpenSettingForm.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripMenuItemOpenSettingForm.Image")));
            this.ToolStripMenuItemOpenSettingForm.Name = "ToolStripMenuItemOpenSettingForm";
            this.ToolStripMenuItemOpenSettingForm.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItemOpenSettingForm.Text = "设置";
            this.ToolStripMenuItemOpenSettingForm.Click += new System.EventHandler(this.labelSetting_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // ToolStripMenuItemSignOut
            // 
            this.ToolStripMenuItemSignOut.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripMenuItemSignOut.Image")));
            this.ToolStripMenuItemSignOut.Name = "ToolStripMenuItemSignOut";
            this.ToolStripMenuItemSignOut.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItemSignOut.Text = "切换用户";
            this.ToolStripMenuItemSignOut.Click += new System.EventHandler(this.ToolStripMenuItemSignOut_Click);
            // 
            // ToolStripMenuItemExitApp
            // 
            this.ToolStripMenuItemExitApp.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripMenuItemExitApp.Image")));
            this.ToolStripMenuItemExitApp.Name = "ToolStripMenuItemExitApp";
            this.ToolStripMenuItemExitApp.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItemExitApp.Text = "退出";
            this.ToolStripMenuItemExitApp.Click += new System.EventHandler(this.ToolStripMenuItemQuit_Click);
            // 
            // timerHasNewMsgs
            // 
            this.timerHasNewMsgs.Enabled = true;
            this.timerHasNewMsgs.Interval = 500;
            this.timerHasNewMsgs.Tick += new System.EventHandler(this.timerHasNewMsgs_Tick);
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelUserName.Location = new System.Drawing.Point(55, 16);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(61, 19);
            this.labelUserName.TabIndex = 2;
            this.labelUserName.Text = "用户姓名";
            this.labelUserName.MouseLeave += new System.EventHandler(this.labelUserName_MouseLeave);
            this.labelUserName.Click += new System.EventHandler(this.pictureBoxUserLogo_Click);
            this.labelUserName.MouseEnter += new System.EventHandler(this.labelUserName_MouseEnter);
            // 
            // labelNewsCount
            // 
            this.labelNewsCount.AutoSize = true;
            this.labelNewsCount.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelNewsCount.ForeColor = System.Drawing.Color.Green;
            this.labelNewsCount.Location = new System.Drawing.Point(10, 66);
            this.labelNewsCount.Name = "labelNewsCount";
            this.labelNewsCount.Size = new System.Drawing.Size(17, 19);
            this.labelNewsCount.TabIndex = 2;
            this.labelNewsCount.Text = "0";
            this.labelNewsCount.MouseLeave += new System.EventHandler(this.buttonSetting_MouseLeave);
            this.labelNewsCount.Click += new System.EventHandler(this.labelNewsCount_Click);
            this.labelNewsCount.MouseEnter += new System.EventHandler(this.buttonSetting_MouseEnter);
            // 
            // labelNews
            // 
            this.labelNews.AutoSize = true;
            this.labelNews.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelNews.Location = new System.Drawing.Point(33, 66);
            this.labelNews.Name = "labelNews";
            this.labelNews.Size = new System.Drawing.Size(61, 19);
            this.labelNews.TabIndex = 2;
            this.labelNews.Text = "条新消息";
            this.labelNews.MouseLeave += new System.EventHandler(this.buttonSetting_MouseLeave);
            this.labelNews.Click += new System.EventHandler(this.labelNewsCount_Click);
            this.labelNews.MouseEnter += new System.EventHandler(this.buttonSetting_MouseEnter);
            // 
            // pictureBoxUserLogo
            // 
            this.pictureBoxUserLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxUserLogo.Image")));
            this.pictureBoxUserLogo.Location = new System.Drawing.Point(12, 17);
            this.pictureBoxUserLogo.Name = "pictureBoxUserLogo";
            this.pictureBoxUserLogo.Size = new System.Drawing.Size(40, 40);
            this.pictureBoxUserLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxUserLogo.TabIndex = 3;
            this.pictureBoxUserLogo.TabStop = false;
            this.pictureBoxUserLogo.MouseLeave += new System.EventHandler(this.labelUserName_MouseLeave);
            this.pictureBoxUserLogo.Click += new System.EventHandler(this.pictureBoxUserLogo_Click);
            this.pictureBoxUserLogo.MouseEnter += new System.EventHandler(this.labelUserName_MouseEnter);
            // 
            // labelSetting
            // 
            this.labelSetting.AutoSize = true;
            this.labelSetting.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelSetting.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.labelSetting.Location = new System.Drawing.Point(186, 71);
            this.labelSetting.Name = "labelSetting";
            this.labelSetting.Size = new System.Drawing.Size(35, 19);
            this.labelSetting.TabIndex = 4;
            this.labelSetting.Text = "设置";
            this.labelSetting.MouseLeave += new System.EventHandler(this.buttonSetting_MouseLeave);
            this.labelSetting.Click += new System.EventHandler(this.labelSetting_Click);
            this.labelSetting.MouseEnter += new System.EventHandler(this.buttonSetting_MouseEnter);
            // 
            // imageListIcons
            // 
            this.imageListIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListIcons.ImageStream")));
            this.imageListIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListIcons.Images.SetKeyName(0, "nonews.ico");
            this.imageListIcons.Images.SetKeyName(1, "hasnews.ico");
            this.imageListIcons.Images.SetKeyName(2, "search.ico");
            // 
            // timerWarning
            // 
            this.timerWarning.Enabled = true;
            this.timerWarning.Interval = 500;
            this.timerWarning.Tick += new System.EventHandler(this.timerWarning_Tick);
            // 
            // labelAttendance
            // 
            this.labelAttendance.AutoSize = true;
            this.labelAttendance.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelAttendance.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.labelAttendance.Location = new System.Drawing.Point(56, 38);
            this.labelAttendance.Name = "labelAttendance";
            this.labelAttendance.Size = new System.Drawing.Size(35, 19);
            this.labelAttendance.TabIndex = 5;
            this.labelAttendance.Text = "签到";
            this.labelAttendance.MouseLeave += new System.EventHandler(this.buttonSetting_MouseLeave);
            this.labelAttendance.Click += new System.EventHandler(this.labelAttendance_Click);
            this.labelAttendance.MouseEnter += new System.EventHandler(this.buttonSetting_MouseEnter);
            // 
            // labelAttendanceTime
            // 
            this.labelAttendanceTime.AutoSize = true;
            this.labelAttendanceTime.Font = new System.Drawing.Font("宋体", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelAttendanceTime.Location = new System.Drawing.Point(90, 44);
            this.labelAttendanceTime.Name = "labelAttendanceTime";
            this.labelAttendanceTime.Size = new System.Drawing.Size(0, 11);
            this.labelAttendanceTime.TabIndex = 6;
            // 
            // pictureBoxRefreshStop
            // 
            this.pictureBoxRefreshStop.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxRefreshStop.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRefreshStop.Image")));
            this.pictureBoxRefreshStop.Location = new System.Drawing.Point(245, 39);
            this.pictureBoxRefreshStop.Name = "pictureBoxRefreshStop";
            this.pictureBoxRefreshStop.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxRefreshStop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxRefreshStop.TabIndex = 7;
            this.pictureBoxRefreshStop.TabStop = false;
            this.pictureBoxRefreshStop.Click += new System.EventHandler(this.pictureBoxRefreshStop_Click);
            // 
            // pictureBoxRefresh
            // 
            this.pictureBoxRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxRefresh.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxRefresh.Image")));
            this.pictureBoxRefresh.Location = new System.Drawing.Point(245, 39);
            this.pictureBoxRefresh.Name = "pictureBoxRefresh";
            this.pictureBoxRefresh.Size = new System.Drawing.Size(18, 18);
            this.pictureBoxRefresh.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxRefresh.TabIndex = 8;
            this.pictureBoxRefresh.TabStop = false;
            // 
            // ToolStripMenuItemMyScheduleTable
            // 
            this.ToolStripMenuItemMyScheduleTable.Image = ((System.Drawing.Image)(resources.GetObject("ToolStripMenuItemMyScheduleTable.Image")));
            this.ToolStripMenuItemMyScheduleTable.Name = "ToolStripMenuItemMyScheduleTable";
            this.ToolStripMenuItemMyScheduleTable.Size = new System.Drawing.Size(152, 22);
            this.ToolStripMenuItemMyScheduleTable.Text = "我的日程表";
            this.ToolStripMenuItemMyScheduleTable.Click += new System.EventHandler(this.ToolStripMenuItemMyScheduleTable_Click);
            // 
            // FormUserMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(267, 97);
            this.Controls.Add(this.pictureBoxRefreshStop);
            this.Controls.Add(this.pictureBoxRefresh);
            this.Controls.Add(this.labelAttendanceTime);
            this.Controls.Add(this.labelAttendance);
            this.Controls.Add(this.labelSetting);
            this.Controls.Add(this.pictureBoxUserLogo);
            this.Controls.Add(this.labelNews);
            this.Controls.Add(this.labelNewsCount);
            this.Controls.Add(this.labelUserName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUserMsg";
            this.Opacity = 0.8D;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "用户信息";
            this.Load += new System.EventHandler(this.FormUserMsg_Load);
            this.MouseEnter += new System.EventHandler(this.FormUserMsg_MouseEnter);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormUserMsg_FormClosed);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.FormUserMsg_MouseDown);
            this.MouseLeave += new System.EventHandler(this.FormUserMsg_MouseLeave);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUserMsg_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormUserMsg_MouseMove);
            this.contextMenuStripForNotify.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxUserLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefreshStop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefresh)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Single shared instance. A new form is built whenever none exists yet or the last one was
        /// disposed, so callers never get a closed form back.
        /// </summary>
        private static FormUserMsg mainForm; private bool isClose = true; private Point p = new Point(); private bool flag = true; public static FormUserMsg MainForm { get { if (mainForm == null || mainForm.IsDisposed) { mainForm = new FormUserMsg(); } { return mainForm; } } }

        public IntPtr han;

        public FormUserMsg() { this.InitializeComponent(); }

        private User user;

        private AppSetting appSetting;

        private Attendance attendance;

        private DgtRelease dgtRelease;

        internal void Init(DgtRelease DgtRelease, User user, AppSetting appSetting)
        {
            dgtRelease = DgtRelease;
            this.user = user;
            attendance = new Attendance();
            this.appSetting = appSetting;

            var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\nonews.ico");

            if (System.IO.File.Exists(path)) { notifyIconNewsManager.Icon = new Icon(path); }
            else { Log.Error("FormUserMsg-图标不存在。" + path); notifyIconNewsManager.Icon = null; }

            CreateUserControls();
        }

        private System.ComponentModel.BackgroundWorker bw;

        #region Event

        private void FormUserMsg_Load(object sender, EventArgs e)
        {
            this.SetFormTop(appSetting.App_FormTop);
            this.Width = Resources.user_bg.Width;
            this.Height = Resources.user_bg.Height;

            var logoPath = string.Format(System.IO.Path.Combine(CommonService.BaseApplicationPath, @"{0}\logo.jpg"), CommonService.GetMD5Hash(user.UserName));

            if (System.IO.File.Exists(logoPath))
            {
                try
                {
                    using (var file = new System.IO.FileStream(logoPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                    {
                        var safeFileHandle = file.SafeFileHandle;
                        using (var image = System.Drawing.Image.FromStream(file)) { pictureBoxUserLogo.Image = new Bitmap(image); }
                    }
                }
                catch { try { System.IO.File.Delete(logoPath); } catch { } }
            }
            else { try { if (user.stream != null) { using (var image = System.Drawing.Image.FromStream(user.stream)) { pictureBoxUserLogo.Image = new Bitmap(image); } } } catch { } }

            // The user's logo stream is closed here on every path. It is not read again by this
            // form.
            try { if (user.stream != null) { user.stream.Close(); } } catch { }

            labelUserName.Text = user.Name;

            int x = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;

            // Places the form 300 px left of the primary working area's right edge and 100 px from
            // the top. With a 1920 px wide area it lands at (1620, 100).
            var point = new Point(x - 300, 100);

            this.Location = point;

            bw = new BackgroundWorker();
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerAsync();
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);

            notifyIconNewsManager.Text = string.Format("桌面提醒工具({0})", user.Name);

            // Attendance controls and the refresh worker exist only when IsUseAttendance is 0 and
            // the check-type flags include DesktopClient. Any other mix hides all four controls.
            if (user.Enterprise.IsUseAttendance == 0 && (user.Enterprise.AttendanceCheckType & EnumAttendanceCheckType.DesktopClient) == EnumAttendanceCheckType.DesktopClient)
            {
                this.labelAttendance.Visible = true;
                this.labelAttendanceTime.Visible = true;
                this.pictureBoxRefreshStop.Visible = true;
                this.pictureBoxRefresh.Visible = true;
                CreateAttendanceBackgroundWorker();
            }
            else
            {
                this.labelAttendance.Visible = false;
                this.labelAttendanceTime.Visible = false;
                this.pictureBoxRefreshStop.Visible = false;
                this.pictureBoxRefresh.Visible = false;
            }
        }

        /// <summary>
        /// 创建签到后台监控
        /// </summary>
        private void CreateAttendanceBackgroundWorker()
        {
            bwAttendance = new BackgroundWorker();
            bwAttendance.WorkerSupportsCancellation = true;
            bwAttendance.DoWork += new DoWorkEventHandler(bwAttendance_DoWork);
            bwAttendance.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwAttendance_RunWorkerCompleted);
            bwAttendance.RunWorkerAsync();
        }

        /// <summary>
        /// 签到后台监控结束
        /// </summary>
        private void bwAttendance_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Log.Info("FormUserMsg-bwAttendance_RunWorkerCompleted。");
        }

        /// <summary>
        /// 签到后台监控
        /// </summary>
        private void bwAttendance_DoWork(object sender, DoWorkEventArgs e)
        {
            // Attendance refresh loop, once every 120 s. Cancellation is noticed only after the
            // current sleep ends. Exceptions are logged and the loop keeps going.
            var bw = (sender as BackgroundWorker);

            while (true)
            {
                try
                {
                    if (bw.CancellationPending) { e.Cancel = true; break; }

                    RunGetAttendanceDetailTask();
                }
                catch (Exception ex) { Log.Error("FormUserMsg-bwAttendance_DoWork：" + ex.Message); }

                System.Threading.Thread.Sleep(120000);
            }
        }

        /// <summary>
        /// 后台提醒功能结束
        /// </summary>
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) { Log.Info("FormUserMsg-bw_RunWorkerCompleted。"); }

        /// <summary>
        /// 后台提醒功能
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Poll loop. Cancellation is checked only at the top, so after CancelAsync the loop
            // can keep sleeping for up to 60 s before it stops.
            var bw = (sender as BackgroundWorker);

            while (true)
            {
                try
                {
                    if (bw.CancellationPending) { e.Cancel = true; break; }

                    user.GetUserNewMsgs();

                    // isWarning is set here on the worker thread and consumed by timerWarning_Tick
                    // on the UI thread. That gives at most one warning popup per successful poll.
                    if (user.IsSuccess) { isWarning = true; ShowNewsTotalCount(); }
                    else { ProcessException(); }

                    // Repaints the open message list only while this form is shown.
                    if (WindowState == FormWindowState.Normal && fmm != null && !fmm.IsDisposed) { fmm.RePaintForm(); }
                }
                catch (Exception ex) { Log.Error("FormUserMsg-bw_DoWork：" + ex.Message); }

                System.Threading.Thread.Sleep(60000);
            }
        }

        private void ProcessException()
        {
            // Sign-out is marshalled with Invoke because this runs on the poll worker thread and
            // shows a dialog and closes forms. Only the two sign-in error codes trigger it; other
            // failures just wait for the next poll.
            if (user.ErrorCode == ResponseCode.BadRequest || user.ErrorCode == ResponseCode.SignInLost) { this.Invoke(new DgtSignOut(SignOut)); }
        }

        private void SignOut()
        {
            if (System.Windows.Forms.MessageBox.Show("用户认证失败，请重新登录。", "警告") == System.Windows.Forms.DialogResult.OK)
            {
                // isClose is false here so that FormClosed reports a user switch, not an
                // application exit, through dgtRelease.
                isClose = false;
                if (fmm != null && !fmm.IsDisposed) { fmm.Close(); }
                if (fs != null && !fs.IsDisposed) { fs.Close(); }
                this.Close();
            }
        }

        /// <summary>
        /// 打开警告框
        /// </summary>
        private void OpenWarningForm()
        {
            // No popup when the summed count is zero or below.
            int totalCount = CalculatNewsTotalCount();

            if (totalCount <= 0) { return; }

            var frmWarning = new FormWarning();
            Point point;
            System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

            // Bottom-right corner of the primary working area, so the popup sits just above the
            // taskbar.
            point = new Point(rect.Width - frmWarning.Width, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - frmWarning.Height);
            frmWarning.PointToScreen(point);
            frmWarning.User = user;
            frmWarning.AppSetting = appSetting;
            frmWarning.Location = point;
            frmWarning.Count = totalCount;
            frmWarning.Init(new DgtOpenNewsForm(OpenNewsForm));
            frmWarning.Show();
            frmWarning.Refresh();
        }

        private void OpenNewsForm()
        {
            // flag blocks re-entry while the message list is being opened. Every early return sets
            // it back to true, or later opens would be ignored.
            if (flag)
            {
                flag = false;

                if (user.NewMsgList == null || user.NewMsgList.Count == 0) { System.Windows.Forms.MessageBox.Show("暂无新消息。"); flag = true; return; }

                this.Show();
                this.WindowState = FormWindowState.Normal;

                if (fmm != null && !fmm.IsDisposed) { this.Activate(); fmm.Activate(); }
                else
                {
                    fmm = FormMsgManager.CreateFormMsgManager;
                    fmm.User = user;
                    // The message list is right-aligned under this form: X = this.X + (this.Width
                    // - fmm.Width), Y = this form's bottom. With this form at (1620,100), 267x97,
                    // and a list 300 wide, the list sits at (1587,197).
                    fmm.InitLocation(new Point(this.Location.X + (this.Width - fmm.Width), this.Location.Y + this.Height), new DgtTotalCount(ShowNewsTotalCount), new FormMsgManager.DgtActiveForm(ActiveLocalForm));
                    fmm.Show(this);
                    fmm.SetFormTop(this.TopMost);
                }
                flag = true;
            }
        }

        private void FormUserMsg_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Requests cancellation of every worker started so far. Workers that are sleeping
                // stop only after they wake.
                if (bw != null) { bw.CancelAsync(); }
                if (bwAttendance != null) { bwAttendance.CancelAsync(); }
                if (bwCheck != null) { bwCheck.CancelAsync(); }
                if (bwRefreshAttendance != null) { bwRefreshAttendance.CancelAsync(); }
                notifyIconNewsManager.Visible = false;
                notifyIconNewsManager.Icon.Dispose();
            }
            catch (Exception ex) { Log.Error("FormUserMsg-FormUserMsg_FormClosing：" + ex.Message); }
        }

        /// <summary>
        /// Passes true on a plain exit and false after sign-out or an authentication failure, so
        /// the receiver can decide whether to show sign-in again.
        /// </summary>
        private void FormUserMsg_FormClosed(object sender, FormClosedEventArgs e) { if (dgtRelease != null) { dgtRelease(isClose); } }

        private void ToolStripMenuItemQuit_Click(object sender, EventArgs e) { this.Close(); }

        /// <summary>
        /// Runs every 500 ms on the UI thread. While the form is shown it keeps the static no-news
        /// icon and opens the message list if messages are waiting and no list is open. While
        /// minimized with messages waiting, it swaps between two icons on each tick, so the tray
        /// icon flashes about once per second.
        /// </summary>
        private void timerHasNewMsgs_Tick(object sender, EventArgs e)
        {
            // The tooltip shows the summed count across all message entries, not the number of
            // entries.
            if (user.NewMsgList.Count > 0) { notifyIconNewsManager.Text = string.Format("有{0}条新消息({1})", CalculatNewsTotalCount().ToString(), user.Name); }
            else { notifyIconNewsManager.Text = string.Format("桌面提醒工具({0})", user.Name); }
            // Every branch below sets a new icon, so the one shown until now is released first.
            if (notifyIconNewsManager.Icon != null) { notifyIconNewsManager.Icon.Dispose(); }
            string path;

            if (this.Visible)
            {
                path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\nonews.ico");

                if (System.IO.File.Exists(path)) { notifyIconNewsManager.Icon = new Icon(path); }
                else { Log.Error("FormUserMsg-图标不存在。" + path); notifyIconNewsManager.Icon = null; }

                if (user.NewMsgList == null || user.NewMsgList.Count == 0) { return; }
                if (fmm != null && !fmm.IsDisposed) { return; }

                fmm = FormMsgManager.CreateFormMsgManager;
                fmm.User = user;
                fmm.InitLocation(new Point(this.Location.X + (this.Width - fmm.Width), this.Location.Y + this.Height), new DgtTotalCount(ShowNewsTotalCount), new FormMsgManager.DgtActiveForm(ActiveLocalForm));
                fmm.Show(this);
                fmm.SetFormTop(this.TopMost);

                return;
            }
            else
            {
                if (user.NewMsgList.Count > 0)
                {
                    // isHasNewsMsg only tracks which of the two flash icons comes next. It says
                    // nothing about whether messages exist.
                    if (isHasNewsMsg)
                    {
                        path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\hasnews.ico");
                        if (System.IO.File.Exists(path)) { notifyIconNewsManager.Icon = new Icon(path); }
                        else { Log.Error("FormUserMsg-图标不存在。" + path); notifyIconNewsManager.Icon = null; }
                        isHasNewsMsg = false;
                        return;
                    }
                    else
                    {
                        var path1 = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\hasnews_1.ico");
                        if (System.IO.File.Exists(path1)) { notifyIconNewsManager.Icon = new Icon(path1); }
                        else { Log.Error("FormUserMsg-图标不存在。" + path1); notifyIconNewsManager.Icon = null; }
                        isHasNewsMsg = true;
                        return;
                    }
                }
                else
                {
                    path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images\\nonews.ico");
                    if (System.IO.File.Exists(path)) { notifyIconNewsManager.Icon = new Icon(path); }
                    else { Log.Error("FormUserMsg-图标不存在。" + path); notifyIconNewsManager.Icon = null; }
                    return;
                }
            }
        }

        /// <summary>
        /// Stores where the mouse was pressed inside the form. The drag offset is measured from
        /// this point.
        /// </summary>
        private void FormUserMsg_MouseDown(object sender, MouseEventArgs e) { p.Y = e.Y; p.X = e.X; }

        private void FormUserMsg_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // New location = cursor screen position minus the press offset. Pressed at (40,10)
                // with the cursor at (900,300), the form moves to (860,290). The message list is
                // moved with it.
                var p1 = System.Windows.Forms.Control.MousePosition;
                p1.Offset(-this.p.X, -this.p.Y);
                this.Location = p1;

                if (fmm != null && !fmm.IsDisposed) { fmm.ResetLocation(p.X, p.Y, this.Width - fmm.Width, this.Height); }
            }
        }

        private bool isWarning;

        private bool isHasNewsMsg;

        private FormMsgManager fmm;

        private FormSetting fs;

        private void labelNewsCount_Click(object sender, EventArgs e)
        {
            if (flag)
            {
                flag = false;

                if (user.NewMsgList == null || user.NewMsgList.Count == 0) { System.Windows.Forms.MessageBox.Show("暂无新消息。"); flag = true; return; }

                this.Show();
                this.WindowState = FormWindowState.Normal;
                this.Activate();

                if (fmm != null && !fmm.IsDisposed) { fmm.Activate(); }
                else
                {
                    fmm = FormMsgManager.CreateFormMsgManager;
                    fmm.User = user;
                    fmm.InitLocation(new Point(this.Location.X + (this.Width - fmm.Width), this.Location.Y + this.Height), new DgtTotalCount(ShowNewsTotalCount), new FormMsgManager.DgtActiveForm(ActiveLocalForm));
                    fmm.Show(this);
                    fmm.SetFormTop(this.TopMost);
                }
                flag = true;
            }
        }

        private void labelSetting_Click(object sender, EventArgs e)
        {
            if (flag)
            {
                flag = false;
                fs = FormSetting.CreateFormSetting;
                fs.Init(new DgtSetFormTop(SetFormTop), user, appSetting);
                fs.Show();
                flag = true;
            }
        }

        /// <summary>
        /// Applies the always-on-top setting to this form and to the message list if open. When
        /// turning it on, the form is also brought to the foreground through its window handle.
        /// </summary>
        private void SetFormTop(bool IsTop)
        {
            if (IsTop)
            {
                this.TopMost = true;
                han = this.Handle;
                SetForegroundWindow(han);
            }
            else
            {
                this.TopMost = false;
            }
            if (fmm != null && !fmm.IsDisposed) { fmm.SetFormTop(IsTop); }
        }

        private void buttonMin_Click(object sender, EventArgs e)
        {
            this.Hide();
            // Hides the form and marks it minimized. The tray timer reads Visible to decide
            // between showing the list and flashing the icon.
            this.WindowState = FormWindowState.Minimized;

            if (fmm != null) { fmm.Close(); }
        }

        /// <summary>
        /// Hover raises opacity to 0.9 and leaving lowers it to 0.7. Several controls share these
        /// handlers.
        /// </summary>
        private void buttonSetting_MouseEnter(object sender, EventArgs e)
        {
            this.Opacity = 0.9;
            this.Cursor = Cursors.Hand;
        }

        private void buttonSetting_MouseLeave(object sender, EventArgs e)
        {
            this.Opacity = 0.7;
            this.Cursor = Cursors.Default;
        }

        private void buttonMin_MouseDown(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.cross_1;
            }
        }

        private void buttonMin_MouseEnter(object sender, EventArgs e)
        {
            this.Opacity = 0.9;
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.cross_1;
            }
        }

        private void buttonMin_MouseLeave(object sender, EventArgs e)
        {
            this.Opacity = 0.7;
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.cross;
            }
        }

        private void ToolStripMenuItemSignOut_Click(object sender, EventArgs e)
        {
            isClose = false;
            if (fmm != null && !fmm.IsDisposed) { fmm.Close(); }
            if (fs != null && !fs.IsDisposed) { fs.Close(); }
            this.Close();
        }

        private void ToolStripMenuItemOpenMainForm_Click(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
            this.Activate();
            if (fmm != null && !fmm.IsDisposed) { fmm.Activate(); }
        }

        /// <summary>
        /// Called from the poll worker, so the label text is set through Invoke. Returns the summed
        /// count to callers such as the message list.
        /// </summary>
        private int ShowNewsTotalCount()
        {
            var totalCount = CalculatNewsTotalCount();

            labelNewsCount.Invoke(new DgtSetLableText(SetLableNewsCountText), new object[] { totalCount.ToString() });
            this.Refresh();

            return totalCount;
        }

        private void ShowAttendanceInfo()
        {
            // Type 0 means the next action is check-in. Any other value offers check-out and shows
            // the recorded times.
            var type = attendance.CheckAttendanceType();
            var checkinfo = "";
            var attendanceinfo = "";

            if (type == (int)EnumAttendanceType.上班)
            {
                checkinfo = "签到";
                attendanceinfo = "";
            }
            else
            {
                checkinfo = "签退";
                // With one record only the check-in time exists. With two, the record whose Type
                // is 1 is read as the check-out and the other as the check-in, whatever their
                // order.
                if (attendance.Attendances.Count == 1)
                {
                    attendanceinfo = "(签到：" + attendance.Attendances[0].Time.ToString("HH:mm") + ")";
                }
                else if (attendance.Attendances[0].Type == (int)EnumAttendanceType.下班)
                {
                    attendanceinfo = "(签到：" + attendance.Attendances[1].Time.ToString("HH:mm") + "；签退：" +
                                     attendance.Attendances[0].Time.ToString("HH:mm") + ")";
                }
                else
                {
                    attendanceinfo = "(签到：" + attendance.Attendances[0].Time.ToString("HH:mm") + "；签退：" +
                                     attendance.Attendances[1].Time.ToString("HH:mm") + ")";
                }
            }
            // Label updates go through Invoke because this runs on worker threads.
            labelAttendance.Invoke(new DgtSetLableText(SetLableAttendanceText), new object[] { checkinfo });
            labelAttendanceTime.Invoke(new DgtSetLableText(SetLableAttendanceTimeText),
                                       new object[] { attendanceinfo });
            this.Refresh();
        }

        /// <summary>
        /// Sums Count over all entries. Returns 0 for a null or empty list.
        /// </summary>
        private int CalculatNewsTotalCount()
        {
            if (user.NewMsgList == null || user.NewMsgList.Count == 0) { return 0; }

            int total = 0;
            foreach (var entity in user.NewMsgList) { total += entity.Count; }

            return total;
        }

        private void SetLableNewsCountText(string text) { labelNewsCount.Text = text; }

        private void SetLableAttendanceText(string text) { labelAttendance.Text = text; }

        private void SetLableAttendanceTimeText(string text) { labelAttendanceTime.Text = text; }

        /// <summary>
        /// When the form is already shown, a double-click opens the to-do page in the browser with
        /// the user's token. Otherwise it restores the form and, if messages exist, opens the
        /// message list.
        /// </summary>
        private void notifyIconNewsManager_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.Visible)
            {
                CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, user.UserID, user.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.UserWaitDo, user.TeamID))));
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
                this.Show();

                if (flag)
                {
                    flag = false;

                    if (user.NewMsgList == null || user.NewMsgList.Count == 0)
                    {
                        this.Show();
                        this.WindowState = FormWindowState.Normal;
                        this.Activate();
                        flag = true;
                        return;
                    }

                    this.Show();
                    fmm = FormMsgManager.CreateFormMsgManager;
                    fmm.User = user;
                    fmm.InitLocation(new Point(this.Location.X + (this.Width - fmm.Width), this.Location.Y + this.Height), new DgtTotalCount(ShowNewsTotalCount), new FormMsgManager.DgtActiveForm(ActiveLocalForm));
                    this.Show();
                    this.WindowState = FormWindowState.Normal;
                    this.Activate();
                    fmm.Show(this);
                    fmm.SetFormTop(this.TopMost);
                    flag = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Button positions are derived from the background image size so they follow the artwork.
        /// With a 267x97 image, the settings button sits at (202, 66) and the close button at (249,
        /// 1).
        /// </summary>
        private void CreateUserControls()
        {
            int width = Resources.user_bg.Width, height = Resources.user_bg.Height;

            this.labelSetting.Location = new Point((int)(width * 0.81), (int)(height * 0.7));
            this.buttonSetting = new UserControls.UserButton();
            this.buttonSetting.BackgroundImage = global::GarvoVel.Properties.Resources.user_setting;
            this.buttonSetting.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.buttonSetting.FlatAppearance.BorderSize = 0;
            this.buttonSetting.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.buttonSetting.FlatAppearance.MouseOverBackColor = System.Drawing.Color.White;
            this.buttonSetting.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSetting.Location = new System.Drawing.Point(width - 65, (int)(height * 0.69));
            this.buttonSetting.Name = "buttonSetting";
            this.buttonSetting.Size = new System.Drawing.Size(18, 20);
            this.buttonSetting.TabIndex = 1;
            this.buttonSetting.UseVisualStyleBackColor = true;
            this.buttonSetting.Click += new System.EventHandler(this.labelSetting_Click);
            this.buttonSetting.MouseEnter += new System.EventHandler(this.buttonSetting_MouseEnter);
            this.buttonSetting.MouseLeave += new System.EventHandler(this.buttonSetting_MouseLeave);

            this.Controls.Add(this.buttonSetting);

            // Moves the settings label 20 px right of the settings button. This replaces the
            // position set at the start of the method.
            this.labelSetting.Location = new Point(width - 65 + 20, (int)(height * 0.69));
            this.buttonMin = new UserControls.UserButton();
            this.buttonMin.BackgroundImage = global::GarvoVel.Properties.Resources.cross;
            this.buttonMin.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.buttonMin.FlatAppearance.BorderSize = 0;
            this.buttonMin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMin.Location = new System.Drawing.Point(width - 18, 1);
            this.buttonMin.Name = "buttonMin";
            this.buttonMin.Size = new System.Drawing.Size(17, 17);
            this.buttonMin.TabIndex = 3;
            this.buttonMin.UseVisualStyleBackColor = true;
            this.buttonMin.MouseLeave += new System.EventHandler(this.buttonMin_MouseLeave);
            this.buttonMin.Click += new System.EventHandler(this.buttonMin_Click);
            this.buttonMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.buttonMin_MouseDown);
            this.buttonMin.MouseEnter += new System.EventHandler(this.buttonMin_MouseEnter);

            this.Controls.Add(this.buttonMin);
        }

        private System.Windows.Forms.NotifyIcon notifyIconNewsManager;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripForNotify;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemExitApp;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemOpenMainForm;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemOpenNewsForm;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemOpenSettingForm;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemSignOut;
        private System.Windows.Forms.Timer timerHasNewMsgs;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Label labelNewsCount;
        private System.Windows.Forms.Label labelNews;
        private System.Windows.Forms.PictureBox pictureBoxUserLogo;
        private System.Windows.Forms.Label labelSetting;

        private UserControls.UserButton buttonSetting;

        private UserControls.UserButton buttonMin;

        private System.Windows.Forms.ImageList imageListIcons;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Timer timerWarning;
        private System.Windows.Forms.Label labelAttendance;
        private System.Windows.Forms.Label labelAttendanceTime;
        private System.Windows.Forms.PictureBox pictureBoxRefreshStop;
        private System.Windows.Forms.PictureBox pictureBoxRefresh;
        private System.ComponentModel.BackgroundWorker bwAttendance;
        private System.ComponentModel.BackgroundWorker bwCheck;
        private int checkType;
        private System.ComponentModel.BackgroundWorker bwRefreshAttendance;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItemMyScheduleTable;

        private delegate void DgtSetLableText(string text);

        /// <summary>
        /// Clears the flag even when popups are turned off. A poll that happened while popups were
        /// off will not raise a popup later if the setting is switched on.
        /// </summary>
        private void timerWarning_Tick(object sender, EventArgs e)
        {
            if (isWarning && appSetting.App_OpenMsgBox) { OpenWarningForm(); }
            isWarning = false;
        }

        private void pictureBoxUserLogo_Click(object sender, EventArgs e)
        {
            CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, user.UserID, user.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.UserWaitDo, user.TeamID))));
        }

        private void labelUserName_MouseEnter(object sender, EventArgs e)
        {
            this.Opacity = 0.9;
            this.Cursor = Cursors.Hand;
        }

        private void labelUserName_MouseLeave(object sender, EventArgs e)
        {
            this.Opacity = 0.7;
            this.Cursor = Cursors.Default;
        }

        private void FormUserMsg_MouseEnter(object sender, EventArgs e) { this.Opacity = 0.9; }

        private void FormUserMsg_MouseLeave(object sender, EventArgs e) { this.Opacity = 0.7; }

        private void notifyIconNewsManager_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void ActiveLocalForm() { }

        private void labelAttendance_Click(object sender, EventArgs e)
        {
            // The check type follows the current label text: "签到" sends 0 (check in), anything
            // else sends 1 (check out).
            checkType = labelAttendance.Text == "签到" ? (int)EnumAttendanceType.上班 : (int)EnumAttendanceType.下班;
            // Stays disabled until the check-in/out worker finishes, which blocks double
            // submission.
            this.labelAttendance.Enabled = false;
            bwCheck = new BackgroundWorker();
            bwCheck.WorkerSupportsCancellation = true;
            bwCheck.DoWork += bwCheck_DoWork;
            bwCheck.RunWorkerCompleted += bwCheck_RunWorkerCompleted;
            bwCheck.RunWorkerAsync();
        }

        private void bwCheck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.labelAttendance.Enabled = true;
        }

        private void bwCheck_DoWork(object sender, DoWorkEventArgs e)
        {
            var bw = (sender as BackgroundWorker);
            if (bw.CancellationPending) { e.Cancel = true; }

            // Runs on the worker thread. The record is sent first and the labels are refreshed
            // after, so they show the new state.
            attendance.CheckInOut(user, checkType);
            ShowAttendanceInfo();
        }

        private void pictureBoxRefreshStop_Click(object sender, EventArgs e)
        {
            try
            {
                // The refresh icon shows while loading and the static icon is hidden.
                // RunGetAttendanceDetailTask swaps them back when done.
                this.pictureBoxRefresh.Visible = true;
                this.pictureBoxRefreshStop.Visible = false;
                this.Refresh();
            }
            catch (Exception ex) { Log.Error("FormUserMsg-pictureBoxRefresh_Click：" + ex.Message); }

            bwRefreshAttendance = new BackgroundWorker();
            bwRefreshAttendance.WorkerSupportsCancellation = true;
            bwRefreshAttendance.DoWork += bwRefreshAttendance_DoWork;
            bwRefreshAttendance.RunWorkerCompleted += bwRefreshAttendance_RunWorkerCompleted;
            bwRefreshAttendance.RunWorkerAsync();
        }

        private void bwRefreshAttendance_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

        }

        private void bwRefreshAttendance_DoWork(object sender, DoWorkEventArgs e)
        {
            var bw = (sender as BackgroundWorker);
            if (bw.CancellationPending) { e.Cancel = true; }

            RunGetAttendanceDetailTask();
        }

        /// <summary>
        /// Shared by the periodic loop and the manual refresh. Both run off the UI thread, so icon
        /// visibility is changed through Invoke.
        /// </summary>
        private void RunGetAttendanceDetailTask()
        {
            attendance.GetDetail(user);
            ShowAttendanceInfo();
            pictureBoxRefresh.Invoke(new DgtSetRefreshImage(SetRefreshPictureImageVisible));
            pictureBoxRefreshStop.Invoke(new DgtSetRefreshImage(SetRefreshPictureStaticImageVisible));
        }

        private void SetRefreshPictureImageVisible()
        {
            pictureBoxRefresh.Visible = false;
        }

        private void SetRefreshPictureStaticImageVisible()
        {
            pictureBoxRefreshStop.Visible = true;
        }

        private delegate void DgtSetRefreshImage();

        /// <summary>
        /// Opens the schedule page through the login URL, with the target page URL-encoded inside
        /// it.
        /// </summary>
        private void ToolStripMenuItemMyScheduleTable_Click(object sender, EventArgs e) { CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, user.UserID, user.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.MyScheduleTableUri, user.TeamID)))); }

        private delegate void DgtSignOut();
    }
}
