// Stand-in for AutoUpdater.NET (not served): the update check the shell starts. There is no update service
// here, so nothing is fetched and the program stays as it is.
namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        /// <param name="url">The address of the update description the real service would read.</param>
        public static void Start(string url)
        {
        }
    }
}
