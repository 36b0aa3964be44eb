/*
 * Checks that app and user settings come back from disk as saved, and that the settings window's
 * OK saves and applies choices while Cancel discards them. FreshAppSetting builds AppSetting
 * through its non-public constructor, so each object starts unloaded and only Load fills it.
 * RunValue reads the current user's Run registry key to see whether auto-run is registered. The
 * window test signs in first so the form has a user and app settings to edit.
 */
using System;
using System.Windows.Forms;
using GarvoVel.Models;
using Microsoft.Win32;
using Xunit;

namespace GarvoVel.Tests
{
    [Collection("service")]
    public class SettingsTests
    {
        readonly ServiceFixture service;

        public SettingsTests(ServiceFixture service)
        {
            this.service = service;
            service.ResetData();
        }

        internal static AppSetting FreshAppSetting()
        {
            return (AppSetting)Activator.CreateInstance(typeof(AppSetting), true);
        }

        static object RunValue()
        {
            using (RegistryKey run = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run"))
            {
                return run == null ? null : run.GetValue("GarvoVel");
            }
        }

        [Fact]
        public void AppAndUserSettingsComeBackAsSaved()
        {
            // The user ID, auto sign-in and form-top are set away from their defaults so that the
            // reload can show they were written.
            AppSetting app = FreshAppSetting();
            app.UserID = "2001";
            app.App_AutoSignIn = true;
            app.App_FormTop = false;
            app.Save();
            AppSetting loaded = FreshAppSetting();
            Assert.True(loaded.Load());
            Assert.Equal("2001", loaded.UserID);
            Assert.True(loaded.App_AutoSignIn);
            Assert.False(loaded.App_FormTop);
            // App_OpenMsgBox is never set here, so its true value comes from the default.
            Assert.True(loaded.App_OpenMsgBox);

            // Saved before any sign-in has set a user: the other settings are still written.
            FreshAppSetting().Save();
            loaded = FreshAppSetting();
            Assert.True(loaded.Load());
            Assert.False(loaded.App_AutoSignIn);
            Assert.True(loaded.App_FormTop);

            new UserSetting { UserID = "2001", AlertSettings_Announcement = false, AlertSettings_NewFans = false }.Save();
            UserSetting user = new UserSetting { UserID = "2001" };
            user.Load();
            Assert.False(user.AlertSettings_Announcement);
            Assert.False(user.AlertSettings_NewFans);
            Assert.True(user.AlertSettings_NewReply);

            // A user ID with nothing saved keeps default alerts, which shows alert settings are
            // stored per user.
            UserSetting other = new UserSetting { UserID = "2002" };
            other.Load();
            Assert.True(other.AlertSettings_Announcement);
        }

        [Fact]
        public void SettingsWindowOkSavesAndAppliesCancelDiscards()
        {
            Assert.Equal("", ServiceFixture.SignIn("zhangsan", "123456", autoSignIn: true));
            User user = User.CreateInstance();
            AppSetting app = AppSetting.CreateInstance();
            bool? formTop = null;

            FormSetting form = Open(user, app, t => formTop = t);
            Box(form, "checkBoxNewFans").Checked = false;
            Box(form, "checkBoxAutoSignIn").Checked = false;
            Box(form, "checkBoxAutoRun").Checked = true;
            Box(form, "checkBoxFormTop").Checked = false;
            ((Button)form.Controls["buttonOK"]).PerformClick();

            Assert.True(form.IsDisposed);
            // OK applies the form-top choice at once through the delegate given to Init, as well
            // as saving it.
            Assert.False(formTop);
            UserSetting alerts = new UserSetting { UserID = "1001" };
            alerts.Load();
            Assert.False(alerts.AlertSettings_NewFans);
            Assert.True(alerts.AlertSettings_WorkNotice);
            AppSetting saved = FreshAppSetting();
            saved.Load();
            Assert.False(saved.App_AutoSignIn);
            Assert.False(saved.App_FormTop);
            Assert.True(saved.App_AutoRun);
            // Turning auto-run on writes the executable path under the GarvoVel value of the Run
            // key.
            Assert.Equal(Application.ExecutablePath, RunValue());
            // With auto sign-in off, saving leaves no kept sign-in name and password to load.
            Assert.False(new UserSignInSetting().Load());

            form = Open(user, app, t => formTop = t);
            Assert.False(Box(form, "checkBoxNewFans").Checked);
            Box(form, "checkBoxNewFans").Checked = true;
            ((Button)form.Controls["buttonCancel"]).PerformClick();
            // Reloading from disk after Cancel shows the ticked box was not saved.
            alerts.Load();
            Assert.False(alerts.AlertSettings_NewFans);

            form = Open(user, app, t => formTop = t);
            Box(form, "checkBoxAutoRun").Checked = false;
            Box(form, "checkBoxAutoSignIn").Checked = true;
            ((Button)form.Controls["buttonOK"]).PerformClick();
            // Turning auto-run off removes the Run value rather than leaving it empty.
            Assert.Null(RunValue());
            UserSignInSetting kept = new UserSignInSetting();
            // Turning auto sign-in back on keeps the signed-in user's name again.
            Assert.True(kept.Load());
            Assert.Equal("zhangsan", kept.UserName);
        }

        static FormSetting Open(User user, AppSetting app, DgtSetFormTop setFormTop)
        {
            FormSetting form = FormSetting.CreateFormSetting;
            form.Init(setFormTop, user, app);
            form.Show();
            return form;
        }

        static CheckBox Box(Form form, string name)
        {
            return (CheckBox)form.Controls[name];
        }
    }
}
