using GarvoVel.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.Runtime.InteropServices;

namespace GarvoVel
{
    /// <summary>
    /// 关系消息页
    /// </summary>
    public partial class FormMsgManager : Form
    {
        /// <summary>
        /// Flag values passed as dwFlags to AnimateWindow; they are combined with bitwise OR.
        /// </summary>
        public const int AW_HOR_POSITIVE = 0x00000001;

        public const int AW_HOR_NEGATIVE = 0x00000002;

        public const int AW_VER_POSITIVE = 0x00000004;

        public const int AW_VER_NEGATIVE = 0x00000008;

        public const int AW_CENTER = 0x00000010;

        public const int AW_HIDE = 0x00010000;

        public const int AW_ACTIVATE = 0x00020000;

        public const int AW_SLIDE = 0x00040000;

        public const int AW_BLEND = 0x00080000;

        /// <summary>   
        /// 实现窗体淡入淡出的效果   
        /// </summary>   
        [DllImport("user32.dll")]
        public static extern bool AnimateWindow(IntPtr hwnd, int dwTime, int dwFlags);

        public IntPtr han;

        /// <summary>
        /// Single shared instance; reached only through CreateNewsControl's singleton property.
        /// </summary>
        public static FormMsgManager formMsgManager;

        /// <summary>
        /// 消息页在系统托盘获取总消息数的委托
        /// </summary>
        private DgtTotalCount dgtTotalCount;
        /// <summary>
        /// 激活消息页窗体
        /// </summary>
        private DgtActiveForm dgtActiveForm;

        /// <summary>
        /// 左下角Location
        /// </summary>
        private Point location;

        #region DLL
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        #endregion DLL

        /// <summary>
        /// 弹出窗体类型
        /// </summary>
        private Dictionary<string, string> copyType = new Dictionary<string, string>();

        private bool flag = true;

        /// <summary>
        /// 构造方法
        /// </summary>
        private FormMsgManager()
        {
            InitializeComponent();
            // Maps a notice TypeName to the suffix shown after its count. Lookup is
            // case-sensitive, unlike OpenNews, which lowercases; unknown names fall back to a
            // generic suffix.
            this.copyType.Add("fansnotice", "个新粉丝");
            this.copyType.Add("replynotice", "条新回复");
            this.copyType.Add("tellmenotice", "条@我的");
            this.copyType.Add("teamnotice", "条小组通知");
            this.copyType.Add("worknotice", "条工作通知");
            this.copyType.Add("meetingnotice", "条活动通知");
            this.copyType.Add("opermsgnotice", "条系统通知");
            this.copyType.Add("applynotice", "条审批通知");
            this.copyType.Add("ccapplynotice", "条抄送通知");
            this.copyType.Add("applyresulttime", "条批复通知");
            this.copyType.Add("announcement", "条公告通知");
            this.copyType.Add("remind", "个提醒");
        }
        /// <summary>
        /// 保证窗体是单例模式
        /// </summary>
        public static FormMsgManager CreateFormMsgManager
        {
            get
            {
                // A closed form is disposed and cannot be shown again, so a new one is built in
                // that case.
                if (formMsgManager == null || formMsgManager.IsDisposed)
                {
                    formMsgManager = new FormMsgManager();
                }
                return formMsgManager;
            }
        }

        public delegate void DgtActiveForm();
        public delegate void DgtRePaintForm();

        public void RePaintForm()
        {
            // Marshals the rebuild onto the UI thread, so this may be called from a background
            // thread.
            this.Invoke(new DgtRePaintForm(CreateNewsControl));
        }

        internal void SetFormTop(bool IsTop)
        {
            if (IsTop)
            {
                this.TopMost = true;
                han = this.Handle;
                // Brings the popup to the front after making it topmost so it is seen above other
                // windows.
                SetForegroundWindow(han);
            }
            else
            {
                this.TopMost = false;
            }
        }

        internal void ResetLocation(int x, int y, int width, int height)
        {
            // Places the form at the mouse position shifted by (-x,-y) and then by (width,height),
            // e.g. mouse (500,400), x=10,y=10,width=0,height=20 gives (490,410).
            Point p = Control.MousePosition;
            p.Offset(-x, -y);
            this.Location = new Point(p.X + width, p.Y + height);
        }

        /// <summary>
        /// 获取右下角的坐标以及显示新消息
        /// </summary>
        private void FormMsgManager_Load(object sender, EventArgs e)
        {
            this.Location = this.location;
            this.CreateNewsControl();
            // The slide-in lasts 300 ms per message row, e.g. 3 rows gives 900 ms; with no
            // messages it stays 300 ms.
            var msec = 300;
            if (User != null && User.NewMsgList != null && User.NewMsgList.Count > 0)
            {
                msec = msec * User.NewMsgList.Count;
            }
            FormMsgManager.AnimateWindow(this.Handle, msec, AW_VER_POSITIVE);
        }

