/*
 * Exposes the tabbed page's children and current page to a view model. The constructor hands out
 * the Children collection through TabList, and SelectedTab and CurrentPage follow each other both
 * ways. TabIdentity is an attached string that can label each tab page.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace NordeBex.Mobile.UI.Controls
{
    /// <summary>
    /// A TabbedPage whose tabs and selected tab can be bound: TabList hands the tab pages to the
    /// view model, SelectedTab follows the selected tab both ways, and TabIdentity names a tab.
    /// </summary>
    public class BindableTabbedPage : TabbedPage
    {
        public static readonly BindableProperty TabListProperty =
            BindableProperty.Create(nameof(TabList), typeof(IList<Page>), typeof(BindableTabbedPage), null, BindingMode.OneWayToSource);

        public static readonly BindableProperty SelectedTabProperty =
            BindableProperty.Create(nameof(SelectedTab), typeof(Page), typeof(BindableTabbedPage), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var tabbedPage = (BindableTabbedPage)bindable;
                    // Only a page that is already a child gets selected; any other value leaves
                    // the current tab as it is. Setting CurrentPage raises CurrentPageChanged,
                    // which writes the same page back to SelectedTab, and the loop stops there
                    // because the value is unchanged.
                    if (newValue is Page page && tabbedPage.Children.Contains(page))
                    {
                        tabbedPage.CurrentPage = page;
                    }
                });

        public static readonly BindableProperty TabIdentityProperty =
            BindableProperty.CreateAttached("TabIdentity", typeof(string), typeof(BindableTabbedPage), null);

        public IList<Page> TabList
        {
            get { return (IList<Page>)GetValue(TabListProperty); }
            set { SetValue(TabListProperty, value); }
        }

        public Page SelectedTab
        {
            get { return (Page)GetValue(SelectedTabProperty); }
            set { SetValue(SelectedTabProperty, value); }
        }

        public static string GetTabIdentity(BindableObject page)
        {
            return (string)page.GetValue(TabIdentityProperty);
        }

        public static void SetTabIdentity(BindableObject page, string value)
        {
            page.SetValue(TabIdentityProperty, value);
        }

        public BindableTabbedPage()
        {
            // TabList is the live Children collection, so tabs added later still appear in it.
            TabList = Children;
            CurrentPageChanged += (sender, e) => SelectedTab = CurrentPage;
        }
    }
}
