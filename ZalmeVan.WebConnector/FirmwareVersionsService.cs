/*
 * Reads firmware release data from the firmwareversions route with a bearer token. Each method
 * uses its own HttpClient and returns null when anything throws, so callers cannot tell a network
 * failure from an unreadable reply.
 */
using ZalmeVan.WebConnector.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ZalmeVan.WebConnector
{
    public class FirmwareVersionsService
    {
        public async Task<FirmwareVersion> GetCurrent(string accessToken)
        {
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                // The bare route is read as a single FirmwareVersion, unlike GetAll, which reads a
                // list.
                return await (await httpClient.GetAsync($"{ConnectorConfig.ApiEndpoint}firmwareversions/")).Content.ReadAsAsync<FirmwareVersion>();
            }
            catch (Exception)
            {
            }
            return null;
        }

        public async Task<List<FirmwareVersion>> GetAll(string accessToken)
        {
            using var httpClient = new HttpClient();
            try
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                // The versions sub-route is read as a list of every version the service returns.
                return await (await httpClient.GetAsync($"{ConnectorConfig.ApiEndpoint}firmwareversions/versions")).Content.ReadAsAsync<List<FirmwareVersion>>();
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
