/*
 * Contract letting a view model react when its tab is left or entered.
 */
namespace NordeBex.Mobile.UI.ViewModels.Interfaces
{
    public interface ITabNavigationAware
    {
        void OnTabNavigatedFrom();
        void OnTabNavigatedTo();
    }
}
