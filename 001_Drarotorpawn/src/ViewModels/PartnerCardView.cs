/*
 * Presents a saved payment card: read-only fields come from the PartnerCardDto, while an icon file
 * name and a spaced account number are computed by _recalc. IsSelect is a local UI flag that is
 * not stored in the record.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using drarotor.pawn.Dto;

namespace drarotor.pawn.ViewModels
{
    public class PartnerCardView : BaseNotifyView
    {        
        PartnerCardDto _rawitem;

        string _img = null;

        /// <summary>
        /// Keys are upper-case brand names; _recalc trims and upper-cases the brand before the
        /// lookup, so lookups ignore case and outer spaces.
        /// </summary>
        Dictionary<String, String> _cardImages = new Dictionary<String, String>() {
            {"MAESTRO", "maestro_card.png"},
            {"CHINA UNION PAY", "unionpay_card.png"},
            {"MASTERCARD", "mastercard_card.png"},
            {"DISCOVER", "discover_card.png"},
            {"NSPK MIR", "mir_card.png"},
            {"VISA", "visa_card.png"}
        };

        bool _isSelect = false;

        string _accountView = null;

        public PartnerCardView(PartnerCardDto value)
        {
            _rawitem = value;

            _recalc();
        }

        public string PartnerCode
        {
            get { return _rawitem.PartnerCode; }
        }

        public string Account
        {
            get { return _rawitem.Account; }
        }

        public string Fingerprint
        {
            get { return _rawitem.Fingerprint; }
        }

        public string Brand
        {
            get { return _rawitem.Brand; }
        }

        public string Country
        {
            get { return _rawitem.Country; }
        }

        public string Bank
        {
            get { return _rawitem.Bank; }
        }

        public string Type
        {
            get { return _rawitem.Type; }
        }

        public string Img
        {
            get { return _img; }

            set
            {
                _img = value;

                OnPropertyChanged("Img");
            }
        }

        public bool IsSelect
        {
            get { return _isSelect; }

            set
            {
                _isSelect = value;

                OnPropertyChanged("IsSelect");
            }
        }

        public string AccountView
        {
            get { return _accountView; }

            set
            {
                _accountView = value;

                OnPropertyChanged("AccountView");
            }
        }

        public PartnerCardDto RawItem
        {
            get { return _rawitem; }
        }

        protected override void _recalc()
        {
            // A null brand stays null through the ?. chain; ToUpper uses the current culture.
            var b = Brand?.Trim()?.ToUpper();

            // Example: " visa " becomes VISA and maps to visa_card.png, while an unknown, null or
            // empty brand falls back to custom_card.png. Because any OnPropertyChanged call reruns
            // this method, both cached values are rebuilt from the record on every notification.
            if (!String.IsNullOrEmpty(b) && _cardImages.ContainsKey(b)) _img = _cardImages[b];
            else _img = "custom_card.png";

            // Each run of four characters gets a space after it: 1234567812345678 gives 1234 5678
            // 1234 5678 with a trailing space, and 123456 gives 1234 56. Null or empty is returned
            // unchanged.
            _accountView = !String.IsNullOrEmpty(Account) ? Regex.Replace(Account, "(....)", "$1 ") : Account;
        }
    }
}
