/*
 * Starts loading the client's personal promotions as soon as the view model is built and exposes
 * them in an observable collection, ordered by start date, next to a busy flag. The load runs
 * inside the asynchronous Initialize command, so the constructor returns before the request
 * finishes.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using drarotor.pawn.Classes;
using drarotor.pawn.Dto.ApiModels.Promos;
using drarotor.pawn.Services;

namespace drarotor.pawn.ViewModels.PromoPers
{
	public class PromoPersViewModel : ViewModelBase
	{
		private bool _isLoading;
		private PersonalPromoDto _personalPromosData;
		private System.Collections.ObjectModel.ObservableCollection<PersonalPromoDtoItem> _personalPromos;
		private Command _initialize;
		public bool IsLoading
		{
			get
			{
				return _isLoading;
			}
			set
			{
				Set(ref _isLoading, value);
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<PersonalPromoDtoItem> PersonalPromos
		{
			get
			{
				return _personalPromos;
			}
			set
			{
				Set(ref _personalPromos, value);
			}
		}

		public PromoPersViewModel()
		{
			Initialize.Execute(null);
		}

		public Command Initialize => _initialize ?? (_initialize = new Command(
			async obj =>
			{
				try
				{
					IsLoading = true;
					try
					{
						_personalPromosData = await ClientService.GetPersonalPromosAsync();
						// A null item list becomes an empty collection rather than null; OrderBy
						// sorts ascending and keeps equal dates in their received order.
						PersonalPromos = new System.Collections.ObjectModel.ObservableCollection<PersonalPromoDtoItem>
						(_personalPromosData.PersonalPromoItems?.OrderBy(i => i.BeginActionDate) ?? Enumerable.Empty<PersonalPromoDtoItem>());
					}
					finally
					{
						// IsLoading is cleared even when the request or the sort throws, and only
						// then does the outer catch report the error.
						IsLoading = false;
					}
				}
				catch (Exception ex)
				{
					// This view model holds no navigation object, so null is passed.
					await CommonFunctions.SendErrorMessageAsync(null, ex);
				}
			}));
	}
}
