/*
 * Base class for the new-loan view models. It stores the navigation used by subclasses, exposes an
 * IsLoading flag, and provides a BackCommand that pops the modal page and passes any exception to
 * CommonFunctions.SendErrorMessageAsync.
 */
using System;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using drarotor.pawn.Classes;

namespace drarotor.pawn.ViewModels.NewLoans
{
	public class ViewModelBase : PropertyChangedImpl
	{
		protected readonly INavigation _navigation;

		bool _isLoading;
		public bool IsLoading
		{
			get => _isLoading;
			set => Set(ref _isLoading, value);
		}

		ICommand _backCommand;
		public ICommand BackCommand => _backCommand ?? (_backCommand = new AsyncCommand(async () =>
		{
			try
			{
				await _navigation.PopModalAsync();
			}
			catch (Exception e)
			{
				await CommonFunctions.SendErrorMessageAsync(_navigation, e, null, null);
			}
		}));



		protected ViewModelBase(INavigation navigation)
		{
			_navigation = navigation;

		}
	}
}
