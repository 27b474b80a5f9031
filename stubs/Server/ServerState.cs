// Stand-in for the pawnshop's backend (its state and the login endpoints' rules): a small in-memory replacement, not the real server.
using Drarotor.Pawn.Common;
using System.Security.Cryptography;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.Partner;
using drarotor.pawn.Dto.Sap;

namespace Drarotor.Server;

/// <summary>
/// Everything the server knows, in memory, seeded at start. One per server (a DI singleton:
/// app.Services.GetRequiredService&lt;ServerState&gt;()). All methods are thread-safe.
/// </summary>
public sealed partial class ServerState
{
    /// <summary>Wrong tries after which a login code is void.</summary>
    public const int MaxWrongCodeAttempts = 5;

    private readonly object _lock = new();
    private readonly SeedData _seed;
    private readonly Dictionary<string, SmsCode> _codes = new();        // phone10 -> the code sent to it
    private readonly Dictionary<string, string> _lastSms = new();         // phone10 -> the last code sent
    private readonly Dictionary<string, int> _smsCount = new();           // phone10 -> codes sent
    private readonly Dictionary<Guid, Session> _sessions = new();         // token -> partner + device
    private readonly Dictionary<string, DeviceKeys> _devices = new();     // DeviceId -> push keys

    public ServerState(SeedData seed)
    {
        _seed = seed;
    }

    /// <summary>The settings; change them with <see cref="ChangeSettings"/> (or POST /admin/settings).</summary>
    public ServerSettings Settings => _seed.Settings;

    public Company Company => _seed.Company;

    public IReadOnlyList<PartnerRecord> Partners => _seed.Partners;

    /// <summary>The clock (UTC); tests may replace it to age codes.</summary>
    public Func<DateTime> Now { get; set; } = () => DateTime.UtcNow;

    /// <summary>The last code sent by SMS to that phone (any format), or null.</summary>
    public string LastSms(string phone10)
    {
        var phone = PhoneUtils.ToNormalizedPhone(phone10);
        lock (_lock)
            return phone != null && _lastSms.TryGetValue(phone, out var code) ? code : null;
    }

    /// <summary>The partner code a token belongs to, or null.</summary>
    public string PartnerOfToken(Guid token)
    {
        lock (_lock)
            return _sessions.TryGetValue(token, out var s) ? s.Partner : null;
    }

    /// <summary>The push keys last sent from a device, or null.</summary>
    public DeviceKeys Device(string deviceId)
    {
        lock (_lock)
            return deviceId != null && _devices.TryGetValue(deviceId, out var d) ? d : null;
    }

    /// <summary>A copy of the settings, taken under the lock (GET /admin/settings).</summary>
    public ServerSettings SettingsSnapshot()
    {
        lock (_lock)
        {
            var s = Settings;
            return new ServerSettings
            {
                CanWork = s.CanWork,
                Message = s.Message,
                MinVersion = s.MinVersion,
                MinVersionByPlatform = new Dictionary<string, string>(s.MinVersionByPlatform, StringComparer.OrdinalIgnoreCase),
                CodeLifetimeSeconds = s.CodeLifetimeSeconds,
                ResendIntervalSeconds = s.ResendIntervalSeconds,
                LoanProcessingSeconds = s.LoanProcessingSeconds,
                LoanDeliverySeconds = s.LoanDeliverySeconds,
                LoanLifetimeSeconds = s.LoanLifetimeSeconds,
                LoanPushWaitSeconds = s.LoanPushWaitSeconds,
                LoanPushConfirmed = s.LoanPushConfirmed,
            };
        }
    }

