/*
 * Holds one selectable poll answer for binding; when Set returns true for IsSelected, a change
 * notification is also raised for IsAnswerVisible, which is true only for a selected entry item.
 */
namespace drarotor.pawn.Models
{
    using drarotor.pawn.ViewModels;

    public class PollItemViewModel : ViewModelBase
    {
        private bool _isSelected;

        public int Key { get; set; }

        public string Title { get; set; }

        public string Answer { get; set; }

        public bool IsEntry { get; set; }

        public bool IsSelected
        {
            get => this._isSelected;
            set
            {
                if (Set(ref this._isSelected, value))
                {
                    OnPropertyChanged(nameof(IsAnswerVisible));
                }
            }
        }

        public bool IsAnswerVisible => this.IsEntry && this.IsSelected;
    }
}
