/*
 * Abstract base for payment-account list items; subclasses report whether the item is a card or an
 * SBP bank.
 */
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.PartnerPay;

namespace drarotor.pawn.ViewModels
{
    public abstract class PayAccountVM : PropertyChangedImpl
    {
        public abstract bool IsCard { get; }
        public abstract bool IsSbpBank { get; }
        
        protected virtual void _recalc(){}
    }
}