    /// <summary>Applies the fields given (POST /admin/settings); ArgumentException for a bad value.</summary>
    public ServerSettings ChangeSettings(SettingsChange change)
    {
        lock (_lock)
        {
            var s = Settings;
            if (change.MinVersion != null && change.MinVersion != "" && Ids.ParseVersion(change.MinVersion) == null)
                throw new ArgumentException($"not a version: {change.MinVersion}");
            foreach (var v in change.MinVersionByPlatform?.Values ?? Enumerable.Empty<string>())
                if (!string.IsNullOrEmpty(v) && Ids.ParseVersion(v) == null)
                    throw new ArgumentException($"not a version: {v}");
            if (change.CodeLifetimeSeconds <= 0 || change.ResendIntervalSeconds < 0)
                throw new ArgumentException("CodeLifetimeSeconds must be > 0, ResendIntervalSeconds >= 0");
            if (new[] { change.LoanProcessingSeconds, change.LoanDeliverySeconds, change.LoanLifetimeSeconds, change.LoanPushWaitSeconds }.Any(v => v < 0))
                throw new ArgumentException("the loan's seconds must be >= 0");

            if (change.CanWork.HasValue)
                s.CanWork = change.CanWork.Value;
            if (change.Message != null)
                s.Message = change.Message;
            if (change.MinVersion != null)
            {
                s.MinVersion = change.MinVersion == "" ? null : change.MinVersion;
                s.MinVersionByPlatform.Clear();
            }
            foreach (var (platform, v) in change.MinVersionByPlatform ?? new Dictionary<string, string>())
            {
                if (string.IsNullOrEmpty(v))
                    s.MinVersionByPlatform.Remove(platform);
                else
                    s.MinVersionByPlatform[platform] = v;
            }
            if (change.CodeLifetimeSeconds.HasValue)
                s.CodeLifetimeSeconds = change.CodeLifetimeSeconds.Value;
            if (change.ResendIntervalSeconds.HasValue)
                s.ResendIntervalSeconds = change.ResendIntervalSeconds.Value;
            s.LoanProcessingSeconds = change.LoanProcessingSeconds ?? s.LoanProcessingSeconds;
            s.LoanDeliverySeconds = change.LoanDeliverySeconds ?? s.LoanDeliverySeconds;
            s.LoanLifetimeSeconds = change.LoanLifetimeSeconds ?? s.LoanLifetimeSeconds;
            s.LoanPushWaitSeconds = change.LoanPushWaitSeconds ?? s.LoanPushWaitSeconds;
            s.LoanPushConfirmed = change.LoanPushConfirmed ?? s.LoanPushConfirmed;
            return SettingsSnapshot();
        }
    }

    // ---- login --------------------------------------------------------------------------------

    /// <summary>user/SendCodeByPhone: null = no such phone; NeedFillPartnerCode = several partners share it.</summary>
    public ClientAuthorizationCodeInfo SendCodeByPhone(SendCodeRequest r)
    {
        var phone = PhoneUtils.ToNormalizedPhone(r?.Phone);
        if (phone == null)
            return null;
        lock (_lock)
        {
            var owners = _seed.Partners.Where(p => p.Phone == phone && !p.Deleted).ToList();
            if (owners.Count == 0)
                return null;
            if (owners.Count > 1)
                return new ClientAuthorizationCodeInfo { NeedFillPartnerCode = true };
            return SendLoginCode(owners[0], phone, r.IsRelease);
        }
    }

    /// <summary>user/SendCode: the same for a given partner, who must have that phone.</summary>
    public ClientAuthorizationCodeInfo SendCode(SendCodeRequest r)
    {
        var phone = PhoneUtils.ToNormalizedPhone(r?.Phone);
        var code = Ids.NormalizePartner(r?.Partner);
        if (phone == null || code == null)
            return null;
        lock (_lock)
        {
            var partner = _seed.Partners.FirstOrDefault(p => p.Partner == code && p.Phone == phone && !p.Deleted);
            return partner == null ? null : SendLoginCode(partner, phone, r.IsRelease);
        }
    }

    // Within the resend interval the code in force is kept (no SMS, NeedSendMessage); else a new one
    // is sent. SecondsFromCodeSent is the age of the code in force: the app's timer counts the code's
    // lifetime down from it (LoginPage._codeTimeSendRefreshTimer).
    private ClientAuthorizationCodeInfo SendLoginCode(PartnerRecord partner, string phone, bool isRelease)
    {
        var now = Now();
        if (_codes.TryGetValue(phone, out var code) && (Expired(code, now) || code.Partner != partner.Partner))
            code = null;

        var kept = code != null && InResendInterval(code, now);
        if (!kept)
        {
            code = new SmsCode
            {
                Value = SendSms(phone, 4),
                SentAt = now,
                Partner = partner.Partner,
            };
            _codes[phone] = code;
        }

        return new ClientAuthorizationCodeInfo
        {
            SecondsFromCodeSent = (int)(now - code.SentAt).TotalSeconds,
            NeedSendMessage = kept,
            AuthorizationAttemptCount = _smsCount.GetValueOrDefault(phone),
            TempCode = isRelease ? null : code.Value,
        };
    }

