// Stand-in for the pawnshop's backend (the routes of offers, notifications and the shops' review pages): a small in-memory replacement, not the real server.
namespace Drarotor.Server;

public static partial class ServerHost
{
    private static void MapActionsRoutes(WebApplication app, ServerState s)
    {
        // The review page: its stars lead to rate/CODE?stars=N, a thanks for N.
        app.MapGet("rate/{code}", (HttpContext ctx, string code, int? stars) =>
        {
            var pawn = s.FindPawn(code);
            if (pawn == null)
            {
                ctx.Response.StatusCode = 404;
                return Task.CompletedTask;
            }
            var shop = $"{pawn.Type}: {pawn.Address}, {pawn.City_name}. ";
            return stars is >= 1 and <= 5
                ? Html(ctx, "Отзыв о ломбарде", shop + $"Спасибо! Ваша оценка: {stars} из 5.")
                : Html(ctx, "Отзыв о ломбарде", shop + "Оцените ломбард:", Enumerable.Range(1, 5).Select(n => ($"?stars={n}", new string('★', n))).ToArray());
        });

        // Admin: a new offer, or a push to a partner's history (user/GetActions answers them from then on).
        Admin<NewAction>(app, "admin/actions", a => s.AddAction(a, a.Partner), "{\"Name\":\"...\",\"Comment\":\"...\",\"Partner\":\"1000000001\"}");
        Admin<NewNotification>(app, "admin/notifications", n => s.AddNotification(n.Partner, n), "{\"Partner\":\"1000000001\",\"Caption\":\"...\",\"Message\":\"...\"}");
    }
}
