// Stand-in for the pawnshop's backend (its data: the seed file and the settings): a small in-memory replacement, not the real server.
using Drarotor.Pawn.Common;
using System.Text.Json;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.ApiModels.Promos;

namespace Drarotor.Server;

/// <summary>What seed.json holds; loaded once at start.</summary>
public sealed class SeedData
{
    public Company Company { get; set; }

    public ServerSettings Settings { get; set; }

    /// <summary>Sent as minBonusAmountCanBeGiven by user/ClientCover.</summary>
    public decimal? MinBonusAmountCanBeGiven { get; set; }

    /// <summary>Offers shown to everybody (IsPersonal false).</summary>
    public List<NotificationModel> Actions { get; set; }

    /// <summary>The shops (user/GetPawns).</summary>
    public List<drarotor.pawn.Dto.Pawn> Pawns { get; set; }

    public List<PartnerRecord> Partners { get; set; }

    /// <summary>The partners' pawn tickets with their agreements and pawned items.</summary>
    public List<TicketRecord> Tickets { get; set; }

    /// <summary>The bank's terms shown on the pay sheet (payment/GetBankConditions; Url is the server's own page).</summary>
    public drarotor.pawn.Dto.PartnerPay.BankConditions BankConditions { get; set; }

    /// <summary>The payee's requisites put in a transfer QR code (GOST R 56042 fields, "Name=...|PersonalAcc=...|...").</summary>
    public string QrPayee { get; set; }

    /// <summary>The tickets whose items an online loan can be had against, with each item's loan limit.</summary>
    public List<LoanTicketRecord> LoanTickets { get; set; }

    /// <summary>The partners' cards a loan can be paid out to (user/GetPartnerCards).</summary>
    public List<drarotor.pawn.Dto.PartnerCardDto> Cards { get; set; }

    /// <summary>The terms of an online loan (user/GetLoanConditions).</summary>
    public LoanTerms LoanConditions { get; set; }

    /// <summary>The promocodes user/ApplyPromocode takes.</summary>
    public List<LoanPromocode> Promocodes { get; set; }

    /// <summary>The reasons to delete a request, by LoanCancelReasonType (user/GetCancelReasons).</summary>
    public Dictionary<int, string> CancelReasons { get; set; }

    public static SeedData Load(string path)
    {
        if (!File.Exists(path))
            throw new FileNotFoundException($"Seed file not found: {path}", path);

        var options = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
        };
        var seed = JsonSerializer.Deserialize<SeedData>(File.ReadAllText(path), options)
                   ?? throw new InvalidDataException($"Seed file is empty: {path}");
        seed.Check(path);
        return seed;
    }

    private void Check(string path)
    {
        Company ??= new Company();
        Settings ??= new ServerSettings();
        Settings.MinVersionByPlatform = new Dictionary<string, string>(
            Settings.MinVersionByPlatform ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        Actions ??= new List<NotificationModel>();
        Pawns ??= new List<drarotor.pawn.Dto.Pawn>();
        Partners ??= new List<PartnerRecord>();
        Tickets ??= new List<TicketRecord>();
        BankConditions ??= new drarotor.pawn.Dto.PartnerPay.BankConditions();
        LoanTickets ??= new List<LoanTicketRecord>();
        Cards ??= new List<drarotor.pawn.Dto.PartnerCardDto>();
        LoanConditions ??= new LoanTerms();
        Promocodes ??= new List<LoanPromocode>();
        CancelReasons ??= new Dictionary<int, string>();

        foreach (var p in Partners)
        {
            void Fail(string what) => throw new InvalidDataException($"{path}: partner {p.Partner}: {what}");

            if (Ids.NormalizePartner(p.Partner) != p.Partner)
                Fail("the partner code must be 10 digits");
            if (p.Phone != null)
            {
                p.Phone = PhoneUtils.ToNormalizedPhone(p.Phone);
                if (p.Phone == null)
                    Fail("the phone must be 10 digits (or null)");
            }
            if (p.Passport == null || p.Passport.Length < 5 || p.Passport.Length > 10)
                Fail("the passport (IdNumber) must be 5-10 characters");
            if (Partners.Count(o => o.Partner == p.Partner) > 1)
                Fail("the partner code is used twice");
            p.BonusInfos ??= new List<BonusInfo>();
            p.Actions ??= new List<NotificationModel>();
            p.Notifications ??= new List<PushNotification>();
            p.PersonalPromos ??= new List<PersonalPromoDtoItem>();
        }

        foreach (var t in Tickets)
        {
            if (Partners.All(p => p.Partner != t.Partner) || string.IsNullOrEmpty(t.Ticket?.SecNumb))
                throw new InvalidDataException($"{path}: a ticket needs a known partner and a secNumb");
            t.Agreements ??= new List<TicketAgreement>();
            t.Items ??= new List<drarotor.pawn.Dto.Tickets.ZbPhotoAndInfoItem>();
            t.Agreements.ForEach(a => a.SecNum = t.Ticket.SecNumb);
            t.Items.ForEach(i => i.Secnumb = t.Ticket.SecNumb);
        }

        foreach (var l in LoanTickets)
        {
            var items = Tickets.FirstOrDefault(t => t.Ticket.SecNumb == l.Ticket)?.Items;
            if (items == null || (l.Limits ??= new Dictionary<string, decimal>()).Keys.Any(r => items.All(i => i.Ranl != r)))
                throw new InvalidDataException($"{path}: loanTickets: {l.Ticket} must be a ticket above, its limits keyed by its items' ranl");
        }

        foreach (var v in new[] { Settings.MinVersion }.Concat(Settings.MinVersionByPlatform.Values))
            if (!string.IsNullOrEmpty(v) && Ids.ParseVersion(v) == null)
                throw new InvalidDataException($"{path}: not a version: {v}");
    }
}

