/*
 * Posts a FatalException report to the exceptions route without any authorization header and
 * returns the response body read as a FatalException, or null if sending or reading throws.
 */
using ZalmeVan.WebConnector.Models;
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ZalmeVan.WebConnector
{
    public class FatalExceptionService
    {
        public async Task<FatalException> CreateException(FatalException fatalException)
        {
            using var httpClient = new HttpClient();
            try
            {
                return await (await httpClient.PostAsJsonAsync($"{ConnectorConfig.ApiEndpoint}exceptions/", fatalException)).Content.ReadAsAsync<FatalException>();
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
