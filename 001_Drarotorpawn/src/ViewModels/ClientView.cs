/*
 * Presents a ClientSapDto for binding, passing most fields straight through and caching three
 * derived strings: the full name and the whole and fractional parts of CustCoverAcc. Setters write
 * into the record only on a real change. OnPropertyChanged then reruns _recalc, so Fio and the
 * amount strings are rebuilt before listeners are told. Any changing setter rebuilds all three
 * caches, not just the one it affects.
 */
using System;
using Xamarin.Forms;
using drarotor.pawn.Dto.Sap;
using drarotor.pawn.Classes;

namespace drarotor.pawn.ViewModels
{
    public class ClientView : BaseNotifyView
    {
        ClientSapDto _rawitem;

        /// <summary>
        /// Cached full name, read through Fio, which has no setter and changes only via Name,
        /// MiddleName or Surname.
        /// </summary>
        string _fio;

        /// <summary>
        /// Whole and fractional text of CustCoverAcc, produced by FormatUtils and refreshed
        /// together by _recalc.
        /// </summary>
        string _custCoverAcc;
        string _custCoverAccCent;

        public ClientView(ClientSapDto item)
        {
            _rawitem = item;

            _recalc();
        }

        public ClientSapDto RawItem
        {
            get { return _rawitem; }
        }

        public bool IsOk
        {
            get { return _rawitem.IsOk; }

            set
            {
                if (_rawitem.IsOk != value)
                {
                    _rawitem.IsOk = value;

                    OnPropertyChanged("IsOk");
                }
            }
        }

        public string Partner
        {
            get { return _rawitem.Partner; }

            set
            {
                if (_rawitem.Partner != value)
                {
                    _rawitem.Partner = value;

                    OnPropertyChanged("Partner");
                }
            }
        }        

        public string Surname
        {
            get { return _rawitem.Surname; }

            set
            {
                if (_rawitem.Surname != value)
                {
                    _rawitem.Surname = value;

                    // Fio is listed so bindings re-read the name that _recalc has just rebuilt.
                    OnPropertyChanged("Surname", "Fio");
                }
            }
        }

        public string Name
        {
            get { return _rawitem.Name; }

            set
            {
                if (_rawitem.Name != value)
                {
                    _rawitem.Name = value;

                    OnPropertyChanged("Name", "Fio");
                }
            }
        }

        public string MiddleName
        {
            get { return _rawitem.MiddleName; }

            set
            {
                if (_rawitem.MiddleName != value)
                {
                    _rawitem.MiddleName = value;

                    OnPropertyChanged("MiddleName", "Fio");
                }
            }
        }


        /// <summary>
        /// Dates arrive as strings and are passed through without parsing.
        /// </summary>
        public string BirthDate
        {
            get { return _rawitem.BirthDate; }

            set
            {
                if (_rawitem.BirthDate != value)
                {
                    _rawitem.BirthDate = value;

                    OnPropertyChanged("BirthDate");
                }
            }
        }

        public string Fio
        {
            get { return _fio; }
        }

        public string CreateDate
        {
            get { return _rawitem.CreateDate; }

            set
            {
                if (_rawitem.CreateDate != value)
                {
                    _rawitem.CreateDate = value;

                    OnPropertyChanged("CreateDate");
                }
            }
        }

        public string IdNumber
        {
            get { return _rawitem.IdNumber; }

            set
            {
                if (_rawitem.IdNumber != value)
                {
                    _rawitem.IdNumber = value;

                    OnPropertyChanged("IdNumber");
                }
            }
        }

        public decimal CustCoverAcc
        {
            get { return _rawitem.CustCoverAcc; }

            set
            {
                if (_rawitem.CustCoverAcc != value)
                {
                    _rawitem.CustCoverAcc = value;

                    // Both view strings are named so a bound amount shows its whole and fractional
                    // parts from the same value.
                    OnPropertyChanged("CustCoverAcc", "CustCoverAccView", "CustCoverAccViewCent");
                }
            }            
        }

        public string CustCoverAccView
        {
            get { return _custCoverAcc; }
        }

        public string CustCoverAccViewCent
        {
            get { return _custCoverAccCent; }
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
                    _rawitem.Email = value;

                    OnPropertyChanged("Email", "EmailView");
                }
            }
        }

        public string EmailView
        {
            // Computed on each read; a null or empty email shows a dash.
            get { return !String.IsNullOrEmpty(_rawitem.Email) ? _rawitem.Email : "-"; }
        }

        public bool IsPens
        {
            // Read-only here; there is no setter, so no event is ever raised for it.
            get { return _rawitem.IsPens; }          
        }

        #region Сервисные методы

        protected override void _recalc()
        {
            // Parts are joined with single spaces in name, middle name, surname order; a null part
            // becomes empty, so Name N, no middle name and Surname S give N, two spaces, S.
            _fio = _rawitem.Name + " " + _rawitem.MiddleName + " " + _rawitem.Surname;

            // The whole and fractional strings are both built from this one snapshot of the
            // amount.
            var num = _rawitem.CustCoverAcc;

            _custCoverAcc = FormatUtils.AmountWholePart(num, false);

            _custCoverAccCent = FormatUtils.AmountFractPart(num, true, false, false);
        }

        #endregion
    }
}
