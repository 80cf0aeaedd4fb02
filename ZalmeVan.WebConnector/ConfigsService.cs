/*
 * Wraps the list, create, update and delete calls for shareable configurations on the
 * configurations route under ConnectorConfig.ApiEndpoint. Each method builds and disposes its own
 * HttpClient and sets a bearer token before sending. GetConfigs, CreateConfig and UpdateConfig
 * read the response body into model types. Any exception, whether from the network or from reading
 * the body, is swallowed, so callers get null, or false from DeleteConfig, and must check for it.
 */
using ZalmeVan.WebConnector.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;

namespace ZalmeVan.WebConnector
{
    public class ConfigsService
    {
        public async Task<List<ShareableConfig>> GetConfigs(string accessToken, bool onlyOwn, string search, string configType)
        {
            using var httpClient = new HttpClient();
            try
            {
                // Only listing skips the header when the token is null or empty, so an anonymous
                // listing request can be made.
                if (!string.IsNullOrEmpty(accessToken))
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                }

                // Only search is URL-encoded; onlyOwn renders as "True" or "False" and configType
                // is inserted as given. For example, onlyOwn true, search "red car" and configType
                // "X" produce "?onlyOwn=True&search=red+car&configtype=X&resultset=smallset".
                return await (await httpClient.GetAsync($"{ConnectorConfig.ApiEndpoint}configurations/?onlyOwn={onlyOwn}&search={HttpUtility.UrlEncode(search)}&configtype={configType}&resultset=smallset")).Content.ReadAsAsync<List<ShareableConfig>>();
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<ShareableConfig> CreateConfig(string accessToken, ShareableConfig shareableConfig)
        {
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                return await (await httpClient.PostAsJsonAsync($"{ConnectorConfig.ApiEndpoint}configurations/", shareableConfig)).Content.ReadAsAsync<ShareableConfig>();
            }catch(Exception)
            {
            }
            return null;
        }

        public async Task<ShareableConfig> UpdateConfig(string accessToken, ShareableConfig shareableConfig)
        {
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                // The target is chosen by shareableConfig.Id in the path, and the whole object is
                // sent again as the body.
                return await (await httpClient.PutAsJsonAsync($"{ConnectorConfig.ApiEndpoint}configurations/{shareableConfig.Id}/", shareableConfig)).Content.ReadAsAsync<ShareableConfig>();
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<bool> DeleteConfig(string accessToken, int configId)
        {
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                var result = await httpClient.DeleteAsync($"{ConnectorConfig.ApiEndpoint}configurations/{configId}");
                // Any 2xx status counts as deleted; other statuses and exceptions fall through to
                // false.
                if (result.IsSuccessStatusCode)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }


    }
}
