/*
 * Holds one selectable cancellation reason: a fixed key and label, a selection flag and free text
 * typed by the user. Setters always notify, even when the value is unchanged.
 */
namespace drarotor.pawn.ViewModels
{
    public class CancelReasonView : BaseNotifyView
    {
        string _value;

        int _key;

        bool _isSelect = false;

        string _reason;

        public CancelReasonView(int key, string value)
        {
            _value = value;

            _key = key; 
        }        

        public string Value
        {
            get { return _value; }
        }

        public int Key
        {
            get { return _key; }
        }

        public bool IsSelect
        {
            get { return _isSelect; }

            set
            {
                _isSelect = value;

                OnPropertyChanged("IsSelect", "ShowInput");
            }
        }

        public bool ShowInput
        {
            // Only the entry with key 100 shows the input, and only while it is selected; IsSelect
            // notifies ShowInput for that reason.
            get { return _isSelect && _key == 100; }
        }

        public string Reason
        {
            get { return _reason; }

            set
            {
                _reason = value;

                OnPropertyChanged("Reason");
            }
        }

        protected override void _recalc()
        {
        }
    }
}
