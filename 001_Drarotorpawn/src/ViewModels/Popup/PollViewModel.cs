/*
 * Backs a single-choice poll popup. The constructor clears every incoming item's selection flag
 * and wraps the items in an observable collection. SelectItem moves the flag from the previously
 * selected item to the tapped one. ApplySelection passes the current choice to SelectionApplied
 * subscribers and then closes the modal page. An exception while applying or closing goes to the
 * shared error-message routine together with the navigation object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using drarotor.pawn.Models;
using drarotor.pawn.Classes;

namespace drarotor.pawn.ViewModels.Popup
{
	public class PollViewModel : ViewModelBase
    {
        private readonly INavigation _navigation;
        private PollItemViewModel _selectedItem;
        private ObservableCollection<PollItemViewModel> _collection;
        private Command _applySelection;
        private Command _selectItem;

        public PollViewModel(INavigation navigation,
            IEnumerable<PollItemViewModel> cancelReasons)
        {
            _navigation = navigation;
            InitializeCollection(cancelReasons);
        }
        public string Header { get; set; }
       
        public string Description { get; set; }
        
        public PollItemViewModel SelectedItem
        {
            get => _selectedItem;
            set => Set(ref _selectedItem, value);
        }
        public ObservableCollection<PollItemViewModel> Collection
        {
            get => _collection;
            set => Set(ref _collection, value);
        }
        public event Action<PollItemViewModel, PollViewModel> SelectionApplied;
        public Command ApplySelection => _applySelection ?? (
            _applySelection = new Command(
                async obj =>
                {
                    try
                    {
                        // Handlers run before the pop, so if one throws, the modal stays open and
                        // the exception is reported instead; SelectedItem may still be null if
                        // nothing was tapped.
                        SelectionApplied?.Invoke(SelectedItem, this);
                        await _navigation.PopModalAsync();
                    }
                    catch (Exception e)
                    {
                        await CommonFunctions.SendErrorMessageAsync(_navigation, e);
                    }
                }));

        public Command SelectItem => _selectItem ?? (
            _selectItem = new Command(
                obj =>
                {
                    // Arguments that are not poll items are ignored and leave the selection
                    // unchanged.
                    if (obj is PollItemViewModel item)
                    {
                        // The old flag is cleared before the new one is set, so tapping A and then
                        // B leaves only B marked; tapping the same item twice leaves it marked.
                        if (SelectedItem != null)
                        {
                            SelectedItem.IsSelected = false;
                        }

                        SelectedItem = item;
                        SelectedItem.IsSelected = true;
                    }
                }));

        private void InitializeCollection(IEnumerable<PollItemViewModel> cancelReasons)
        {
            // The flags are reset on the caller's item objects, so items reused from an earlier
            // poll start unselected.
            foreach (var item in cancelReasons)
            {
                item.IsSelected = false;
            }

            // Set raises its notification only when the new collection is a different reference.
            Collection = new ObservableCollection<PollItemViewModel>(cancelReasons);
        }
    }
}
