// Stand-in for the pawnshop's backend (the tickets' and payments' routes, and plain pages standing in for the bank's payment pages): a small in-memory replacement, not the real server.
using System.Net;
using drarotor.pawn.Dto;
using drarotor.pawn.Dto.Mobile;

namespace Drarotor.Server;

public static partial class ServerHost
{
    // The SBP banks the stand-in's SBP page lists, each with the address scheme of its app.
    private static readonly (string Name, string Scheme)[] SbpBanks =
    {
        ("Сбербанк", "bank100000000111"), ("Т-Банк", "bank100000000004"), ("ВТБ", "bank110000000005"), ("Альфа-Банк", "bank100000000008"),
    };

    private static void MapTicketRoutes(WebApplication app, ServerState s)
    {
        Post<DataRequest>(app, "user/GetTickets", s.GetTickets);
        Post<MobileTicketRequest>(app, "user/GetTicket", s.GetTicket);
        Post<GetAgreementsRequest>(app, "user/GetAgreements", s.GetAgreements);
        Post<MobileZbPhotoRequestDto>(app, "user/GetZbPhoto", s.GetZbPhoto);
        PostPdf<GetAgreementPdfRequest>(app, "user/GetAgreementPdf", s.GetAgreementPdf);
        PostPdf<MobileAgreementRequestDto>(app, "user/GetLoanPdf", s.GetLoanPdf);

        Post<SendPayCodeRequest>(app, "user/SendPayCode", s.SendPayCode);
        Post<AuthPayRequest>(app, "user/AuthPayCode", r => s.AuthPayCode(r));
        Post<PaymentCreateRequest>(app, "payment/Create", s.CreatePayment);
        Post<PartnerPayAddRequest>(app, "user/AddPartnerPay", r => s.AddPartnerPay(r));
        Post<PaymentCreateRequest>(app, "payment/CreateQr", s.CreateQr);
        app.MapGet("payment/GetBankConditions", (HttpContext ctx) => Write(ctx, s.GetBankConditions(BaseUrl(ctx))));

        // The bank's side: its payment page for an open payment, where the success and cancel addresses lead, its terms.
        app.MapGet("bank/{id:int}", (HttpContext ctx, int id) =>
        {
            var p = s.BankPayment(id);
            var sum = p == null ? "" : $"Оплата {p.Sum:0.00} ₽, залоговый билет {p.TicketCode}";
            return p == null ? Html(ctx, "Платёж не найден", "Платёж закрыт или не существует.")
                : p.Method == "card" ? Html(ctx, "Оплата картой", sum,
                    ($"{BaseUrl(ctx)}payments/external/success?orderId={id}", "Оплатить"), ($"{BaseUrl(ctx)}lombard.drarotor/cancel?orderId={id}", "Отмена"))
                : Html(ctx, "Оплата через СБП", sum + ". Выберите банк:",
                    SbpBanks.Select(b => ($"{b.Scheme}://qr.nspk.ru/AD{id:D10}?type=02&sum={(long)(p.Sum * 100)}&cur=RUB", b.Name)).ToArray());
        });
        app.MapGet("payments/external/success", (HttpContext ctx, int orderId) => s.BankSuccess(orderId)
            ? Html(ctx, "Платёж выполнен", "Деньги списаны с карты. Вернитесь в приложение.")
            : Html(ctx, "Платёж не найден", "Платёж отменён или не существует."));
        app.MapGet("lombard.drarotor/cancel", (HttpContext ctx, int orderId) =>
            Html(ctx, "Ломбард «Драротор»", s.BankCancel(orderId) ? "Оплата отменена." : "Платёж не найден."));
        app.MapPost("admin/tickets/{secNumb}", async (HttpContext ctx, string secNumb) =>
            await Write(ctx, s.ChangeTicket(secNumb, await Read<System.Text.Json.Nodes.JsonObject>(ctx.Request))));
        app.MapGet("bank/conditions", (HttpContext ctx) => Html(ctx, s.GetBankConditions("").Header, s.GetBankConditions("").Text));
    }

    private static string BaseUrl(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}/";

    // A POST answered with the PDF's bytes; 404 with no body when there is none (the app reads the raw bytes).
    private static void PostPdf<T>(WebApplication app, string route, Func<T, byte[]> handle) where T : class =>
        app.MapPost(route, async (HttpContext ctx) =>
        {
            var pdf = handle(await Read<T>(ctx.Request));
            ctx.Response.StatusCode = pdf == null ? 404 : 200;
            if (pdf != null)
            {
                ctx.Response.ContentType = "application/pdf";
                await ctx.Response.Body.WriteAsync(pdf);
            }
        });

    private static Task Html(HttpContext ctx, string title, string text, params (string Url, string Text)[] links)
    {
        ctx.Response.ContentType = "text/html; charset=utf-8";
        var anchors = string.Concat(links.Select(l => $"<p><a href=\"{WebUtility.HtmlEncode(l.Url)}\">{WebUtility.HtmlEncode(l.Text)}</a></p>"));
        return ctx.Response.WriteAsync($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head>"
                                      + $"<body><h1>{WebUtility.HtmlEncode(title)}</h1><p>{WebUtility.HtmlEncode(text)}</p>{anchors}</body></html>");
    }
}
