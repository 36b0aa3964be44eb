using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GarvoVel.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarvoVel.Tests
{
    /// <summary>
    /// Starts the team service stand-in on a copy of its data file, and points the program's
    /// settings folder and the browser stand-in's record at a fresh folder.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        readonly TeamService.TeamService service;
        readonly string original = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "teamdata.json");
        internal readonly string DataPath;
        internal readonly string BrowserLog;

        public ServiceFixture()
        {
            string dir = Path.Combine(Path.GetTempPath(), "garvovel-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            CommonService.BaseApplicationPath = Path.Combine(dir, "app");
            DataPath = Path.Combine(dir, "teamdata.json");
            BrowserLog = Path.Combine(dir, "browser.log");
            Environment.SetEnvironmentVariable("GARVOVEL_BROWSER_LOG", BrowserLog);
            // Each main window the tests open leaves its two worker loops asleep on pool threads
            // for up to two minutes after it closes; with Mono's default of one pool thread per
            // core, the service's and sign-in's work would wait seconds for a thread.
            ThreadPool.SetMinThreads(32, 32);
            ResetData();
            service = new TeamService.TeamService(CommonService.ServiceUrl, DataPath);
            service.Start();
        }

        internal void ResetData()
        {
            File.Copy(original, DataPath, true);
        }

        internal void ChangeData(Action<JObject> change)
        {
            JObject data = JObject.Parse(File.ReadAllText(DataPath));
            change(data);
            File.WriteAllText(DataPath, data.ToString());
        }

        /// <summary>
        /// Signs in as the sign-in button does, running the form's sign-in work on this thread;
        /// returns the form's error message (empty on success).
        /// </summary>
        internal static string SignIn(string userName, string password, bool autoSignIn = false)
        {
            using (FormSignIn form = new FormSignIn())
            {
                User user = User.CreateInstance();
                Set(form, "user", user);
                Set(form, "appSetting", AppSetting.CreateInstance());
                Set(form, "bw", new BackgroundWorker { WorkerSupportsCancellation = true });
                ((CheckBox)Get(form, "checkBoxAutoSignIn")).Checked = autoSignIn;
                user.UserName = userName;
                user.UserSignInSetting.UserName = userName;
                user.UserSignInSetting.Password = CommonService.GetMD5Hash(password);
                Call(form, "bw_DoWork", null, null);
                return (string)Get(form, "errorMsg");
            }
        }

        /// <summary>
        /// Shows the sign-in window as the program starts it and, given a user, signs in with its
        /// button (自动登录 off); pumps the message loop until the main window has polled.
        /// </summary>
        internal static FormUserMsg OpenMainWindow(FormSignIn signIn, string userName = null, string password = null)
        {
            if (userName != null)
            {
                AppSetting.CreateInstance().App_AutoSignIn = false;
                AppSetting.CreateInstance().Save();
            }
            FormUserMsg[] earlier = Application.OpenForms.OfType<FormUserMsg>().ToArray();
            signIn.Show();
            if (userName != null)
            {
                ((TextBox)Get(signIn, "textBoxUserName")).Text = userName;
                ((TextBox)Get(signIn, "textBoxPassword")).Text = password;
                ((Button)Get(signIn, "buttonSignIn")).PerformClick();
            }
            FormUserMsg main = null;
            Pump(() => (main = Application.OpenForms.OfType<FormUserMsg>().Except(earlier).FirstOrDefault()) != null
                && ((Label)Get(main, "labelNewsCount")).Text != "0");
            Assert.NotNull(main);
            return main;
        }

        /// <summary>Runs the message loop until done says so, for 10 s at most.</summary>
        internal static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        internal static object Get(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        internal static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        internal static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        public void Dispose()
        {
            service.Stop();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
