// Stand-in for the pawnshop's backend (the routes of online loans and the PDF of their terms): a small in-memory replacement, not the real server.
using drarotor.pawn.Dto.Mobile;

namespace Drarotor.Server;

public static partial class ServerHost
{
    private static void MapLoanRoutes(WebApplication app, ServerState s)
    {
        Post<MobileCanUseLoansRequestDto>(app, "User/CheckCanUseLoans", s.CheckCanUseLoans);
        Post<BaseMobileLoanRequest>(app, "user/GetLoanTickets", s.GetLoanTickets);
        Post<MobileLoanConditionsRequestDto>(app, "user/GetLoanConditions", s.GetLoanConditions);
        app.MapGet("docs/loan-conditions.pdf", () => Results.File(s.LoanConditionsPdf(), "application/pdf", "Общие условия займа.pdf"));
        Post<MobileApplyPromoRequestDto>(app, "user/ApplyPromo", s.ApplyPromo);
        Post<MobileApplyPromocodeRequestDto>(app, "user/ApplyPromocode", s.ApplyPromocode);
        Post<MobileCheckPzRequestDto>(app, "user/CheckTickets", s.CheckTickets);
        Post<BaseMobileLoanRequest>(app, "user/GetPartnerCards", s.GetPartnerCards);
        Post<MobileCreateLoanRequestDto>(app, "user/CreateLoan", s.CreateLoan);
        Post<MobileGetLoansRequestDto>(app, "user/GetLoans", s.GetLoans);

        Post<MobilePartnerAuthCodeRequestDto>(app, "User/CheckAuthCodeExists", s.CheckAuthCodeExists);
        app.MapPost("user/SignLoanNotification", async (HttpContext ctx) =>
            await Write(ctx, await s.SignLoanNotification(await Read<MobileSendAuthCodeRequestDto>(ctx.Request))));
        Post<MobileSendLoanAuthCodeRequestDto>(app, "user/SendAuthMessageToLoan", s.SendAuthMessageToLoan);
        Post<MobileCheckAuthCodeRequestDto>(app, "user/CheckSignLoanCode", s.CheckSignLoanCode);

        Post<object>(app, "user/GetCancelReasons", _ => s.GetCancelReasons());
        Post<MobileDeleteLoanRequestDto>(app, "user/DeleteLoan", s.DeleteLoan);
    }
}
