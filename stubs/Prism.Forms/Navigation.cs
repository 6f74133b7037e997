// Stand-in for Prism.Navigation (Prism.Forms): page navigation by registered name, modal or pushed
// on the caller's NavigationPage as the app's callers expect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class NavigationParameters : Dictionary<string, object>
    {
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
    }

    /// <summary>
    /// Navigates from one page (or, with no page, from the application's start).
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private readonly Func<string, Page> createPage;
        private readonly Page page;

        public PageNavigationService(Func<string, Page> createPage, Page page)
        {
            this.createPage = createPage;
            this.page = page;
        }

        public async Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            parameters = parameters ?? new NavigationParameters();
            var newPages = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(createPage).ToList();
            for (int i = 1; i < newPages.Count; i++)
            {
                await ((NavigationPage)newPages[i - 1]).PushAsync(newPages[i], false);
            }

            var application = Application.Current;
            var callerNavigationPage = page?.Parent as NavigationPage;
            if (application.MainPage == null)
            {
                application.MainPage = newPages[0];
            }
            else if (useModalNavigation == true || newPages[0] is NavigationPage || callerNavigationPage == null)
            {
                await application.MainPage.Navigation.PushModalAsync(newPages[0], animated);
            }
            else
            {
                await callerNavigationPage.PushAsync(newPages[0], animated);
            }

            (page?.BindingContext as INavigationAware)?.OnNavigatedFrom(parameters);
            foreach (var newPage in newPages)
            {
                (newPage.BindingContext as INavigationAware)?.OnNavigatedTo(parameters);
            }
        }

        /// <summary>
        /// Modal: closes the modal holding this page (the page or its NavigationPage), or the top
        /// modal when this page is the main page; does nothing once this page is closed.
        /// Otherwise pops this page's NavigationPage.
        /// </summary>
        public async Task GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            var application = Application.Current;
            var navigation = application.MainPage.Navigation;
            var holder = page?.Parent as NavigationPage ?? page;
            if (navigation.ModalStack.Contains(holder))
            {
                while (navigation.ModalStack.Contains(holder))
                {
                    await navigation.PopModalAsync(animated);
                }
            }
            else if (useModalNavigation == true)
            {
                if (holder == application.MainPage && navigation.ModalStack.Count > 0)
                {
                    await navigation.PopModalAsync(animated);
                }
            }
            else if (page?.Parent is NavigationPage navigationPage)
            {
                await navigationPage.PopAsync(animated);
            }
        }
    }
}
