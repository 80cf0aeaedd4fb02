/*
 * Sign-in outcomes: success, no network available, or an unknown error.
 */
namespace ZalmeVan.CoreConfigurator.Helpers
{
    public enum LoginResultType
    {
        Success,
        NoNetworkAvailable,
        UnknownError
    }
}
