/*
 * Wraps a NotificationModel for data binding: setters write straight into the wrapped record and
 * raise change events, while the date strings and the image source are cached fields rebuilt by
 * _recalc. The constructor fills those caches. Every OnPropertyChanged call from BaseNotifyView
 * reruns _recalc before notifying, so a Date change refreshes DateView and DateSendView before
 * bindings re-read them.
 */
using System;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using drarotor.pawn.Dto;
using Xamarin.Essentials;


namespace drarotor.pawn.ViewModels
{
    public class ActionView : BaseNotifyView
    {
        /// <summary>
        /// The record that every bound property reads from and writes to; RawItem returns it as it
        /// is.
        /// </summary>
        NotificationModel _rawitem;

        ImageSource _imgView;

        string _dateView;

        string _dateSendView;

        public ActionView(NotificationModel item)
        {
            _rawitem = item;

            _recalc();
        }

        public NotificationModel RawItem
        {
            get { return _rawitem; }
        }

        public int Id
        {
            get { return _rawitem.Id; }

            set
            {
                // Setters compare before writing, so assigning an equal value raises no event and
                // skips _recalc.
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

        public string Name
        {
            get { return _rawitem.Name; }

            set
            {
                if (_rawitem.Name != value)
                {
                    _rawitem.Name = value;

                    OnPropertyChanged("Name");
                }
            }
        }

        public bool IsPersonal
        {
            get { return _rawitem.IsPersonal; }

            set
            {
                if (_rawitem.IsPersonal != value)
                {
                    _rawitem.IsPersonal = value;

                    // IsNotPersonal has no field of its own; it is the negation read live, so it
                    // is notified together with IsPersonal.
                    OnPropertyChanged("IsPersonal", "IsNotPersonal");
                }
            }
        }

        public bool IsNotPersonal
        {
            get { return !_rawitem.IsPersonal; }
        }        

        public string Comment
        {
            get { return _rawitem.Comment; }

            set
            {
                if (_rawitem.Comment != value)
                {
                    _rawitem.Comment = value;

                    OnPropertyChanged("Comment");
                }
            }
        }

        public string DescriptionHtml
        {
            get { return _rawitem.DescriptionHtml; }

            set
            {
                if (_rawitem.DescriptionHtml != value)
                {
                    _rawitem.DescriptionHtml = value;

                    OnPropertyChanged("DescriptionHtml");
                }
            }
        }


        public DateTime Date
        {
            get { return _rawitem.Date; }

            set
            {
                if (_rawitem.Date != value)
                {
                    _rawitem.Date = value;

                    OnPropertyChanged("Date", "DateView", "DateSendView");
                }
            }
        }

        /// <summary>
        /// ImgView is cached; it changes only when _recalc runs, which any changing setter here
        /// triggers.
        /// </summary>
        public ImageSource ImgView
        {
            get { return _imgView; }
        }

        public bool IsPic
        {
            get { return (_rawitem.Img != null); }

            set
            {
                OnPropertyChanged("IsPic");
            }
        }

        public string DateView
        {
            get { return _dateView; }
        }

        public string DateSendView
        {
            get { return _dateSendView; }
        }

        #region Сервисные методы        

        protected override void _recalc()
        {
            // Day, month and year, each zero-padded and separated by literal dots; DateSendView
            // adds a 24-hour HH:mm time.
            _dateView = _rawitem.Date.ToString("dd.MM.yyyy");

            _dateSendView = _rawitem.Date.ToString("dd.MM.yyyy HH:mm");

            // The lambda runs when the image is loaded, not here; it copies Img into a fresh
            // MemoryStream, and a null Img leaves ImgView null.
            _imgView = (_rawitem.Img != null) ? ImageSource.FromStream(() => new MemoryStream(_rawitem.Img.ToArray())) : null;            
        }

        #endregion
    }
}
