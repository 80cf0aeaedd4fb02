/*
 * Checks that signing out through AzureADB2CIdentityService raises LoggedOut and leaves IsLoggedIn
 * false, using a client built here for a loopback B2C authority.
 */
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Xunit;
using ZalmeVan.CoreConfigurator.Services;

namespace ZalmeVan.Tests
{
    /// <summary>The app's sign-in service, as ShellView hands it its client.</summary>
    public class SignInTests
    {
        [Fact]
        public async Task SignOut_EndsTheSignInAndTellsListeners()
        {
            var service = new AzureADB2CIdentityService
            {
                PublicClientApp = PublicClientApplicationBuilder.Create("00000000-0000-0000-0000-000000000000")
                    .WithB2CAuthority("https://localhost/tfp/tenant/B2C_1_ZalmeVanNetLoginFlow").Build()
            };
            var loggedOut = false;
            // The handler only sets a flag, so the test shows that the event fired during
            // LogoutAsync, not how often it fired.
            service.LoggedOut += (sender, args) => loggedOut = true;

            await service.LogoutAsync();

            Assert.True(loggedOut);
            Assert.False(service.IsLoggedIn());
        }
    }
}
