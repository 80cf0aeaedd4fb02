// Stand-in for the configurator's web service (a server that cannot be had here): the paths and verbs
// WebConnector calls under api/, with the data kept in memory. A bearer token stands for its user and is
// not checked (sign-in is not rebuilt): it picks the user's identity, and so the owner of a config.
// It listens where --urls (or ASPNETCORE_URLS) says, e.g. --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var app = WebApplication.CreateBuilder(args).Build();
var api = app.MapGroup("/api");
var gate = new object();
int nextId = 1;
var configs = new List<ShareableConfig>();
var identities = new Dictionary<string, SimpleIdentity>();
var exceptions = new List<FatalException>();
var firmwareVersions = new List<FirmwareVersion>
{
    new() { FirmwareVersionId = 1, VersionName = "1.0.0", ReleaseDate = new DateTime(2026, 1, 15), ReleaseType = "Stable", Changelog = "First release" },
    new() { FirmwareVersionId = 2, VersionName = "1.1.0", ReleaseDate = new DateTime(2026, 6, 1), ReleaseType = "Stable", Changelog = "Faster font switching", CurrentVersion = true },
    new() { FirmwareVersionId = 3, VersionName = "1.2.0", ReleaseDate = new DateTime(2026, 11, 20), ReleaseType = "Beta", Changelog = "New blade effects" },
};

string Token(HttpRequest request) => request.Headers.Authorization.ToString() is var header && header.StartsWith("Bearer ") ? header[7..].Trim() : "";
SimpleIdentity Me(HttpRequest request) => identities.GetValueOrDefault(Token(request));
bool Mine(ShareableConfig config, SimpleIdentity me) => me != null && config.SimpleIdentityId == me.SimpleIdentityId;

api.MapGet("/configurations", (HttpRequest request, bool onlyOwn, string search, string configtype) =>
{
    lock (gate)
    {
        var me = Me(request);
        return configs.Where(c => Mine(c, me) || (!onlyOwn && c.PublicConfiguration))
            .Where(c => string.IsNullOrEmpty(configtype) || c.ConfigType == configtype)
            .Where(c => string.IsNullOrEmpty(search) || $"{c.Title} {c.Description} {c.Credit}".Contains(search, StringComparison.OrdinalIgnoreCase))
            .ToList();
    }
});
api.MapPost("/configurations", (HttpRequest request, ShareableConfig config) =>
{
    lock (gate)
    {
        config.Id = nextId++;
        config.SimpleIdentity = Me(request);
        config.SimpleIdentityId = config.SimpleIdentity?.SimpleIdentityId;
        configs.Add(config);
        return config;
    }
});
api.MapPut("/configurations/{id:int}", (int id, ShareableConfig config) =>
{
    lock (gate)
    {
        int index = configs.FindIndex(c => c.Id == id);
        if (index < 0) return Results.NotFound();
        (config.Id, config.SimpleIdentityId, config.SimpleIdentity) = (id, configs[index].SimpleIdentityId, configs[index].SimpleIdentity);
        configs[index] = config;
        return Results.Ok(config);
    }
});
api.MapDelete("/configurations/{id:int}", (int id) =>
{
    lock (gate) return configs.RemoveAll(c => c.Id == id) > 0 ? Results.Ok() : Results.NotFound();
});

api.MapGet("/simpleidentities", (HttpRequest request) =>
{
    lock (gate) return Me(request) is { } me ? Results.Ok(me) : Results.NotFound();
});
api.MapPost("/simpleidentities", (HttpRequest request, SimpleIdentity identity) =>
{
    lock (gate)
    {
        if (Me(request) != null) return Results.Conflict();
        identity.SimpleIdentityId = nextId++;
        identities[Token(request)] = identity;
        return Results.Ok(identity);
    }
});
api.MapPut("/simpleidentities", (HttpRequest request, SimpleIdentity identity) =>
{
    lock (gate)
    {
        var me = Me(request);
        if (me == null) return Results.NotFound();
        (me.Email, me.VisibleName) = (identity.Email, identity.VisibleName);
        return Results.Ok(me);
    }
});

// Each version's DownloadUrl is the firmware package this service hands out: a zip holding the version's .dat file.
FirmwareVersion WithUrl(HttpRequest request, FirmwareVersion version)
{
    if (version != null) version.DownloadUrl = $"{request.Scheme}://{request.Host}/downloads/firmware-{version.VersionName}.zip";
    return version;
}
api.MapGet("/firmwareversions", (HttpRequest request) => WithUrl(request, firmwareVersions.FirstOrDefault(f => f.CurrentVersion)));
api.MapGet("/firmwareversions/versions", (HttpRequest request) => firmwareVersions.OrderByDescending(f => f.ReleaseDate).Select(f => WithUrl(request, f)).ToList());
app.MapGet("/downloads/firmware-{version}.zip", (string version) =>
{
    if (!firmwareVersions.Any(f => f.VersionName == version)) return Results.NotFound();
    var package = new MemoryStream();
    using (var zip = new ZipArchive(package, ZipArchiveMode.Create, true))
    using (var writer = new StreamWriter(zip.CreateEntry($"firmware-{version}.dat").Open()))
        writer.Write($"firmware {version}");
    return Results.File(package.ToArray(), "application/zip");
});

api.MapPost("/exceptions", (FatalException exception) =>
{
    lock (gate)
    {
        exception.Id = nextId++;
        exceptions.Add(exception);
        return exception;
    }
});
api.MapPost("/configapplication/{id}", (string id) => Results.Ok());

app.Run();

class ShareableConfig
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Credit { get; set; }
    public string RawConfig { get; set; }
    public DateTime Created { get; set; }
    public int? SimpleIdentityId { get; set; }
    public SimpleIdentity SimpleIdentity { get; set; }
    public bool PublicConfiguration { get; set; }
    public string ConfigType { get; set; }
    public string OptimizedColorProfile { get; set; }
}

class SimpleIdentity
{
    public int SimpleIdentityId { get; set; }
    public string Email { get; set; }
    public DateTime Created { get; set; }
    public string VisibleName { get; set; }
}

class FirmwareVersion
{
    public int FirmwareVersionId { get; set; }
    public string VersionName { get; set; }
    public string DownloadUrl { get; set; }
    public bool CurrentVersion { get; set; }
    public DateTime ReleaseDate { get; set; }
    public string ReleaseType { get; set; }
    public string Changelog { get; set; }
}

class FatalException
{
    public int Id { get; set; }
    public string FirmwareVersion { get; set; }
    public string Message { get; set; }
    public string BaseException { get; set; }
    public string StackTrace { get; set; }
    public DateTime? OccuredOn { get; set; }
    public string ConfiguratorVersion { get; set; }
}
