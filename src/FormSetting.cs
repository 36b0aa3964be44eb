/*
 * Shows a borderless settings window, keeps one live instance of it, and moves settings between
 * that window and the settings objects handed to it. The constructor builds the designer labels,
 * then picks a checkbox font size from the installed fonts, then adds buttons and fourteen image
 * checkboxes in code. CreateFormSetting returns the instance, and Init must then supply the user,
 * the app settings and a topmost callback before the form loads. Load copies stored values into
 * the checkboxes. OK copies them back, saves, invokes the callback and closes, while Cancel and
 * the close button only close. Pressing the left mouse button on the form background and dragging
 * moves the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarvoVel.UserControls;
using GarvoVel.Models;
using GarvoVel.DBLocalStorageUtil;
using System.Drawing.Text;
using GarvoVel.Properties;

namespace GarvoVel
{
    public  partial class FormSetting : Form
    {
        /// <summary>
        /// These four buttons are created and wired in CreateUserControls rather than by the
        /// designer, so their positions, images and handlers are set there.
        /// </summary>
        private UserButton buttonOK;
        private UserButton buttonCancel;
        private UserButton buttonMin;//最小化
        private UserButton buttonClose;//关闭
        /// <summary>
        /// Cursor position inside the form, recorded on MouseDown and subtracted on MouseMove so
        /// the window keeps the same grab point while it is dragged.
        /// </summary>
        private Point p = new Point();
        /// <summary>
        /// Callback stored by Init and invoked by the OK handler with the new topmost flag; it is
        /// null until Init has run.
        /// </summary>
        private DgtSetFormTop dgtSetFormTop;
        /// <summary>
        /// Cached instance returned by CreateFormSetting, replaced only when it is null or
        /// disposed.
        /// </summary>
        private static FormSetting formSetting;
        /// <summary>
        /// Starts false and becomes true only when CheckSystemFontSize finds the font family it
        /// searches for.
        /// </summary>
        private bool checkFontSizeFlag;
        /// <summary>
        /// Set only through Init; FormSetting_Load and buttonOK_Click dereference it, so Init has
        /// to run before the form is shown.
        /// </summary>
        internal User user;
        /// <summary>
        /// Also set only through Init and read by both Load and OK, so it has the same precondition
        /// as user.
        /// </summary>
        internal AppSetting appSetting;
        /// <summary>
        /// All fourteen checkboxes are built in CreateUserControls and share
        /// checkBoxAutoRun_CheckedChanged to swap their tick image.
        /// </summary>
        private UserCheckBox checkBoxAutoSignIn;
        private UserCheckBox checkBoxAutoRun;
        private UserCheckBox checkBoxFormTop;
        private UserCheckBox checkBoxAutoOpenMsgBox;
        private UserCheckBox checkBoxNewReply;
        private UserCheckBox checkBoxWorkNotice;
        private UserCheckBox checkBoxRemindMe;
        private UserCheckBox checkBoxNewFans;
        private UserCheckBox checkBoxApplyNotice;
        private UserCheckBox checkBoxCCApplyNotice;
        private UserCheckBox checkBoxApplyResultTime;
        private UserCheckBox checkBoxAnnouncement;
        private UserCheckBox checkBoxTeamNotice;
        private UserCheckBox checkBoxMeetingNotice;


        /// <summary>
        /// Private, so instances come only from CreateFormSetting. The order matters:
        /// InitializeComponent must come first because CreateUserControls repositions the designer
        /// labels at its end, and CheckSystemFontSize must come before CreateUserControls because
        /// every checkbox font reads CommonService.settingFontSize.
        /// </summary>
        private FormSetting(){
            InitializeComponent();
            CheckSystemFontSize();
            CreateUserControls();
        }

        /// <summary>
        /// Lazily creates the single form. A form shown modelessly is disposed when it closes, so
        /// the next read builds a fresh instance, which has lost its Init values and needs Init
        /// again before it is shown.
        /// </summary>
        public static FormSetting CreateFormSetting{
            get{
                if (FormSetting.formSetting == null || FormSetting.formSetting.IsDisposed)
                FormSetting.formSetting = new FormSetting();
                return FormSetting.formSetting;
            }
        }

        //取消
        private void buttonCancel_Click(object sender, EventArgs e){
            // Closes without copying any checkbox state back, so unsaved changes are dropped; the
            // next Load fills the boxes again from the settings objects.
            this.Close();
        }

        //确定
        private void buttonOK_Click(object sender, EventArgs e){
            //消息提醒设置
            user.UserSetting.AlertSettings_NewReply = checkBoxNewReply.Checked;
            // The OK handler copies every checkbox into user.UserSetting or appSetting, then saves
            // the alert settings, then the sign-in data or its clearing, then the app settings. It
            // then applies the topmost choice and closes. Save is only reached after all fourteen
            // assignments, so a partial set is never written by this method.
            user.UserSetting.AlertSettings_RemindMe = checkBoxRemindMe.Checked;
            user.UserSetting.AlertSettings_WorkNotice = checkBoxWorkNotice.Checked;

            //程序自动设置
            appSetting.App_AutoRun = checkBoxAutoRun.Checked;
            // The four program checkboxes map one to one onto the App_ properties; App_AutoSignIn
            // is read again just below to choose between saving and clearing sign-in data.
            appSetting.App_AutoSignIn = checkBoxAutoSignIn.Checked;
            appSetting.App_FormTop = checkBoxFormTop.Checked;
            appSetting.App_OpenMsgBox = checkBoxAutoOpenMsgBox.Checked;

            //新通知类型
            user.UserSetting.AlertSettings_NewFans = checkBoxNewFans.Checked;
            // The notice types from the second block of checkboxes; each checkbox writes exactly
            // one AlertSettings_ property.
            user.UserSetting.AlertSettings_TeamNotice = checkBoxTeamNotice.Checked;
            user.UserSetting.AlertSettings_MeetingNotice = checkBoxMeetingNotice.Checked;
            user.UserSetting.AlertSettings_ApplyNotice = checkBoxApplyNotice.Checked;
            user.UserSetting.AlertSettings_CCApplyNotice = checkBoxCCApplyNotice.Checked;
            user.UserSetting.AlertSettings_ApplyResultTime = checkBoxApplyResultTime.Checked;
            user.UserSetting.AlertSettings_Announcement = checkBoxAnnouncement.Checked;

            //保存消息提醒配置
            user.UserSetting.Save();
            //保存程序配置
            if (appSetting.App_AutoSignIn)
            {
                // When auto sign-in is on, the user's sign-in settings are saved; when it is off,
                // Clear is called instead, so the stored sign-in state follows the checkbox each
                // time OK is pressed.
                user.UserSignInSetting.Save();
            }
            else
            {
                user.UserSignInSetting.Clear();
            }
            // App settings are saved after the sign-in branch, and both follow the alert-settings
            // save above.
            appSetting.Save();
            //设置话题框始终显示最前
            dgtSetFormTop.Invoke(appSetting.App_FormTop);
            // The callback runs synchronously before Close and after saving, so the caller gets
            // the saved topmost value. It throws a NullReferenceException if Init was never
            // called.
            this.Close(); 
        }

        //加载设置配置
        private void FormSetting_Load(object sender, EventArgs e){
            // Sizes the window to the background image, overriding the designer's 332 by 430
            // client size. The form has no border, so Width and Height equal the client area.
            this.Width = Resources.setting_bg.Width;
            this.Height = Resources.setting_bg.Height;

            // Reloads the alert settings before any AlertSettings_ value is read below. The App_
            // values are not reloaded here and come from the object given to Init.
            user.UserSetting.Load();
            // Setting Checked raises CheckedChanged only when the value actually changes; boxes
            // start unchecked with the empty image, so the shared handler keeps each image in step
            // with the loaded value.
            checkBoxAutoRun.Checked = appSetting.App_AutoRun;
            checkBoxAutoSignIn.Checked = appSetting.App_AutoSignIn;
            checkBoxFormTop.Checked = appSetting.App_FormTop;
            checkBoxAutoOpenMsgBox.Checked = appSetting.App_OpenMsgBox;
            
            // The original three alert types, written back in the same grouping by the OK handler.
            checkBoxNewReply.Checked = user.UserSetting.AlertSettings_NewReply;
            checkBoxRemindMe.Checked = user.UserSetting.AlertSettings_RemindMe;
            checkBoxWorkNotice.Checked = user.UserSetting.AlertSettings_WorkNotice;

            checkBoxAutoSignIn.Checked = appSetting.App_AutoSignIn;
            checkBoxAutoRun.Checked = appSetting.App_AutoRun;
            checkBoxFormTop.Checked = appSetting.App_FormTop;
            checkBoxAutoOpenMsgBox.Checked = appSetting.App_OpenMsgBox;

            // The remaining seven alert types; together with the lines above, every checkbox
            // receives a stored value.
            checkBoxNewFans.Checked = user.UserSetting.AlertSettings_NewFans;
            checkBoxTeamNotice.Checked = user.UserSetting.AlertSettings_TeamNotice;
            checkBoxMeetingNotice.Checked=user.UserSetting.AlertSettings_MeetingNotice;
            checkBoxApplyNotice.Checked = user.UserSetting.AlertSettings_ApplyNotice;
            checkBoxCCApplyNotice.Checked = user.UserSetting.AlertSettings_CCApplyNotice;
            checkBoxApplyResultTime.Checked = user.UserSetting.AlertSettings_ApplyResultTime;
            checkBoxAnnouncement.Checked = user.UserSetting.AlertSettings_Announcement;
        }

        /// <summary>
        /// Scans the installed font families for an exact, case-sensitive name match and stops at
        /// the first hit. If none matches, CommonService.settingFontSize is set to 9 for the
        /// checkbox fonts built afterwards. If the font is found, the shared size keeps whatever
        /// value CommonService already holds.
        /// </summary>
        private void CheckSystemFontSize()
        {
            InstalledFontCollection installFonts = new InstalledFontCollection();
            FontFamily[] fontFamilies = installFonts.Families;
            foreach (FontFamily font in fontFamilies)
            {
                if (font.Name.Equals("微软雅黑"))
                {
                    checkFontSizeFlag = true;
                    break;
                }
            }
            // The flag stays false when the loop ends without a match, including when no families
            // are installed.
            if (!checkFontSizeFlag)
            {
                CommonService.settingFontSize = 9;
            }
        }

        /// <summary>
        /// Only stores the three references, with no null checks. Call it after CreateFormSetting
        /// and before the form loads, since Load, OK and the topmost callback depend on these
        /// values.
        /// </summary>
        internal  void Init(DgtSetFormTop DgtSetFormTop,User user,AppSetting appSetting)
        {
            this.user = user;
            this.appSetting = appSetting;
            this.dgtSetFormTop = DgtSetFormTop;
        }

        /// <summary>
        /// 复选框改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxAutoRun_CheckedChanged(object sender, EventArgs e)
        {
            // The shared CheckedChanged handler for all fourteen checkboxes: fx_1 is shown when a
            // box is checked and fx when it is not. If the sender is not a CheckBox the as-cast
            // yields null and nothing changes.
            CheckBox chekBox = sender as CheckBox;
            if (chekBox != null)
            {
                if (chekBox.Checked)
                    chekBox.Image = Resources.fx_1;
                else
                    chekBox.Image = Resources.fx;
            }
        }

        /// <summary>
        /// Pressing the minimize button shows the same min_1 image as hovering over it; MouseLeave
        /// is what restores the normal image.
        /// </summary>
        private void buttonMin_MouseDown(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.min_1;
            }
        }

        /// <summary>
        /// Hovering shows min_1, the same image used while the button is pressed.
        /// </summary>
        private void buttonMin_MouseEnter(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.min_1;
            }
        }

        /// <summary>
        /// Pressing the close button shows cross_1, matching its hover image.
        /// </summary>
        private void buttonClose_MouseDown(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.cross_1;
            }
        }

        /// <summary>
        /// Hover image for the close button; buttonClose_MouseLeave puts back the normal image.
        /// </summary>
        private void buttonClose_MouseEnter(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.cross_1;
            }
        }

        /// <summary>
        /// Restores the normal min image when the cursor leaves, ending both the hover and the
        /// pressed look.
        /// </summary>
        private void buttonMin_MouseLeave(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.min;
            }
        }

        /// <summary>
        /// Restores the normal cross image when the cursor leaves the close button.
        /// </summary>
        private void buttonClose_MouseLeave(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                btn.BackgroundImage = Resources.cross;
            }
        }

        /// <summary>
        /// Only minimizes; the instance stays alive and CreateFormSetting keeps returning it.
        /// </summary>
        private void buttonMin_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Same effect as Cancel: the window closes without saving.
            this.Close();
        }

        /// <summary>
        /// Builds the two dialog buttons, the minimize and close buttons, and the fourteen
        /// checkboxes, each wired to its handlers and added to Controls. It then moves the four
        /// designer labels to positions computed from the background image size. Most positions are
        /// fixed pixels in two columns at x 29 and x 195, with rows 30 pixels apart.
        /// </summary>
        private void CreateUserControls()
        {
            //按钮
            int iWidth = 0;
            int iHeight = 0;
            buttonOK = new UserButton();
            iWidth = Resources.btn_y.Width;
            iHeight = Resources.btn_y.Height;
            buttonOK.BackgroundImage = Resources.btn_y;
            buttonOK.FlatAppearance.BorderSize = 0;
            buttonOK.FlatStyle = FlatStyle.Flat;
            // Only the OK button's x depends on the image: a 332-pixel-wide background gives 332 *
            // 0.07 = 23.24, truncated to 23.
            buttonOK.Location = new Point((int)(Resources.setting_bg.Width*0.07), 385);
            buttonOK.Name = "buttonOK";
            // Each button takes the size of its own image, so its background is drawn unscaled.
            buttonOK.Size = new Size(iWidth, iHeight);
            buttonOK.TabIndex = 2;
            buttonOK.UseVisualStyleBackColor = true;
            buttonOK.Click += new EventHandler(buttonOK_Click);
            this.Controls.Add(buttonOK);

            buttonCancel = new UserButton();
            iWidth = Resources.btn_n.Width;
            iHeight = Resources.btn_n.Height;
            buttonCancel.BackgroundImage = Resources.btn_n;
            buttonCancel.FlatAppearance.BorderSize = 0;
            buttonCancel.FlatStyle = FlatStyle.Flat;
            // Cancel uses a fixed x of 130 on the same row, y 385, as OK.
            buttonCancel.Location = new Point(130, 385);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(iWidth, iHeight);
            buttonCancel.TabIndex = 3;
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            this.Controls.Add(buttonCancel);

            //重置和关闭按钮
            buttonMin = new UserButton();
            iWidth = Resources.min.Width;
            iHeight = Resources.min.Height;
            buttonMin.BackgroundImage = Resources.min;
            // Setting the border and every flat state colour to white removes the normal
            // flat-button highlight, so only the images swapped by the mouse handlers show hover
            // and press.
            buttonMin.FlatAppearance.BorderColor = Color.White;
            buttonMin.FlatAppearance.BorderSize = 0;
            buttonMin.FlatAppearance.CheckedBackColor = Color.White;
            buttonMin.FlatAppearance.MouseDownBackColor = Color.White;
            buttonMin.FlatAppearance.MouseOverBackColor = Color.White;
            buttonMin.FlatStyle = FlatStyle.Flat;
            // Fixed positions near the top edge of the window; the close button sits 23 pixels to
            // the right of the minimize button.
            buttonMin.Location = new Point(286, 3);
            buttonMin.Name = "buttonMin";
            buttonMin.Size = new Size(iWidth, iHeight);
            buttonMin.TabIndex = 15;
            buttonMin.UseVisualStyleBackColor = true;
            buttonMin.Click += new EventHandler(buttonMin_Click);
            buttonMin.MouseDown += new MouseEventHandler(buttonMin_MouseDown);
            buttonMin.MouseEnter += new EventHandler(buttonMin_MouseEnter);
            buttonMin.MouseLeave += new EventHandler(buttonMin_MouseLeave);
            this.Controls.Add(buttonMin);

            buttonClose = new UserButton();
            iWidth = Resources.cross.Width;
            iHeight = Resources.cross.Height;
            // Starts with the normal cross image; the three mouse handlers below switch it between
            // cross and cross_1.
            buttonClose.BackgroundImage = Resources.cross;
            buttonClose.FlatAppearance.BorderColor = Color.White;
            buttonClose.FlatAppearance.BorderSize = 0;
            buttonClose.FlatAppearance.CheckedBackColor = Color.White;
            buttonClose.FlatAppearance.MouseDownBackColor = Color.White;
            buttonClose.FlatAppearance.MouseOverBackColor = Color.White;
            buttonClose.FlatStyle = FlatStyle.Flat;
            buttonClose.Location = new Point(309, 3);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new Size(iWidth, iHeight);
            buttonClose.TabIndex = 16;
            buttonClose.UseVisualStyleBackColor = true;
            buttonClose.Click += new EventHandler(buttonClose_Click);
            buttonClose.MouseDown += new MouseEventHandler(buttonClose_MouseDown);
            buttonClose.MouseEnter += new EventHandler(buttonClose_MouseEnter);
            buttonClose.MouseLeave += new EventHandler(buttonClose_MouseLeave);
            this.Controls.Add(buttonClose);

            // iWidth and iHeight now hold the background size. No checkbox below reads them, and
            // they are used only for the label positions at the end.
            iWidth = Resources.setting_bg.Width;
            iHeight = Resources.setting_bg.Height;
            //checkbox
            checkBoxAutoSignIn = new UserCheckBox();
            // Button appearance with the flat style and a leading image makes the checkbox draw as
            // text after a tick image, and the shared CheckedChanged handler swaps that image. The
            // settings repeat for every checkbox below.
            checkBoxAutoSignIn.Appearance = Appearance.Button;
            checkBoxAutoSignIn.AutoSize = true;
            checkBoxAutoSignIn.BackgroundImageLayout = ImageLayout.None;
            checkBoxAutoSignIn.FlatAppearance.BorderColor = Color.White;
            checkBoxAutoSignIn.FlatAppearance.BorderSize = 0;
            checkBoxAutoSignIn.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxAutoSignIn.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxAutoSignIn.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxAutoSignIn.FlatStyle = FlatStyle.Flat;
            // The size comes from CheckSystemFontSize, which has already run in the constructor,
            // so 9 is used when the font family was not found.
            checkBoxAutoSignIn.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxAutoSignIn.ForeColor = Color.FromArgb(102, 102, 102);
            // Every box starts unchecked with the fx image, matching what the shared handler shows
            // for the unchecked state.
            checkBoxAutoSignIn.Image = Resources.fx;
            checkBoxAutoSignIn.Location = new Point(29, 100);
            checkBoxAutoSignIn.Name = "checkBoxAutoSignIn";
            checkBoxAutoSignIn.Size = new Size(110, 29);
            checkBoxAutoSignIn.TabIndex = 1;
            checkBoxAutoSignIn.Text = "自动登录";
            checkBoxAutoSignIn.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxAutoSignIn.UseVisualStyleBackColor = true;
            checkBoxAutoSignIn.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxAutoSignIn);

            /**
             * 程序基本设置Start
             * **/
            //checkbox
            checkBoxAutoRun = new UserCheckBox();
            // First row of the program section holds auto sign-in at x 29 and auto run at x 195,
            // both at y 100; the next row is at y 130.
            checkBoxAutoRun.Appearance = Appearance.Button;
            checkBoxAutoRun.AutoSize = true;
            checkBoxAutoRun.BackgroundImageLayout = ImageLayout.None;
            checkBoxAutoRun.FlatAppearance.BorderColor = Color.White;
            checkBoxAutoRun.FlatAppearance.BorderSize = 0;
            checkBoxAutoRun.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxAutoRun.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxAutoRun.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxAutoRun.FlatStyle = FlatStyle.Flat;
            checkBoxAutoRun.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxAutoRun.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxAutoRun.Image = Resources.fx;
            checkBoxAutoRun.Location = new Point(195, 100);
            checkBoxAutoRun.Name = "checkBoxAutoRun";
            checkBoxAutoRun.Size = new Size(110, 29);
            checkBoxAutoRun.TabIndex = 0;
            checkBoxAutoRun.Text = "开机自动运行";
            checkBoxAutoRun.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxAutoRun.UseVisualStyleBackColor = true;
            checkBoxAutoRun.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxAutoRun);

            //checkbox
            checkBoxFormTop = new UserCheckBox();
            // Its value goes to App_FormTop, which the OK handler also passes to the topmost
            // callback.
            checkBoxFormTop.Appearance = Appearance.Button;
            checkBoxFormTop.AutoSize = true;
            checkBoxFormTop.BackgroundImageLayout = ImageLayout.None;
            checkBoxFormTop.FlatAppearance.BorderColor = Color.White;
            checkBoxFormTop.FlatAppearance.BorderSize = 0;
            checkBoxFormTop.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxFormTop.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxFormTop.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxFormTop.FlatStyle = FlatStyle.Flat;
            checkBoxFormTop.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxFormTop.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxFormTop.Image = Resources.fx;
            checkBoxFormTop.Location = new Point(29, 130);
            checkBoxFormTop.Name = "checkBoxFormTop";
            checkBoxFormTop.Size = new Size(110, 29);
            checkBoxFormTop.TabIndex = 0;
            checkBoxFormTop.Text = "主界面始终显示在最前";
            checkBoxFormTop.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxFormTop.UseVisualStyleBackColor = true;
            checkBoxFormTop.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxFormTop);

            //checkbox
            checkBoxAutoOpenMsgBox = new UserCheckBox();
            // Right-hand box on the second program row, at y 130.
            checkBoxAutoOpenMsgBox.Appearance = Appearance.Button;
            checkBoxAutoOpenMsgBox.AutoSize = true;
            checkBoxAutoOpenMsgBox.BackgroundImageLayout = ImageLayout.None;
            checkBoxAutoOpenMsgBox.FlatAppearance.BorderColor = Color.White;
            checkBoxAutoOpenMsgBox.FlatAppearance.BorderSize = 0;
            checkBoxAutoOpenMsgBox.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxAutoOpenMsgBox.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxAutoOpenMsgBox.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxAutoOpenMsgBox.FlatStyle = FlatStyle.Flat;
            checkBoxAutoOpenMsgBox.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxAutoOpenMsgBox.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxAutoOpenMsgBox.Image = Resources.fx;
            checkBoxAutoOpenMsgBox.Location = new Point(195, 130);
            checkBoxAutoOpenMsgBox.Name = "checkBoxFormTop";
            checkBoxAutoOpenMsgBox.Size = new Size(110, 29);
            checkBoxAutoOpenMsgBox.TabIndex = 0;
            checkBoxAutoOpenMsgBox.Text = "始终弹出消息提醒";
            checkBoxAutoOpenMsgBox.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxAutoOpenMsgBox.UseVisualStyleBackColor = true;
            checkBoxAutoOpenMsgBox.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxAutoOpenMsgBox);

            /**
            * 消息新闻提醒设置Start
            * **/

            checkBoxWorkNotice = new UserCheckBox();
            // The alert section starts at y 225 and runs in 30-pixel rows down to y 345, below the
            // label moved to about 46.5% of the image height.
            checkBoxWorkNotice.Appearance = Appearance.Button;
            checkBoxWorkNotice.AutoSize = true;
            checkBoxWorkNotice.BackgroundImageLayout = ImageLayout.None;
            checkBoxWorkNotice.FlatAppearance.BorderColor = Color.White;
            checkBoxWorkNotice.FlatAppearance.BorderSize = 0;
            checkBoxWorkNotice.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxWorkNotice.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxWorkNotice.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxWorkNotice.FlatStyle = FlatStyle.Flat;
            checkBoxWorkNotice.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxWorkNotice.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxWorkNotice.Image = Resources.fx;
            checkBoxWorkNotice.Location = new Point(29, 225);
            checkBoxWorkNotice.Name = "checkBoxWorkNotice";
            checkBoxWorkNotice.Size = new Size(84, 29);
            checkBoxWorkNotice.TabIndex = 8;
            checkBoxWorkNotice.Text = "工作通知";

            checkBoxWorkNotice.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxWorkNotice.UseVisualStyleBackColor = true;
            checkBoxWorkNotice.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxWorkNotice);

            // Right column of the first alert row, paired with the work notice box.
            checkBoxTeamNotice = new UserCheckBox();
            checkBoxTeamNotice.Appearance = Appearance.Button;
            checkBoxTeamNotice.AutoSize = true;
            checkBoxTeamNotice.BackgroundImageLayout = ImageLayout.None;
            checkBoxTeamNotice.FlatAppearance.BorderColor = Color.White;
            checkBoxTeamNotice.FlatAppearance.BorderSize = 0;
            checkBoxTeamNotice.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxTeamNotice.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxTeamNotice.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxTeamNotice.FlatStyle = FlatStyle.Flat;
            checkBoxTeamNotice.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxTeamNotice.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxTeamNotice.Image = Resources.fx;
            checkBoxTeamNotice.Location = new Point(195, 225);
            checkBoxTeamNotice.Name = "checkBoxTeamNotice";
            checkBoxTeamNotice.Size = new Size(84, 29);
            checkBoxTeamNotice.TabIndex = 10;
            checkBoxTeamNotice.Text = "小组通知";
            checkBoxTeamNotice.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxTeamNotice.UseVisualStyleBackColor = true;
            checkBoxTeamNotice.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxTeamNotice);

            // Second alert row, left column, at y 255.
            checkBoxMeetingNotice = new UserCheckBox();
            checkBoxMeetingNotice.Appearance = Appearance.Button;
            checkBoxMeetingNotice.AutoSize = true;
            checkBoxMeetingNotice.BackgroundImageLayout = ImageLayout.None;
            checkBoxMeetingNotice.FlatAppearance.BorderColor = Color.White;
            checkBoxMeetingNotice.FlatAppearance.BorderSize = 0;
            checkBoxMeetingNotice.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxMeetingNotice.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxMeetingNotice.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxMeetingNotice.FlatStyle = FlatStyle.Flat;
            checkBoxMeetingNotice.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxMeetingNotice.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxMeetingNotice.Image = Resources.fx;
            checkBoxMeetingNotice.Location = new Point(29, 255);
            checkBoxMeetingNotice.Name = "checkBoxTeamNotice";
            checkBoxMeetingNotice.Size = new Size(84, 29);
            checkBoxMeetingNotice.TabIndex = 10;
            checkBoxMeetingNotice.Text = "活动通知";
            checkBoxMeetingNotice.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxMeetingNotice.UseVisualStyleBackColor = true;
            checkBoxMeetingNotice.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxMeetingNotice);
            

            // Right column of the second alert row; it maps to AlertSettings_NewReply.
            checkBoxNewReply = new UserCheckBox();
            checkBoxNewReply.Appearance = Appearance.Button;
            checkBoxNewReply.AutoSize = true;
            checkBoxNewReply.BackgroundImageLayout = ImageLayout.None;
            checkBoxNewReply.FlatAppearance.BorderColor = Color.White;
            checkBoxNewReply.FlatAppearance.BorderSize = 0;
            checkBoxNewReply.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxNewReply.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxNewReply.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxNewReply.FlatStyle = FlatStyle.Flat;
            checkBoxNewReply.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxNewReply.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxNewReply.Image = Resources.fx;
            checkBoxNewReply.Location = new Point(195, 255);
            checkBoxNewReply.Name = "checkBoxNewReply";
            checkBoxNewReply.Size = new Size(71, 29);
            checkBoxNewReply.TabIndex = 0;
            checkBoxNewReply.Text = "新回复";
            checkBoxNewReply.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxNewReply.UseVisualStyleBackColor = true;
            checkBoxNewReply.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxNewReply);

            // Third alert row, left column, at y 285; it maps to AlertSettings_RemindMe.
            checkBoxRemindMe = new UserCheckBox();
            checkBoxRemindMe.Appearance = Appearance.Button;
            checkBoxRemindMe.AutoSize = true;
            checkBoxRemindMe.BackgroundImageLayout = ImageLayout.None;
            checkBoxRemindMe.FlatAppearance.BorderColor = Color.White;
            checkBoxRemindMe.FlatAppearance.BorderSize = 0;
            checkBoxRemindMe.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxRemindMe.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxRemindMe.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxRemindMe.FlatStyle = FlatStyle.Flat;
            checkBoxRemindMe.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxRemindMe.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxRemindMe.Image = Resources.fx;
            checkBoxRemindMe.Location = new Point(29, 285);
            checkBoxRemindMe.Name = "checkBoxRemindMe";
            checkBoxRemindMe.Size = new Size(97, 29);
            checkBoxRemindMe.TabIndex = 6;
            checkBoxRemindMe.Text = "@提到我的";
            checkBoxRemindMe.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxRemindMe.UseVisualStyleBackColor = true;
            checkBoxRemindMe.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxRemindMe);

            // Right column of the third alert row.
            checkBoxNewFans = new UserCheckBox();
            checkBoxNewFans.Appearance = Appearance.Button;
            checkBoxNewFans.AutoSize = true;
            checkBoxNewFans.BackgroundImageLayout = ImageLayout.None;
            checkBoxNewFans.FlatAppearance.BorderColor = Color.White;
            checkBoxNewFans.FlatAppearance.BorderSize = 0;
            checkBoxNewFans.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxNewFans.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxNewFans.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxNewFans.FlatStyle = FlatStyle.Flat;
            checkBoxNewFans.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxNewFans.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxNewFans.Image = Resources.fx;
            checkBoxNewFans.Location = new Point(195, 285);
            checkBoxNewFans.Name = "checkBoxNewFans";
            checkBoxNewFans.Size = new Size(71, 29);
            checkBoxNewFans.TabIndex = 11;
            checkBoxNewFans.Text = "新粉丝";
            checkBoxNewFans.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxNewFans.UseVisualStyleBackColor = true;
            checkBoxNewFans.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxNewFans);

            // Fourth alert row, at y 315, holding the apply and copy notice boxes.
            checkBoxApplyNotice = new UserCheckBox();
            checkBoxApplyNotice.Appearance = Appearance.Button;
            checkBoxApplyNotice.AutoSize = true;
            checkBoxApplyNotice.BackgroundImageLayout = ImageLayout.None;
            checkBoxApplyNotice.FlatAppearance.BorderColor = Color.White;
            checkBoxApplyNotice.FlatAppearance.BorderSize = 0;
            checkBoxApplyNotice.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxApplyNotice.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxApplyNotice.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxApplyNotice.FlatStyle = FlatStyle.Flat;
            checkBoxApplyNotice.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxApplyNotice.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxApplyNotice.Image = Resources.fx;
            checkBoxApplyNotice.Location = new Point(29, 315);
            checkBoxApplyNotice.Name = "checkBoxApplyNotice";
            checkBoxApplyNotice.Size = new Size(71, 29);
            checkBoxApplyNotice.TabIndex = 10;
            checkBoxApplyNotice.Text = "审批通知";
            checkBoxApplyNotice.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxApplyNotice.UseVisualStyleBackColor = true;
            checkBoxApplyNotice.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxApplyNotice);

            // Right column of the fourth alert row; it maps to AlertSettings_CCApplyNotice.
            checkBoxCCApplyNotice = new UserCheckBox();
            checkBoxCCApplyNotice.Appearance = Appearance.Button;
            checkBoxCCApplyNotice.AutoSize = true;
            checkBoxCCApplyNotice.BackgroundImageLayout = ImageLayout.None;
            checkBoxCCApplyNotice.FlatAppearance.BorderColor = Color.White;
            checkBoxCCApplyNotice.FlatAppearance.BorderSize = 0;
            checkBoxCCApplyNotice.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxCCApplyNotice.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxCCApplyNotice.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxCCApplyNotice.FlatStyle = FlatStyle.Flat;
            checkBoxCCApplyNotice.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxCCApplyNotice.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxCCApplyNotice.Image = Resources.fx;
            checkBoxCCApplyNotice.Location = new Point(195, 315);
            checkBoxCCApplyNotice.Name = "checkBoxCCApplyNotice";
            checkBoxCCApplyNotice.Size = new Size(71, 29);
            checkBoxCCApplyNotice.TabIndex = 10;
            checkBoxCCApplyNotice.Text = "抄送通知";
            checkBoxCCApplyNotice.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxCCApplyNotice.UseVisualStyleBackColor = true;
            checkBoxCCApplyNotice.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxCCApplyNotice);

            // Last alert row, at y 345, about 40 pixels above the OK and Cancel buttons at y 385.
            checkBoxApplyResultTime = new UserCheckBox();
            checkBoxApplyResultTime.Appearance = Appearance.Button;
            checkBoxApplyResultTime.AutoSize = true;
            checkBoxApplyResultTime.BackgroundImageLayout = ImageLayout.None;
            checkBoxApplyResultTime.FlatAppearance.BorderColor = Color.White;
            checkBoxApplyResultTime.FlatAppearance.BorderSize = 0;
            checkBoxApplyResultTime.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxApplyResultTime.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxApplyResultTime.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxApplyResultTime.FlatStyle = FlatStyle.Flat;
            checkBoxApplyResultTime.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxApplyResultTime.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxApplyResultTime.Image = Resources.fx;
            checkBoxApplyResultTime.Location = new Point(29, 345);
            checkBoxApplyResultTime.Name = "checkBoxApplyResultTime";
            checkBoxApplyResultTime.Size = new Size(71, 29);
            checkBoxApplyResultTime.TabIndex = 10;
            checkBoxApplyResultTime.Text = "批复通知";
            checkBoxApplyResultTime.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxApplyResultTime.UseVisualStyleBackColor = true;
            checkBoxApplyResultTime.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxApplyResultTime);


            // Right column of the last row and the final control added to the form.
            checkBoxAnnouncement = new UserCheckBox();
            checkBoxAnnouncement.Appearance = Appearance.Button;
            checkBoxAnnouncement.AutoSize = true;
            checkBoxAnnouncement.BackgroundImageLayout = ImageLayout.None;
            checkBoxAnnouncement.FlatAppearance.BorderColor = Color.White;
            checkBoxAnnouncement.FlatAppearance.BorderSize = 0;
            checkBoxAnnouncement.FlatAppearance.CheckedBackColor = Color.White;
            checkBoxAnnouncement.FlatAppearance.MouseDownBackColor = Color.White;
            checkBoxAnnouncement.FlatAppearance.MouseOverBackColor = Color.White;
            checkBoxAnnouncement.FlatStyle = FlatStyle.Flat;
            checkBoxAnnouncement.Font = new Font("微软雅黑", CommonService.settingFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            checkBoxAnnouncement.ForeColor = Color.FromArgb(102, 102, 102);
            checkBoxAnnouncement.Image = Resources.fx;
            checkBoxAnnouncement.Location = new Point(195, 345);
            checkBoxAnnouncement.Name = "checkBoxAnnouncement";
            checkBoxAnnouncement.Size = new Size(71, 29);
            checkBoxAnnouncement.TabIndex = 10;
            checkBoxAnnouncement.Text = "企业公告";
            checkBoxAnnouncement.TextImageRelation = TextImageRelation.ImageBeforeText;
            checkBoxAnnouncement.UseVisualStyleBackColor = true;
            checkBoxAnnouncement.CheckedChanged += new System.EventHandler(this.checkBoxAutoRun_CheckedChanged);
            this.Controls.Add(checkBoxAnnouncement);

            //重新计算控件Location
            labelAppSetting.Location = new Point((int)(iWidth *0.06), (int)(iHeight * 0.171) );
            labelNewsSetting.Location = new Point((int)(iWidth * 0.06), (int)(iHeight * 0.392));
            labelNewsTypeSetting.Location = new Point((int)(iWidth * 0.087), (int)(iHeight * 0.465));
            labelSetting.Location = new Point((int)(iWidth * 0.03), (int)(iHeight * 0.042));
        }

        /// <summary>
        /// Records where the form was pressed, whichever button it was. Child controls take their
        /// own mouse events, so dragging starts only from the bare form surface.
        /// </summary>
        private void FormSetting_MouseDown(object sender, MouseEventArgs e)
        {
            //当鼠标左键按下时更新起始位置的坐标
            p.X = e.X;
            p.Y = e.Y;
        }

        /// <summary>
        /// Moves the window only while the left button is held.
        /// </summary>
        private void FormSetting_MouseMove(object sender, MouseEventArgs e)
        {
            //当鼠标左键按下时移动鼠标，窗体随着鼠标移动而移动
            if (e.Button == MouseButtons.Left)
            {
                // Screen cursor minus the recorded offset gives the new top-left corner; for
                // example, pressing at (40, 10) and moving the cursor to screen (540, 310) puts
                // the window at (500, 300). Client and window origins match because the form has
                // no border.
                Point point = Control.MousePosition;
                point.Offset(-p.X, -p.Y);
                this.Location = point;
            }
        }
    }
}
