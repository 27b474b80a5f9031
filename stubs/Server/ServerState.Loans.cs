// Stand-in for the pawnshop's backend (online loans against pledged items: requests, their states, signing): a small in-memory replacement, not the real server.
using System.Globalization;
using Drarotor.Pawn.Common;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.Loans;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.MobileId;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Dto.Tickets;

namespace Drarotor.Server;

public sealed partial class ServerState
{
    private readonly List<LoanRequest> _loans = new();
    private readonly Dictionary<int, SmsCode> _signCodes = new();     // request number -> the sign code sent by SMS

    /// <summary>The loan requests made so far, oldest first, their states as of now.</summary>
    public IReadOnlyList<LoanRequest> Loans
    {
        get
        {
            lock (_lock)
                return _loans.Select(l => { Move(l); return l.Copy(); }).ToList();
        }
    }

    // ---- a new request --------------------------------------------------------------------------

    /// <summary>User/CheckCanUseLoans: refused (as ConstantsDto words it) without a phone, with an outdated passport, without pledged items.</summary>
    public OperationResult CheckCanUseLoans(MobileCanUseLoansRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            if (p == null)
                return new OperationResult { Caption = ConstantsDto.LoanTakeError, Content = "Сессия истекла: войдите снова" };
            var refusal = p.Phone == null ? ConstantsDto.LoanTakeErrorNoPhone
                : p.IsDocError ? ConstantsDto.LoanTakeDocError
                : LoanItemsOf(p.Partner).Any() ? null : ConstantsDto.LoanTakeErrorNoPaidTickets;
            return new OperationResult { IsSuccessful = refusal == null, Caption = refusal == null ? null : ConstantsDto.LoanTakeError, Content = refusal };
        }
    }

    /// <summary>user/CheckPartnerNotSignedLoans: whether the partner has an open request (neither signed, deleted nor expired), and its state.</summary>
    public ChecklLoanExistsResultDto CheckPartnerNotSignedLoans(BaseMobileLoanRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            var open = p == null ? null : OpenLoanOf(p.Partner);
            return p == null ? null : new ChecklLoanExistsResultDto { IsExists = open != null, loanStatus = (LoanStatusEnum?)open?.State };
        }
    }

    /// <summary>user/GetLoanTickets: the partner's active tickets with the items a loan can be had against (CostA = the item's limit),
    /// less the items already pledged for a signed loan.</summary>
    public List<LoanTicketDto> GetLoanTickets(BaseMobileLoanRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            return p == null ? null : LoanItemsOf(p.Partner).GroupBy(i => i.Ticket, i => i.Item).Select(g => new LoanTicketDto
            {
                SecNumb = g.Key.SecNumb,
                ZbXldepo = g.Key.Xldepo,
                Identity = g.Key.Ranl,
                ZbStoredate = g.Key.RepaymDate,
                ZbStEndDate = g.Key.EndRepaymDate,
                Loanreq = g.Key.Loanreq,
                Items = g.ToList(),
            }).ToList();
        }
    }

    /// <summary>user/GetLoanConditions: the rate (technics or jewellery), the minimum sum, the dates and days of the terms, and the
    /// address of their PDF on this server.</summary>
    public LoanConditionsDto GetLoanConditions(MobileLoanConditionsRequestDto r, string baseUrl)
    {
        lock (_lock)
        {
            if (Authorize(r) == null)
                return new LoanConditionsDto();
            var c = _seed.LoanConditions;
            var today = Now().ToLocalTime().Date;
            return new LoanConditionsDto
            {
                LoanRate = r.IsTech ? c.TechRate : c.Rate,
                PrivLoanRate = r.IsTech ? c.TechRate : c.Rate,
                EMinloan = c.MinLoan,
                Sgsart = r.IsTech ? "LT3" : "LT1",
                IssueDate = today,
                RepaymDate = today.AddDays(c.Longterm),
                EndRepaymDate = today.AddDays(c.Longterm + c.LongtermEnd),
                Longterm = c.Longterm,
                LongtermEnd = c.LongtermEnd,
                ConditionsUrl = baseUrl + "docs/loan-conditions.pdf",
            };
        }
    }

    /// <summary>The PDF of the general terms of a loan (GET docs/loan-conditions.pdf).</summary>
    public byte[] LoanConditionsPdf()
    {
        lock (_lock)
        {
            var c = _seed.LoanConditions;
            return Pdf("Общие условия займа", new[]
            {
                "General terms of an online loan against pledged items",
                $"Rate: {Rate(c.Rate)}% a day for jewellery, {Rate(c.TechRate)}% for technics, {Rate(c.PensionerRate)}% for pensioners",
                $"Minimum loan {Money(c.MinLoan)} RUB; main term {c.Longterm} days, grace period {c.LongtermEnd} days",
            });
        }
    }

    /// <summary>user/ApplyPromo (no token: the partner by PartnerCode): the rate a loan gets without a promocode, a pensioner's when
    /// the partner is one.</summary>
    public ApplyPromoResponseDto ApplyPromo(MobileApplyPromoRequestDto r)
    {
        lock (_lock)
        {
            var p = _seed.Partners.FirstOrDefault(x => x.Partner == Ids.NormalizePartner(r?.PartnerCode));
            if (p == null)
                return null;
            var c = _seed.LoanConditions;
            return p.IsPens ? new ApplyPromoResponseDto { ResultLoan = c.PensionerRate, PromoState = PromoStateEnum.Pensioner, Promo = "Пенсионер" }
                : new ApplyPromoResponseDto { ResultLoan = r.IsTech ? c.TechRate : c.Rate, PromoState = PromoStateEnum.None };
        }
    }

    /// <summary>user/ApplyPromocode (no token: the partner by PartnerCode): a promocode of the seed gives its rate, and the limits of
    /// the partner's items (CostA); another is refused with a message.</summary>
    public ApplyPromocodeResponseDto ApplyPromocode(MobileApplyPromocodeRequestDto r)
    {
        lock (_lock)
        {
            var partner = Ids.NormalizePartner(r?.PartnerCode);
            var promo = PromocodeOf(r?.Promocode);
            if (partner == null || promo == null)
                return new ApplyPromocodeResponseDto { Messages = { $"Промокод «{r?.Promocode?.Trim()}» не найден или больше не действует" } };
            return new ApplyPromocodeResponseDto
            {
                IsSuccess = true,
                ResultLoan = promo.Rate,
                PromoState = PromoStateEnum.Promocode,
                CostA = LoanItemsOf(partner).ToDictionary(i => i.Item.Ranl, i => i.Item.CostA),
            };
        }
    }

    /// <summary>user/CheckTickets: the items are the partner's to pledge and the sum within the minimum and their limits.</summary>
    public CheckPzListResult CheckTickets(MobileCheckPzRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.PartnerCode);
            var result = new CheckPzListResult();
            var refusal = p == null ? "Сессия истекла: войдите снова" : RefusalOf(p.Partner, r.Ranls, r.LoanSum);
            result.IsSuccess = refusal == null;
            if (refusal != null)
                result.Messages.Add(refusal);
            return result;
        }
    }

    /// <summary>user/GetPartnerCards: the partner's cards (seed "cards").</summary>
    public List<PartnerCardDto> GetPartnerCards(BaseMobileLoanRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            return p == null ? null : _seed.Cards.Where(c => c.PartnerCode == p.Partner).ToList();
        }
    }

    /// <summary>user/CreateLoan: refused while the partner has an open request, or when the items or the sum don't pass CheckTickets;
    /// else a new request (Created) at the rate of its promocode, else the partner's, with the number of its future ticket.</summary>
    public BaseResult CreateLoan(MobileCreateLoanRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            var ranls = r?.Items?.Select(i => i.SecurityId).ToList() ?? new List<string>();
            var promo = string.IsNullOrWhiteSpace(r?.Promokod) ? null : PromocodeOf(r.Promokod);
            var refusal = p == null ? "Сессия истекла: войдите снова"
                : OpenLoanOf(p.Partner) is { } open ? $"У вас уже есть заявка на займ № {open.Number}: подпишите или удалите её"
                : promo == null && !string.IsNullOrWhiteSpace(r.Promokod) ? $"Промокод «{r.Promokod.Trim()}» не найден или больше не действует"
                : RefusalOf(p.Partner, ranls, r.NewLoanreq);
            if (refusal != null)
                return new BaseResult { Messages = { refusal } };

            var items = LoanItemsOf(p.Partner).Where(i => ranls.Contains(i.Item.Ranl)).ToList();
            var c = _seed.LoanConditions;
            var loan = new LoanRequest
            {
                Number = _loans.Count + 1,
                Partner = p.Partner,
                Ranls = ranls,
                Sum = r.NewLoanreq,
                Rate = promo?.Rate ?? (p.IsPens ? c.PensionerRate : items.Any(i => i.Item.IsTech) ? c.TechRate : c.Rate),
                Promocode = promo?.Code,
                Ticket = items[0].Ticket.SecNumb,
                Created = Now(),
            };
            loan.NewSecnumb = loan.Ticket[..6] + (9000 + loan.Number).ToString("D4");
            _loans.Add(loan);
            Console.WriteLine($"Loan request {loan.Number}: {Rub(loan.Sum)} ₽ at {Rate(loan.Rate)}% a day for {p.Partner}, items {string.Join(", ", ranls)}: Created");
            return new BaseResult { IsSuccess = true };
        }
    }

    /// <summary>user/GetLoans: the partner's open requests in that state (and number, and made within the dates, when given).</summary>
    public List<LoanDto> GetLoans(MobileGetLoansRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            if (p == null)
                return null;
            var open = _loans.Where(l => l.Partner == p.Partner && Move(l) <= LoanRequestState.Delivery).ToList();
            return open.Where(l => (r.Status == null || (int)l.State == (int)r.Status) && (r.RequestNumber == null || l.Number == r.RequestNumber)
                                   && (r.DateFrom == null || l.Created >= r.DateFrom) && (r.DateTo == null || l.Created <= r.DateTo))
                .Select(l =>
                {
                    var expires = l.Created.AddSeconds(Settings.LoanLifetimeSeconds).ToLocalTime();
                    return new LoanDto
                    {
                        Partner = l.Partner,
                        RequestNumber = l.Number,
                        StatusRequest = (int)l.State,
                        RequestDateCr = l.Created.ToLocalTime(),
                        NewSecnumb = l.NewSecnumb,
                        ExpireDate = expires.Date,
                        ExpireTime = expires.TimeOfDay,
                    };
                }).ToList();
        }
    }

    // ---- signing ----------------------------------------------------------------------------

    /// <summary>User/CheckAuthCodeExists: the unexpired sign code sent by SMS to that phone (for that request, when given), of that
    /// type when given (an SMS code is SendSms) → when it may be sent again; else null.</summary>
    public CheckAuthCodeExistsResponse CheckAuthCodeExists(MobilePartnerAuthCodeRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            var phone = PhoneUtils.ToNormalizedPhone(r?.Phone);
            if (p == null || p.Phone == null || p.Phone != phone || (r.CodeType != null && r.CodeType != CheckAuthorizeType.SendSms))
                return null;
            var now = Now();
            var (number, code) = _signCodes.Where(c => _loans[c.Key - 1].Partner == p.Partner && (r.LoanNum == null || c.Key == r.LoanNum)
                                                        && !Expired(c.Value, now)).LastOrDefault();
            return code == null ? null : new CheckAuthCodeExistsResponse
            {
                ResendCodeAfter = ResendAfter(code, now),
                CodeType = CheckAuthorizeType.SendSms,
                OperationType = PartnerAuthOperationType.Loan,
            };
        }
    }

    /// <summary>user/SignLoanNotification: the push asking the partner to confirm the request in the app goes to the push service (written
    /// to the console); the answer waits until it is confirmed (setting LoanPushConfirmed, then the request is signed) or
    /// LoanPushWaitSeconds pass (SignSuccess false: the app asks for the SMS code). A request no longer open: LoanClose.</summary>
    public async Task<SignLoanResponseDto> SignLoanNotification(MobileSendAuthCodeRequestDto r)
    {
        LoanRequest loan;
        lock (_lock)
        {
            var closed = Closed(r, r?.LoanNum, out loan);
            if (closed != null)
                return closed;
            Console.WriteLine($"Push to +7{_seed.Partners.First(x => x.Partner == loan.Partner).Phone}: подтвердите в приложении заявку на займ № {loan.Number}");
        }
        for (var waited = System.Diagnostics.Stopwatch.StartNew(); ; await Task.Delay(100))
        {
            lock (_lock)
            {
                if (Move(loan) > LoanRequestState.Delivery)
                    return new SignLoanResponseDto { LoanClose = true, Messages = { ClosedMessage(loan) } };
                if (Settings.LoanPushConfirmed)
                {
                    Sign(loan, r.PartnerCard, "push");
                    return new SignLoanResponseDto { IsSuccess = true, SignSuccess = true };
                }
                if (waited.Elapsed.TotalSeconds >= Settings.LoanPushWaitSeconds)
                    return new SignLoanResponseDto { IsSuccess = true };
            }
        }
    }

    /// <summary>user/SendAuthMessageToLoan: a 5-digit code to sign the approved request, by SMS to the partner's phone (kept, without an
    /// SMS, when asked again within the resend interval). A request no longer open: LoanClose.</summary>
    public SendAuthMessageResponse SendAuthMessageToLoan(MobileSendLoanAuthCodeRequestDto r)
    {
        lock (_lock)
        {
            var closed = Closed(r, r?.LoanNum, out var loan);
            if (closed != null)
                return new SendAuthMessageResponse { LoanClose = closed.LoanClose, Messages = closed.Messages };
            var now = Now();
            var phone = _seed.Partners.First(x => x.Partner == loan.Partner).Phone;
            if (phone == null)
                return new SendAuthMessageResponse { IsPhoneNotFound = true, Messages = { ConstantsDto.LoanTakeErrorNoPhone } };
            if (!_signCodes.TryGetValue(loan.Number, out var code) || !InResendInterval(code, now))
            {
                code = _signCodes[loan.Number] = new SmsCode { Value = SendSms(phone, 5, $"подписание заявки на займ № {loan.Number}"), SentAt = now };
            }
            return new SendAuthMessageResponse { IsSuccess = true, ResendCodeAfter = ResendAfter(code, now) };
        }
    }

    /// <summary>user/CheckSignLoanCode: the unexpired code sent for the request signs it (it becomes an active ticket); a wrong one is
    /// refused and counts (5 and the code is void). A request no longer open: LoanClose.</summary>
    public SignLoanResponseDto CheckSignLoanCode(MobileCheckAuthCodeRequestDto r)
    {
        lock (_lock)
        {
            var closed = Closed(r, r?.LoanNum, out var loan);
            if (closed != null)
                return closed;
            if (!_signCodes.TryGetValue(loan.Number, out var code) || Expired(code, Now()))
            {
                _signCodes.Remove(loan.Number);
                return new SignLoanResponseDto { Messages = { "Код больше не действует: запросите новый код" } };
            }
            if (code.Value != r.Code?.Trim())
            {
                if (++code.WrongAttempts >= MaxWrongCodeAttempts)
                    _signCodes.Remove(loan.Number);
                return new SignLoanResponseDto { Messages = { "Неверный код подтверждения" } };
            }
            _signCodes.Remove(loan.Number);
            Sign(loan, r.PartnerCard, "SMS code");
            return new SignLoanResponseDto { IsSuccess = true, SignSuccess = true };
        }
    }

    // ---- deleting -----------------------------------------------------------------------------

    /// <summary>user/GetCancelReasons: the reasons to delete a request, by LoanCancelReasonType.</summary>
    public CancelReasonsDto GetCancelReasons()
    {
        lock (_lock)
            return new CancelReasonsDto { CancelReasons = new Dictionary<int, string>(_seed.CancelReasons) };
    }

    /// <summary>user/DeleteLoan: the open request is deleted, its reason kept ("Другое" needs its text).</summary>
    public SignLoanResponseDto DeleteLoan(MobileDeleteLoanRequestDto r)
    {
        lock (_lock)
        {
            var closed = Closed(r, r?.RequestNumber, out var loan, deleting: true);
            if (closed != null)
                return closed;
            if (r.LoanCancelReason == LoanCancelReasonType.Other && string.IsNullOrWhiteSpace(r.LoanCancelReasonText))
                return new SignLoanResponseDto { Messages = { "Опишите причину удаления заявки" } };
            loan.State = LoanRequestState.Deleted;
            loan.CancelReason = r.LoanCancelReason;
            loan.CancelReasonText = r.LoanCancelReasonText?.Trim();
            _signCodes.Remove(loan.Number);
            Console.WriteLine($"Loan request {loan.Number}: Deleted ({(r.LoanCancelReason == null ? "no reason" : loan.CancelReasonText)})");
            return new SignLoanResponseDto { IsSuccess = true };
        }
    }

    // ---- rules --------------------------------------------------------------------------------

    // The items of the partner's active tickets that have a loan limit and are not pledged for a signed loan.
    private IEnumerable<(Ticket Ticket, LoanTicketItemDto Item)> LoanItemsOf(string partner) =>
        from l in _seed.LoanTickets
        let t = TicketOf(partner, l.Ticket)
        where t != null && t.Ticket.State == TicketStateTypeEnum.ACTIVE
        from i in t.Items
        where l.Limits.ContainsKey(i.Ranl) && !_loans.Any(x => x.State == LoanRequestState.Signed && x.Ranls.Contains(i.Ranl))
        select (t.Ticket, new LoanTicketItemDto
        {
            TicketSecNumb = t.Ticket.SecNumb, Ranl = i.Ranl, FirstRanl = i.Firstranl, Rldepo = t.Ticket.Rldepo, Sgsart = i.Sgsart,
            ProbF = int.TryParse(i.Prob, out var prob) ? prob : null, Mass = i.Mass, MassP = i.MassP, Text = i.Text, TextDetail = i.TextDetail,
            Brend = i.Brend, Imei = i.Imei, IsTech = i.Sgsart == "LT3", CostA = l.Limits[i.Ranl], OnlinePayValid = "1",
        });

    // Why these items and sum can't have a loan, or null: the items must be the partner's to pledge, the sum within the minimum
    // of the terms and the sum of the items' limits.
    private string RefusalOf(string partner, IEnumerable<string> ranls, decimal sum)
    {
        var all = LoanItemsOf(partner).ToDictionary(i => i.Item.Ranl, i => i.Item.CostA);
        var chosen = ranls?.Distinct().ToList() ?? new List<string>();
        if (chosen.Count == 0 || chosen.Any(r => !all.ContainsKey(r)))
            return "Выберите предметы залога из списка";
        var max = chosen.Sum(r => all[r]);
        if (sum < _seed.LoanConditions.MinLoan)
            return $"Сумма займа не может быть меньше {Rub(_seed.LoanConditions.MinLoan)} ₽";
        return sum > max ? $"Сумма займа не может быть больше {Rub(max)} ₽ — оценки выбранных предметов" : null;
    }

    private LoanPromocode PromocodeOf(string code) =>
        _seed.Promocodes.FirstOrDefault(p => string.Equals(p.Code, code?.Trim(), StringComparison.OrdinalIgnoreCase));

    private LoanRequest OpenLoanOf(string partner) => _loans.FirstOrDefault(l => l.Partner == partner && Move(l) <= LoanRequestState.Delivery);

    // The request's state as of now: it moves forward only, by its age (Created → Processing → Delivery → Expired) until signed or deleted.
    private LoanRequestState Move(LoanRequest loan)
    {
        if (loan.State > LoanRequestState.Delivery)
            return loan.State;
        var age = (Now() - loan.Created).TotalSeconds;
        var s = Settings;
        var state = age >= s.LoanLifetimeSeconds ? LoanRequestState.Expired : age >= s.LoanDeliverySeconds ? LoanRequestState.Delivery
            : age >= s.LoanProcessingSeconds ? LoanRequestState.Processing : LoanRequestState.Created;
        if (state > loan.State)
        {
            loan.State = state;
            Console.WriteLine($"Loan request {loan.Number}: {state}");
        }
        return loan.State;
    }

    // The answer for a request that can't be signed (or deleted) (not the partner's, unknown, or no longer open: LoanClose), else null.
    private SignLoanResponseDto Closed(BaseDataRequest r, int? number, out LoanRequest loan, bool deleting = false)
    {
        var p = Authorize(r);
        loan = p == null ? null : _loans.FirstOrDefault(l => l.Number == number && l.Partner == p.Partner);
        if (loan == null)
            return new SignLoanResponseDto { Messages = { "Заявка не найдена" } };
        var state = Move(loan);
        if (state == LoanRequestState.Delivery || (state < LoanRequestState.Delivery && deleting))
            return null;
        return new SignLoanResponseDto { LoanClose = state > LoanRequestState.Delivery, Messages = { ClosedMessage(loan) } };
    }

    private static string ClosedMessage(LoanRequest loan) => loan.State switch
    {
        LoanRequestState.Expired => $"Срок действия заявки № {loan.Number} истёк: оформите новую заявку",
        LoanRequestState.Signed => $"Заявка № {loan.Number} уже подписана",
        LoanRequestState.Deleted => $"Заявка № {loan.Number} удалена",
        _ => $"Заявка № {loan.Number} ещё на рассмотрении",
    };

    // The signed request becomes an active ticket of the partner (its items, its document by user/GetLoanPdf).
    private void Sign(LoanRequest loan, PartnerCardDto card, string how)
    {
        var from = TicketOf(loan.Partner, loan.Ticket).Ticket;
        var c = _seed.LoanConditions;
        var today = Now().ToLocalTime().Date;
        string Date(DateTime d) => d.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture);
        loan.State = LoanRequestState.Signed;
        loan.Card = card?.Account;
        var items = _seed.Tickets.Where(t => t.Partner == loan.Partner).SelectMany(t => t.Items).Where(i => loan.Ranls.Contains(i.Ranl))
            .GroupBy(i => i.Ranl).Select(g => Copy(g.First())).ToList();
        AddTicket(loan.Partner, new Ticket
        {
            Bukrs = from.Bukrs, SecNumb = loan.NewSecnumb, Ranl = loan.NewSecnumb[^4..].PadLeft(10, '0'), Rldepo = from.Rldepo, Xldepo = from.Xldepo,
            Loanreq = loan.Sum, BalanceLoan = loan.Sum, Profit = loan.Rate, IssueDate = Date(today), RepaymDate = Date(today.AddDays(c.Longterm)),
            EndRepaymDate = Date(today.AddDays(c.Longterm + c.LongtermEnd)), Longterm = c.Longterm.ToString(), Longtermtek = "0",
            PercPayValid = "1", PercPayValidPr = "0", PercPayValidFr = "1", ShopId = from.ShopId, ScId = from.ScId,
            State = TicketStateTypeEnum.ACTIVE, IsCanBePaidFull = true,
        }, items);
        Console.WriteLine($"Loan request {loan.Number}: Signed by {how}: ticket {loan.NewSecnumb}, {Rub(loan.Sum)} ₽ to the card {loan.Card ?? "(none)"}");
    }

    private int ResendAfter(SmsCode code, DateTime now) => Math.Max(0, Settings.ResendIntervalSeconds - (int)(now - code.SentAt).TotalSeconds);

    private static string Rate(decimal rate) => rate.ToString("0.##", CultureInfo.InvariantCulture);

    // A sum as the app shows it: "15 000", "1 240.5".
    private static string Rub(decimal sum) => sum.ToString("#,0.##", new NumberFormatInfo { NumberGroupSeparator = " " });
}

