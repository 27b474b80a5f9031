/*
 * Navigation extensions that pop modal pages from the top until a predicate matches.
 * NavigateToMainPage optionally refreshes MainPage data, clears every modal page, then pops the
 * main navigation stack to its root.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace drarotor.pawn.Classes
{
    public static class ModalHelper
    {
        public static async Task NavigateToMainPage(this INavigation navigation, bool refresh = true)
        {
            // The refresh runs only when MainPage is a NavigationPage whose root is MainPage;
            // otherwise it is silently skipped.
            if (refresh)
            {
                ((Application.Current.MainPage as NavigationPage)?.RootPage as MainPage)?.RefreshData(false);
            }

            await navigation.UnwindModalStack();

            await Application.Current.MainPage.Navigation.PopToRootAsync();
        }

        public static Task<bool> UnwindModalStack(this INavigation navigation)
        {
            // The predicate never matches, so every modal page is popped and the result is false.
            return UnwindModalStackTo(navigation, (Page p) => false);
        }

        public static Task<bool> UnwindModalStackTo<PageType>(this INavigation navigation) where PageType : Page
        {
            return UnwindModalStackTo(navigation, (Page p) => p is PageType);
        }

        public static Task<bool> UnwindModalStackTo(this INavigation navigation, Page page)
        {
            return UnwindModalStackTo(navigation, (Page p) => p == page);
        }

        /// <summary>
        /// The top page is tested before it is popped, so a matching page stays open and true is
        /// returned. A null predicate pops everything.
        /// </summary>
        public static async Task<bool> UnwindModalStackTo(this INavigation navigation, System.Func<Page, bool> predicate)
        {
            bool found = false;

            while (navigation != null && navigation.ModalStack.Count > 0)
            {
                Page currentPage = navigation.ModalStack[navigation.ModalStack.Count - 1];
                Page parentPage = navigation.ModalStack.Count > 1 ? navigation.ModalStack[navigation.ModalStack.Count - 2] : null;

                if (predicate != null && predicate(currentPage))
                {
                    found = true;
                    break;
                }

                await navigation.PopModalAsync(false);
                // The loop continues with the parent page's Navigation because the popped page's
                // navigation may no longer be valid. It stops when there is no parent.
                navigation = parentPage?.Navigation;
            }

            return found;
        }
    }
}
