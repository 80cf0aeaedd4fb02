/*
 * Makes a deep copy of any object by serializing it to JSON with Newtonsoft.Json and reading it
 * back as the same type.
 */
using Newtonsoft.Json;

namespace ZalmeVan.CoreConfigurator.Services
{
    public static class CloneService
    {
        public static T DeepClone<T>(this T obj)
        {
            // Objects mode writes reference ids so shared references survive the round trip, and
            // Replace builds new collections instead of adding to defaults.
            var settings = new JsonSerializerSettings
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                PreserveReferencesHandling = PreserveReferencesHandling.Objects
            };
            string json = JsonConvert.SerializeObject(obj, settings);
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
