/*
 * Covers signing in: what a successful sign-in loads and keeps, auto sign-in at start, the
 * window's links and logo, and the messages for refused sign-ins. Most tests use the fixture's
 * SignIn, which runs the form's sign-in work on the test thread and returns its error text, empty
 * on success. The window tests show a real FormSignIn and pump its message loop.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarvoVel.Models;
using Xunit;

namespace GarvoVel.Tests
{
    [Collection("service")]
    public class SignInTests
    {
        readonly ServiceFixture service;

        public SignInTests(ServiceFixture service)
        {
            this.service = service;
            service.ResetData();
        }

        [Fact]
        public void SignInLoadsTheUserAndTheEnterpriseAndKeepsTheSignInData()
        {
            // Auto sign-in on is what makes the name and password hash be kept, which the checks
            // below load back.
            Assert.Equal("", ServiceFixture.SignIn("zhangsan", "123456", autoSignIn: true));

            User user = User.CreateInstance();
            Assert.Equal("张三", user.Name);
            Assert.Equal("1001", user.UserID);
            Assert.NotNull(user.stream);
            Assert.Equal("嘉沃软件", user.Enterprise.Name);
            Assert.Equal(EnumUseFun.Apply, user.Enterprise.Usefun);

            UserSignInSetting kept = new UserSignInSetting();
            Assert.True(kept.Load());
            Assert.Equal("zhangsan", kept.UserName);
            Assert.Equal(CommonService.GetMD5Hash("123456"), kept.Password);
            AppSetting app = SettingsTests.FreshAppSetting();
            Assert.True(app.Load());
            Assert.True(app.App_AutoSignIn);
            Assert.Equal("1001", app.UserID);
        }

        [Fact]
        public void AutoSignInAtStartOpensTheMainWindowForTheKeptUser()
        {
            // This sign-in leaves kept data with auto sign-in on, so OpenMainWindow is called
            // without a user and the main window opens with no button click.
            Assert.Equal("", ServiceFixture.SignIn("lisi", "abcdef", autoSignIn: true));
            using (FormSignIn signIn = new FormSignIn())
            {
                FormUserMsg main = ServiceFixture.OpenMainWindow(signIn);
                Assert.Equal("李四", ((Label)ServiceFixture.Get(main, "labelUserName")).Text);
                Assert.False(signIn.Visible);
                main.Close();
            }
        }

        [Fact]
        public void LinksOpenTheirPagesAndLeavingTheUserNameShowsTheKeptLogo()
        {
            Assert.Equal("", ServiceFixture.SignIn("zhangsan", "123456"));
            File.Delete(service.BrowserLog);
            using (FormSignIn signIn = new FormSignIn())
            {
                ServiceFixture.Call(signIn, "linkLabelFindBackPassword_LinkClicked", null, null);
                ServiceFixture.Call(signIn, "linkLabelCreateAccount_LinkClicked", null, null);
                ((TextBox)ServiceFixture.Get(signIn, "textBoxUserName")).Text = "zhangsan";
                ServiceFixture.Call(signIn, "textBoxUserName_Leave", null, null);

                // The logo kept by the earlier sign-in is in a folder named by the MD5 hash of the
                // user name; one pixel is compared with the picture box's image.
                string kept = Path.Combine(CommonService.BaseApplicationPath, CommonService.GetMD5Hash("zhangsan"), "logo.jpg");
                using (Bitmap expected = new Bitmap(kept))
                {
                    Bitmap shown = (Bitmap)((PictureBox)ServiceFixture.Get(signIn, "pictureBoxLogo")).Image;
                    Assert.Equal(expected.GetPixel(0, 0), shown.GetPixel(0, 0));
                }
            }
            // Each link click writes one line to the browser log in either order, so the test
            // waits for two lines and compares them sorted.
            ServiceFixture.Pump(() => File.Exists(service.BrowserLog) && File.ReadAllLines(service.BrowserLog).Length == 2);
            Assert.Equal(new[] { CommonService.FindPasswordUrl, CommonService.SignUpUrl }.OrderBy(u => u),
                File.ReadAllLines(service.BrowserLog).OrderBy(u => u));
        }

        [Theory]
        [InlineData("zhangsan", "wrong", "用户名或密码错误。")]
        [InlineData("wangwu", "654321", "您还未加入到企业，暂时不能登录桌面客户端。")]
        public void SignInRefusals(string userName, string password, string message)
        {
            Assert.Equal(message, ServiceFixture.SignIn(userName, password));
        }

        [Fact]
        public void SignInWithAnEnterpriseTheServiceDoesNotKnowShowsItsMessage()
        {
            // The first user's team ID is replaced with one that the data holds no enterprise for.
            service.ChangeData(d => d["users"][0]["teamid"] = "00000000-0000-0000-0000-000000000000");
            Assert.Equal("企业不存在。", ServiceFixture.SignIn("zhangsan", "123456"));
        }
    }
}
