// Stand-in for Prism.DryIoc's PrismApplication: the App base that registers the app's types, then
// lets the app navigate to its first page.
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        /// <summary>
        /// Runs RegisterTypes, then OnInitialized (before the derived constructor's body).
        /// </summary>
        protected PrismApplication()
        {
            var container = new Container();
            Container = container;
            NavigationService = new PageNavigationService(container);
            RegisterTypes(container);
            OnInitialized();
        }

        public IContainerProvider Container { get; }

        /// <summary>
        /// Navigates from the top page; "/nav/Startup" sets the first MainPage.
        /// </summary>
        public INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
