/*
 * Keeps a loan request amount in an Entry shown as a whole-number amount followed by " ₽",
 * rewriting the user's typing into that form. Each edit is parsed, passed to the view model for
 * correction and reformatted. The cursor is moved to make up for the change in text length. The
 * view model hears of a new amount only when the value has changed, and it can push amounts back
 * through a callback.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Drarotor.Pawn.Common;
using drarotor.pawn.ViewModels.NewLoans;

namespace drarotor.pawn.Views.NewLoans
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Loan2ChoicePromoPageView : ContentPage
    {
        private readonly Loan2ChoicePromoPageViewModel _viewModel;

        public Loan2ChoicePromoPageView(Loan2ChoicePromoPageViewModel viewModel)
        {
            // The callback writes into the entry created by InitializeComponent, so a call made
            // before that line has no control to fill.
            viewModel.UpdateLoanreqAmountInput = UpdateLoanreqAmountInput; // пока ставим колбэк - вид еще даже не создан

            _viewModel = viewModel;
            InitializeComponent();

            UpdateLoanreqAmountInput(viewModel.LoanreqAmount);

            BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true stops default navigation and leaves going back to the view model's
            // BackCommand.
            if (BindingContext is ViewModelBase vmb)
            {
                vmb.BackCommand.Execute(null);
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        private const string LoanreqAmountEndInput = " ₽";
        /// <summary>
        /// A non-null value means the next TextChanged is the echo of this page's own Text
        /// assignment and should only restore the cursor.
        /// </summary>
        private int? _loanreqAmountInputNewCurPos;

        private void UpdateLoanreqAmountInput(decimal? loanreqAmount)
        {
            _loanreqAmountEntry.Text = FormatAmount(loanreqAmount);
        }

        private void LoanreqAmountInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var loanreqAmountEntry = (Entry)sender;

                // This branch handles the re-entrant event raised at the Text assignment below, so
                // reformatting does not run twice.
                if (_loanreqAmountInputNewCurPos != null)
                {
                    loanreqAmountEntry.CursorPosition = _loanreqAmountInputNewCurPos.Value;
                    _loanreqAmountInputNewCurPos = null;
                    return;
                }

                int curPos = loanreqAmountEntry.CursorPosition;

                // The old text is reformatted so that both lengths are compared in the same
                // format.
                var oldParsedAmount = ParseAmount(e.OldTextValue);
                var oldText = FormatAmount(oldParsedAmount);

                var parsedAmount = ParseAmount(e.NewTextValue);
                if (!_viewModel.CorrectLoanreqAmount(parsedAmount, out var correctedAmount))
                {
                    parsedAmount = correctedAmount;
                }

                var newText = FormatAmount(parsedAmount);

                // If the new text is 2 characters longer, the offset is -2 and the cursor moves 2
                // to the right. It is then clamped to 0..newText.Length.
                int curPosOffset = oldText.Length - newText.Length;
                curPos = Math.Min(Math.Max(0, curPos - curPosOffset), newText.Length);
                // This keeps the cursor from landing inside the " ₽" suffix.
                if (newText.EndsWith(LoanreqAmountEndInput) && curPos > newText.Length - LoanreqAmountEndInput.Length)
                {
                    curPos = newText.Length - LoanreqAmountEndInput.Length;
                }

                _loanreqAmountInputNewCurPos = curPos; // сам TextChanged переустановит CorsorPosition после изменения Text нам, но нам нужно позиционирование после сохранения _loanreqAmountEntry.Text в модели

                var isChanged = loanreqAmountEntry.Text != newText;

                loanreqAmountEntry.Text = newText; // TextChanged тут же переустановит CorsorPosition, но на одно значение назад, при этом curPos может быть переустановлен снаружи, поэтому переустановим его еще раз ниже

                // Identical text raises no TextChanged, so the cursor is set here and the pending
                // value is cleared.
                if (!isChanged)
                {
                    loanreqAmountEntry.CursorPosition = _loanreqAmountInputNewCurPos.Value; // если Text не менялся, то мы должны переустановить CorsorPosition, при isChanged TextChanged это уже сделал
                    _loanreqAmountInputNewCurPos = null;
                }

                if (oldParsedAmount != parsedAmount)
                {
                    _viewModel.OnLoanreqAmountChangedByInput(parsedAmount); // чтоб не в TextChanged, а только если значение изменилось
                }
            }
            catch 
            { 
            }
        }

        private static decimal? ParseAmount(string input)
        {
            decimal? result = null;

            decimal coef = 1;
            input ??= "";
            // Digits are read right to left and every other character is skipped, so "12 345 ₽"
            // gives 12345 and "1,5" gives 15. Input with no digits gives null.
            for (int i = input.Length - 1; i >= 0; i--)
            {
                if (char.IsDigit(input[i]))
                {
                    result ??= 0;
                    result += (input[i] - '0') * coef;
                    coef *= 10;
                }
            }

            return result;
        }

        private static string FormatAmount(decimal? amount)
        {
            // A null amount gives an empty string with no suffix.
            return amount != null
                ? FormatUtils.AmountWholePart(amount.Value, true) + LoanreqAmountEndInput
                : "";
        }
    }
}
