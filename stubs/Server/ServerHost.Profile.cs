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

        // The loyalty programme: the app posts its device, token and partner and reads the answer as the document's address.
        app.MapPost("Client/GetRaitingInfoUrl", (HttpContext ctx) =>
            Results.Text(BaseUrl(ctx) + "docs/loyalty.pdf"));
        app.MapGet("docs/loyalty.pdf", () => Results.File(ServerState.LoyaltyProgramme(), "application/pdf"));

        Admin<PartnerChange>(app, "admin/partner", s.ChangePartner, "{\"Partner\":\"1000000001\",\"CustCoverAcc\":2750.25}");
    }
}
