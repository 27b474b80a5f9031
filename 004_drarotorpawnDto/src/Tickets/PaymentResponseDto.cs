/*
 * Payment result that adds a ReturnUrl to the inherited success flag and messages.
 */
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.Tickets
{
    public class PaymentResponseDto: BaseResult
    {
        public string ReturnUrl { get; set; }
    }
}
