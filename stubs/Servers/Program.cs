// Stand-ins for the servers the app talks to, on one address of this machine:
// - the sign-in server (plain stand-in): /connect/token issues and refreshes tokens;
// - the consumer web app API (a working replacement, state in memory): /api/...;
// - the tablet API: /tabletapi/api/v1/kiosk/configuration;
// - the content moderation service (plain stand-in): a share of skin-tone pixels.
// Seed data comes from data.json beside the program, or the file named by --data; --min-version
// and --token-lifetime override its minimum supported version and token lifetime (seconds).
// Each call that changes or reads a user's state is printed as a "[server]" line.
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using SkiaSharp;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.ClearProviders();
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")));
if (app.Configuration["min-version"] is string minVersion)
{
    seed.MinSupportedMobileVersion = int.Parse(minVersion);
}
if (app.Configuration["token-lifetime"] is string tokenLifetime)
{
    seed.TokenLifetimeSeconds = int.Parse(tokenLifetime);
}

var gate = new object();
var accessTokens = new Dictionary<string, (string Phone, DateTime Expires)>();
var refreshTokens = new Dictionary<string, string>();
var registrations = new Dictionary<string, Dictionary<string, JsonObject>>();
var logs = new Dictionary<string, List<JsonNode>>();
var evaluations = new List<JsonNode>();
long nextDocumentId = 5001;

void Print(string line) => Console.WriteLine($"[server] {line}");

string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();

IResult IssueTokens(string phone)
{
    var tokens = new { access_token = NewToken(), refresh_token = NewToken(), id_token = NewToken(), token_type = "Bearer", expires_in = seed.TokenLifetimeSeconds };
    lock (gate)
    {
        accessTokens[tokens.access_token] = (phone, DateTime.UtcNow.AddSeconds(seed.TokenLifetimeSeconds));
        refreshTokens[tokens.refresh_token] = phone;
    }
    return Results.Json(tokens);
}

Account UserOf(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    var token = header.StartsWith("Bearer ") ? header.Substring(7) : "";
    lock (gate)
    {
        return accessTokens.TryGetValue(token, out var issued) && issued.Expires > DateTime.UtcNow
            ? seed.Accounts.First(a => a.Phone == issued.Phone)
            : null;
    }
}

app.MapPost("/connect/token", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (form["grant_type"] == "refresh_token")
    {
        string phone;
        lock (gate)
        {
            if (!refreshTokens.Remove(form["refresh_token"].ToString(), out phone))
            {
                phone = null;
            }
        }
        Print($"token refresh: {(phone == null ? "refused" : phone)}");
        return phone == null ? Results.BadRequest(new { error = "invalid_grant" }) : IssueTokens(phone);
    }
    string username = form["username"], password = form["password"];
    if (form["grant_type"] != "password" || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
    {
        Print("sign-in: bad request");
        return Results.BadRequest(new { error = "invalid_request" });
    }
    var account = seed.Accounts.FirstOrDefault(a => a.Phone == username);
    if (account == null)
    {
        Print($"sign-in: unknown phone {username}");
        return Results.NotFound(new { error = "unknown_user" });
    }
    if (account.Pin != password)
    {
        Print($"sign-in: wrong PIN for {username}");
        return Results.BadRequest(new { error = "invalid_grant" });
    }
    Print($"sign-in: {username}");
    return IssueTokens(username);
});

app.MapPost("/api/RegisterDevice", (HttpRequest request, JsonObject body) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    var registrationId = Guid.NewGuid().ToString();
    lock (gate)
    {
        if (!registrations.TryGetValue(user.Phone, out var devices))
        {
            registrations[user.Phone] = devices = new Dictionary<string, JsonObject>();
        }
        devices[registrationId] = body;
        Print($"RegisterDevice {user.Phone}: {body["DeviceId"]} {body["Platform"]} -> {registrationId} ({devices.Count} registered)");
    }
    return Results.Json(new { result = new { RegistrationId = registrationId } });
});

app.MapPost("/api/UnregisterDevice", (HttpRequest request, JsonObject body) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    var registrationId = body["RegistrationId"]?.ToString() ?? "";
    lock (gate)
    {
        if (!registrations.TryGetValue(user.Phone, out var devices) || !devices.Remove(registrationId))
        {
            Print($"UnregisterDevice {user.Phone}: {registrationId} not found");
            return Results.NotFound();
        }
        Print($"UnregisterDevice {user.Phone}: {registrationId} ({devices.Count} registered)");
    }
    return Results.Json(new { result = "0" });
});

app.MapPost("/api/UnreadMessages", (HttpRequest request) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    Print($"UnreadMessages {user.Phone}: {user.UnreadMessages}");
    return Results.Json(new { result = user.UnreadMessages });
});

