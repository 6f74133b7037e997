/*
 * Exposes one HasError flag for binding: Show sets it, while Hide and CloseErrorCommand clear it.
 * SetProperty notifies bindings only when the value actually changes, so repeated Show calls raise
 * nothing.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace NordeBex.Mobile.UI.ViewModels.Partials
{
    public class GlobalErrorPartialViewModel : BindableBase
    {
        public DelegateCommand CloseErrorCommand { get; set; }

        public bool HasError {
            get => hasError;
            set => SetProperty(ref hasError, value);
        }

        public GlobalErrorPartialViewModel()
        {
            this.CloseErrorCommand = new DelegateCommand(Hide);
        }

        public void Show()
        {
            this.HasError = true;
        }

        public void Hide()
        {
            this.HasError = false;
        }

        #region Private Members

        private bool hasError;
        #endregion
    }
}
