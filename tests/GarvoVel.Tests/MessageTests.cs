/*
 * Tests the new-message poll and the message list against the service's data file. Each test signs
 * in, then may reshape what the next poll returns through ChangeData. It reads the outcome from
 * the user's NewMsgList, IsSuccess and ErrorCode. The row test builds the list form directly,
 * clicks a row through its private handler and waits for the browser log to hold the opened
 * address.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GarvoVel.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarvoVel.Tests
{
    [Collection("service")]
    public class MessageTests
    {
        readonly ServiceFixture service;

        public MessageTests(ServiceFixture service)
        {
            this.service = service;
            service.ResetData();
        }

        [Fact]
        public void PollKeepsOnlyTheTypesWhoseAlertIsOn()
        {
            Assert.Equal("", ServiceFixture.SignIn("zhangsan", "123456"));
            User user = User.CreateInstance();
            // Three alert switches are turned off; the finally block turns them back on so later
            // tests see every alert enabled.
            user.UserSetting.AlertSettings_WorkNotice = false;
            user.UserSetting.AlertSettings_NewFans = false;
            user.UserSetting.AlertSettings_Announcement = false;
            try
            {
                user.GetUserNewMsgs();
                Assert.True(user.IsSuccess);
                Assert.Equal(new[] { "teamnotice:1", "replynotice:2", "applynotice:2", "remind:4" },
                    user.NewMsgList.Select(m => m.TypeName + ":" + m.Count));

                // Setting a type's count to 0 drops that type from the next poll's list instead of
                // keeping it with a zero count.
                service.ChangeData(d => d["users"][0]["msgs"]["teamnotice"] = 0);
                user.GetUserNewMsgs();
                Assert.Equal(new[] { "replynotice", "applynotice", "remind" }, user.NewMsgList.Select(m => m.TypeName));
            }
            finally
            {
                user.UserSetting.AlertSettings_WorkNotice = true;
                user.UserSetting.AlertSettings_NewFans = true;
                user.UserSetting.AlertSettings_Announcement = true;
            }
        }

        [Fact]
        public void PollWithALostSignInReportsItsErrorCode()
        {
            Assert.Equal("", ServiceFixture.SignIn("zhangsan", "123456"));
            User user = User.CreateInstance();
            // Removing the first user from the data makes the service stop accepting the current
            // sign-in.
            service.ChangeData(d => ((JArray)d["users"])[0].Remove());
            user.GetUserNewMsgs();
            Assert.False(user.IsSuccess);
            Assert.Equal(ResponseCode.SignInLost, user.ErrorCode);

            // A token the service never issued is reported with a different code from a lost
            // sign-in.
            user.UserTokenSetting.AccessToken = "forged";
            user.GetUserNewMsgs();
            Assert.False(user.IsSuccess);
            Assert.Equal(ResponseCode.BadRequest, user.ErrorCode);
        }

        [Theory]
        [InlineData("zhangsan", "123456", "applynotice", "/team/3f2504e0-4f89-11d3-9a0c-0305e82c3301/applyadvanced/notice")]
        [InlineData("lisi", "abcdef", "ccapplynotice", "/team/9a7d1c52-0b7e-4c1e-8f43-2d6f1e0b5a10/apply/ccnotice")]
        public void ClickingARowOpensItsPageAndRemovesTheRow(string userName, string password, string type, string page)
        {
            Assert.Equal("", ServiceFixture.SignIn(userName, password));
            User user = User.CreateInstance();
            user.GetUserNewMsgs();
            // The log is deleted after the poll so that only the page opened by the row click is
            // written to it.
            File.Delete(service.BrowserLog);

            FormMsgManager list = FormMsgManager.CreateFormMsgManager;
            list.User = user;
            list.InitLocation(new System.Drawing.Point(0, 0), () => 0, () => { });
            list.CreateNewsControl();
            Label row = list.Controls.OfType<Label>().Single(l => ((NewMsg)l.Tag).TypeName == type);
            ServiceFixture.Call(list, "lb_Click", row, EventArgs.Empty);

            Assert.DoesNotContain(user.NewMsgList, m => m.TypeName == type);
            // The browser is started separately, so the test waits up to 50 × 100 ms = 5 s for its
            // log to appear.
            for (int i = 0; i < 50 && !File.Exists(service.BrowserLog); i++)
            {
                Thread.Sleep(100);
            }
            string expected = string.Format(CommonService.LoginUrl, user.UserID, user.UserTokenSetting.AccessToken,
                System.Web.HttpUtility.UrlEncode(CommonService.ServiceUrl.TrimEnd('/') + page));
            Assert.Equal(expected, File.ReadAllText(service.BrowserLog).Trim());
            list.Dispose();
        }
    }
}
