/*
 * Agreement files from SAP as raw byte arrays, plus a page count and a Langu value.
 */
namespace drarotor.pawn.Dto.Sap
{
    public class AgreementSap
    {
        public byte[] Pdf { get; set; }//Соглашение
        public byte[] Pdl { get; set; }//Пдн
        public byte[] Xml { get; set; }//Xml пдн
        public int Pages { get; set; }
        public string Langu { get; set; }
    }
}