    // A new code of that many digits "sent" by SMS: written to the console and kept as the phone's last SMS.
    private string SendSms(string phone, int digits, string purpose = null)
    {
        var code = RandomNumberGenerator.GetInt32(0, (int)Math.Pow(10, digits)).ToString("D" + digits);
        _lastSms[phone] = code;
        _smsCount[phone] = _smsCount.GetValueOrDefault(phone) + 1;
        Console.WriteLine($"SMS to +7{phone}: код {code}" + (purpose == null ? "" : $" ({purpose})"));
        return code;
    }

    /// <summary>user/AuthByPhone: a valid code → a new token; a wrong one counts (5 and the code is void).</summary>
    public Guid? AuthByPhone(AuthRequest r)
    {
        var phone = PhoneUtils.ToNormalizedPhone(r?.Phone);
        if (phone == null)
            return null;
        lock (_lock)
        {
            if (!_codes.TryGetValue(phone, out var code))
                return null;
            if (Expired(code, Now()))
            {
                _codes.Remove(phone);
                return null;
            }
            if (code.Value != r.Code?.Trim())
            {
                if (++code.WrongAttempts >= MaxWrongCodeAttempts)
                    _codes.Remove(phone);
                return null;
            }
            _codes.Remove(phone);
            var partner = _seed.Partners.FirstOrDefault(p => p.Partner == code.Partner && p.Phone == phone);
            return partner == null ? null : NewSession(partner, r.DeviceId);
        }
    }

    /// <summary>user/AuthByPassport: partner code + passport (+ phone unless NotVerifyPhone) → a new token.</summary>
    public Guid? AuthByPassport(AuthRequest r)
    {
        var code = Ids.NormalizePartner(r?.Partner);
        if (code == null)
            return null;
        lock (_lock)
        {
            var partner = _seed.Partners.FirstOrDefault(p => p.Partner == code && !p.Deleted);
            if (partner == null || !Ids.SamePassport(partner.Passport, r.Passport))
                return null;
            if (!r.NotVerifyPhone && (partner.Phone == null || partner.Phone != PhoneUtils.ToNormalizedPhone(r.Phone)))
                return null;
            return NewSession(partner, r.DeviceId);
        }
    }

    private bool Expired(SmsCode code, DateTime now) =>
        (now - code.SentAt).TotalSeconds >= Settings.CodeLifetimeSeconds;

    // Asked again within this time, the code in force is kept and no new SMS is sent.
    private bool InResendInterval(SmsCode code, DateTime now) =>
        (now - code.SentAt).TotalSeconds < Settings.ResendIntervalSeconds;

    // One session per device: a new login on a device ends its old one.
    private Guid NewSession(PartnerRecord partner, string deviceId)
    {
        deviceId ??= "";
        foreach (var old in _sessions.Where(s => s.Value.DeviceId == deviceId).Select(s => s.Key).ToList())
            _sessions.Remove(old);
        var token = Guid.NewGuid();
        _sessions[token] = new Session { Partner = partner.Partner, DeviceId = deviceId };
        return token;
    }

    /// <summary>The partner of a request's token, if the token is known and was issued to that DeviceId; saves the push keys.</summary>
    private PartnerRecord Authorize(BaseDataRequest r, string partnerField = null)
    {
        if (r == null)
            return null;
        var deviceId = r.DeviceId ?? "";
        if (r.DeviceId != null && (r.AndroidKey != null || r.AppleKey != null))
        {
            var keys = _devices.TryGetValue(r.DeviceId, out var d) ? d : _devices[r.DeviceId] = new DeviceKeys();
            keys.AndroidKey = r.AndroidKey ?? keys.AndroidKey;
            keys.AppleKey = r.AppleKey ?? keys.AppleKey;
        }
        if (!_sessions.TryGetValue(r.Token, out var s) || s.DeviceId != deviceId)
            return null;
        if (!string.IsNullOrEmpty(partnerField) && partnerField != s.Partner)
            return null;
        return _seed.Partners.FirstOrDefault(p => p.Partner == s.Partner);
    }

    // ---- session, settings --------------------------------------------------------------------

