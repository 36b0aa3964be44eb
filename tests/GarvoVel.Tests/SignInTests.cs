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
            service.ChangeData(d => d["users"][0]["teamid"] = "00000000-0000-0000-0000-000000000000");
            Assert.Equal("企业不存在。", ServiceFixture.SignIn("zhangsan", "123456"));
        }
    }
}
