// Stand-in for the sign-in service (Azure AD B2C, a sign-in service that is not rebuilt): the two endpoints MSAL
// calls for the app's B2C authority, https://<host>/tfp/<tenant>/<policy>/oauth2/v2.0/authorize and .../token.
// Authorize asks for an e-mail address, and nothing else: there are no passwords. The tokens are not signed.
// A user's access token is the same string for the same address, even after a restart, so the web service
// stand-in (which keys users by bearer token) sees one user. Codes are kept in memory.
// It listens where --urls says; MSAL needs HTTPS, e.g. --urls https://localhost:5443
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

var app = WebApplication.CreateBuilder(args).Build();
var flow = app.MapGroup("/tfp/{tenant}/{policy}/oauth2/v2.0");
var codes = new ConcurrentDictionary<string, (string Email, string Scope)>();

string Base64Url(byte[] bytes) => WebEncoders.Base64UrlEncode(bytes);
string Json(object value) => Base64Url(JsonSerializer.SerializeToUtf8Bytes(value));
string Id(string text) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text.ToLowerInvariant()))).ToString();
string Html(string body) => $"<!DOCTYPE html><html><head><title>Sign in</title></head><body>{body}</body></html>";
string Hidden(string name, string value) => $"<input type=\"hidden\" name=\"{name}\" value=\"{WebUtility.HtmlEncode(value)}\">";

// The sign-in form carries the request's redirect_uri, state and scope on to the POST.
IResult Form(string redirectUri, string state, string scope) => Results.Content(Html(
    "<form method=\"post\"><p>E-mail address: <input type=\"email\" name=\"email\" autofocus></p>" +
    Hidden("redirect_uri", redirectUri) + Hidden("state", state) + Hidden("scope", scope) +
    "<p><input type=\"submit\" value=\"Sign in\"></p></form>"), "text/html");

flow.MapGet("/authorize", (string redirect_uri, string state, string scope) => Form(redirect_uri, state, scope));

// response_mode=form_post: the code and state go to the redirect URI in a form that submits itself.
flow.MapPost("/authorize", (HttpRequest request) =>
{
    var form = request.Form;
    string email = form["email"].ToString().Trim(), redirectUri = form["redirect_uri"], state = form["state"], scope = form["scope"];
    if (email.Length == 0)
        return Form(redirectUri, state, scope);
    var code = Base64Url(RandomNumberGenerator.GetBytes(24));
    codes[code] = (email, scope);
    return Results.Content(Html(
        $"<form method=\"post\" action=\"{WebUtility.HtmlEncode(redirectUri)}\">" + Hidden("code", code) + Hidden("state", state) +
        "<noscript><input type=\"submit\" value=\"Continue\"></noscript></form><script>document.forms[0].submit()</script>"), "text/html");
});

flow.MapPost("/token", (HttpRequest request, string tenant, string policy) =>
{
    var form = request.Form;
    string email, scope = form["scope"];
    switch (form["grant_type"].ToString())
    {
        case "authorization_code" when codes.TryRemove(form["code"].ToString(), out var granted):
            email = granted.Email;
            scope = string.IsNullOrEmpty(scope) ? granted.Scope : scope;
            break;
        case "refresh_token":
            try { email = Encoding.UTF8.GetString(WebEncoders.Base64UrlDecode(form["refresh_token"])); }
            catch (FormatException) { return Results.BadRequest(new { error = "invalid_grant" }); }
            break;
        default:
            return Results.BadRequest(new { error = "invalid_grant" });
    }

    var userId = Id(email);
    var tenantId = Id(tenant);
    var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    var idToken = Json(new { alg = "none", typ = "JWT" }) + "." + Json(new Dictionary<string, object>
    {
        ["ver"] = "1.0",
        ["iss"] = $"https://{request.Host}/{tenantId}/v2.0/",
        ["sub"] = userId,
        ["oid"] = userId,
        ["tid"] = tenantId,
        ["aud"] = form["client_id"].ToString(),
        ["iat"] = now,
        ["nbf"] = now,
        ["exp"] = now + 3600,
        ["tfp"] = policy,
        ["name"] = email,
        ["emails"] = new[] { email },
    }) + ".";
    return Results.Json(new Dictionary<string, object>
    {
        ["token_type"] = "Bearer",
        ["scope"] = scope,
        ["expires_in"] = 3600,
        ["access_token"] = "user-" + userId,
        ["refresh_token"] = Base64Url(Encoding.UTF8.GetBytes(email)),
        ["id_token"] = idToken,
        ["client_info"] = Json(new { uid = $"{userId}-{policy.ToLowerInvariant()}", utid = tenantId }),
    });
});

app.Run();
