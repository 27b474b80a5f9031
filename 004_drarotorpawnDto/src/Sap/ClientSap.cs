/*
 * Client record from SAP with names, Birthdt and Crdat as strings, contact fields, cover amount
 * and flags, plus a list of the client's agreements per organisation.
 */
using System.Collections.Generic;

namespace drarotor.pawn.Dto.Sap
{
    public class ClientSap: BaseSapResponse
    {
        public string Partner { get; set; }
        public string NameLast { get; set; }
        public string NameFirst { get; set; }
        public string Namemiddle { get; set; }
        public string Birthdt { get; set; }
        public string Crdat { get; set; }
        public string Idnumber { get; set; }
        public decimal CustCoverAcc { get; set; }
        public string TelnrLong { get; set; }
        public string SmtpAddr { get; set; }
        public bool IsPens { get; set; }
        public bool IsDocError { get; set; }
        public List<ClientAgrements> ClientAgrements { get; set; }
    }

    /// <summary>
    /// Marks whether the client has an active agreement with one organisation, given by Bukr.
    /// </summary>
    public class ClientAgrements
    {
        public string Bukr { get; set; }
        public bool IsActive { get; set; }
    }
}