/// <summary>A ticket whose items an online loan can be had against (seed "loanTickets"): each item's loan limit by its ranl.</summary>
public sealed class LoanTicketRecord
{
    public string Ticket { get; set; }
    public Dictionary<string, decimal> Limits { get; set; }
}

/// <summary>The terms of an online loan (seed "loanConditions"): rates in % a day, the minimum sum, the main and grace days.</summary>
public sealed class LoanTerms
{
    public decimal Rate { get; set; }
    public decimal TechRate { get; set; }
    public decimal PensionerRate { get; set; }
    public decimal MinLoan { get; set; }
    public int Longterm { get; set; }
    public int LongtermEnd { get; set; }
}

/// <summary>A promocode (seed "promocodes") and the rate it gives, % a day.</summary>
public sealed class LoanPromocode
{
    public string Code { get; set; }
    public decimal Rate { get; set; }
}

/// <summary>Where a loan request is: the first three are LoanStatusEnum's, the rest close it.</summary>
public enum LoanRequestState
{
    Created,
    Processing,
    Delivery,
    Expired,
    Signed,
    Deleted,
}

/// <summary>A partner's online loan request (user/CreateLoan) and what became of it.</summary>
public sealed class LoanRequest
{
    public int Number { get; init; }
    public string Partner { get; init; }
    public List<string> Ranls { get; init; }
    public decimal Sum { get; init; }
    public decimal Rate { get; init; }
    public string Promocode { get; init; }
    /// <summary>The ticket of the first item: the new ticket takes its shop.</summary>
    public string Ticket { get; init; }
    public DateTime Created { get; init; }
    /// <summary>The number of the ticket it becomes when signed.</summary>
    public string NewSecnumb { get; internal set; }
    public LoanRequestState State { get; internal set; }
    /// <summary>The card it is paid out to (its masked number), once signed.</summary>
    public string Card { get; internal set; }
    public LoanCancelReasonType? CancelReason { get; internal set; }
    public string CancelReasonText { get; internal set; }

    internal LoanRequest Copy() => (LoanRequest)MemberwiseClone();
}
