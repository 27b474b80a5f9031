/*
 * Presents one ticket item with its photo for display, with all values read-only from a
 * ZbPhotoAndInfoItem. _recalc runs once from the constructor and fixes the tech flag, the caption
 * and value of the probe line, the two masses as text and the image source. Nothing here calls it
 * again.
 */
using System;
using System.Linq;
using System.IO;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.Tickets;


namespace drarotor.pawn.ViewModels
{
    public class TicketInfoView : BaseNotifyView
    {
        ZbPhotoAndInfoItem _rawitem;

        bool _isTech;

        string _probeView;

        string _probeViewCaption;

        string _massView;

        string _massPView;

        ImageSource _imgView;

        /// <summary>
        /// A UI flag with no notification; setting IsShowing neither raises an event nor reruns
        /// _recalc.
        /// </summary>
        bool _isShowing = false;

        public TicketInfoView(ZbPhotoAndInfoItem item)
        {
            _rawitem = item;

            _recalc();
        }

        public bool IsTech
        {
            get { return _isTech; }
        }

        public string SecNumb
        {
            get { return _rawitem.Secnumb; }
        }

        public string Ranl
        {
            get { return _rawitem.Ranl; }
        }

        public string Firstranl
        {
            get { return _rawitem.Firstranl; }            
        }

        public string Sgsart
        {
            get { return _rawitem.Sgsart; }
        }

        public string ProbeView
        {
            get { return _probeView; }
        }

        public string ProbeViewCaption
        {
            get { return _probeViewCaption; }
        }

        public string MassView
        {
            get { return _massView; }
        }

        public string MassPView
        {
            get { return _massPView; }
        }

        public string Text
        {
            get { return _rawitem.Text; }
        }

        public string TextDetail
        {
            get { return _rawitem.TextDetail; }
        }

        public string Brend
        {
            get { return _rawitem.Brend; }
        }

        public string Imei
        {
            get { return _rawitem.Imei; }
        }

        public ImageSource ImgView
        {
            get { return _imgView; }
        }

        public bool IsPhotoExists
        {
            get { return _rawitem.IsPhotoExists; }
        }

        public bool IsShowing
        {
            get { return _isShowing; }

            set
            {
                _isShowing = value;
            }
        }

        #region Сервисные методы

        protected override void _recalc()
        {
            // Case-insensitive match on LT3; a null Sgsart yields null, which is not equal, so the
            // item counts as non-tech.
            _isTech = (_rawitem.Sgsart?.ToUpper() == "LT3");

            var info = FormatUtils.FormatInfo;

            // Tech items show the brand under a model caption; others show Prob under a probe
            // caption.
            _probeView = (_isTech) ? _rawitem.Brend : _rawitem.Prob;

            _probeViewCaption = (_isTech) ? "Модель: " : "Проба: ";

            // N2 gives two decimals with group separators from FormatUtils.FormatInfo, so 1234.5
            // becomes 1234.50 with that format's separators, followed by the gram suffix.
            _massView = _rawitem.Mass.ToString("N2", info) + " гр.";

            _massPView = _rawitem.MassP.ToString("N2", info) + " гр.";

            try
            {
                if (_rawitem.IsPhotoExists)
                {
                    // The lambda copies Data into a new MemoryStream when the image is loaded, not
                    // here, so only the creation of the source is inside this try.
                    _imgView = ImageSource.FromStream(() => new MemoryStream(_rawitem.Data.ToArray()));
                }
                else
                {
                    _imgView = ImageSource.FromResource("drarotor.pawn.Images.nophoto.png", null);
                }
            }
            catch
            {
                // If building the source throws, no image is shown and construction still
                // completes.
                _imgView = null;
            }
        }

        #endregion
    }
}
