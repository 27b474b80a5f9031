// Stand-in for the pawnshop's backend (pawn tickets, their documents and payments): a small in-memory replacement, not the real server.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Drarotor.Pawn.Common;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.ApiModels.WireBank;
using drarotor.pawn.Dto.Mobile;
using drarotor.pawn.Dto.PartnerPay;
using drarotor.pawn.Dto.Tickets;
using QRCoder;

namespace Drarotor.Server;

public sealed partial class ServerState
{
    private readonly Dictionary<(string Partner, string Ticket), SmsCode> _payCodes = new();
    private readonly List<Payment> _payments = new();

    /// <summary>The payments opened so far (payment/Create, payment/CreateQr), oldest first.</summary>
    public IReadOnlyList<Payment> Payments
    {
        get
        {
            lock (_lock)
                return _payments.ToList();
        }
    }

    /// <summary>A copy of the ticket with that number as the server has it now, or null.</summary>
    public Ticket FindTicket(string secNumb)
    {
        lock (_lock)
            return Copy(_seed.Tickets.FirstOrDefault(t => t.Ticket.SecNumb == secNumb)?.Ticket);
    }

    /// <summary>Adds a ticket to a partner (e.g. for a signed loan): it is listed by user/GetTickets and its
    /// document served by user/GetLoanPdf under its SecNumb.</summary>
    public void AddTicket(string partner, Ticket ticket, List<ZbPhotoAndInfoItem> items = null)
    {
        lock (_lock)
        {
            items ??= new List<ZbPhotoAndInfoItem>();
            items.ForEach(i => i.Secnumb = ticket.SecNumb);
            _seed.Tickets.Add(new TicketRecord { Partner = partner, Ticket = ticket, Agreements = new List<TicketAgreement>(), Items = items });
        }
    }

    /// <summary>Changes the fields given (camelCase or PascalCase names, as in a ticket's JSON) of a ticket, as the shop's
    /// back office would (POST /admin/tickets/{secNumb}); the changed ticket, or null when there is none.</summary>
    public Ticket ChangeTicket(string secNumb, JsonObject fields)
    {
        lock (_lock)
        {
            var record = _seed.Tickets.FirstOrDefault(t => t.Ticket.SecNumb == secNumb);
            if (record == null || fields == null)
                return null;
            var ticket = JsonSerializer.SerializeToNode(record.Ticket, ServerHost.Json).AsObject();
            foreach (var (name, value) in fields)
                ticket[JsonNamingPolicy.CamelCase.ConvertName(name)] = value?.DeepClone();
            record.Ticket = ticket.Deserialize<Ticket>(ServerHost.Json);
            record.Ticket.SecNumb = secNumb;
            return Copy(record.Ticket);
        }
    }

    // ---- tickets and their documents ----------------------------------------------------------

