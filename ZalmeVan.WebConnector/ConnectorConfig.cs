/*
 * Works out the service base URL afresh on every read: the environment variable wins, then
 * localhost when a debugger is attached, otherwise the fixed public URL. Services append routes
 * directly, so any value needs a trailing slash.
 */
namespace ZalmeVan.WebConnector
{
    static class ConnectorConfig
    {
        public static string ApiEndpoint
        {
            get
            {
                // The environment variable ZALMEVAN_API, when set, names the service instead.
                var fromEnvironment = System.Environment.GetEnvironmentVariable("ZALMEVAN_API");
                if (!string.IsNullOrEmpty(fromEnvironment)) return fromEnvironment;
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    return "https://localhost:5001/api/";
                }

                return "https://configurator-service.example/api/";
            }
        }
    }
}
