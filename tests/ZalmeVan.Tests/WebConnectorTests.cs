using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZalmeVan.WebConnector;
using ZalmeVan.WebConnector.Models;

namespace ZalmeVan.Tests
{
    /// <summary>The web jobs, through WebConnector as the app calls it, against the web service stand-in.</summary>
    public class WebConnectorTests : IClassFixture<WebApiFixture>
    {
        readonly WebApiFixture _api;
        readonly ConfigsService _configs = new ConfigsService();
        readonly SimpleIdentityService _identities = new SimpleIdentityService();

        public WebConnectorTests(WebApiFixture api) => _api = api;

        /// <summary>
        /// Every config made here is public and carries the same raw text, so only the title, type
        /// and owner tell the configs apart.
        /// </summary>
        static ShareableConfig Config(string title, string type) =>
            new ShareableConfig { Created = DateTime.Now, Title = title, Description = "shared", RawConfig = "shmrsw=1", PublicConfiguration = true, ConfigType = type };

        [Fact]
        public async Task QuickImport_ListsOnlyOwn_BySearch_ByType()
        {
            var me = await _identities.CreateMyIdentity("list-a", "a@mail", "a@mail");
            await _identities.CreateMyIdentity("list-b", "b@mail", "b@mail");
            var mine = await _configs.CreateConfig("list-a", Config("Listed Red & Gold", "Blade profile"));
            var theirs = await _configs.CreateConfig("list-b", Config("Listed Blue", "Blade profile"));
            await _configs.CreateConfig("list-a", Config("Listed Red colours", "Color config"));

            Assert.Equal(me.SimpleIdentityId, mine.SimpleIdentityId);
            // With false as the second argument, both public Blade profile configs whose titles
            // contain "listed", ignoring case, come back with mine first; the Color config is left
            // out by its type.
            var all = await _configs.GetConfigs("list-a", false, "listed", "Blade profile");
            Assert.Equal(new[] { mine.Id, theirs.Id }, all.Select(c => c.Id));
            // True keeps only the caller's own configs, and a null identity still finds public
            // ones, here by matching "& gold" inside "Red & Gold".
            Assert.Equal(new[] { mine.Id }, (await _configs.GetConfigs("list-a", true, "listed", "Blade profile")).Select(c => c.Id));
            Assert.Equal(new[] { mine.Id }, (await _configs.GetConfigs(null, false, "& gold", "Blade profile")).Select(c => c.Id));
            Assert.Equal("Color config", Assert.Single(await _configs.GetConfigs("list-a", true, "listed", "Color config")).ConfigType);
        }

        [Fact]
        public async Task QuickImport_CreateUpdateDelete()
        {
            var created = await _configs.CreateConfig("crud", Config("Crud blade", "Blade profile"));
            // The predicate picks this test's config by its id out of any others that match the
            // search.
            Assert.Equal("shmrsw=1", Assert.Single(await _configs.GetConfigs("crud", false, "Crud blade", "Blade profile"), c => c.Id == created.Id).RawConfig);

            var update = Config("Crud blade v2", "Blade profile");
            update.Id = created.Id;
            Assert.Equal("Crud blade v2", (await _configs.UpdateConfig("crud", update)).Title);
            Assert.Equal(created.Id, Assert.Single(await _configs.GetConfigs("crud", false, "Crud blade v2", "Blade profile")).Id);

            // A first delete reports true and a repeat reports false, and updating the deleted id
            // gives null.
            Assert.True(await _configs.DeleteConfig("crud", created.Id));
            Assert.Empty(await _configs.GetConfigs("crud", false, "Crud blade", "Blade profile"));
            Assert.False(await _configs.DeleteConfig("crud", created.Id));
            Assert.Null(await _configs.UpdateConfig("crud", update));
        }

        [Fact]
        public async Task SignIn_GetsCreatesAndUpdatesMyIdentity()
        {
            // Identities are keyed by the first argument; none exists before creation, and an
            // empty visible name is stored and read back as empty.
            Assert.Null(await _identities.GetMyIdentity("sign-in"));
            var created = await _identities.CreateMyIdentity("sign-in", "me@mail", "");
            Assert.Equal("", (await _identities.GetMyIdentity("sign-in")).VisibleName);

            var updated = await _identities.UpdateMyIdentity("sign-in", "me@mail", "Me");
            Assert.Equal(created.SimpleIdentityId, updated.SimpleIdentityId);
            Assert.Equal("Me", (await _identities.GetMyIdentity("sign-in")).VisibleName);
            Assert.Null(await _identities.GetMyIdentity("someone-else"));
        }

        [Fact]
        public async Task Updater_GetsCurrentAndAllFirmwareVersions()
        {
            var service = new FirmwareVersionsService();
            var all = await service.GetAll("fw");
            Assert.True(all.Count > 1);
            // Single also requires that exactly one version is flagged as current.
            Assert.Equal(all.Single(v => v.CurrentVersion).VersionName, (await service.GetCurrent("fw")).VersionName);
        }

        [Fact]
        public async Task ReportsException_AndPingsConfigApplication()
        {
            var report = await new FatalExceptionService().CreateException(new FatalException { Message = "boom", OccuredOn = DateTime.Now });
            Assert.True(report.Id > 0);
            Assert.Equal("boom", report.Message);
            // The ping gives "Ok" when the service is reachable, compared with "Not Ok" in the
            // service-down test.
            Assert.Equal("Ok", await new ConfigApplicationService().PingEndpoint("42"));
        }

        [Fact]
        public async Task ServiceDown_GivesFailureValues()
        {
            // A port that was just freed has no listener, so every request fails to connect and
            // each call must return null, false or "Not Ok".
            Environment.SetEnvironmentVariable("ZALMEVAN_API", $"http://127.0.0.1:{WebApiFixture.FreePort()}/api/");
            try
            {
                Assert.Null(await _configs.GetConfigs("t", false, "", "Blade profile"));
                Assert.Null(await _configs.CreateConfig("t", Config("x", "Blade profile")));
                Assert.Null(await _configs.UpdateConfig("t", Config("x", "Blade profile")));
                Assert.False(await _configs.DeleteConfig("t", 1));
                Assert.Null(await _identities.GetMyIdentity("t"));
                Assert.Null(await _identities.CreateMyIdentity("t", "e", "n"));
                Assert.Null(await _identities.UpdateMyIdentity("t", "e", "n"));
                Assert.Null(await new FirmwareVersionsService().GetCurrent("t"));
                Assert.Null(await new FirmwareVersionsService().GetAll("t"));
                Assert.Null(await new FatalExceptionService().CreateException(new FatalException()));
                Assert.Equal("Not Ok", await new ConfigApplicationService().PingEndpoint("1"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ZALMEVAN_API", _api.Address);
            }
        }
    }
}
