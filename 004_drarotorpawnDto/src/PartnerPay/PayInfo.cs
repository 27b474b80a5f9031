/*
 * Payment-side types. PayInfo records one invoice snapshot. PaySettings holds the vendor type,
 * commission settings and whether SBP payout is allowed. SbpBank describes one SBP bank.
 * SbpBanksData groups the recent and full bank lists.
 */
using System;
using System.Collections.Generic;

namespace drarotor.pawn.Dto.PartnerPay
{
	public class PayInfo
	{
		/// <summary>
		/// Only CustomParametersSource is kept from the typed parameters, so passing null for
		/// customParameters throws NullReferenceException.
		/// </summary>
		public PayInfo(long invoiceId, decimal amount, DateTime updateDt, CustomParametersTyped customParameters, bool hasComission, bool isSbp)
		{
			InvoiceId = invoiceId;
			Amount = amount;
			UpdateDt = updateDt;
			CustomParameters = customParameters.CustomParametersSource;
			HasComission = hasComission;
			IsSbp = isSbp;
		}

		public decimal Amount { get; set; }

		public long InvoiceId { get; set; }

		public DateTime UpdateDt { get; set; }

		public CustomParametersDto CustomParameters { get; set; }

		public bool HasComission { get; set; }

		public bool IsSbp { get; set; }
	}

	public class PaySettings
	{
		public PaymentVendorType PaymentVendorType { get; set; }
		public bool HasComission { get; set; }
		public decimal ComissionPercent { get; set; }
		public bool SbpPayoutAllowed { get; set; }
    }

    public class SbpBank
    {
        /// <summary>
        /// Уникальный идентификатор банка в системе СБП
		/// </summary>
        public string VendorBankId { get; set; }

        /// <summary>
        /// Наименование банка в системе СБП
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Бик банка в системе СБП
        /// </summary>
        public string Bik { get; set; }

        /// <summary>
        /// Allows an empty SbpBank filled by object initializers, next to the three-argument form.
        /// </summary>
        public SbpBank() { }

        public SbpBank(string vendorBankId, string name, string bik)
        {
            VendorBankId = vendorBankId;
            Name = name;
            Bik = bik;
        }
    }

    public class SbpBanksData
    {
        /// <summary>
        /// Последние сверенные банки СБП
        /// </summary>
        public IList<SbpBank> LastBanks { get; set; }

        /// <summary>
        /// Все сверенные банки СБП
        /// </summary>
        public IList<SbpBank> AllBanks { get; set; }

        /// <summary>
        /// Both lists are set to the same empty array instead of null. Because arrays are
        /// fixed-size, calling Add on either list throws NotSupportedException.
        /// </summary>
        public static SbpBanksData MakeEmpty()
        {
            var empty = Array.Empty<SbpBank>();
            return new SbpBanksData
            {
                LastBanks = empty,
                AllBanks = empty
            };
        }
    }
}
