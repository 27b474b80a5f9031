// Stand-in for the pawnshop's backend (the profile's endpoints: messages to support): a small in-memory replacement, not the real server.
using drarotor.pawn.Dto;

namespace Drarotor.Server;

public sealed partial class ServerState
{
    private readonly List<SupportMessage> _messages = new();

    /// <summary>The messages sent to support so far, oldest first.</summary>
    public IReadOnlyList<SupportMessage> Messages
    {
        get
        {
            lock (_lock)
                return _messages.ToList();
        }
    }

    /// <summary>user/PostMessage: kept and written to the console; false for an unknown token.</summary>
    public bool PostMessage(DataRequestMessage r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            if (p == null)
                return false;
            var message = new SupportMessage(p.Partner, r.Caption, r.Name, r.Phone, r.Email, r.Text, Now());
            _messages.Add(message);
            Console.WriteLine($"Message from {p.Partner} «{r.Caption}»: {r.Name}, {r.Phone}, {r.Email}: {r.Text}");
            return true;
        }
    }
}

/// <summary>A message to support (user/PostMessage), as the partner sent it.</summary>
public sealed record SupportMessage(string Partner, string Caption, string Name, string Phone, string Email, string Text, DateTime Sent);
