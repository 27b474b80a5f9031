/*
 * Credentials and settings for one Wirebank account: login data, project and wallet ids, vendor
 * subtype, commission percent, the SBP payout flag and pay settings.
 */
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels.WireBank
{
    public class WirebankAccount
    {
        public string Name { get; set; }
        
        public string Code { get; set; }
        
        public string Login { get; set; }
        
        public string Password { get; set; }
        
        public int ProjectId { get; set; }
        
        public int WalletId { get; set; }

        public PaymentVendorType PaymentVendorSubType { get; set; }

        public decimal ComissionPercent { get; set; }

        public bool SbpPayoutAllowed { get; set; }

        /// <summary>
        /// Признак использования в выдаче определенной точки выдачи.
        /// </summary>
        public PaySettings PaySetting { get; set; }

        /// <summary>
        /// Builds an anonymous object that copies every field except ProjectId. It replaces
        /// Password with the fixed text "&lt;secret&gt;", so the real password never appears in the
        /// result.
        /// </summary>
        public object ToInfoObj() => new {
            Name, 
            Code, 
            Login, 
            Password = "<secret>", 
            WalletId, 
            PaymentVendorSubType, 
            ComissionPercent, 
            SbpPayoutAllowed, 
            PaySetting
        };
    }
}