    /// <summary>user/GetInitializeData: the client (IsOk false for an unknown token) and the company.</summary>
    public PawnInitializeData GetInitializeData(DataRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            if (p == null)
                return new PawnInitializeData { Client = new ClientSapDto { IsOk = false } };
            return new PawnInitializeData
            {
                Client = new ClientSapDto
                {
                    IsOk = true,
                    Partner = p.Partner,
                    Surname = p.Surname,
                    Name = p.Name,
                    MiddleName = p.MiddleName,
                    BirthDate = p.BirthDate,
                    CreateDate = p.CreateDate,
                    IdNumber = p.Passport,
                    CustCoverAcc = p.CustCoverAcc,
                    Phone = p.Phone,
                    Email = p.Email,
                    IsPens = p.IsPens,
                    IsDocError = p.IsDocError,
                },
                Company = _seed.Company,
            };
        }
    }

    /// <summary>user/CheckAllowedWork.</summary>
    public AppCheckAllowedWork CheckAllowedWork()
    {
        lock (_lock)
            return new AppCheckAllowedWork { CanWork = Settings.CanWork, Message = Settings.Message };
    }

    /// <summary>user/IsUpdateRequired: the app's version is below the minimum for its platform.</summary>
    public bool IsUpdateRequired(VersionRequest r)
    {
        if (r == null)
            return false;
        string min;
        lock (_lock)
            min = Settings.MinVersionByPlatform.TryGetValue(r.PlatformType.ToString(), out var m) ? m : Settings.MinVersion;
        var minVersion = Ids.ParseVersion(min);
        var version = Ids.ParseVersion(r.Version);
        return minVersion != null && version != null && version < minVersion;
    }

    // ---- the home screen (ClientService.GetAllData) -------------------------------------------

    /// <summary>user/GetActions: offers for everybody and the partner's own, newest first; the partner's pushes.</summary>
    public PartnerAction GetActions(DataRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            if (p == null)
                return null;
            return new PartnerAction
            {
                Actions = _seed.Actions.Concat(p.Actions).OrderByDescending(a => a.Date).ToList(),
                Notifications = p.Notifications.OrderByDescending(n => n.SendDate).ToList(),
            };
        }
    }

    /// <summary>user/GetPawns: the shops; a review page the seed names by its path here (rate/CODE) is answered as an address on this server.</summary>
    public List<drarotor.pawn.Dto.Pawn> GetPawns(DataRequest r, string baseUrl)
    {
        lock (_lock)
            return Authorize(r) == null ? null : _seed.Pawns.Select(p =>
            {
                var pawn = Copy(p);
                pawn.RateUrl = OnServer(pawn.RateUrl, baseUrl);
                return pawn;
            }).ToList();
    }

    // A review page the seed names by its path here (rate/CODE), as an address on this server; an absolute one as it is.
    private static string OnServer(string url, string baseUrl) =>
        string.IsNullOrEmpty(url) || Uri.IsWellFormedUriString(url, UriKind.Absolute) ? url : baseUrl + url;

    /// <summary>user/GetClientCover.</summary>
    public ClientCover GetClientCover(DataRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            if (p == null)
                return null;
            return new ClientCover
            {
                Cover = p.CustCoverAcc,
                CreditRaiting = p.CreditRaiting,
                CoverAll = p.CoverAll,
                CoverExtra = p.CoverExtra,
                BonusInfos = p.BonusInfos.ToList(),
            };
        }
    }

    /// <summary>user/ClientCover (read by HttpClient with camelCase names; never null for a valid token).</summary>
    public ClientCoverDto ClientCover(MobileCoverRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            if (p == null)
                return null;
            return new ClientCoverDto
            {
                Cover = p.CustCoverAcc,
                CreditRaiting = p.CreditRaiting,
                CoverAll = p.CoverAll,
                CoverExtra = p.CoverExtra,
                BonusInfos = p.BonusInfos.Select(b => new BonusInfoDto
                {
                    DateBegin = b.DateBegin,
                    DateEnd = b.DateEnd,
                    Amount = b.Amount,
                    AmountSpend = b.AmountSpend,
                    AmountBalance = b.AmountBalance,
                    BonusId = b.BonusId,
                    BonusName = b.BonusName,
                }).ToList(),
                MinBonusAmountCanBeGiven = _seed.MinBonusAmountCanBeGiven,
            };
        }
    }

    // A code sent by SMS: to log in (the partner it logs in), to pay part of a ticket (verified for one payment), to sign a loan.
    private sealed class SmsCode
    {
        public string Value;
        public DateTime SentAt;
        public int WrongAttempts;
        public string Partner;
        public bool Verified;
    }

    private sealed class Session
    {
        public string Partner;
        public string DeviceId;
    }
}

/// <summary>The push keys a device sent last.</summary>
public sealed class DeviceKeys
{
    public string AndroidKey { get; set; }
    public string AppleKey { get; set; }
}
