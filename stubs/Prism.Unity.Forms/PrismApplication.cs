// Stand-in for Prism.Unity.PrismApplication (Prism.Unity.Forms): an Application over a Unity
// container that registers the Prism services, then runs RegisterTypes and OnInitialized.
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Injection;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        public IUnityContainer Container { get; }

        public INavigationService NavigationService { get; }

        protected PrismApplication()
        {
            Container = new UnityContainer();
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Container.RegisterType<IPageDialogService, PageDialogService>();
            NavigationService = new PageNavigationService(CreatePage, null);
            Container.RegisterInstance(NavigationService);
            // Each autowired page gets a navigation service of its own.
            ViewModelLocator.ViewModelFactory = (page, viewModelType) => Container.Resolve(viewModelType,
                new DependencyOverride<INavigationService>(new PageNavigationService(CreatePage, page)));
            RegisterTypes();
            OnInitialized();
        }

        protected abstract void RegisterTypes();

        protected abstract void OnInitialized();

        private Page CreatePage(string name)
        {
            return (Page)Container.Resolve<object>(name);
        }
    }

    public static class UnityExtensions
    {
        /// <summary>
        /// Registers a page under its type name (or the given name) for NavigateAsync.
        /// </summary>
        public static IUnityContainer RegisterTypeForNavigation<TView>(this IUnityContainer container, string name = null)
        {
            return container.RegisterType(typeof(object), typeof(TView), name ?? typeof(TView).Name, null, new InjectionConstructor());
        }
    }
}
