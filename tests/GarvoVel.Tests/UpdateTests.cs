/*
 * Checks the sign-in window's update check against version codes written into the service data.
 * Only the first code of the theory is expected to offer an update; lower, equal, short and
 * non-numeric codes are not. The background work runs directly on the test thread through
 * reflection, and the update text is expected to be read whether or not an update is offered.
 */
using System.ComponentModel;
using Xunit;

namespace GarvoVel.Tests
{
    [Collection("service")]
    public class UpdateTests
    {
        readonly ServiceFixture service;

        public UpdateTests(ServiceFixture service)
        {
            this.service = service;
            service.ResetData();
        }

        [Theory]
        [InlineData("1.0.0.1", true)]
        [InlineData("0.9.9.9", false)]
        [InlineData("1.0.0.0", false)]
        [InlineData("1.1", false)]
        [InlineData("1.x.0.0", false)]
        public void UpdateIsOfferedOnlyForANewerVersion(string serverVersion, bool offered)
        {
            service.ChangeData(d => { d["version"]["versioncode"] = serverVersion; d["version"]["content"] = "新版本说明"; });
            using (FormSignIn form = new FormSignIn())
            {
                ServiceFixture.Set(form, "bwUpdate", new BackgroundWorker { WorkerSupportsCancellation = true });
                ServiceFixture.Call(form, "bwUpdate_DoWork", null, null);
                Assert.Equal(offered, (bool)ServiceFixture.Get(form, "isUpdate"));
                Assert.Equal("新版本说明", ServiceFixture.Get(form, "updateContent"));
            }
        }
    }
}
