/*
 * Holds payment configuration: the vendor used for each transaction type, the Wirebank and Alfa
 * settings, and the start and end TimeSpan of a pay block period.
 */
using System;
using System.Collections.Generic;
using drarotor.pawn.Dto.ApiModels.AlfaBank;
using drarotor.pawn.Dto.ApiModels.WireBank;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.Dto.ApiModels;

public class PaymentSetting
{
    public Dictionary<PaymentTransactionType, PaymentVendorType> PaymentTxnVendorTypes { get; set; }
    
    public WirebankConfig Wirebank { get; set; }
    public AlfaBankConfig Alfa { get; set; }
    
    public TimeSpan StartPayBlockTime { get; set; }
    public TimeSpan EndPayBlockTime { get; set; }
}