        /// <summary>
        /// 处理打开Web站点逻辑（跳转对应消息页面）并更新未读消息数
        /// </summary>
        private void lb_Click(object sender, EventArgs e)
        {
            Label label = sender as Label;
            if (label != null && label.Tag != null)
            {
                NewMsg entity = label.Tag as NewMsg;
                if (entity != null)
                {
                    try
                    {
                        OpenNews(entity);
                        // Removes every entry sharing the clicked TypeName, then closes when
                        // nothing remains or rebuilds the rows.
                        this.RemoveItem(entity);
                        if (User.NewMsgList.Count == 0)
                        {
                            this.Close();
                        }
                        else
                        {
                            this.CreateNewsControl();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("FormMsgManager-打开浏览器异常。" + ex.Message);
                        MessageBox.Show("打开浏览器异常。", "提醒", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
            }
            // Called even when the click was ignored, so the tray count is refreshed after every
            // click; the delegate must be set by InitLocation first.
            this.dgtTotalCount();
        }

        internal User User { get; set; }

        private void FormMsgManager_Paint(object sender, PaintEventArgs e)
        {
            if (this.User.NewMsgList.Count > 0)
            {
                int tIndex = 0;
                // Draws Count-1 white separators between 30-pixel rows, e.g. 3 messages give lines
                // at y=30 and y=60.
                for (int i = this.User.NewMsgList.Count - 1; i > 0; i--)
                {
                    tIndex += 30;
                    DrawLine(new Point(0, tIndex), new Point(this.Width, tIndex), e.Graphics);
                }
            }
        }

        private void DrawLine(Point startP, Point endP, Graphics g)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            //使用 AddLine 命令可向任何 SmoothingMode 添加一条线至目前的图形。
            path.AddLine(startP, endP);
            Pen p = new Pen(Color.White, 1);
            g.DrawPath(p, path);
            p.Dispose();
            path.Dispose();
        }

        private void FormMsgManager_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = Control.MousePosition;
            int dx = p.X - this.Location.X;
            int dy = p.Y - this.Location.Y;
            // Mouse above or left of the form's corner: markers are left unchanged.
            if (dy < 0 || dx < 0)
            {
                return;
            }
            else
            {
                foreach (Control item in this.Controls)
                {
                    Button btn = item as Button;
                    if (btn != null)
                    {
                        Point bp = btn.Location;
                        // Row index from the mouse offset inside the form, e.g. dy=75 gives row 2
                        // (y 60..89). Only the yellow marker button whose top equals row*30 is
                        // shown.
                        var row = (int)Math.Floor(((double)dy) / 30);
                        if (btn.Location.Y == row * 30)
                        {
                            btn.Visible = true;
                        }
                        else
                        {
                            btn.Visible = false;
                        }
                    }
                }
            }
        }

        private void FormMsgManager_MouseLeave(object sender, EventArgs e)
        {
            // Hides every row marker when the mouse leaves the form or a label.
            foreach (Control item in this.Controls)
            {
                Button btn = item as Button;
                if (btn != null)
                {
                    btn.Visible = false;
                }
            }
        }

        private void FormMsgManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Plays a 500 ms fade/slide-out before the window closes.
            FormMsgManager.AnimateWindow(this.Handle, 500, AW_BLEND | AW_HIDE | AW_SLIDE | AW_VER_NEGATIVE);
        }

        internal void CreateNewsControl()
        {
            // With no messages the popup closes itself instead of showing an empty form.
            if (User.NewMsgList == null || User.NewMsgList.Count <= 0)
            {
                this.Close();
                return;
            }
            this.Controls.Clear();//先移除所有控件
            // Height assumes every message gets a row; entries with an empty TypeName are skipped
            // and do not advance th, leaving blank space at the bottom.
            this.Height = User.NewMsgList.Count * 30;
            int tw = 0, th = 0;
            foreach (var msg in User.NewMsgList)
            {
                if (!string.IsNullOrEmpty(msg.TypeName))
                {
                    #region 设置Label
                    Label lb = new Label();
                    lb.Font = new Font("微软雅黑", 12, GraphicsUnit.Point);
                    lb.ForeColor = Color.White;
                    lb.Location = new Point(tw + 20, th + 4);
                    lb.Click += new EventHandler(lb_Click);
                    lb.AutoSize = true;//自动调整大小
                    lb.Cursor = Cursors.Hand;
                    lb.Tag = msg;
                    // Labels forward mouse events to the form handlers so hovering over text still
                    // highlights its row.
                    lb.MouseMove += FormMsgManager_MouseMove;
                    lb.MouseLeave += FormMsgManager_MouseLeave;
                    var suffix = "条通知";
                    if (this.copyType.ContainsKey(msg.TypeName))
                    {
                        suffix = this.copyType[msg.TypeName];
                    }
                    // Counts above 99 show as "N". Padding differs by digit count (five spaces for
                    // 1-9, three otherwise) to keep the suffixes roughly aligned.
                    if (msg.Count > 99)
                    {
                        lb.Text = "N    " + suffix;
                    }
                    else if ((msg.Count < 10) && (msg.Count > 0))
                    {
                        lb.Text = msg.Count.ToString() + "     " + suffix;
                    }
                    else
                    {
                        lb.Text = msg.Count.ToString() + "   " + suffix;
                    }
                    this.Controls.Add(lb);
                    #endregion 设置Label

                    #region 设置Button

                    Button b = new System.Windows.Forms.Button();
                    b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                    b.FlatAppearance.BorderSize = 0;
                    b.BackColor = System.Drawing.Color.Yellow;
                    b.Visible = false;
                    b.Location = new System.Drawing.Point(tw, th);
                    b.Size = new System.Drawing.Size(5, 30);
                    // The marker button's name is its row top, e.g. the third row is named "60".
                    b.Name = th.ToString();
                    this.Controls.Add(b);
                    #endregion
                    th += 30;
                }
            }
        }

        /// <summary>
        /// 移除集合中的项目
        /// </summary>
        private void RemoveItem(NewMsg msg)
        {
            // Walks backwards so RemoveAt does not shift entries that are still to be checked.
            for (int i = User.NewMsgList.Count - 1; i >= 0; i--)
            {
                if (User.NewMsgList[i].TypeName == msg.TypeName)
                {
                    User.NewMsgList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Must run before the form is shown: Load uses this location and clicks call the count
        /// delegate.
        /// </summary>
        internal void InitLocation(Point p, DgtTotalCount DgtTotalCount, DgtActiveForm DgtActiveForm)
        {
            this.location = p;
            this.dgtTotalCount = DgtTotalCount;
            this.dgtActiveForm = DgtActiveForm;
        }

        private void OpenNews(NewMsg msg)
        {
            if (msg == null || string.IsNullOrEmpty(msg.TypeName))
            {
                return;
            }
            // Every target page is URL-encoded into LoginUrl together with the user ID and access
            // token, so the browser signs in and then lands on the page.
            switch (msg.TypeName.ToLower())
            {
                case "fansnotice"://新粉丝
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.FansNoticeUrl, User.TeamID))));
                    break;
                case "replynotice"://新回复
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.ReplyNoticeUrl, User.TeamID))));
                    break;
                case "tellmenotice"://@我的
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.TellmeNoticeUrl, User.TeamID))));
                    break;
                case "teamnotice"://小组通知
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.TeamNoticeUrl, User.TeamID))));
                    break;
                case "worknotice"://工作通知
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.WorkNoticeUrl, User.TeamID))));
                    break;
                case "meetingnotice"://活动通知
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.MeetingNoticeUrl, User.TeamID))));
                    break;
                case "opermsgnotice"://系统通知
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.OperMsgNoticeUri, User.TeamID))));
                    break;
                case "applynotice"://审批通知
                    // Companies with the Apply feature flag set get the advanced approval pages;
                    // others get the basic ones.
                    if ((User.Enterprise.Usefun & EnumUseFun.Apply) == EnumUseFun.Apply)
                    {
                        CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.ApplyNoticeAdvancedUri, User.TeamID))));
                    }
                    else
                    {
                        CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.ApplyNoticeUri, User.TeamID))));
                    }
                    break;
                case "ccapplynotice"://抄送通知
                    if ((User.Enterprise.Usefun & EnumUseFun.Apply) == EnumUseFun.Apply)
                    {
                        CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.CCApplyNoticeAdvancedUri, User.TeamID))));
                    }
                    else
                    {
                        CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.CCApplyNoticeUri, User.TeamID))));
                    }
                    break;
                case "applyresulttime"://批复通知
                    if ((User.Enterprise.Usefun & EnumUseFun.Apply) == EnumUseFun.Apply)
                    {
                        CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.ApplyResultTimeAdvancedUri, User.TeamID))));
                    }
                    else
                    {
                        CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.ApplyResultTimeUri, User.TeamID))));
                    }
                    break;
                case "announcement"://公告通知
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.AnnouncementListUri, User.TeamID))));
                    break;
                case "remind"://提醒
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.UserWaitDo, User.TeamID))));
                    break;
                // Unknown types open the to-do page, the same as "remind".
                default:
                    CommonService.OpenUrlByWeb(string.Format(CommonService.LoginUrl, User.UserID, User.UserTokenSetting.AccessToken, HttpUtility.UrlEncode(string.Format(CommonService.UserWaitDo, User.TeamID))));
                    break;
            }
        }

        private delegate void DgtSetFormText(string text);
        private void SetFormText(string text)
        {
            this.Text = text;
        }

        private void timerTaskBarText_Tick(object sender, EventArgs e)
        {
            try
            {
                // Every 500 ms tick alternates the title between the unread count and empty text,
                // making the taskbar entry flash.
                if (flag)
                {
                    this.Invoke(new DgtSetFormText(SetFormText), string.Format("您有{0}条新消息", dgtTotalCount()));
                    flag = false;
                }
                else
                {
                    this.Invoke(new DgtSetFormText(SetFormText), "");
                    flag = true;
                }
            }
            catch
            {
            }
        }

        private void FormMsgManager_Activated(object sender, EventArgs e)
        {
        }
    }
}
