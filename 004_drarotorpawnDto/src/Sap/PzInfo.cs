/*
 * Describes one pledged item and its ticket as read from SAP: identifiers, item details such as
 * weight, brand and IMEI, valuation and redemption sums, technical state, client texts and storage
 * dates. Amounts are decimals, while dates and codes stay strings.
 */
namespace drarotor.pawn.Dto.Sap
{
    public class PzInfo
    {
        public string Bukrs { get; set; }
        public string SecNumb { get; set; }
        public string Ranl { get; set; }
        public string FirstRanl { get; set; }
        
        public string Rldepo { get; set; }
        public string Sgsart { get; set; }

        public string Kateg { get; set; }
        /// <summary>
        /// Nullable, unlike the decimal fields, so a missing value is not read as zero.
        /// </summary>
        public int? ProbF { get; set; }
        public decimal Mass { get; set; }
        public decimal MassP { get; set; }
        public string TextDetail { get; set; }
        public string Brend { get; set; }
        public string Imei { get; set; }

        public decimal CostV { get; set; }//Оценка по базе 
        public decimal CostA { get; set; }//Сумма выкупа
        public decimal SumUseBonus { get; set; }//Участвует в программе лояльности
        /// <summary>
        /// A string here, not a typed enum.
        /// </summary>
        public string OnlinePayValid { get; set; }//Способ получения LoanConditionType
        public decimal Profit { get; set; }

        public string Text { get; set; }

        public bool IsTech { get; set; } // признак тех.ПЗ
        public string Ces { get; set; } // техническое состояние

        public string TextForClientType { get; set; }
        public string TextForClient { get; set; }

        public string ZbXldepo { get; set; }
        public string ZbStoredate { get; set; }
        public string ZbStEndDate { get; set; }
        public decimal Loanreq { get; set; }
    }
}
