/*
 * Exposes the string fields of a TicketAgreement for binding. Each setter writes into the wrapped
 * record and raises a change event only when the new string differs, using ordinal string
 * equality. No values are derived, so _recalc is empty and nothing is cached.
 */
using Xamarin.Forms;
using drarotor.pawn.Dto;

namespace drarotor.pawn.ViewModels
{
    public class AgreementView : BaseNotifyView
    {
        /// <summary>
        /// Shared by all properties and returned by RawItem, so edits made through this view are
        /// visible there.
        /// </summary>
        TicketAgreement _rawitem;

        public AgreementView(TicketAgreement item)
        {
            _rawitem = item;

            _recalc();
        }

        public TicketAgreement RawItem
        {
            get { return _rawitem; }
        }

        public string SecNum
        {
            get { return _rawitem.SecNum; }

            set
            {
                // A null and an empty string count as different, so switching between them raises
                // an event.
                if (_rawitem.SecNum != value)
                {
                    _rawitem.SecNum = value;

                    OnPropertyChanged("SecNum");
                }
            }
        }

        public string PayNum
        {
            get { return _rawitem.PayNum; }

            set
            {
                if (_rawitem.PayNum != value)
                {
                    _rawitem.PayNum = value;

                    OnPropertyChanged("PayNum");
                }
            }
        }

        public string RDate
        {
            get { return _rawitem.RDate; }

            set
            {
                if (_rawitem.RDate != value)
                {
                    _rawitem.RDate = value;

                    OnPropertyChanged("RDate");
                }
            }
        }

        public string PayType
        {
            get { return _rawitem.PayType; }

            set
            {
                if (_rawitem.PayType != value)
                {
                    _rawitem.PayType = value;

                    OnPropertyChanged("PayType");
                }
            }
        }

        /// <summary>
        /// Count is held as text, not a number; no parsing or validation happens here.
        /// </summary>
        public string Count
        {
            get { return _rawitem.Count; }

            set
            {
                if (_rawitem.Count != value)
                {
                    _rawitem.Count = value;

                    OnPropertyChanged("Count");
                }
            }
        }

        public string NumbS
        {
            get { return _rawitem.NumbS; }

            set
            {
                if (_rawitem.NumbS != value)
                {
                    _rawitem.NumbS = value;

                    OnPropertyChanged("NumbS");
                }
            }
        }

        #region Сервисные методы        

        /// <summary>
        /// Still called from the constructor and from every changing setter via OnPropertyChanged;
        /// it has nothing to rebuild.
        /// </summary>
        protected override void _recalc()
        {
        }

        #endregion
    }
}
