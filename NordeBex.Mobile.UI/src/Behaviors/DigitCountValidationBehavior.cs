/*
 * Counts the digits of the Entry's text on each change and writes whether that count equals
 * DigitCount out through IsValid. It borrows the Entry's binding context so that a binding on
 * IsValid reaches the page's view model.
 */
using System.Linq;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Behaviors
{
    /// <summary>
    /// Sets IsValid when the digits in the Entry's text number exactly DigitCount, whatever else
    /// is typed between them (for example "123456-789012" for a 12-digit account number).
    /// </summary>
    public class DigitCountValidationBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(DigitCountValidationBehavior), false, BindingMode.OneWayToSource);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public int DigitCount { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            // A behavior does not inherit the binding context of its Entry, so it is copied now
            // and again on each later change.
            BindingContext = entry.BindingContext;
            entry.BindingContextChanged += HandleBindingContextChanged;
            entry.TextChanged += HandleTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.BindingContextChanged -= HandleBindingContextChanged;
            entry.TextChanged -= HandleTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void HandleBindingContextChanged(object sender, System.EventArgs e)
        {
            BindingContext = ((Entry)sender).BindingContext;
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Null text counts as zero digits. "12-34" counts 4, so it is valid only when
            // DigitCount is 4.
            IsValid = (e.NewTextValue ?? string.Empty).Count(char.IsDigit) == DigitCount;
        }
    }
}