    /// <summary>user/GetTickets: active (and paid) tickets, and the archive; never null lists. Review pages as in user/GetPawns.</summary>
    public TicketSet GetTickets(DataRequest r, string baseUrl)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            if (p == null)
                return null;
            var mine = TicketsOf(p.Partner).Select(t => Copy(t.Ticket)).ToList();
            mine.ForEach(t => t.RateUrl = OnServer(t.RateUrl, baseUrl));
            return new TicketSet
            {
                ActiveTicket = mine.Where(t => t.State != TicketStateTypeEnum.ARCHIVE).ToList(),
                ArchiveTicket = mine.Where(t => t.State == TicketStateTypeEnum.ARCHIVE).ToList(),
            };
        }
    }

    /// <summary>user/GetTicket: one ticket of the partner by its number, its review page as in user/GetPawns.</summary>
    public Ticket GetTicket(MobileTicketRequest r, string baseUrl)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.Partner);
            var ticket = p == null ? null : Copy(TicketOf(p.Partner, r.TicketCode)?.Ticket);
            if (ticket != null)
                ticket.RateUrl = OnServer(ticket.RateUrl, baseUrl);
            return ticket;
        }
    }

    /// <summary>user/GetAgreements: the ticket's agreements.</summary>
    public List<TicketAgreement> GetAgreements(GetAgreementsRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            return p == null ? null : TicketOf(p.Partner, r.SecNum)?.Agreements.ToList();
        }
    }

    /// <summary>user/GetZbPhoto: the pawned items of the ticket (one, when Ranl is given) with their photos.</summary>
    public ZbPhotoAndInfoDto GetZbPhoto(MobileZbPhotoRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            var t = p == null ? null : TicketOf(p.Partner, r.SecNum);
            if (t == null)
                return null;
            return new ZbPhotoAndInfoDto { Items = t.Items.Where(i => string.IsNullOrEmpty(r.Ranl) || i.Ranl == r.Ranl).ToList() };
        }
    }

    /// <summary>user/GetAgreementPdf: a PDF of the agreement made from its data; null when unknown.</summary>
    public byte[] GetAgreementPdf(GetAgreementPdfRequest r)
    {
        lock (_lock)
        {
            var p = Authorize(r, r?.PartnerCode);
            var a = p == null ? null : TicketOf(p.Partner, r.SecNum)?.Agreements.FirstOrDefault(a => a.NumbS == r.AgreementNum && a.PayNum == r.PaynumId);
            if (a == null)
                return null;
            return Pdf($"Закладыш № {a.NumbS}", new[]
            {
                $"Agreement {a.NumbS} of {a.RDate}",
                $"Pawn ticket {a.SecNum}, borrower {p.Partner}",
                $"Payment {a.PayNum}, count {a.Count}",
            });
        }
    }

    /// <summary>user/GetLoanPdf: a PDF of the ticket's loan made from its data (by SecNum); null when unknown.</summary>
    public byte[] GetLoanPdf(MobileAgreementRequestDto r)
    {
        lock (_lock)
        {
            var p = Authorize(r);
            var t = p == null ? null : TicketOf(p.Partner, r.SecNum)?.Ticket;
            if (t == null)
                return null;
            return Pdf($"Договор займа № {t.SecNumb}", new[]
            {
                $"Loan agreement (pawn ticket) {t.SecNumb}",
                $"Issued {t.IssueDate}, repayment by {t.RepaymDate}, shop {t.Rldepo}",
                $"Borrower {p.Partner}",
                $"Loan {Money(t.Loanreq)} RUB at {t.Profit.ToString(CultureInfo.InvariantCulture)}% a day",
                $"Balance {Money(t.BalanceLoan)} RUB, interest due {Money(t.ProfitAm)} RUB",
            });
        }
    }

    // ---- paying a ticket ----------------------------------------------------------------------

    /// <summary>user/SendPayCode: a 5-digit code for paying part of that ticket, sent by SMS to the partner's phone
    /// (kept, without an SMS, when asked again within the resend interval).</summary>
    public ClientAuthorizationCodeInfo SendPayCode(SendPayCodeRequest r)
    {
        var phone = PhoneUtils.ToNormalizedPhone(r?.Phone);
        lock (_lock)
        {
            var partner = _seed.Partners.FirstOrDefault(p => p.Partner == Ids.NormalizePartner(r?.Partner));
            if (partner?.Phone == null || partner.Phone != phone || TicketOf(partner.Partner, r.TicketCode) == null)
                return null;
            var now = Now();
            var key = (partner.Partner, r.TicketCode);
            if (_payCodes.TryGetValue(key, out var code) && Expired(code, now))
                code = null;
            var kept = code != null && InResendInterval(code, now);
            if (!kept)
            {
                code = _payCodes[key] = new SmsCode { Value = SendSms(phone, 5, $"оплата билета {r.TicketCode}"), SentAt = now };
            }
            return new ClientAuthorizationCodeInfo
            {
                SecondsFromCodeSent = (int)(now - code.SentAt).TotalSeconds,
                NeedSendMessage = kept,
                TempCode = r.IsRelease ? null : code.Value,
            };
        }
    }

    /// <summary>user/AuthPayCode: the code sent for that ticket, unexpired → true, and it is verified for one payment;
    /// a wrong one counts (5 and the code is void).</summary>
    public bool AuthPayCode(AuthPayRequest r)
    {
        lock (_lock)
        {
            var key = (Ids.NormalizePartner(r?.Partner), r?.TicketCode);
            if (key.Item1 == null || !_payCodes.TryGetValue(key, out var code))
                return false;
            if (Expired(code, Now()))
            {
                _payCodes.Remove(key);
                return false;
            }
            if (code.Value != r.Code?.Trim())
            {
                if (++code.WrongAttempts >= MaxWrongCodeAttempts)
                    _payCodes.Remove(key);
                return false;
            }
            code.Verified = true;
            return true;
        }
    }

    /// <summary>
    /// payment/Create: checks the ticket is the partner's and active, that ProfitAm ≤ PaySum ≤ ProfitAm + BalanceLoan, that the
    /// ticket allows this kind of payment (interest, part, all), that a part is within MaxSummPrPay and carries the verified
    /// pay code; then opens the payment and answers the address of the bank's page for it. Refused: Text null.
    /// </summary>
    public PaymentResponse CreatePayment(PaymentCreateRequest r, string baseUrl)
    {
        lock (_lock)
        {
            var partner = Ids.NormalizePartner(r?.Partner);
            var t = partner == null ? null : TicketOf(partner, r.TicketCode)?.Ticket;
            var card = r?.PaymentMethod == "card";
            if (t == null || (!card && r.PaymentMethod != "sbp") || RefusalOf(t, r.PaySum) != null)
                return new PaymentResponse();
            if (IsPart(t, r.PaySum))
            {
                if (!_payCodes.TryGetValue((partner, t.SecNumb), out var code) || !code.Verified || code.Value != r.MessageCode)
                    return new PaymentResponse();
                _payCodes.Remove((partner, t.SecNumb));
            }
            var payment = OpenPayment(partner, t.SecNumb, r.PaySum, r.PaymentMethod);
            return new PaymentResponse
            {
                Text = $"{baseUrl}bank/{payment.Id}",
                PaymentVendorType = card ? PaymentVendorType.YooMoney : PaymentVendorType.Wirebank,
            };
        }
    }

    /// <summary>The open payment for the bank's page, or null.</summary>
    public Payment BankPayment(int id)
    {
        lock (_lock)
            return _payments.FirstOrDefault(p => p.Id == id && p.Status == PaymentStatus.Open && p.Method != "qr");
    }

    /// <summary>The bank's success address was followed: the bank took the money; applied once the app reports it too.</summary>
    public bool BankSuccess(int id)
    {
        lock (_lock)
        {
            var payment = _payments.FirstOrDefault(p => p.Id == id && p.Method == "card" && p.Status != PaymentStatus.Cancelled);
            if (payment == null)
                return false;
            payment.BankPaid = true;
            Apply(payment);
            return true;
        }
    }

    /// <summary>The bank's cancel address was followed: the open payment is cancelled.</summary>
    public bool BankCancel(int id)
    {
        lock (_lock)
        {
            var payment = _payments.FirstOrDefault(p => p.Id == id && p.Status == PaymentStatus.Open);
            if (payment != null)
                payment.Status = PaymentStatus.Cancelled;
            return payment != null;
        }
    }

    /// <summary>
    /// user/AddPartnerPay: the app's word on the partner's open payment of that ticket and sum. Success counts once the bank's
    /// success address was followed too, and applies the sum: interest first, then the loan; paid in full, the ticket goes
    /// to the archive. Cancel cancels it. False when there is no such open payment.
    /// </summary>
    public bool AddPartnerPay(PartnerPayAddRequest r)
    {
        lock (_lock)
        {
            var p = r == null ? null : Authorize(new BaseDataRequest { Token = r.Token, DeviceId = r.DeviceId }, r.Partner);
            var payment = p == null ? null : _payments.LastOrDefault(x => x.Partner == p.Partner && x.TicketCode == r.TicketCode
                                                                           && x.Sum == r.Sum && x.Status == PaymentStatus.Open && x.Method != "qr");
            if (payment == null)
                return false;
            if (r.OperationType == PartnerPayOperationTypeEnum.Cancel)
                payment.Status = PaymentStatus.Cancelled;
            else if (r.OperationType == PartnerPayOperationTypeEnum.Success)
            {
                payment.AppSuccess = true;
                Apply(payment);
            }
            return true;
        }
    }

    /// <summary>payment/CreateQr: the whole debt only; a PNG QR code of the transfer's details (GOST R 56042), and a payment
    /// opened for it (a transfer the bank reports later).</summary>
    public PayQrDtoResponse CreateQr(PaymentCreateRequest r)
    {
        lock (_lock)
        {
            var partner = _seed.Partners.FirstOrDefault(p => p.Partner == Ids.NormalizePartner(r?.Partner));
            var t = partner == null ? null : TicketOf(partner.Partner, r.TicketCode)?.Ticket;
            if (t == null || r.PaySum != t.ProfitAm + t.BalanceLoan || RefusalOf(t, r.PaySum) != null)
                return new PayQrDtoResponse { Messages = { "Залоговый билет нельзя оплатить переводом" } };
            OpenPayment(partner.Partner, t.SecNumb, r.PaySum, "qr");
            var details = $"ST00012|{_seed.QrPayee}|Sum={(long)(r.PaySum * 100)}|Purpose=Оплата по залоговому билету {t.SecNumb}"
                          + $"|LastName={partner.Surname}|FirstName={partner.Name}|MiddleName={partner.MiddleName}";
            using var data = new QRCodeGenerator().CreateQrCode(details, QRCodeGenerator.ECCLevel.M);
            return new PayQrDtoResponse { IsSuccess = true, Image = Convert.ToBase64String(new PngByteQRCode(data).GetGraphic(5)) };
        }
    }

    /// <summary>payment/GetBankConditions: the bank's terms; their page is the server's.</summary>
    public BankConditions GetBankConditions(string baseUrl)
    {
        lock (_lock)
            return new BankConditions { Header = _seed.BankConditions.Header, Text = _seed.BankConditions.Text, Url = baseUrl + "bank/conditions" };
    }

    // Why the ticket can't be paid with that sum, or null: it must be active and owe something, the sum be within
    // ProfitAm..ProfitAm+BalanceLoan, and the ticket allow the kind (interest, part, all; part and all not before IsCanBePaidFull).
    private static string RefusalOf(Ticket t, decimal sum)
    {
        var total = t.ProfitAm + t.BalanceLoan;
        if (t.State == TicketStateTypeEnum.ARCHIVE || total <= 0 || sum < t.ProfitAm || sum > total || sum <= 0)
            return "sum out of range";
        if (sum == t.ProfitAm && sum != total)
            return t.PercPayValid?.Trim() == "1" ? null : "interest not allowed";
        if (!t.IsCanBePaidFull)
            return "only the interest yet";
        if (sum == total)
            return t.PercPayValidFr?.Trim() == "1" ? null : "full payment not allowed";
        if (t.PercPayValidPr?.Trim() != "1" || (t.MaxSummPrPay > 0 && sum > t.MaxSummPrPay))
            return "part not allowed";
        return null;
    }

    private static bool IsPart(Ticket t, decimal sum) => sum > t.ProfitAm && sum != t.ProfitAm + t.BalanceLoan;

    private Payment OpenPayment(string partner, string ticket, decimal sum, string method)
    {
        var payment = new Payment { Id = _payments.Count + 1, Partner = partner, TicketCode = ticket, Sum = sum, Method = method, Created = Now() };
        _payments.Add(payment);
        return payment;
    }

    private void Apply(Payment payment)
    {
        if (!payment.BankPaid || !payment.AppSuccess || payment.Status != PaymentStatus.Open)
            return;
        var t = TicketOf(payment.Partner, payment.TicketCode).Ticket;
        var interest = Math.Min(payment.Sum, t.ProfitAm);
        t.ProfitAm -= interest;
        t.BalanceLoan -= Math.Min(payment.Sum - interest, t.BalanceLoan);
        if (t.ProfitAm == 0 && t.BalanceLoan == 0)
            t.State = TicketStateTypeEnum.ARCHIVE;
        payment.Status = PaymentStatus.Applied;
        Console.WriteLine($"Payment {payment.Id}: {Money(payment.Sum)} ₽ to ticket {t.SecNumb}: interest {Money(t.ProfitAm)}, loan {Money(t.BalanceLoan)}{(t.State == TicketStateTypeEnum.ARCHIVE ? ", paid off" : "")}");
    }

    private IEnumerable<TicketRecord> TicketsOf(string partner) => _seed.Tickets.Where(t => t.Partner == partner);

    private TicketRecord TicketOf(string partner, string secNumb) => TicketsOf(partner).FirstOrDefault(t => t.Ticket.SecNumb == secNumb);

    // A deep copy (of a ticket, an item), so that what is handed out can't change the state.
    private static T Copy<T>(T value) where T : class => value == null ? null : JsonSerializer.Deserialize<T>(JsonSerializer.SerializeToUtf8Bytes(value));

    private static string Money(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    private static string Latin(string text) => new string((text ?? "").Select(c => c < 128 ? c : '?').ToArray());

    // A one-page PDF: the lines in Helvetica (ASCII), the title (any script) in the document's Info.
    private static byte[] Pdf(string title, IEnumerable<string> lines)
    {
        var content = "BT /F1 12 Tf 50 790 Td 18 TL" + string.Concat(lines.Select(l => " (" + Latin(l).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '")) + " ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
            $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Title <FEFF{Convert.ToHexString(Encoding.BigEndianUnicode.GetBytes(title))}> >>",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R /Info {objects.Length} 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}

/// <summary>A partner's pawn ticket (seed "tickets"): the ticket as the app gets it, its agreements and its pawned items.</summary>
public sealed class TicketRecord
{
    public string Partner { get; set; }
    public Ticket Ticket { get; set; }
    public List<TicketAgreement> Agreements { get; set; }
    public List<ZbPhotoAndInfoItem> Items { get; set; }
}

public enum PaymentStatus
{
    Open,
    Applied,
    Cancelled,
}

/// <summary>A payment of a ticket: opened by payment/Create (card, sbp) or payment/CreateQr (qr); a card payment is applied
/// when both the bank's success address was followed and the app reported AddPartnerPay(Success).</summary>
public sealed class Payment
{
    public int Id { get; init; }
    public string Partner { get; init; }
    public string TicketCode { get; init; }
    public decimal Sum { get; init; }
    public string Method { get; init; }
    public DateTime Created { get; init; }
    public PaymentStatus Status { get; internal set; }
    public bool BankPaid { get; internal set; }
    public bool AppSuccess { get; internal set; }
}
