// Stand-in for the pawnshop's backend (the routes of offers, notifications and the shops' review pages): a small in-memory replacement, not the real server.
namespace Drarotor.Server;

public static partial class ServerHost
{
    private static void MapActionsRoutes(WebApplication app, ServerState s)
    {
        // The seed names the review pages by their path here; user/GetPawns answers them absolute once the address is known.
        app.Lifetime.ApplicationStarted.Register(() => s.ServeRatePagesAt(app.Urls.First()));
        app.MapGet("rate/{code}", (string code, int? stars) =>
            s.RatePage(code, stars) is string html ? Results.Content(html, "text/html; charset=utf-8") : Results.NotFound());

        // Admin: a new offer, or a push to a partner's history (user/GetActions answers them from then on).
        Admin<NewAction>(app, "admin/actions", a => s.AddAction(a, a.Partner), "{\"Name\":\"...\",\"Comment\":\"...\",\"Partner\":\"1000000001\"}");
        Admin<NewNotification>(app, "admin/notifications", n => s.AddNotification(n.Partner, n), "{\"Partner\":\"1000000001\",\"Caption\":\"...\",\"Message\":\"...\"}");
    }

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
}
