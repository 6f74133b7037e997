// Stand-in for Prism.Mvvm.ViewModelLocator (Prism.Forms): X.Views.FooPage gets a
// X.ViewModels.FooPageViewModel built by the application's container.
using System;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        /// <summary>
        /// Set by the application: builds a view model of the given type for the given page.
        /// </summary>
        public static Func<Page, Type, object> ViewModelFactory { get; set; }

        public static bool? GetAutowireViewModel(BindableObject bindable)
        {
            return (bool?)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool? value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue == true)
            {
                var viewType = bindable.GetType();
                var viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel";
                var viewModelType = viewType.Assembly.GetType(viewModelName, true);
                bindable.BindingContext = ViewModelFactory((Page)bindable, viewModelType);
            }
        }
    }
}
