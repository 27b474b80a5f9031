/*
 * Wraps a Dto.Company for binding, passing the contact fields and the HTML info fields straight
 * through; setters write into the record and notify only when the value differs. Nothing is
 * derived or cached, so _recalc is empty.
 */
using System;

namespace drarotor.pawn.ViewModels
{
    public class CompanyView : BaseNotifyView
    {
        Dto.Company _rawitem;

        public CompanyView(Dto.Company item)
        {
            _rawitem = item;

            _recalc();
        }

        public Dto.Company RawItem
        {
            get { return _rawitem; }
        }

        public string Phone
        {
            get { return _rawitem.Phone; }

            set
            {
                if (_rawitem.Phone != value)
                {
                    _rawitem.Phone = value;

                    OnPropertyChanged("Phone");
                }
            }
        }

        public string Email
        {
            get { return _rawitem.Email; }

            set
            {
                if (_rawitem.Email != value)
                {
                    _rawitem.Email= value;

                    OnPropertyChanged("Email");
                }
            }
        }

        /// <summary>
        /// The HTML text is passed on as stored; nothing here parses it.
        /// </summary>
        public string InfoHtml
        {
            get { return _rawitem.InfoHtml; }

            set
            {
                if (_rawitem.InfoHtml != value)
                {
                    _rawitem.InfoHtml = value;

                    OnPropertyChanged("InfoHtml");
                }
            }
        }

        public string LegalInfoHtml
        {
            get { return _rawitem.LegalInfoHtml; }

            set
            {
                if (_rawitem.LegalInfoHtml != value)
                {
                    _rawitem.LegalInfoHtml = value;

                    OnPropertyChanged("LegalInfoHtml");
                }
            }
        }

        /// <summary>
        /// Computed on each read rather than cached; a null or empty email shows a single dash.
        /// </summary>
        public string EmailView
        {
            get { return !String.IsNullOrEmpty(_rawitem.Email) ? _rawitem.Email : "-"; }
        }
        
        /// <summary>
        /// Same rule for the phone: null or empty text shows a dash, and anything else is returned
        /// as stored, without formatting.
        /// </summary>
        public string PhoneView
        {
            get { return !String.IsNullOrEmpty(_rawitem.Phone) ? _rawitem.Phone : "-"; }
        }

        #region Сервисные методы

        /// <summary>
        /// Kept because the constructor and OnPropertyChanged both call it; there is nothing to
        /// rebuild.
        /// </summary>
        protected override void _recalc()
        {
        }    

        #endregion
    }
}
