// Stand-in for the pawnshop's backend (offers, the partners' push history, the shops' review pages): a small in-memory replacement, not the real server.
using drarotor.pawn.Dto;

namespace Drarotor.Server;

public sealed partial class ServerState
{
    /// <summary>Adds an offer (POST /admin/actions): for everybody, or a partner's personal one. A missing Id or Date is given.</summary>
    public NotificationModel AddAction(NotificationModel action, string partner = null)
    {
        if (string.IsNullOrWhiteSpace(action?.Name))
            throw new ArgumentException("an offer needs a Name");
        lock (_lock)
        {
            var owner = partner == null ? null : FindPartner(partner);
            action.IsPersonal = owner != null;
            if (action.Id == 0)
                action.Id = _seed.Actions.Concat(_seed.Partners.SelectMany(p => p.Actions)).Select(a => a.Id).DefaultIfEmpty().Max() + 1;
            if (action.Date == default)
                action.Date = Now();
            (owner?.Actions ?? _seed.Actions).Add(action);
            return action;
        }
    }

    /// <summary>Adds a push to a partner's history (POST /admin/notifications), as the push service would. A missing Id or SendDate is given.</summary>
    public PushNotification AddNotification(string partner, PushNotification notification)
    {
        if (string.IsNullOrWhiteSpace(notification?.Caption))
            throw new ArgumentException("a notification needs a Caption");
        lock (_lock)
        {
            var owner = FindPartner(partner);
            if (notification.Id == 0)
                notification.Id = _seed.Partners.SelectMany(p => p.Notifications).Select(n => n.Id).DefaultIfEmpty().Max() + 1;
            if (notification.SendDate == default)
                notification.SendDate = Now();
            owner.Notifications.Add(notification);
            return notification;
        }
    }

    /// <summary>The shop with that code, or null.</summary>
    public drarotor.pawn.Dto.Pawn FindPawn(string code)
    {
        lock (_lock)
            return _seed.Pawns.FirstOrDefault(p => p.Code == code);
    }

    private PartnerRecord FindPartner(string partner) =>
        _seed.Partners.FirstOrDefault(p => p.Partner == Ids.NormalizePartner(partner))
        ?? throw new ArgumentException($"no partner {partner}");
}

/// <summary>The body of POST /admin/actions: an offer, and the partner it is personal to (none: for everybody).</summary>
public sealed class NewAction : NotificationModel
{
    public string Partner { get; set; }
}

/// <summary>The body of POST /admin/notifications: a push and the partner it was sent to.</summary>
public sealed class NewNotification : PushNotification
{
    public string Partner { get; set; }
}
