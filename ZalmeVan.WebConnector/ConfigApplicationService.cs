/*
 * Posts the given id to the configapplication route and reports the outcome as text: "Ok" only for
 * HTTP 200, and "Not Ok" for any other status, including other 2xx codes, or for any exception.
 */
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ZalmeVan.WebConnector
{
    public class ConfigApplicationService
    {
        public async Task<string> PingEndpoint(string id)
        {
            using var httpClient = new HttpClient();
            try
            {
                // The id travels twice, in the URL path and as the JSON body.
                var result = await httpClient.PostAsJsonAsync($"{ConnectorConfig.ApiEndpoint}configapplication/{id}", id);
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return "Ok";
                }

                return "Not Ok";

            }
            catch (Exception)
            {
                return "Not Ok";
            }
        }
    }
}
