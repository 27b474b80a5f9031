/*
 * BaseResult response extended with an Image string.
 */
using drarotor.pawn.Dto.Sap;

namespace drarotor.pawn.Dto.ApiModels.WireBank
{
    public class PayQrDtoResponse : BaseResult
    {
        public string Image { get; set; }
    }
}
