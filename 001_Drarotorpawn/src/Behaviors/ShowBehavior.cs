/*
 * Zooms a page in each time it appears: the scale is set to 0 and animated back to 1 over 250 ms
 * with cubic-in easing. Errors, such as a sender that is not a Page, are reported through
 * CommonFunctions.SendErrorMessageAsync.
 */
using System;
using Xamarin.Forms;
using drarotor.pawn.Classes;

namespace drarotor.pawn
{
    //Добавляет анимацию
    public class ShowBehavior : Behavior<Page>
    {
        protected override void OnAttachedTo(Page bindable)
        {
            bindable.Appearing += Bindable_Appearing;

            base.OnAttachedTo(bindable);
        }

        private async void Bindable_Appearing(object sender, EventArgs e)
        {
            try
            {
                Page page = sender as Page;

                page.Scale = 0;
                await page.ScaleTo(1d, 250, Easing.CubicIn);
            }
            catch (Exception ex)
            {
                await CommonFunctions.SendErrorMessageAsync(null,ex);
            }
        }

        protected override void OnDetachingFrom(Page bindable)
        {
            bindable.Appearing -= Bindable_Appearing;

            base.OnDetachingFrom(bindable);
        }
    }
}
