// Stand-in for the pawnshop's backend (the profile's routes): a small in-memory replacement, not the real server.
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.Mobile;

namespace Drarotor.Server;

public static partial class ServerHost
{
    private static void MapProfileRoutes(WebApplication app, ServerState s)
    {
        Post<DataRequestMessage>(app, "user/PostMessage", r => s.PostMessage(r));
        Post<MobilePersonalPromoRequest>(app, "user/GetPersonalPromos", s.GetPersonalPromos);
        Post<DeleteUserRequest>(app, "user/DeleteUser", s.DeleteUser);

        // The loyalty programme: the app posts with no body and reads the answer as the document's address.
        app.MapPost("Client/GetRaitingInfoUrl", (HttpContext ctx) =>
            Results.Text($"{ctx.Request.Scheme}://{ctx.Request.Host}/docs/loyalty.pdf"));
        app.MapGet("docs/loyalty.pdf", () =>
            Results.File(Path.Combine(AppContext.BaseDirectory, "docs", "loyalty.pdf"), "application/pdf"));

        app.MapPost("admin/partner", async (HttpContext ctx) =>
        {
            var change = await Read<PartnerChange>(ctx.Request);
            var partner = change == null ? null : s.ChangePartner(change);
            if (partner == null)
            {
                ctx.Response.StatusCode = 400;
                await ctx.Response.WriteAsync("expected {\"Partner\":\"<an existing partner code>\", ...the fields to change}\n");
                return;
            }
            await Write(ctx, partner);
        });
    }
}
