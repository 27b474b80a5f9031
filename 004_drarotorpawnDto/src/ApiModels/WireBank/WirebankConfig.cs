/*
 * Wirebank configuration: the list of accounts plus the payment and payout URLs.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.ApiModels.WireBank;

/// <remarks>https://wb.apidocs.pro/default_struct_partner_payment_create_admin/default_flow_partner_payment_create_admin_generator_get_params/partner_payment_create_admin_request_token_generate_post</remarks>
public class WirebankConfig
{
    /// <summary>
    /// Each WirebankAccount entry carries its own project id, wallet id and credentials.
    /// </summary>
    public IEnumerable<WirebankAccount> Accounts { get; set; }

    public string PaymentUrl { get; set; }

    public string PayoutUrl { get; set; }
}