/// <summary>One client of the pawnshop, as the seed gives it.</summary>
public sealed class PartnerRecord
{
    /// <summary>The partner code: 10 digits.</summary>
    public string Partner { get; set; }

    /// <summary>10 digits without the country code, or null.</summary>
    public string Phone { get; set; }

    /// <summary>Passport number (IdNumber): 5-10 characters.</summary>
    public string Passport { get; set; }

    public string Surname { get; set; }
    public string Name { get; set; }
    public string MiddleName { get; set; }
    public string BirthDate { get; set; }
    public string CreateDate { get; set; }
    public string Email { get; set; }
    public bool IsPens { get; set; }
    public bool IsDocError { get; set; }

    /// <summary>The bonus account (also the Cover of user/GetClientCover).</summary>
    public decimal CustCoverAcc { get; set; }

    public string CreditRaiting { get; set; }
    public decimal CoverAll { get; set; }
    public decimal CoverExtra { get; set; }
    public List<BonusInfo> BonusInfos { get; set; }

    /// <summary>Personal offers (IsPersonal true).</summary>
    public List<NotificationModel> Actions { get; set; }

    /// <summary>The partner's push history.</summary>
    public List<PushNotification> Notifications { get; set; }

    /// <summary>Personal promos (user/GetPersonalPromos).</summary>
    public List<PersonalPromoDtoItem> PersonalPromos { get; set; }

    /// <summary>Set by user/DeleteUser: the partner can no longer log in.</summary>
    public bool Deleted { get; set; }

    public string DeleteReason { get; set; }
}

/// <summary>Settings that can change while the server runs (POST /admin/settings).</summary>
public sealed class ServerSettings
{
    public bool CanWork { get; set; } = true;

    /// <summary>Shown by the app when CanWork is false.</summary>
    public string Message { get; set; }

    /// <summary>Minimum app version for every platform not named in MinVersionByPlatform; null = none.</summary>
    public string MinVersion { get; set; }

    /// <summary>Minimum app version by PlatformType name ("Android", ...).</summary>
    public Dictionary<string, string> MinVersionByPlatform { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>How long a login code lives (the app counts 5 minutes: CommonConfig.PartnerAuthorizationCodeLifeTime).</summary>
    public int CodeLifetimeSeconds { get; set; } = 300;

    /// <summary>Asked again within this time, the same code is kept and no SMS is sent.</summary>
    public int ResendIntervalSeconds { get; set; } = 60;

    /// <summary>A loan request is Created for this long, then Processing.</summary>
    public int LoanProcessingSeconds { get; set; } = 5;

    /// <summary>A loan request is approved (Delivery) this long after it was made.</summary>
    public int LoanDeliverySeconds { get; set; } = 15;

    /// <summary>A loan request not signed this long after it was made is closed.</summary>
    public int LoanLifetimeSeconds { get; set; } = 86400;

    /// <summary>How long user/SignLoanNotification waits for the partner to confirm the push in the app (the app's own wait is 30 s).</summary>
    public int LoanPushWaitSeconds { get; set; } = 25;

    /// <summary>Whether the partner confirms that push (the push service is outside: off, the app then asks for the SMS code).</summary>
    public bool LoanPushConfirmed { get; set; }
}

/// <summary>The body of POST /admin/settings: only the fields given are changed.</summary>
public sealed class SettingsChange
{
    public bool? CanWork { get; set; }
    public string Message { get; set; }

    /// <summary>Sets the minimum for every platform (drops the per-platform ones).</summary>
    public string MinVersion { get; set; }

    /// <summary>Sets the minimum of the platforms named; an empty value removes one.</summary>
    public Dictionary<string, string> MinVersionByPlatform { get; set; }

    public int? CodeLifetimeSeconds { get; set; }
    public int? ResendIntervalSeconds { get; set; }
    public int? LoanProcessingSeconds { get; set; }
    public int? LoanDeliverySeconds { get; set; }
    public int? LoanLifetimeSeconds { get; set; }
    public int? LoanPushWaitSeconds { get; set; }
    public bool? LoanPushConfirmed { get; set; }
}

/// <summary>Normalising phones, partner codes, passports and versions.</summary>
public static class Ids
{
    /// <summary>10 digits, spaces, '-' and '+' dropped (as the app's GetNormalizePartner); else null.</summary>
    public static string NormalizePartner(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;
        var code = value.Trim().Replace(" ", "").Replace("-", "").Replace("+", "");
        return code.Length == 10 && code.All(char.IsAsciiDigit) ? code : null;
    }

    public static bool SamePassport(string a, string b) =>
        a != null && b != null
        && string.Equals(a.Replace(" ", "").Trim(), b.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>Missing parts count as 0 ("9" = "9.0" = "9.0.0.0"); null when it is no version.</summary>
    public static Version ParseVersion(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;
        value = value.Trim();
        if (!value.Contains('.'))
            value += ".0";
        return Version.TryParse(value, out var v)
            ? new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0))
            : null;
    }
}
