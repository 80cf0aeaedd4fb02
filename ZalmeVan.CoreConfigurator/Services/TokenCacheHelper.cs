/*
 * Makes an MSAL token cache persist in msalcache.bin in the program's folder. Before each access,
 * the file's bytes are loaded into the cache; after an access that changed the cache, it is
 * written back. One lock keeps the file's reads and writes from overlapping.
 */
using System;
using System.IO;
using Microsoft.Identity.Client;

namespace ZalmeVan.CoreConfigurator.Services
{
    /// <summary>
    /// Keeps the MSAL user token cache in a file beside the program, so a sign-in lasts across runs.
    /// </summary>
    public static class TokenCacheHelper
    {
        private static readonly string CacheFilePath = Path.Combine(AppContext.BaseDirectory, "msalcache.bin");
        private static readonly object FileLock = new object();

        public static void Bind(ITokenCache tokenCache)
        {
            tokenCache.SetBeforeAccess(args =>
            {
                lock (FileLock)
                {
                    args.TokenCache.DeserializeMsalV3(File.Exists(CacheFilePath) ? File.ReadAllBytes(CacheFilePath) : null);
                }
            });
            tokenCache.SetAfterAccess(args =>
            {
                // The write is skipped when an access only read the cache, so plain token lookups
                // leave the file untouched.
                if (args.HasStateChanged)
                {
                    lock (FileLock)
                    {
                        File.WriteAllBytes(CacheFilePath, args.TokenCache.SerializeMsalV3());
                    }
                }
            });
        }
    }
}
