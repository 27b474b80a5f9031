namespace drarotor.pawn.Dto.Sap
{
    /// <summary>
    /// Loan ticket with its amounts as decimals. Dates and terms such as Issuedate, Longterm and
    /// Longtermtek stay unparsed strings and need parsing before any arithmetic. The return window
    /// runs from EndRepaymdate to Repaymdate.
    /// </summary>
    public class TicketSap
    {
        public string Bukrs { get; set; }// организация
        public string Secnumb { get; set; } // Номер договора
        public string Ranl { get; set; }
        
        public string Rldepo { get; set; }
        public string Xldepo { get; set; } // Магазин выдачи
        public decimal Loanreq { get; set; } // Сумма займа
        
        public string Issuedate { get; set; }
        public string Repaymdate { get; set; }//Верхняя граница срока возврата
        public string Longterm { get; set; } // Срок в месяцах
        public string Longtermtek { get; set; } // Срок в днях
        public decimal Profit { get; set; } // Процентная ставка
        public string EndRepaymdate { get; set; } // Нижняя граница срока возврата
        public decimal ProfitAm { get; set; }//Сумма начисленных процентов
        public string PlanNevykdate { get; set; }//Дата планируемого невыкупа
        public string PercPayValid { get; set; }//Способ получения выписки
        public decimal BalanceLoan { get; set; }//Остаток основного долга
        public string PercPayValidPr { get; set; }//Способы получения выписки при продлении
        public string PercPayValidFr { get; set; }//Способы получения выписки при досрочном возврате
        public string Storedate { get; set; }
        public string StEndDate { get; set; }//Конец срока хранения
        public string History { get; set; }
        /// <summary>
        /// Максимальная сумма выкупа или продления
        /// </summary>
        public decimal MaxSummPrPay { get; set; }
        public string Agreement { get; set; } // Допсоглашение
        public decimal PskRub { get; set; }
        public string ZextNum { get; set; }
        public bool HasComission { get; set; }// Признак наличия комиссии (у фин. организации)
    }
}
