/*
 * Drives the main window on a real message loop through the tray, the new-message popup and the
 * switch-user and exit menu items. Each test opens the window by signing in through a shown
 * FormSignIn. It reaches private fields and handlers by reflection: the message list form in fmm,
 * the tray icon, and the timer and click handlers, which are called directly rather than waited
 * for. ListOpen and the icon colour helpers turn form and icon state into values that assertions
 * can compare.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarvoVel.Models;
using Xunit;

namespace GarvoVel.Tests
{
    [Collection("service")]
    public class MainWindowTests
    {
        public MainWindowTests(ServiceFixture service)
        {
            service.ResetData();
        }

        /// <summary>
        /// A list form that was opened and later closed stays in the field but is disposed, so both
        /// null and disposed count as closed.
        /// </summary>
        static bool ListOpen(FormUserMsg main)
        {
            Form list = (Form)ServiceFixture.Get(main, "fmm");
            return list != null && !list.IsDisposed;
        }

        /// <summary>
        /// Samples the single pixel at (8, 8) as an ARGB number. The flash check relies on the two
        /// tray icons differing at that pixel.
        /// </summary>
        static int IconColour(Icon icon)
        {
            using (Bitmap bitmap = icon.ToBitmap())
            {
                return bitmap.GetPixel(8, 8).ToArgb();
            }
        }

        static int FileIconColour(string name)
        {
            return IconColour(new Icon(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Images", name)));
        }

        [Fact]
        public void HiddenToTheTrayTheIconFlashesAndADoubleClickBringsTheWindowBack()
        {
            using (FormSignIn signIn = new FormSignIn())
            {
                FormUserMsg main = ServiceFixture.OpenMainWindow(signIn, "zhangsan", "123456");
                NotifyIcon tray = (NotifyIcon)ServiceFixture.Get(main, "notifyIconNewsManager");
                // The second round hides a window that was brought back from the tray.
                for (int round = 0; round < 2; round++)
                {
                    // The list opens shortly after the window shows, so the loop is pumped until
                    // it does rather than asserted at once.
                    ServiceFixture.Pump(() => ListOpen(main));
                    Assert.True(ListOpen(main));
                    ((Button)ServiceFixture.Get(main, "buttonMin")).PerformClick();
                    // Two ticks are taken and compared as a sorted pair with the two icon files,
                    // so the test passes whichever icon the flash starts on.
                    ServiceFixture.Call(main, "timerHasNewMsgs_Tick", null, EventArgs.Empty);
                    int first = IconColour(tray.Icon);
                    ServiceFixture.Call(main, "timerHasNewMsgs_Tick", null, EventArgs.Empty);
                    Assert.Equal(new[] { FileIconColour("hasnews.ico"), FileIconColour("hasnews_1.ico") }.OrderBy(c => c),
                        new[] { first, IconColour(tray.Icon) }.OrderBy(c => c));
                    Assert.False(main.Visible);
                    Assert.False(ListOpen(main));

                    ServiceFixture.Call(main, "notifyIconNewsManager_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                    Assert.True(main.Visible);
                    Assert.True(ListOpen(main));
                }
                main.Close();
            }
        }

        [Fact]
        public void APollWithMessagesOpensThePopupWithTheSumAndItsClickOpensTheList()
        {
            using (FormSignIn signIn = new FormSignIn())
            {
                // Popups left open by earlier tests are recorded so that Except below finds only
                // the one this window opens.
                FormWarning[] earlier = Application.OpenForms.OfType<FormWarning>().ToArray();
                FormUserMsg main = ServiceFixture.OpenMainWindow(signIn, "zhangsan", "123456");
                FormWarning warning = null;
                ServiceFixture.Pump(() => (warning = Application.OpenForms.OfType<FormWarning>().Except(earlier).FirstOrDefault()) != null);
                Assert.NotNull(warning);
                User user = (User)ServiceFixture.Get(main, "user");
                // With more than one entry, the expected label text is a sum across types rather
                // than one type's count.
                Assert.True(user.NewMsgList.Count > 1);
                Assert.Equal(string.Format("您有{0}条新消息", user.NewMsgList.Sum(m => m.Count)), ((Label)ServiceFixture.Get(warning, "labelCount")).Text);

                ((Button)ServiceFixture.Get(main, "buttonMin")).PerformClick();
                Assert.False(ListOpen(main));
                ServiceFixture.Call(warning, "FormWarning_Click", null, EventArgs.Empty);
                Assert.True(warning.IsDisposed);
                Assert.True(main.Visible);
                Assert.True(ListOpen(main));
                main.Close();
            }
        }

        [Fact]
        public void SwitchUserShowsTheSignInWindowAgainAndExitClosesIt()
        {
            using (FormSignIn signIn = new FormSignIn())
            {
                FormUserMsg main = ServiceFixture.OpenMainWindow(signIn, "zhangsan", "123456");
                ServiceFixture.Pump(() => ListOpen(main));
                Form list = (Form)ServiceFixture.Get(main, "fmm");
                NotifyIcon tray = (NotifyIcon)ServiceFixture.Get(main, "notifyIconNewsManager");
                bool trayShownAtClose = true;
                // Captured inside FormClosed so the value reflects the tray at close time; it
                // starts true so the assertion fails if the handler never runs.
                main.FormClosed += (sender, e) => trayShownAtClose = tray.Visible;

                ((ToolStripMenuItem)ServiceFixture.Get(main, "ToolStripMenuItemSignOut")).PerformClick();
                Assert.True(main.IsDisposed);
                Assert.True(list.IsDisposed);
                Assert.False(trayShownAtClose);
                Assert.True(signIn.Visible);

                main = ServiceFixture.OpenMainWindow(signIn, "lisi", "abcdef");
                Assert.Equal("李四", ((Label)ServiceFixture.Get(main, "labelUserName")).Text);
                ((ToolStripMenuItem)ServiceFixture.Get(main, "ToolStripMenuItemExitApp")).PerformClick();
                Assert.True(main.IsDisposed);
                Assert.True(signIn.IsDisposed);
            }
        }
    }
}
