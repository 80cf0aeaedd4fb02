/*
 * Holds no state or behavior; its constructor takes no arguments.
 */
namespace ZalmeVan.FocusNet.Service
{
    public class ConfigCheckerService
    {
        public ConfigCheckerService()
        {
            
        }
    }
}
