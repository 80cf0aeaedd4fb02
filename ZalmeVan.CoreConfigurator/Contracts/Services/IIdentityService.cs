namespace ZalmeVan.CoreConfigurator.Contracts.Services
{
    /// <summary>
    /// The sign-in service; AzureADB2CIdentityService is the one in use.
    /// </summary>
    public interface IIdentityService
    {
    }
}
