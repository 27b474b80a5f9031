/*
 * Wraps a PushNotification for binding; setters write into the record and notify only on change,
 * and _recalc caches the send date as text. HasUrl and Url are read live from the record.
 */
using System;
using Xamarin.Forms;
using drarotor.pawn.Dto;

namespace drarotor.pawn.ViewModels
{
    public class PushNotificationView : BaseNotifyView
    {
        PushNotification _rawitem;     

        /// <summary>
        /// Cached text of SendDate, rebuilt by _recalc; the SendDate setter notifies SendDateView
        /// after that rebuild.
        /// </summary>
        string _sendDateView;

        public PushNotificationView(PushNotification item)
        {
            // _recalc must run after the record is set, since it reads SendDate from it.
            _rawitem = item;

            _recalc();
        }

        public PushNotification RawItem
        {
            get { return _rawitem; }
        }

        public int Id
        {
            get { return _rawitem.Id; }

            set
            {
                // An equal value raises nothing, so _recalc is skipped too.
                if (_rawitem.Id != value)
                {
                    _rawitem.Id = value;

                    OnPropertyChanged("Id");
                }
            }
        }

        public string Caption
        {
            get { return _rawitem.Caption; }

            set
            {
                if (_rawitem.Caption != value)
                {
                    _rawitem.Caption = value;

                    OnPropertyChanged("Caption");
                }
            }
        }

        public string Message
        {
            get { return _rawitem.Message; }

            set
            {
                if (_rawitem.Message != value)
                {
                    _rawitem.Message = value;

                    OnPropertyChanged("Message");
                }
            }
        }

        public DateTime SendDate
        {
            get { return _rawitem.SendDate; }

            set
            {
                if (_rawitem.SendDate != value)
                {
                    _rawitem.SendDate = value;

                    OnPropertyChanged("SendDate", "SendDateView");
                }
            }
        }

        public bool HasUrl
        {
            // Computed on each read: a null or empty Url gives false.
            get { return !String.IsNullOrEmpty(_rawitem.Url); }
        }

        public string Url
        {
            get { return _rawitem.Url; }
        }

        public string SendDateView
        {
            get { return _sendDateView; }
        }

        #region Сервисные методы        

        protected override void _recalc()
        {
            // Zero-padded day.month.year with a 24-hour time; the dots are literal, while the
            // colon is the culture's time separator.
            _sendDateView = _rawitem.SendDate.ToString("dd.MM.yyyy HH:mm");
        }

        #endregion
    }   
}
