/*
 * Presents one location from a Dto.Pawn: plain fields pass straight through, and _recalc builds a
 * map Position from Lat and Lon, an opening-hours line and the rate-link state. Setters write into
 * the record only on change and notify dependent names. OnPropertyChanged reruns _recalc first, so
 * a new Lat or Lon gives a fresh Position before listeners re-read it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using drarotor.pawn.Dto;

namespace drarotor.pawn.ViewModels
{
    public class PawnView : BaseNotifyView
    {
        Dto.Pawn _rawitem;

        /// <summary>
        /// Cached text for FullTime; Time changes notify FullTime because this field is rebuilt by
        /// _recalc.
        /// </summary>
        string _fulltime;

        Position _position;

        bool _showRateUrl;

        string _rateUrl;

        public PawnView(Dto.Pawn item)
        {
            _rawitem = item;

            _recalc();
        }

        public Dto.Pawn RawItem
        {
            get { return _rawitem; }
        }

        public string Id
        {
            get { return _rawitem.Id; }

            set
            {
                if (_rawitem.Id != value)
                {
                    _rawitem.Id = value;

                    OnPropertyChanged("Id");
                }
            }
        }

        public string Code
        {
            get { return _rawitem.Code; }

            set
            {
                if (_rawitem.Code != value)
                {
                    _rawitem.Code = value;

                    OnPropertyChanged("Code");
                }
            }
        }

        public string CityName
        {
            get { return _rawitem.City_name; }

            set
            {
                if (_rawitem.City_name != value)
                {
                    _rawitem.City_name = value;

                    OnPropertyChanged("CityName");
                }
            }
        }

        public string Type
        {
            get { return _rawitem.Type; }

            set
            {
                if (_rawitem.Type != value)
                {
                    _rawitem.Type = value;

                    OnPropertyChanged("Type");
                }
            }
        }

        public string Address
        {
            get { return _rawitem.Address; }

            set
            {
                if (_rawitem.Address != value)
                {
                    _rawitem.Address = value;

                    OnPropertyChanged("Address");
                }
            }
        }

        public string Time
        {
            get { return _rawitem.Time; }

            set
            {
                if (_rawitem.Time != value)
                {
                    _rawitem.Time = value;

                    OnPropertyChanged("Time", "FullTime");
                }
            }
        }

        public string FullTime
        {
            get { return _fulltime; }
        }

        public double Lat
        {
            get { return _rawitem.Lat; }

            set
            {
                if (_rawitem.Lat != value)
                {
                    _rawitem.Lat = value;

                    // Position is a cached struct value, so its name must be raised for bindings
                    // to pick up the rebuilt value.
                    OnPropertyChanged("Lat", "Position");
                }
            }
        }

        public double Lon
        {
            get { return _rawitem.Lon; }

            set
            {
                if (_rawitem.Lon != value)
                {
                    _rawitem.Lon = value;

                    OnPropertyChanged("Lon", "Position");
                }
            }
        }

        public bool TakeJewerely
        {
            // TakeJewerely and TakeDevices are constant true and do not read the record.
            get { return true; }
        }

        public bool TakeDevices
        {
            get { return true; }
        }

        public bool SellJewerly
        {
            // A null Products_for_sale or a null flag both give false, since the nullable result
            // is compared with true.
            get { return (_rawitem.Products_for_sale?.Bu_jewelry == true); }
        }

        public bool SellDevices
        {
            get { return (_rawitem.Products_for_sale?.Bu_personal_devises == true); }
        }

        public bool ShowRateUrl
        {
            get { return _showRateUrl; }

            set
            {
                _showRateUrl = value;

                OnPropertyChanged("ShowRateUrl");
            }
        }

        public string RateUrl
        {
            get { return _rateUrl; }

            set
            {
                _rateUrl = value;

                OnPropertyChanged("RateUrl");
            }
        }

        public Position Position
        {
            get { return _position; }
        }

        #region Сервисные методы

        protected override void _recalc()
        {
            // Built from the record's current coordinates on each run, so Position matches Lat and
            // Lon after any notification.
            _position = new Position(_rawitem.Lat, _rawitem.Lon);

            // A fixed weekday-range prefix is joined to Time; a null Time leaves only the prefix.
            _fulltime = "Пн. - Вс. " + _rawitem.Time;

            // Both rate-link fields are reset from the record here on every OnPropertyChanged
            // call, including the calls raised by the ShowRateUrl and RateUrl setters.
            _rateUrl = _rawitem.RateUrl;

            // The link is shown only when the record holds a non-empty URL.
            _showRateUrl = !String.IsNullOrEmpty(_rawitem.RateUrl);
        }

        #endregion
    }
}
