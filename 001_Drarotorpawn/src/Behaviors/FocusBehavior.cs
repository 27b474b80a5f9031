/*
 * Keeps a bindable IsFocused flag and a view's focus in step in both directions. Setting the flag
 * calls Focus or Unfocus on the attached view, and focus requests raised by the view write their
 * value back into the flag, which the two-way binding pushes to its source. The behavior copies
 * the view's BindingContext and follows its changes, so bindings on IsFocused resolve against the
 * same data as the view.
 */
using System;

using Xamarin.Forms;

namespace drarotor.pawn
{
    public class FocusBehavior : Behavior<View>
    {
        public static readonly BindableProperty IsFocusedProperty =
            BindableProperty.Create(
                nameof(IsFocused),
                typeof(bool),
                typeof(FocusBehavior),
                default(bool),
                BindingMode.TwoWay,
                propertyChanged: OnPropertyChanged
            );

        private View _view;

        public bool IsFocused
        {
            get => (bool)GetValue(IsFocusedProperty);
            set => SetValue(IsFocusedProperty, value);
        }

        protected override void OnAttachedTo(View view)
        {
            _view = view;
            _view.FocusChangeRequested += OnFocusChangeRequested;
            BindingContext = view.BindingContext;
            view.BindingContextChanged += View_BindingContextChanged;

            base.OnAttachedTo(view);
        }

        protected override void OnDetachingFrom(View view)
        {
            view.BindingContextChanged -= View_BindingContextChanged;
            BindingContext = null;
            view.FocusChangeRequested -= OnFocusChangeRequested;
            _view = null;

            base.OnDetachingFrom(view);
        }

        private static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (FocusBehavior)bindable;
            // Values set while no view is attached, or after detaching has cleared _view, are
            // stored but not applied to any view.
            if (behavior._view == null)
            {
                return;
            }

            // Returns when the view already has the requested state, so no redundant Focus or
            // Unfocus call is made.
            if (behavior._view.IsFocused == (bool)newValue)
            {
                return;
            }

            if ((bool)newValue)
            {
                behavior._view.Focus();
            }
            else
            {
                behavior._view.Unfocus();
            }
        }

        private void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            IsFocused = e.Focus;
        }

        private void View_BindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = ((View)sender).BindingContext;
        }
    }
}
