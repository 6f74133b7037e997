/*
 * Rebuilds all of its children whenever ItemsSource or ItemTemplate is replaced, giving each item
 * a fresh view from the template with the item as its binding context. Changes inside the same
 * collection are not followed, since only a new property value triggers Populate.
 */
using System.Collections;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Controls
{
    /// <summary>
    /// A StackLayout with one child built from ItemTemplate per item of ItemsSource, rebuilt
    /// whenever either changes.
    /// </summary>
    public class RepeaterView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RepeaterView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RepeaterView)bindable).Populate());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeaterView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((RepeaterView)bindable).Populate());

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        private void Populate()
        {
            Children.Clear();
            // Old views are cleared first, so a null source or template leaves the layout empty.
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // The template must create a View; a root of another kind, such as a ViewCell,
                // makes this cast throw.
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                Children.Add(view);
            }
        }
    }
}
