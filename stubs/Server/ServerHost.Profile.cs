// Stand-in for the pawnshop's backend (the profile's routes): a small in-memory replacement, not the real server.
using drarotor.pawn.Dto;

namespace Drarotor.Server;

public static partial class ServerHost
{
    private static void MapProfileRoutes(WebApplication app, ServerState s)
    {
        Post<DataRequestMessage>(app, "user/PostMessage", r => s.PostMessage(r));
    }
}
