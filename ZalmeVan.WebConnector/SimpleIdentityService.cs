/*
 * Reads, creates and updates the caller's identity on the simpleidentities route, using GET, POST
 * and PUT on the same URL with a bearer token and no id in the path. Create and update build a
 * fresh SimpleIdentity from the email and visible name, send it as JSON, and return the response
 * body read back as a SimpleIdentity. Each call uses its own HttpClient, and any exception, from
 * sending or from reading the reply, makes the method return null, so callers must handle null in
 * every case.
 */
using ZalmeVan.WebConnector.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ZalmeVan.WebConnector
{
    public class SimpleIdentityService
    {
        public async Task<SimpleIdentity> GetMyIdentity(string accessToken)
        {
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                return await (await httpClient.GetAsync($"{ConnectorConfig.ApiEndpoint}simpleidentities/")).Content.ReadAsAsync<SimpleIdentity>();
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public async Task<SimpleIdentity> CreateMyIdentity(string accessToken, string email, string visibleName)
        {
            // Created is stamped from the local clock, not UTC, at the moment of the call;
            // SimpleIdentityId stays 0 and the licence fields stay null in the body sent.
            SimpleIdentity identity = new SimpleIdentity() { Created = DateTime.Now, Email = email, VisibleName = visibleName };
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                return await (await httpClient.PostAsJsonAsync($"{ConnectorConfig.ApiEndpoint}simpleidentities/", identity)).Content.ReadAsAsync<SimpleIdentity>();
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public async Task<SimpleIdentity> UpdateMyIdentity(string accessToken, string email, string visibleName)
        {
            // The update body has the same shape as on create, so Created is set to the current
            // local time again on every update.
            SimpleIdentity identity = new SimpleIdentity() { Created = DateTime.Now, Email = email, VisibleName = visibleName };
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                // Neither the URL nor the body names an id, because SimpleIdentityId is still 0,
                // so the request only carries email, visible name, Created and the token.
                return await (await httpClient.PutAsJsonAsync($"{ConnectorConfig.ApiEndpoint}simpleidentities/", identity)).Content.ReadAsAsync<SimpleIdentity>();
            }
            catch (Exception ex)
            {
            }
            return null;
        }
    }
}
