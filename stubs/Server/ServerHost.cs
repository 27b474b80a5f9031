// Stand-in for the pawnshop's backend (hosting and routes): a small in-memory replacement, not the real server.
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.Mobile;

namespace Drarotor.Server;

/// <summary>
/// Builds the server. Tests: <c>var app = ServerHost.Build(new[]{"--urls","http://127.0.0.1:0"});
/// await app.StartAsync();</c> then read the bound address from <c>app.Urls</c> and the state from
/// <c>app.Services.GetRequiredService&lt;ServerState&gt;()</c>.
/// </summary>
public static partial class ServerHost
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>How answers are written: camelCase, enums as numbers; how bodies are read: case-insensitive.</summary>
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, // Cyrillic as is, readable with curl
    };

    /// <summary>
    /// The built app, not started. Arguments: <c>--urls</c> (loopback only; port 0 allowed; default
    /// http://127.0.0.1:5080), <c>--seed FILE</c> (else env DRAROTOR_SEED, else seed.json beside the program).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(ServerHost).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

        var urls = builder.Configuration["urls"];
        if (string.IsNullOrWhiteSpace(urls))
            urls = DefaultUrl;
        foreach (var url in urls.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
        {
            var host = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.Host : null;
            var loopback = host == "localhost" || (IPAddress.TryParse(host?.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip));
            if (!loopback)
                throw new ArgumentException($"The server listens on 127.0.0.1 only, not on {url}");
        }
        builder.WebHost.UseUrls(urls);

        var seedPath = builder.Configuration["seed"];
        if (string.IsNullOrWhiteSpace(seedPath))
            seedPath = Environment.GetEnvironmentVariable("DRAROTOR_SEED");
        seedPath = string.IsNullOrWhiteSpace(seedPath)
            ? Path.Combine(AppContext.BaseDirectory, "seed.json")
            : Path.GetFullPath(seedPath);
        var state = new ServerState(SeedData.Load(seedPath));
        builder.Services.AddSingleton(state);

        var app = builder.Build();
        MapRoutes(app, state);
        return app;
    }

    private static void MapRoutes(WebApplication app, ServerState s)
    {
        // Login and session (notes/clientservice.md §6.2).
        Post<SendCodeRequest>(app, "user/SendCodeByPhone", s.SendCodeByPhone);
        Post<SendCodeRequest>(app, "user/SendCode", s.SendCode);
        Post<AuthRequest>(app, "user/AuthByPhone", r => s.AuthByPhone(r));
        Post<AuthRequest>(app, "user/AuthByPassport", r => s.AuthByPassport(r));
        Post<DataRequest>(app, "user/GetInitializeData", s.GetInitializeData);
        Post<object>(app, "user/CheckAllowedWork", _ => s.CheckAllowedWork());
        Post<VersionRequest>(app, "user/IsUpdateRequired", r => s.IsUpdateRequired(r));

        // The home screen right after login (ClientService.GetAllData).
        Post<DataRequest>(app, "user/GetActions", s.GetActions);
        Post<DataRequest>(app, "user/GetPawns", s.GetPawns);
        Post<DataRequest>(app, "user/GetClientCover", s.GetClientCover);
        Post<BaseMobileLoanRequest>(app, "user/CheckPartnerNotSignedLoans", s.CheckPartnerNotSignedLoans);
        Post<MobileCoverRequestDto>(app, "user/ClientCover", s.ClientCover);

        MapProfileRoutes(app, s);

        // Admin: the settings.
        app.MapGet("admin/settings", (HttpContext ctx) => Write(ctx, s.SettingsSnapshot()));
        Admin<SettingsChange>(app, "admin/settings", s.ChangeSettings, "{\"CanWork\":false,\"Message\":\"...\",\"MinVersion\":\"9.0\"}");
        MapActionsRoutes(app, s);
        MapTicketRoutes(app, s);
        MapLoanRoutes(app, s);
    }

    // A POST whose JSON body (if any) is read as T (null when empty or not JSON of that shape) and
    // whose answer is always 200 with a JSON body, "null" for none: RestSharp 106 throws on a 200
    // with an empty body, and reads "null" as null (as an empty list for IEnumerable<T>).
    private static void Post<T>(WebApplication app, string route, Func<T, object> handle) where T : class =>
        app.MapPost(route, async (HttpContext ctx) => await Write(ctx, handle(await Read<T>(ctx.Request))));

    // The same, for an answer holding addresses on this server: the handler gets the server's base address too.
    private static void Post<T>(WebApplication app, string route, Func<T, string, object> handle) where T : class =>
        app.MapPost(route, async (HttpContext ctx) => await Write(ctx, handle(await Read<T>(ctx.Request), BaseUrl(ctx))));

    // A POST /admin/... whose JSON body is read as T; 400 with an example when it is none, or with the message of an ArgumentException.
    private static void Admin<T>(WebApplication app, string route, Func<T, object> handle, string example) where T : class =>
        app.MapPost(route, async (HttpContext ctx) =>
        {
            var body = await Read<T>(ctx.Request);
            try
            {
                if (body == null)
                    throw new ArgumentException("expected a JSON object, e.g. " + example);
                await Write(ctx, handle(body));
            }
            catch (ArgumentException e)
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.WriteAsync(e.Message + "\n");
            }
        });

    private static async Task<T> Read<T>(HttpRequest request) where T : class
    {
        try
        {
            return await JsonSerializer.DeserializeAsync<T>(request.Body, Json);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static Task Write(HttpContext ctx, object value)
    {
        ctx.Response.StatusCode = 200;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        return ctx.Response.WriteAsync(JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), Json));
    }
}
