// Stand-in for the pawnshop's backend (the profile's endpoints: support messages, personal promos, deleting the account): a small in-memory replacement, not the real server.
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.ApiModels.Promos;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.Sap;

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

    /// <summary>user/GetPersonalPromos (read by HttpClient with camelCase names): the partner's promos; null for an unknown token.</summary>
    public PersonalPromoDto GetPersonalPromos(MobilePersonalPromoRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Data?.PartnerCode);
            if (p == null)
                return null;
            return new PersonalPromoDto { Count = p.PersonalPromos.Count, PersonalPromoItems = p.PersonalPromos.ToList() };
        }
    }

    /// <summary>The loyalty programme's document (the address Client/GetRaitingInfoUrl answers).</summary>
    public static byte[] LoyaltyProgramme() => Pdf("Программа лояльности", new[]
    {
        "Drarotor pawnshop: loyalty programme",
        "Credit rating A: rate -0.05% a day, bonuses x2",
        "Credit rating B: rate -0.02% a day",
        "Credit rating C: the base rate",
        "The rating is set from your payments on time.",
    });

    /// <summary>user/DeleteUser: a reason is required; the partner is marked deleted and every token of it is revoked.</summary>
    public BaseResult DeleteUser(DeleteUserRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            if (p == null)
                return new BaseResult { Messages = { "Сессия недействительна, войдите снова" } };
            if (string.IsNullOrWhiteSpace(r.Reason))
                return new BaseResult { Messages = { "Укажите причину удаления аккаунта" } };
            p.Deleted = true;
            p.DeleteReason = r.Reason.Trim();
            foreach (var token in _sessions.Where(s => s.Value.Partner == p.Partner).Select(s => s.Key).ToList())
                _sessions.Remove(token);
            Console.WriteLine($"Partner {p.Partner} deleted the account: {p.DeleteReason}");
            return new BaseResult { IsSuccess = true };
        }
    }

    /// <summary>Changes the partner's data that the profile shows (POST /admin/partner); ArgumentException for an unknown partner.</summary>
    public PartnerRecord ChangePartner(PartnerChange change)
    {
        lock (_lock)
        {
            var p = FindPartner(change.Partner);
            p.Surname = change.Surname ?? p.Surname;
            p.Name = change.Name ?? p.Name;
            p.MiddleName = change.MiddleName ?? p.MiddleName;
            p.Email = change.Email ?? p.Email;
            p.CustCoverAcc = change.CustCoverAcc ?? p.CustCoverAcc;
            p.CoverAll = change.CoverAll ?? p.CoverAll;
            p.CoverExtra = change.CoverExtra ?? p.CoverExtra;
            return p;
        }
    }
}

/// <summary>A message to support (user/PostMessage), as the partner sent it.</summary>
public sealed record SupportMessage(string Partner, string Caption, string Name, string Phone, string Email, string Text, DateTime Sent);

/// <summary>The body of POST /admin/partner: the partner code and only the fields to change.</summary>
public sealed class PartnerChange
{
    public string Partner { get; set; }
    public string Surname { get; set; }
    public string Name { get; set; }
    public string MiddleName { get; set; }
    public string Email { get; set; }
    public decimal? CustCoverAcc { get; set; }
    public decimal? CoverAll { get; set; }
    public decimal? CoverExtra { get; set; }
}