app.MapPost("/api/Log", (HttpRequest request, JsonObject body) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    var posted = body["Logs"]?.AsArray().Select(l => l?.DeepClone()).ToList() ?? new List<JsonNode>();
    lock (gate)
    {
        if (!logs.TryGetValue(user.Phone, out var stored))
        {
            logs[user.Phone] = stored = new List<JsonNode>();
        }
        stored.AddRange(posted);
        Print($"Log {user.Phone}: {posted.Count} lines ({stored.Count} stored)");
    }
    return Results.Ok();
});

app.MapGet("/api/EnvironmentConfiguration", (HttpRequest request) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    Print($"EnvironmentConfiguration {user.Phone}: minimum version {seed.MinSupportedMobileVersion}");
    return Results.Json(new
    {
        result = new
        {
            seed.MinSupportedMobileVersion,
            CognitiveServiceUrl = $"{request.Scheme}://{request.Host}",
            CognitiveServiceApiKey = seed.ModerationKey,
            seed.InteleVisitEnabled,
            seed.MobileRefreshRoutes
        }
    });
});

app.MapPost("/api/SendPhotoEvaluation", (HttpRequest request, JsonObject body) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    long documentId;
    lock (gate)
    {
        evaluations.Add(body);
        documentId = nextDocumentId++;
    }
    Print($"SendPhotoEvaluation {user.Phone}: {body["Evaluate"]?.ToJsonString()} -> document {documentId}");
    return Results.Json(new { ResultType = "Success", Result = new { CysaRiaUserDocumentId = documentId } });
});

app.MapGet("/api/VideoVisitationEligibility", (HttpRequest request) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    Print($"VideoVisitationEligibility {user.Phone}: {user.VideoVisitationEligible}");
    return Results.Json(new { result = new { IsEligible = user.VideoVisitationEligible } });
});

app.MapGet("/api/CysaRiaUser", (HttpRequest request) =>
{
    if (UserOf(request) is not Account user)
    {
        return Results.Unauthorized();
    }
    Print($"CysaRiaUser {user.Phone}");
    return Results.Json(new { result = user.Profile });
});

app.MapGet("/tabletapi/api/v1/kiosk/configuration", (string serialNumber) =>
{
    var kiosk = seed.Kiosks.FirstOrDefault(k => k["SerialNumber"]?.ToString() == serialNumber);
    Print($"kiosk configuration {serialNumber}: {(kiosk == null ? "not found" : "found")}");
    return kiosk == null ? Results.NotFound() : Results.Json(kiosk);
});

// No package classifies images, so the share of skin-tone pixels stands in for a classifier.
app.MapPost("/contentmoderator/moderate/v1.0/ProcessImage/Evaluate", async (HttpRequest request) =>
{
    if (request.Headers["Ocp-Apim-Subscription-Key"] != seed.ModerationKey)
    {
        Print("moderation: wrong key");
        return Results.Unauthorized();
    }
    using var body = new MemoryStream();
    await request.Body.CopyToAsync(body);
    // Any image SkiaSharp can decode is evaluated here, whatever its size, whereas the service
    // refuses images under 128 pixels on a side or over 4 MB.
    using var bitmap = SKBitmap.Decode(body.ToArray());
    if (bitmap == null)
    {
        Print("moderation: not an image");
        return Results.BadRequest();
    }
    var skin = bitmap.Pixels.Count(p => p.Red > 95 && p.Green > 40 && p.Blue > 20 && p.Red > p.Green && p.Red > p.Blue && p.Red - p.Green > 15);
    var share = (double)skin / (bitmap.Width * bitmap.Height);
    Print($"moderation: {bitmap.Width}x{bitmap.Height}, skin-tone share {share:F2}");
    // Only the two flags come back, from fixed thresholds; the service also returns
    // AdultClassificationScore and RacyClassificationScore alongside its flags.
    return Results.Json(new { IsImageAdultClassified = share >= 0.5, IsImageRacyClassified = share >= 0.25 });
});

app.Lifetime.ApplicationStarted.Register(() => Print($"listening on {string.Join(", ", app.Urls)}"));
app.Run();

class Seed
{
    public int MinSupportedMobileVersion { get; set; }
    public int TokenLifetimeSeconds { get; set; }
    public string ModerationKey { get; set; }
    public bool InteleVisitEnabled { get; set; }
    public List<string> MobileRefreshRoutes { get; set; } = new();
    public List<Account> Accounts { get; set; } = new();
    public List<JsonObject> Kiosks { get; set; } = new();
}

class Account
{
    public string Phone { get; set; }
    public string Pin { get; set; }
    public int UnreadMessages { get; set; }
    public bool VideoVisitationEligible { get; set; }
    public JsonObject Profile { get; set; }
}
